using System;
using Telretor.Presentations;

namespace Telretor.Screens
{
    /// <summary>
    /// A presentation that shows and hides at once: Show creates it and runs the showing hooks,
    /// Hide runs the hiding hooks, destroys it, then runs the given action.
    /// </summary>
    public class Screen : Presentation
    {
        public void Show() => Show(null);

        public void Show(Action action)
        {
            Create();
            OnStartShowing();
            OnFinishShowing();
            action?.Invoke();
        }

        public void Hide() => Hide(null);

        public void Hide(Action action)
        {
            if (isCreated)
            {
                OnStartHiding();
                Destroy();
                OnFinishHiding();
            }

            action?.Invoke();
        }

        protected virtual void OnStartShowing() => Events.OnScreenStartShowing(this);

        protected virtual void OnFinishShowing()
        {
            Events.OnScreenFinishShowing(this);
            Events.OnScreenShowed(GetName());
        }

        protected virtual void OnStartHiding() => Events.OnScreenStartHiding(this);

        protected virtual void OnFinishHiding()
        {
            Events.OnScreenFinishHiding(this);
            Events.OnScreenHidden(GetName());
        }
    }
}
