/*
 * Shows a running distance readout in every game mode except Normal, and a spinning crown once the
 * run reaches the stored best score. While the current state is Game, Update refreshes the label
 * each frame from the player's distance. Entering Game shows and resets the screen, and most other
 * states hide it. Finish and Revive save the last computed distance as the score. Start must run
 * before Update, because Update reads the cached camera's field of view to tilt the crown.
 */
using DG.Tweening;
using UnityEngine;

using Telretor.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Entities;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
    public class Distance : Screen
    {
        [Header("Distance References")]
        public Text textDistance;
        public Node crown;
        public Node crownParent;

        /// <summary>
        /// Cached in Start. Update reads its field of view each frame to set the crown parent's
        /// tilt.
        /// </summary>
        protected UnityEngine.Camera mainCamera;

        /// <summary>
        /// Latch that stops the crown being created again every frame once the best score is
        /// reached. It is cleared when a new run enters Game.
        /// </summary>
        protected bool isNewBestScore;
        /// <summary>
        /// Last distance shown, rounded up to whole metres. Finish and Revive save this value as
        /// the score.
        /// </summary>
        protected int distance;

        public override void Subscribe()
        {
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;

            Events.SettingsState += OnSettingsState;
            Events.MissionsState += OnMissionsState;
            Events.DailyRewardState += OnDailyRewardState;
            Events.ReviveState += OnReviveState;
        }

        public override void Unsubscribe()
        {
            Events.MenuState -= OnMenuState;
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;

            Events.SettingsState -= OnSettingsState;
            Events.MissionsState -= OnMissionsState;
            Events.DailyRewardState -= OnDailyRewardState;
            Events.ReviveState -= OnReviveState;
        }

        protected override void Start()
        {
            base.Start();

            MainCamera mainCameraEntity = Telretor.Managers.CameraManager.camera as MainCamera;
            mainCamera = mainCameraEntity.component.GetComponent<UnityEngine.Camera>();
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

        protected virtual void OnMenuState()
        {
            Hide();
        }

        protected virtual void OnGameState()
        {
            // In Normal mode the method returns before Show, so the readout never appears in that
            // mode.
            if(LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
            {
                return;
            }

            Show();

            isNewBestScore = false;

            // Removes any crown left from the previous run before the label pops in again.
            crown.Destroy();

            textDistance.Create(true);

            // The label starts at zero scale, waits one second, then bounces up to full size.
            textDistance.SetScale(0.0);
            textDistance.Sequence(
                textDistance.Delay(1.0),
                textDistance.Scale(0.4, 1.0).SetEase(Ease.OutBounce)
            );
        }

        protected virtual void OnFinishState()
        {
            // The Settings check stops a second save when the finish state is entered again after
            // closing settings.
            if(LevelsManager.GetGameMode() == LevelsManager.GameMode.Endless && StatesManager.previousState != StatesManager.State.Settings)
            {
                CounterManager.SetScore(distance);
                CounterManager.Save();
            }
        }

        protected virtual void OnReviveState()
        {
            Hide();

            // Hides first, then uses the same Endless and not-from-Settings guard as OnFinishState
            // before saving.
            if(LevelsManager.GetGameMode() == LevelsManager.GameMode.Endless && StatesManager.previousState != StatesManager.State.Settings)
            {
                CounterManager.SetScore(distance);
                CounterManager.Save();
            }
        }

        protected virtual void OnSettingsState()
        {
            Hide();
        }

        protected virtual void OnMissionsState()
        {
            Hide();
        }

        protected virtual void OnDailyRewardState()
        {
            Hide();
        }

        protected virtual void UpdateProgress()
        {
            // Rounds up, so a player at 249.3 is shown as "250m".
            distance = Mathf.CeilToInt(PlayerManager.player.GetDistance());

            textDistance.SetText(distance + "m");

            // A best of zero means no score is stored yet, so the first run never shows a crown.
            // For example, with a best of 250 and the player at 249.3, distance becomes 250, and
            // 250 >= 250 raises the crown once.
            if(!isNewBestScore && CounterManager.values.score.best != 0 && distance >= CounterManager.values.score.best)
            {
                isNewBestScore = true;

                crown.Create(true);

                crown.SetScale(0.0);
                AnimateCrown();

                crown.Sequence(
                    crown.Scale(0.4, 1.0).SetEase(Ease.OutBack)
                );
            }
        }

        protected void AnimateCrown()
        {
            // Incremental loops add each rotation step to the last one, so the crown keeps turning
            // instead of snapping back.
            crown.Sequence(
                crown.RotateBy(3.0, 0.0, -150.0, 0.0),
                crown.Loops(LoopType.Incremental)
            );
        }

        protected virtual void Update()
        {
            if(StatesManager.currentState == StatesManager.State.Game)
            {
                UpdateProgress();

                // Maps field of view linearly onto tilt. At 60, t is 0 and x is -30. At 70, t is
                // 0.5 and x is -35. At 80, t is 1 and x is -40.
                float t = 1.0f - (80.0f - mainCamera.fieldOfView) / 20.0f;
                float x = -30.0f - 10.0f * t;
                crownParent.SetRotationX(x);
            }
        }
    }
}
