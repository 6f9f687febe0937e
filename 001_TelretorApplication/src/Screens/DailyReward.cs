/*
 * Runs the daily reward popup: a row of reward buttons, a countdown to the next step, and either a
 * claim or a back button. OnStartShowing reads whether a reward is available from RewardsManager
 * and then runs ShowDailyReward. ShowDailyReward plays a staggered entrance and decides which exit
 * button appears. Claiming plays a coin particle, credits currency after a delay and advances the
 * reward state. Both claim and back then hide the popup and move to Menu or Finish, depending on
 * the state that opened it. Update refreshes the countdown text every frame.
 */
namespace Telretor.Application.Screens {
    using UnityEngine;
    using DG.Tweening;

    using Telretor.Entities;
    using Telretor.Managers;
    using Telretor.Application.Managers;
    using Telretor.Application.Entities;

    public class DailyReward : Screen {

        public Node parent;
        public Text title;
        public Text timer;
        public Node timerParent;
        public DailyRewardButton[] rewardButtons;
        public Button claimButton;
        public Button backButton;

        /// <summary>
        /// Cached from RewardsManager on show and on each reward-state change. It is cleared as
        /// soon as a claim starts, so a second click cannot grant again.
        /// </summary>
        protected bool isRewardAvailable;

        public override void Subscribe() {
            Events.DailyRewardState += this.OnDailyRewardState;
            Telretor.Events.RewardStateChanged += this.OnRewardStateChanged;
        }

        public override void Unsubscribe () {
            Events.DailyRewardState -= this.OnDailyRewardState;
            Telretor.Events.RewardStateChanged -= this.OnRewardStateChanged;
        }

        protected override void OnStartShowing () {
            base.OnStartShowing();
            
            if (RewardsManager.GetState() == RewardsManager.State.Available) {
                this.isRewardAvailable = true;
            } else {
                this.isRewardAvailable = false;
            }

            // Re-enables clicks that OnClaimButtonClicked disabled during the previous showing.
            this.claimButton.SetInteractions(true);

            this.ShowDailyReward();
        }

