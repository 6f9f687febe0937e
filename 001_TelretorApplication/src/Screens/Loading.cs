/*
 * Shows this screen on LoadingShowed and hides it on LoadingHidden, passing the event's Action to
 * Show or Hide. The lifecycle overrides only call the base Screen.
 */
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using System;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Loading : Screen
    {
        public override void Subscribe()
        {
            Events.LoadingShowed += this.OnLoadingShowed;
            Events.LoadingHidden += this.OnLoadingHidden;
        }

        public override void Unsubscribe()
        {
            Events.LoadingShowed -= this.OnLoadingShowed;
            Events.LoadingHidden -= this.OnLoadingHidden;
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
        /// The action goes to Show unchanged; when it runs is decided by Screen.
        /// </summary>
        protected virtual void OnLoadingShowed(Action action)
        {
            this.Show(action);
        }

        protected virtual void OnLoadingHidden(Action action)
        {
            this.Hide(action);
        }
    }
}
