/*
 * Shows the player's total currency in a corner counter and animates coins flying into it.
 * CurrencyChanged and OnStartShowing both rewrite the number from CounterManager.values.currency,
 * shortening large values with K or M. State handlers hide the counter during Game and Settings.
 * In the other subscribed states they show it, with dark text in the menu and white text
 * elsewhere. The CoinsParticle event takes a pooled coin and sends it from the given position to
 * the coin icon.
 */
namespace Telretor.Application.Screens {
	using UnityEngine;

	using Telretor.Entities;
	using Telretor.Managers;
	using Telretor.Application.Managers;
	using Telretor.Application.Entities;

	public class Currency : Screen {

        [Header("Currency References")]
		public Text text;
		public Node coinIcon;

		public override void Subscribe() {
			Events.CurrencyChanged += this.OnCurrencyChanged;
			Events.MenuState += this.OnMenuState;
			Events.DailyRewardState += this.OnDailyRewardState;
			Events.GameState += this.OnGameState;
			Events.FinishState += this.OnFinishState;
			Events.SettingsState += this.OnSettingsState;
			Events.MissionsState += this.OnMissionsState;
			Events.StoreState += this.OnStoreState;
			Events.CoinsParticle += this.OnCoinsParticle;
		}

		public override void Unsubscribe() {
			Events.CurrencyChanged -= this.OnCurrencyChanged;
			Events.MenuState -= this.OnMenuState;
			Events.DailyRewardState -= this.OnDailyRewardState;
			Events.GameState -= this.OnGameState;
			Events.FinishState -= this.OnFinishState;
			Events.SettingsState -= this.OnSettingsState;
			Events.MissionsState -= this.OnMissionsState;
			Events.StoreState -= this.OnStoreState;
			Events.CoinsParticle -= this.OnCoinsParticle;
		}

		protected override void OnStartShowing() {
			base.OnStartShowing();

			// Refreshes the number on every show, so changes made while the counter was hidden are
			// displayed.
			this.OnCurrencyChanged();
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

		/// <summary>
		/// The pooled coin is parented to this screen without keeping its world position, then
		/// moves from startPos to coinIcon.
		/// </summary>
		protected virtual void OnCoinsParticle (Vector2 startPos) {
			CoinToCounter coin = PoolsManager.CreateElement<CoinToCounter>();
			coin.SetParent(this, false);
			coin.StartMove(startPos, this.coinIcon);
		}

		protected virtual void OnMenuState() {
			base.Show();
			// Only the menu uses the dark text colour, while other visible states switch back to
			// white.
			this.SetTextDarkColor();
		}

		protected virtual void OnDailyRewardState() {
			base.Show();
			this.SetTextWhiteColor();
		}

		protected virtual void OnStoreState() {
			base.Show();
			this.SetTextWhiteColor();
		}

		protected virtual void OnGameState() {
			base.Hide();
		}

		protected virtual void OnFinishState() {
			base.Show();
			this.SetTextWhiteColor();
		}

		protected virtual void OnMissionsState() {
			base.Show();
			this.SetTextWhiteColor();
		}

		private void SetTextDarkColor () {
			this.text.SetColor(new Color32(30, 30, 40, 255));
		}

		private void SetTextWhiteColor () {
			this.text.SetColor(new Color32(255, 255, 255, 255));
		}

		protected virtual void OnSettingsState() {
			base.Hide();
		}

		protected virtual void OnCurrencyChanged() {
			string currency = GetNumberString(CounterManager.values.currency);
			this.text.SetData(currency);
		}

		/// <summary>
		/// Integer division truncates before the float division, keeping one decimal without
		/// rounding. For example, 1234567 gives 12 then 1.2, which prints "1.2M"; 1999 gives 19
		/// then 1.9, which prints "1.9K"; 1000 prints "1K". Values below 1000, including negatives,
		/// print unchanged.
		/// </summary>
		protected string GetNumberString(int number) {
			if (number >= 1000000) {
				return (number / 100000 / 10f).ToString() + "M";
			} else if (number >= 1000) {
				return (number / 100 / 10f).ToString() + "K";
			}

			return number.ToString();
		}

	}

}
