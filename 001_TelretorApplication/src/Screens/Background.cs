/*
 * Fades a full-screen background layer in or out as the application moves between states. State
 * events are wired up through Subscribe and Unsubscribe, and each handler calls Show or Hide. The
 * screen hides during Menu and Game and shows for daily reward, revive, tutorial, finish, missions
 * and settings. The show and hide hooks fade the background node, and the show fade always returns
 * to the opacity captured in Awake.
 */
namespace Telretor.Application.Screens {
	using DG.Tweening;

	using Telretor.Entities;
	using Telretor.Application.Managers;

	public class Background : Screen {

		public Node background;

		/// <summary>
		/// Opacity the background node has in the scene, used as the target of every fade-in.
		/// </summary>
		public float backgroundDefaultFade;

		/// <summary>
		/// Reads the fade before any show animation changes it, so the inspector value is kept as
		/// the resting opacity.
		/// </summary>
		protected void Awake () {
			this.backgroundDefaultFade = this.background.GetFade();
		}

		public override void Subscribe () {
			Events.MenuState += this.OnMenuState;
			Events.DailyRewardState += this.OnDailyRewardState;
			Events.GameState += this.OnGameState;
			Events.FinishState += this.OnFinishState;
			Events.SettingsState += this.OnSettingsState;
			Events.MissionsState += this.OnMissionsState;
			Events.ReviveState += this.OnReviveState;
			Events.TutorialState += this.OnTutorialState;
		}

		public override void Unsubscribe () {
			Events.MenuState -= this.OnMenuState;
			Events.DailyRewardState -= this.OnDailyRewardState;
			Events.GameState -= this.OnGameState;
			Events.FinishState -= this.OnFinishState;
			Events.SettingsState -= this.OnSettingsState;
			Events.MissionsState -= this.OnMissionsState;
			Events.ReviveState -= this.OnReviveState;
			Events.TutorialState -= this.OnTutorialState;
		}

		/// <summary>
		/// Starts at fully transparent and eases up to the default fade over 0.2 seconds, so each
		/// show begins from zero even if a hide was interrupted.
		/// </summary>
		protected override void OnStartShowing () {
			base.OnStartShowing();
            this.background.SetFade(0.0f);
            this.background.Sequence(this.background.Fade(0.2f, this.backgroundDefaultFade).SetEase(DG.Tweening.Ease.OutCubic));
		}

		protected override void OnFinishShowing () {
			base.OnFinishShowing();
		}

		/// <summary>
		/// Fades to zero over 0.2 seconds with an ease-in, mirroring the show animation.
		/// </summary>
		protected override void OnStartHiding () {
			base.OnStartHiding();
			this.background.Sequence(this.background.Fade(0.2f, 0.0f).SetEase(DG.Tweening.Ease.InCubic));
		}

		protected override void OnFinishHiding () {
			base.OnFinishHiding();
		}

		protected virtual void OnMenuState () {
			base.Hide();
		}

		protected virtual void OnDailyRewardState() {
            base.Show();
		}

        protected virtual void OnReviveState() {
            base.Show();
        }

		protected virtual void OnGameState () {
			base.Hide();
		}
        
        protected virtual void OnTutorialState () {
			base.Show();
		}

		protected virtual void OnFinishState () {
			base.Show();
		}
		
		protected virtual void OnMissionsState () {
			base.Show();
		}

		protected virtual void OnSettingsState () {
			base.Show();
		}

	}

}
