/*
 * Runs the lose result screen. On FinishState after a failed level it shows, fills its texts for
 * normal or endless mode, and turns on one set of buttons chosen by how the player lost. A fall
 * leads to the coin-multiplier offer, a next button on a bonus level, or restart. Any other reason
 * leads to the skip-race ad offer. The two ad buttons show an incentivized ad and act on success
 * or shake on failure. Coming back from Settings skips the pop-in and the No Thanks delay.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Entities;
using Telretor.Application.Managers;
using Telretor.Platform;
using System;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Lose : Screen
    {
        [Header("Lose References")]
        public Node texts1;
        public Node texts2;
        public Node textsEndless;
        public Text text10;
        public Text text11;
        public Text text12;
        public Text text21;
        public Text text22;
        public Text coinsText;
        public Text multiplierRewardText;
        public Text distanceText;
        public Text bestDistanceText;
        public Text newBest;
        public Node parent;
        public Node restartButton;
        public Node nextButton;
        public Node skipRaceButton;
        public Node noThanksButton;
        public Node multiplierRewardButton;
        public Node crown;
        public Node spawnPosition;
        /// <summary>
        /// Seconds before No Thanks appears on a fresh showing.
        /// </summary>
        public float timerMax;
        public Color defaultDistanceColor;
        public Color newBestDistanceColor;

        /// <summary>
        /// Every Button under this screen, inactive ones included, cached once for the pop-in.
        /// </summary>
        private Button[] buttons;

        protected virtual void Awake()
        {
            this.buttons = base.GetComponentsInChildren<Button>(true);
        }

        public override void Subscribe()
        {
            Events.MenuState += this.OnMenuState;
            Events.FinishState += this.OnFinishState;
            Events.SettingsState += this.OnSettingsState;
            Events.CoinToCounterFinish += this.OnCoinToCounterFinish;
        }

        public override void Unsubscribe()
        {
            Events.MenuState -= this.OnMenuState;
            Events.FinishState -= this.OnFinishState;
            Events.SettingsState -= this.OnSettingsState;
            Events.CoinToCounterFinish -= this.OnCoinToCounterFinish;
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // Texts are filled first, then all five buttons are turned off, then one scenario
            // turns the needed ones back on.
            this.UpdateTexts();
            this.ResetButtonsState();

            if (PlayerManager.player.GetLoseReason() == Character.CharacterLoseReason.Fall)
            {
                this.ActivateRestartScenario();
            }
            else
            {
                this.ActivateSkipRaceScenario();
            }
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
        /// Menu and Settings both hide the result.
        /// </summary>
        protected virtual void OnMenuState()
        {
            this.Hide();
        }

        protected virtual void OnFinishState()
        {
            // Only a failed level shows this screen; a success leaves it hidden.
            if (LevelsManager.previousLevelSuccess == false)
            {
                base.Show();

                // Settings hides this screen, so coming back from it shows the screen again
                // without the pop-in.
                if (StatesManager.previousState != StatesManager.State.Settings)
                {
                    this.AnimateShow();
                }
            }
        }

        protected virtual void OnSettingsState()
        {
            this.Hide();
        }

        public virtual void OnSkipRaceButtonClicked()
        {
            // Only Succeed and Failed are handled; any other result leaves the screen as it is.
            Ad.Show(Ad.Type.Incentivized, delegate (Ad.Result result)
            {
                switch (result)
                {
                    case Ad.Result.Succeed:

                        LevelsManager.SkipRace();

                        break;

                    case Ad.Result.Failed:

                        this.skipRaceButton.GetComponent<AdButton>().Shake();

                        break;
                }
            });
        }

        public virtual void OnMultiplierRewardButtonClicked()
        {
            Ad.Show(Ad.Type.Incentivized, delegate (Ad.Result result)
            {
                switch (result)
                {
                    case Ad.Result.Succeed:

                        // Coin particles start from spawnPosition before the bonus coins are
                        // added.
                        Events.OnCoinsParticle(this.spawnPosition.GetPosition());

                        CounterManager.AddBonusCoinsForAdvertising();

                        break;

                    case Ad.Result.Failed:

                        this.multiplierRewardButton.GetComponent<AdButton>().Shake();

                        break;
                }
            });
        }

        public virtual void OnRestartButtonClicked()
        {
            CounterManager.TransferGameCurrency(true);
        }

        /// <summary>
        /// Inactive nodes are skipped and keep their scale, so buttons that ResetButtonsState
        /// turned off are not touched.
        /// </summary>
        protected override void ScaleFromZero(Node node, float delay, float duration)
        {
            if (node.gameObject.activeSelf == false)
            {
                return;
            }

            node.SetScale(0);
            node.Sequence(node.Delay(delay), node.Scale(duration, 1).SetEase(Ease.OutCubic));
        }

        protected virtual void OnCoinToCounterFinish()
        {

        }

        protected virtual void ActivateSkipRaceScenario()
        {
            // Skip Race shows at once; No Thanks follows as ActivateNoThanks decides.
            this.skipRaceButton.Activate();

            this.ActivateNoThanks();
        }

        protected virtual void ActivateNoThanks()
        {
            // Coming back from Settings shows No Thanks at once; otherwise it appears timerMax
            // seconds from now.
            if (StatesManager.previousState == StatesManager.State.Settings)
            {
                this.noThanksButton.Activate();
            }
            else
            {
                this.noThanksButton.Sequence(this.noThanksButton.Delay(this.timerMax), this.noThanksButton.Finish(() =>
                {
                    this.noThanksButton.Activate();
                }));
            }
        }

        protected virtual void ActivateRestartScenario()
        {
            // Strictly more coins than the threshold brings the multiplier offer: with 40 coins
            // and a multiplier of 3, coinsText shows 120. Exactly the threshold falls through to
            // the next checks.
            if (CounterManager.values.currencyGame > SettingsManager.application.minimalCoinsCountToShowRewardButton)
            {
                this.multiplierRewardButton.Activate();

                this.multiplierRewardText.SetData(SettingsManager.application.multiplierReward);
                this.coinsText.SetData(CounterManager.values.currencyGame * SettingsManager.application.multiplierReward);

                this.ActivateNoThanks();
            }
            else if (LevelsManager.IsBonusLevel() && LevelsManager.GetGameMode() == LevelsManager.GameMode.Normal)
            {
                this.nextButton.Activate();
            }
            else
            {
                this.restartButton.Activate();
            }
        }

        protected virtual void ResetButtonsState()
        {
            this.skipRaceButton.Deactivate();
            this.noThanksButton.Deactivate();
            this.nextButton.Deactivate();
            this.multiplierRewardButton.Deactivate();
            this.restartButton.Deactivate();
        }

        protected virtual void UpdateTexts()
        {
            // All optional groups are removed first; the mode switch below recreates only the ones
            // it needs.
            this.texts1.Destroy();
            this.texts2.Destroy();
            this.textsEndless.Destroy();
            this.crown.Destroy();

            switch (LevelsManager.GetGameMode())
            {
                case LevelsManager.GameMode.Normal:

                    // The +1 turns the zero-based result of GetCharacterPlace into a place that
                    // starts at 1.
                    int place = CharactersManager.GetCharacterPlace(PlayerManager.player) + 1;

                    // Progress is shown as a whole percent clamped to 0–99, so a lose never reads
                    // 100; 0.456 gives 45.6, which is shown as 46.
                    this.text11.SetData(string.Format("{0:0}", Mathf.Clamp(PlayerManager.player.GetLevelProgress() * 100, 0, 99)));
                    this.text21.SetData(string.Format("{0}{1}", place, Math.Position(place)));

                    // Reason Lose uses texts2. Any other reason uses texts1, with a heading for a
                    // bonus race or for game over.
                    if (PlayerManager.player.GetLoseReason() == Character.CharacterLoseReason.Lose)
                    {
                        this.texts2.Create(true);
                    }
                    else
                    {
                        this.texts1.Create(true);

                        if (LevelsManager.IsBonusLevel())
                        {
                            this.text10.SetData("BONUS RACE");
                        }
                        else
                        {
                            this.text10.SetData("GAME OVER");
                        }
                    }

                    break;

                case LevelsManager.GameMode.Endless:

                    this.nextButton.Deactivate();

                    this.textsEndless.Create(true);

                    this.distanceText.SetData(CounterManager.values.score.current);

                    // The best-distance and new-best labels are both cleared, then score.update
                    // decides which one is recreated.
                    this.bestDistanceText.Destroy();
                    this.newBest.Destroy();

                    if (CounterManager.values.score.update)
                    {
                        this.distanceText.SetColor(this.newBestDistanceColor);

                        this.newBest.Create(true);
                        this.crown.Create(true);

                        // Incremental loops add -150 degrees on each 3 s pass, so the crown keeps
                        // turning instead of snapping back.
                        this.crown.Sequence(
                        this.crown.RotateBy(3f, 0, -150f, 0),
                        this.crown.Loops(LoopType.Incremental)
                        );
                    }
                    else
                    {
                        this.distanceText.SetColor(this.defaultDistanceColor);

                        this.bestDistanceText.Create(true);
                        this.bestDistanceText.SetData(CounterManager.values.score.best);
                    }

                    break;
            }
        }

        protected void AnimateShow()
        {
            // The panel pops in over 0.3 s; each active button then pops in over 0.3 s after a 0.3
            // s delay.
            this.ScaleFromZero(this.parent, 0f, 0.3f);

            for (int i = 0, l = this.buttons.Length; i < l; i++)
            {
                this.ScaleFromZero(this.buttons[i], 0.3f, 0.3f);
            }
        }
    }
}
