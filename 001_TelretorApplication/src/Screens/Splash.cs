/*
 * Flashes a background overlay when the streak updates. For streak index 1 or 2, the overlay is
 * created at 0.2 fade, faded to 0 over 0.1 s and destroyed when the fade finishes. Index 0 leaves
 * the overlay untouched, and any other index creates it and stops its tweens without starting a
 * fade.
 */
using DG.Tweening;
using UnityEngine;
using Telretor.Entities;
using Telretor.Application.Managers;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
    public class Splash : Screen
    {
        [Header("Splash References")]
        public Node background;

        public override void Subscribe()
        {
            Events.StreakUpdated += OnStreakUpdated;
        }

        public override void Unsubscribe()
        {
            Events.StreakUpdated -= OnStreakUpdated;
        }

        #region Interface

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

        #endregion

        #region Events

        protected virtual void OnStreakUpdated()
        {
            if (StreakManager.index != 0)
            {
                background.Create();
                // Halting tweens first keeps the Finish callback of an earlier flash from
                // destroying the overlay in the middle of this one.
                background.StopTweens();

                switch (StreakManager.index)
                {
                    // Cases 1 and 2 run identical steps.
                    case 1:
                        {
                            background.SetFade(0.2f);

                            background.Sequence(
                                background.Fade(0.1f, 0f),
                                background.Finish(delegate
                                {
                                    background.Destroy();
                                }));
                        }
                        break;
                    case 2:
                        {
                            background.SetFade(0.2f);

                            background.Sequence(
                                background.Fade(0.1f, 0f),
                                background.Finish(delegate
                                {
                                    background.Destroy();
                                }));
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
