/*
 * Shows the current level number, a place-or-bonus label and a progress bar while a level is
 * played, driven by global state and level events. Subscribe and Unsubscribe attach and detach the
 * same fifteen handlers on Events. Entering game state slides the panel in, or just waits when
 * coming from the tutorial, and then reveals either the pulsing bonus label or the place label,
 * depending on the level type. Each frame in game or tutorial state, Update rewrites the place
 * text and foreground progress. In endless mode the game-state entry is skipped, and the panel
 * reappears only after the player falls.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens {
    public class Level : Screen {
        [Header("Level References")]
        public Node component;
        public Node background;
        public Node foreground;
        public Node decoration;
        public Text textLevel;
        public Text textPlace;
        public Text textBonus;

        public override void Subscribe() {
            Events.MenuState += OnMenuState;
            Events.GameState += OnGameState;
            Events.FinishState += OnFinishState;
            Events.SettingsState += OnSettingsState;
            Events.CompleteState += OnCompleteState;
            Events.LoseState += OnLoseState;
            Events.ReviveState += OnReviveState;
            Events.TutorialState += OnTutorialState;
            Events.MissionsState += OnMissionsState;
            Events.DailyRewardState += OnDailyRewardState;
            Events.LevelStarted += OnLevelStarted;
            Events.LevelFinished += OnLevelFinished;
            Events.LevelCompleted += OnLevelCompleted;
            Events.LevelFailed += OnLevelFailed;
            Events.LevelProgressUpdated += OnLevelProgressUpdated;
        }

        /// <summary>
        /// Must remove exactly the handlers added in Subscribe; any handler missing here stays
        /// attached to Events.
        /// </summary>
        public override void Unsubscribe() {
            Events.MenuState -= OnMenuState;
            Events.GameState -= OnGameState;
            Events.FinishState -= OnFinishState;
            Events.SettingsState -= OnSettingsState;
            Events.CompleteState -= OnCompleteState;
            Events.LoseState -= OnLoseState;
            Events.ReviveState -= OnReviveState;
            Events.TutorialState -= OnTutorialState;
            Events.MissionsState -= OnMissionsState;
            Events.DailyRewardState -= OnDailyRewardState;
            Events.LevelStarted -= OnLevelStarted;
            Events.LevelFinished -= OnLevelFinished;
            Events.LevelCompleted -= OnLevelCompleted;
            Events.LevelFailed -= OnLevelFailed;
            Events.LevelProgressUpdated -= OnLevelProgressUpdated;
        }

        protected override void OnStartShowing() {
            base.OnStartShowing();

            // Restores full opacity because OnStartHiding fades the panel to zero; without this
            // reset, a panel shown again after a hide would stay invisible.
            component.SetFade(1);
        }

        protected override void OnFinishShowing() {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();

            component.Sequence(
                component.Fade(0.15f, 0)
            );
        }

        protected override void OnFinishHiding() {
            base.OnFinishHiding();
        }

        protected virtual void OnMenuState() {
            Hide();
        }

        protected virtual void OnTutorialState() {
        }

        protected virtual void OnGameState() {
            // Endless mode gets no intro here; its visibility is decided in OnFinishState.
            if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Endless) {
                return;
            }

            // Dark text for normal play; OnFinishState and OnReviveState switch it back to white.
            textLevel.SetColor(new Color32(30, 30, 40, 255));

            // Coming from the tutorial, the panel is neither shown again nor moved, and the lower
            // label simply appears after a 2 second delay.
            if (StatesManager.previousState == StatesManager.State.Tutorial) {
                component.Sequence(
                    component.Delay(2),
                    component.Finish(() => {
                        ShowLowText();
                    })
                );
            } else {
                Show();

                // Clears labels left over from the previous level before ShowLowText creates one
                // of them again.
                textPlace.Destroy();
                textBonus.Destroy();

                // Starts the panel at y 50; after a 1 second delay it eases toward y -180, and the
                // lower label appears once that move completes.
                component.SetPosition(0, 50F, 0);
                component.Sequence(
                    component.Delay(1),
                    component.Move(1, 0, -180, 0).SetEase(Ease.OutQuad),
                    component.Finish(() => {
                        ShowLowText();
                    })
                );
            }
        }

        protected void ShowLowText() {
            // Checks the type at level counter minus one, so a counter of 5 looks up entry 4.
            if (LevelsManager.GetLevelType(CounterManager.values.level - 1) == LevelsManager.LevelType.Bonus) {
                AnimateTextBonus();
            } else {
                AnimateTextPlace();
            }
        }

        protected void AnimateTextBonus() {
            textBonus.Create(true);
            textBonus.SetScale(1);

            // Pulses from 1 to 1.05 and back, taking 0.2 seconds each way, so each loop lasts 0.4
            // seconds.
            textBonus.Sequence(
                textBonus.Scale(0.2f, 1.05F).SetEase(Ease.InOutSine),
                textBonus.Scale(0.2f, 1).SetEase(Ease.InOutSine), 
                textBonus.Loops()
            );
        }

        protected void AnimateTextPlace() {
            textPlace.Create(true);
            // Starts at zero scale so the label pops in to full size over 0.1 seconds.
            textPlace.SetScale(0);

            textPlace.Sequence(
                textPlace.Scale(0.1f, 1)
            );
        }

        protected virtual void OnFinishState() {
            if (LevelsManager.GetGameMode() == LevelsManager.GameMode.Endless) {
                // Only a fall shows the panel again, in white; any other lose reason hides it.
                if (PlayerManager.player.GetLoseReason() == Character.CharacterLoseReason.Fall) {
                    textLevel.SetColor(new Color32(255, 255, 255, 255));
                    Show();
                } else {
                    Hide();
                }
            }
        }

        protected virtual void OnSettingsState() {
            Hide();
        }

        protected virtual void OnMissionsState() {
            Hide();
        }

        protected virtual void OnDailyRewardState() {
            Hide();
        }

        /// <summary>
        /// Complete, lose and revive remove only the lower labels; the panel itself stays as it is.
        /// </summary>
        protected virtual void OnCompleteState() {
            textPlace.Destroy();
            textBonus.Destroy();
        }

        protected virtual void OnLoseState() {
            textPlace.Destroy();
            textBonus.Destroy();
        }

        protected virtual void OnReviveState() {
            textPlace.Destroy();
            textBonus.Destroy();
            textLevel.SetColor(new Color32(255, 255, 255, 255));
        }

        protected virtual void OnLevelStarted() {
            UpdateData();
        }

        protected virtual void OnLevelFinished() {
        }

        protected virtual void OnLevelCompleted() {
        }

        protected virtual void OnLevelFailed() {
        }

        protected virtual void OnLevelProgressUpdated() {
        }

        protected void PlaceTextAnimation() {
            // Stops running tweens first, so a new bump does not stack on an unfinished one; the
            // label then overshoots to 1.2 in 0.1 seconds and settles back to 1 in 0.2 seconds.
            textPlace.StopTweens(false, false);

            textPlace.Sequence(
                textPlace.Scale(0.1f, 1.2F).SetEase(Ease.OutSine),
                textPlace.Scale(0.2f, 1).SetEase(Ease.InSine)
            );
        }

        protected virtual void UpdateData() {
            textLevel.SetData(CounterManager.values.level);
        }

        protected virtual void UpdateProgress() {
            // The place is zero-based, so 1 is added before display; a place of 0 shows "1"
            // followed by whatever Math.Position returns for 1.
            textPlace.SetData(string.Format("{0}{1}", PlayerManager.player.GetPlace() + 1, Math.Position(PlayerManager.player.GetPlace() + 1)));
            foreground.SetProgress(PlayerManager.player.GetLevelProgress());
        }

        /// <summary>
        /// Runs every frame, but only game and tutorial states refresh the values, so the place
        /// text and progress bar keep their last values in every other state.
        /// </summary>
        protected virtual void Update() {
            var currentState = StatesManager.currentState;

            if (currentState == StatesManager.State.Game || currentState == StatesManager.State.Tutorial) {
                UpdateProgress();
            }
        }
    }
}
