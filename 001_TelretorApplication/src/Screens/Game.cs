/*
 * Holds the in-game screen. It is shown when the state machine enters Game and hidden when the run
 * finishes or completes.
 */
using Telretor.Application.Managers;

namespace Telretor.Application.Screens
{
    public class Game : Screen
    {
        /// <summary>
        /// Subscribe and Unsubscribe attach and detach the same three handlers. A handler left
        /// attached would keep showing or hiding this screen after unsubscribing.
        /// </summary>
        public override void Subscribe()
        {
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.CompleteState += OnCompleteState;
        }

        public override void Unsubscribe()
        {
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;
            Events.CompleteState -= OnCompleteState;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        protected virtual void OnGameState()
        {
            Show();
        }

        protected virtual void OnFinishState()
        {
            Hide();
        }

        protected virtual void OnCompleteState()
        {
            Hide();
        }
    }
}
