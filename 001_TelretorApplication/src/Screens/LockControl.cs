/*
 * Follows the LockControl and UnlockControl events: the first shows this screen and the second
 * hides it. No callback or state is kept here, and the lifecycle overrides only call the base
 * Screen.
 */
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class LockControl : Screen
    {
        public override void Subscribe()
        {
            Events.LockControl += this.OnLockControl;
            Events.UnlockControl += this.OnUnlockControl;
        }

        public override void Unsubscribe()
        {
            Events.LockControl -= this.OnLockControl;
            Events.UnlockControl -= this.OnUnlockControl;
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

        /// <summary>
        /// No count is kept, so one unlock hides the screen after any number of locks.
        /// </summary>
        protected virtual void OnLockControl()
        {
            this.Show();
        }

        protected virtual void OnUnlockControl()
        {
            this.Hide();
        }
    }
}