        protected override void OnFinishShowing() {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding() {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding() {
            base.OnFinishHiding();
        }

        protected virtual void OnDailyRewardState() {
            base.Show();
        }

        /// <summary>
        /// Lets a reward that becomes available while the popup is open appear at once. If the
        /// claim button is inactive, it pops in over 0.1 seconds and the back button shrinks to
        /// zero.
        /// </summary>
        protected virtual void OnRewardStateChanged () {
            if (RewardsManager.GetState() == RewardsManager.State.Available) {
                this.isRewardAvailable = true;
            } else {
                this.isRewardAvailable = false;
            }
                
            if (!this.claimButton.isActiveAndEnabled) {
                this.claimButton.Activate();
                this.claimButton.SetScale(0.0);
                this.claimButton.Sequence(this.claimButton.Scale(0.1, 1.0f).SetEase(DG.Tweening.Ease.OutSine));
        
                this.backButton.Sequence(this.backButton.Scale(0.1, 0.0f).SetEase(DG.Tweening.Ease.InSine));
            }
        }

        public virtual void OnClaimButtonClicked() {
            // Blocks repeated clicks until the next OnStartShowing re-enables interaction.
            this.claimButton.SetInteractions(false);

            float delay = 0f;

            if (this.isRewardAvailable) {
                this.rewardButtons[RewardsManager.GetCurrentIndex()].TurnOffButton();
                // The particle starts at the coin's position added to its parent's position, so it
                // appears over the claimed step's coin.
                Events.OnCoinsParticle((Vector2) (this.rewardButtons[RewardsManager.GetCurrentIndex()].coin.GetPosition() +
                    this.rewardButtons[RewardsManager.GetCurrentIndex()].coin.GetParent().GetPosition()));

                // The configured step value applies only in the first circle. In later circles the
                // amount comes from the formula below; for example circle 1 and index 3 gives 2500
                // + 500*2 + 1000 = 4500.
                int rewardAmount = RewardsManager.GetStepValues(RewardsManager.GetCurrentIndex()).stepRewardCurrency ;
                if (RewardsManager.GetCurrentCircle() > 0) {
                    rewardAmount = 2500 * RewardsManager.GetCurrentCircle() + 500 * (RewardsManager.GetCurrentIndex() - 1) + 1000 * RewardsManager.GetCurrentCircle();
                }

                // Credits, saves and calls ReceiveReward after 0.5 seconds. The amount is computed
                // beforehand, so it uses the index before the reward advances it.
                this.Sequence(this.Delay(0.5f, () => {
                    CounterManager.AddCurrency(rewardAmount);
                    CounterManager.Save();
                    RewardsManager.ReceiveReward();
                }));

                // When a reward was claimed, hiding waits 1 second so the credit above runs first.
                // With no reward it hides at once.
                delay = 1;
            }

            this.isRewardAvailable = false;
                
            this.Sequence(this.Delay(delay, () => {
                this.Hide(() => {
                    // Opened from startup (None) or the menu, it returns to Menu; any other origin
                    // goes to Finish.
                    switch (StatesManager.previousState) {
                        case StatesManager.State.None: {
                            StatesManager.ChangeState(StatesManager.State.Menu);
                            break;
                        }
                        case StatesManager.State.Menu: {
                            StatesManager.ChangeState(StatesManager.State.Menu);
                            break;
                        }
                        default: {
                            StatesManager.ChangeState(StatesManager.State.Finish);
                            break;
                        }
                    }
                });
            }));
        }

        public virtual void OnBackButtonClicked() {
            this.Hide(() => {
                switch (StatesManager.previousState) {
                    case StatesManager.State.None: {
                        StatesManager.ChangeState(StatesManager.State.Menu);
                        break;
                    }
                    case StatesManager.State.Menu: {
                        StatesManager.ChangeState(StatesManager.State.Menu);
                        break;
                    }
                    default: {
                        StatesManager.ChangeState(StatesManager.State.Finish);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// delay accumulates the entrance timing that the exit button waits for. For example, seven
        /// reward buttons start at 0.10 to 0.40 seconds and leave delay at 0.45. The fade branch
        /// instead leaves delay at 0.5.
        /// </summary>
        protected virtual void ShowDailyReward() {
            float delay = 0.1f;
            
            // Only a menu origin starts with the back button visible at full size, but the
            // availability branch below can deactivate it or re-animate it.
            if (StatesManager.previousState == StatesManager.State.Menu) {
                this.backButton.Activate();
                this.backButton.SetScale(1);
            } else {
                this.backButton.Deactivate();
            }

            if (StatesManager.previousState == StatesManager.State.None || 
                StatesManager.previousState == StatesManager.State.Menu) {

                this.title.SetScale(0.8f);
                this.title.Sequence(this.title.Scale(0.1f, 1).SetEase(DG.Tweening.Ease.OutSine));

                this.timerParent.SetScale(0.0);
                this.timerParent.Sequence(
                    this.timerParent.Delay(0.05f, () => {
                        this.timerParent.SetScale(0.8f);
                    }),
                    this.timerParent.Scale(0.1f, 1.0f).SetEase(DG.Tweening.Ease.OutSine));

                for (int i = 0; i < this.rewardButtons.Length; i++) {
                    DailyRewardButton button = this.rewardButtons[i];
                    button.SetScale(0.0);
                    button.Sequence(
                        button.Delay(delay),
                        button.Finish(() => { button.SetScale(0.0); }),
                        button.Scale(0.2f, 1).SetEase(DG.Tweening.Ease.OutSine));
                    delay += 0.05f;
                }
            } else {
                this.parent.SetFade(0.0f);
                this.parent.Sequence(this.parent.Fade(0.4f, 1.0f).SetEase(DG.Tweening.Ease.OutQuad));
                delay += 0.4f;
            }

            // When a reward is available the claim button replaces the back button and appears 0.3
            // seconds after the entrance ends. Otherwise the back button scales in right when the
            // entrance ends.
            if (this.isRewardAvailable) {
                this.backButton.Deactivate();
                this.claimButton .Activate();
                this.claimButton.SetScale(0.0);
                this.claimButton.Sequence(
                    this.claimButton.Delay(delay + 0.3f, () => {
                        this.claimButton.SetScale(0.8f);
                    }),
                    this.claimButton.Scale(0.1, 1.0f).SetEase(DG.Tweening.Ease.OutSine));
            } else {
                this.claimButton.Deactivate();
                this.backButton.Activate();
                this.backButton.SetScale(0.0f);
                this.backButton.Sequence(
                    this.backButton.Delay(delay, () => {
                        this.backButton.SetScale(0.8f);
                    }),
                    this.backButton.Scale(0.1f, 1).SetEase(DG.Tweening.Ease.OutSine));
            }
        }

        /// <summary>
        /// Polls every frame, so the countdown keeps moving without any timer event and shows
        /// zero-padded hours, minutes and seconds.
        /// </summary>
        protected virtual void Update() {
            int nextStepTime = RewardsManager.GetNextStepTime();
            this.timer.SetData(
                Times.Decorate(Times.HoursLeft(nextStepTime)),
                Times.Decorate(Times.MinutesLeft(nextStepTime)),
                Times.Decorate(Times.SecondsLeft(nextStepTime))
            );
        }

    }
}
