/*
 * Splash shown when a coin-transfer-finish event arrives while the screen is inactive; its
 * background fades in and out to cover a switch to the menu state.
 */
using DG.Tweening;
using Telretor.Entities;
using Telretor.Application.Managers;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class ResetSplash : Screen
    {
        [Header("BackgroundPromo References")]
        public Node background;

        public override void Subscribe()
        {
            Events.CoinTransferFinish += OnCoinTransferFinish;
        }

        public override void Unsubscribe()
        {
            Events.CoinTransferFinish -= OnCoinTransferFinish;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            background.SetFade(0);

            // After 0.3 s the background fades in over 0.25 s. The state changes to Menu while it
            // is opaque, then it fades out over 0.25 s and the screen hides, about 0.8 s in all.
            background.Sequence(
                background.Delay(0.3f),
                background.Fade(0.25f, 1),
                background.Finish(() =>
                {
                    StatesManager.ChangeState(StatesManager.State.Menu);
                }),
                background.Fade(0.25f, 0),
                background.Finish(() =>
                {
                    Hide();
                })
            );
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            // Hiding adds a 0.3 s fade to zero, even though the showing sequence has already faded
            // the background out.
            background.Sequence(
                background.Fade(0.30f, 0)
            );
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        private void OnCoinTransferFinish()
        {
            // The active check keeps a second event during the splash from restarting it.
            if (!isActiveAndEnabled)
            {
                Show();
            }
        }
    }
}
