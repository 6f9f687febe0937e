/*
 * Shows the end-of-level result screen after a successful level. It offers either a next-race
 * button or a double-reward ad with a delayed "no thanks" option. OnFinishState opens it only when
 * the previous level succeeded. OnStartShowing resets every button, refreshes the reward texts,
 * starts looping decoration and crown animations and picks which buttons are active. AnimateShow
 * adds the scale-in and the no-thanks delay, but only when the screen was not reached from
 * Settings. Both the button choice and the reward text come from the coins earned in the game,
 * CounterManager.values.currencyGame.
 */
namespace Telretor.Application.Screens {

	using UnityEngine;
	using DG.Tweening;

	using Telretor.Entities;
	using Telretor.Managers;
	using Telretor.Application.Managers;
	using Telretor.Application.Entities;
	using Telretor.Platform;

	public class Complete : Screen {

		[Header("Complete References")]
		public Node decoration;
		public Node crown;
		public Node parent;
		public Node nextRaceButton;
		public Node doubleRewardButton;
		public Node noThanksButton;
		public Node spawnPosition;

		/// <summary>
		/// Only the crown position is captured, in Awake; coinDefaultPosition is not assigned
		/// anywhere in this class.
		/// </summary>
		protected Vector3 crownDefaultPosition;
		protected Vector3 coinDefaultPosition;

		public Text text1;
		public Text text2;
		public Text text3;

		public Text multiplierRewardText;
		public Text coinsAmountText;

		/// <summary>
		/// Seconds the no-thanks button stays hidden after the screen animates in.
		/// </summary>
		public float timerMax;

		protected void Awake () {
			this.crownDefaultPosition = this.crown.GetPosition();
		}

		public override void Subscribe () {
			Events.MenuState += this.OnMenuState;
			Events.FinishState += this.OnFinishState;
			Events.SettingsState += this.OnSettingsState;
			Events.CoinToCounterFinish += this.OnCoinToCounterFinish;
        }

		public override void Unsubscribe () {
			Events.MenuState -= this.OnMenuState;
			Events.FinishState -= this.OnFinishState;
			Events.SettingsState -= this.OnSettingsState;
			Events.CoinToCounterFinish -= this.OnCoinToCounterFinish;
		}

		protected override void OnStartShowing () {
			base.OnStartShowing();

			// Deactivates all three buttons before the branch below, so only the set chosen by
			// IsShowRewardButton is left active.
			this.ResetButtonsState();
			this.UpdateDoubleRewardButtonInfo();

			// Removes both texts so that exactly one of them is recreated by the level-type check
			// below.
			this.text2.Destroy();
			this.text3.Destroy();

			// Resets rotation and scale first so the looping tweens do not build on values left
			// from an earlier showing.
			this.decoration.SetRotation(0.0f, 0.0f, 0.0f);
			this.decoration.SetScale(1.0f);

            this.decoration.Spawn(
                this.decoration.Sequence(this.decoration.RotateBy(3.0f, 0.0f, 0.0f, -150.0f),
                this.decoration.Loops(DG.Tweening.LoopType.Incremental)),
                this.decoration.Sequence(this.decoration.Scale(1f, 0.8f).SetEase(DG.Tweening.Ease.InOutSine),
                                         this.decoration.Scale(1f, 1f).SetEase(DG.Tweening.Ease.InOutSine),
                                         this.decoration.Loops()));

            this.crown.Sequence(this.crown.RotateBy(3.0f, 0.0f, -150.0f, 0.0f),
                                this.crown.Loops(DG.Tweening.LoopType.Incremental));

			// Uses the type of the level two before the counter's current level: Bonus shows
			// text3, any other type shows text2.
			if (LevelsManager.GetLevelType(CounterManager.values.level - 2) == LevelsManager.LevelType.Bonus)
				this.text3.Create(true);
			else
				this.text2.Create(true);

			if (this.IsShowRewardButton()) {
				this.doubleRewardButton.Activate();
				this.noThanksButton.Activate();
            } else {
				this.nextRaceButton.Activate();
			}
		}

		protected override void OnFinishShowing () {
			base.OnFinishShowing();
		}

		protected override void OnStartHiding () {
			base.OnStartHiding();
		}

		protected override void OnFinishHiding () {
			base.OnFinishHiding();
		}

		protected virtual void OnMenuState () {
			base.Hide();
		}

		protected virtual void OnFinishState () {
			// Nothing is shown after a failed level, and coming back from Settings redisplays the
			// screen without replaying the scale-in and the no-thanks delay.
			if (LevelsManager.previousLevelSuccess) {
				base.Show();
				if (StatesManager.previousState != StatesManager.State.Settings) {
					this.AnimateShow();
				}
			}
		}

		protected virtual void OnSettingsState () {
			base.Hide();
		}

		/// <summary>
		/// Plays a rewarded ad. On success it spawns a coin particle from spawnPosition and grants
		/// the bonus coins; on failure it shakes the button. Any other result is ignored.
		/// </summary>
		public virtual void OnDoubleRewardButtonClicked () {
            Ad.Show(Ad.Type.Incentivized, result => {
                switch (result) {
                    case Ad.Result.Succeed: {
                        Events.OnCoinsParticle(this.spawnPosition.GetPosition());
                        CounterManager.AddBonusCoinsForAdvertising();
                        break;
                    }
                    case Ad.Result.Failed: {
                        this.doubleRewardButton.GetComponent<AdButton>().Shake();
                        break;
                    }
                }
            });
		}

		public virtual void OnNextButtonClicked () {
			CounterManager.TransferGameCurrency(true);
		}

		protected virtual void OnCoinToCounterFinish () {

		}

		/// <summary>
		/// Hides the no-thanks button, then reactivates it after timerMax seconds through a delayed
		/// sequence callback.
		/// </summary>
		protected virtual void ShowNothanksButton () {
			this.noThanksButton.Deactivate();
			this.noThanksButton.Sequence(
				this.noThanksButton.Delay(this.timerMax),
				this.noThanksButton.Finish(() => {
					this.noThanksButton.Activate();
				})
			);
		}

		/// <summary>
		/// Shows the multiplier and the multiplied total, for example 40 game coins with a
		/// multiplier of 3 shows 3 and 120.
		/// </summary>
		protected virtual void UpdateDoubleRewardButtonInfo () {
			this.multiplierRewardText.SetData(new int[] {SettingsManager.application.multiplierReward});
			this.coinsAmountText.SetData(new int[] {CounterManager.values.currencyGame * SettingsManager.application.multiplierReward});
		}

		protected virtual void ResetButtonsState () {
			this.noThanksButton.Deactivate();
			this.nextRaceButton.Deactivate();
			this.doubleRewardButton.Deactivate();
		}

		/// <summary>
		/// True when the game coins reach the configured minimum. For example, with a minimum of
		/// 50, 50 coins shows the ad offer and 49 shows only the next-race button.
		/// </summary>
		protected virtual bool IsShowRewardButton () {
			return CounterManager.values.currencyGame >= SettingsManager.application.minimalCoinsCountToShowRewardButton;
		}

		/// <summary>
		/// The panel scales in first, and the chosen button follows 0.4 seconds later over 0.3
		/// seconds.
		/// </summary>
		protected void AnimateShow () {
			this.ScaleFromZero(this.parent, 0.0f, 0.3f);
			if (this.IsShowRewardButton()) {
				this.ScaleFromZero(this.doubleRewardButton, 0.4f, 0.3f);
				this.ShowNothanksButton();
            } else {
				this.ScaleFromZero(this.nextRaceButton, 0.4f, 0.3f);
			}
		}

	}

}
