/*
 * Drives the main menu screen, which shows on the menu state event and hides on the game, store,
 * settings, daily reward and missions states. It presents either race mode (level text and endless
 * button) or endless mode (best score and classic button). The mode-change handlers animate the
 * swap, and OnMenuState reuses them when returning from the finish state. Subscribe and
 * Unsubscribe must stay paired so each handler is attached only once.
 */
using DG.Tweening;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
	public class Menu : Screen
	{
		[Header("Menu References")]
		public Text text;
		public Text modeText;
		public Text bestScore;

		public Button modeSwitch;

		public Node buttonClassic;
		public Node buttonEndless;

		public Spine spine;

		public override void Subscribe()
		{
			Events.MenuState += OnMenuState;
			Events.GameState += OnGameState;
			Events.StoreState += OnStoreState;
			Events.SettingsState += OnSettingsState;
			Events.DailyRewardState += OnDailyRewardState;
			Events.MissionsState += OnMissionsState;

			Events.GameModeChangedToEndless += OnGameModeChangedToEndless;
			Events.GameModeChangedToNormal += OnGameModeChangedToNormal;
		}

		public override void Unsubscribe()
		{
			Events.MenuState -= OnMenuState;
			Events.GameState -= OnGameState;
			Events.StoreState -= OnStoreState;
			Events.SettingsState -= OnSettingsState;
			Events.DailyRewardState -= OnDailyRewardState;
			Events.MissionsState -= OnMissionsState;


			Events.GameModeChangedToEndless -= OnGameModeChangedToEndless;
			Events.GameModeChangedToNormal -= OnGameModeChangedToNormal;
		}

		protected override void OnStartShowing()
		{
			base.OnStartShowing();

			// Restores full scale, because the mode-change sequences scale these elements to zero
			// and back.
			modeText.SetScale(1);
			text.SetScale(1);
			bestScore.SetScale(1);
			text.SetData(CounterManager.values.level);

			// Every 4 seconds the spine character is stopped, reset and restarted on "Idle",
			// looping for as long as the sequence runs. The loop of an earlier showing is stopped
			// first, so only one runs.
			spine.StopTweens();
			spine.Sequence(
				spine.Delay(4),
				spine.Finish(() =>
				{
					spine.StopAnimations();
					spine.Reset();

					spine.StartAnimation("Idle");
				}),
				spine.Loops()
			);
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
			Show();

			// Coming back from the finish state reuses the animated mode handlers, so the label
			// and counters tween in instead of switching at once as in the branch below.
			if (StatesManager.previousState == StatesManager.State.Finish)
			{
				switch (LevelsManager.GetGameMode())
				{
					case LevelsManager.GameMode.Normal:
						OnGameModeChangedToNormal();
						break;

					case LevelsManager.GameMode.Endless:
						OnGameModeChangedToEndless();
						break;
				}

				// Returning here keeps the instant setup below from overriding the elements the
				// handlers are animating.
				return;
			}

			// Any other previous state sets the final layout immediately. Race mode keeps the
			// level text and the endless button, and endless mode keeps the best score and the
			// classic button.
			switch (LevelsManager.GetGameMode())
			{
				case LevelsManager.GameMode.Normal:
					modeText.SetText("RACE MODE");
					bestScore.Destroy();
					text.Create(true);
					buttonClassic.Destroy();
					buttonEndless.Create(true);

					break;

				case LevelsManager.GameMode.Endless:
					modeText.SetText("ENDLESS MODE");
					bestScore.Create(true);
					bestScore.SetData(CounterManager.values.score.best);
					text.Destroy();
					buttonClassic.Create(true);
					buttonEndless.Destroy();

					break;
			}
		}

		protected virtual void OnGameState()
		{
			Hide();
		}

		protected virtual void OnStoreState()
		{
			Hide();
		}

		protected virtual void OnMissionsState()
		{
			Hide();
		}

		protected virtual void OnSettingsState()
		{
			Hide();
		}

		protected virtual void OnDailyRewardState()
		{
			Hide();
		}

		protected virtual void OnGameModeChangedToEndless()
		{
			buttonClassic.Create(true);
			buttonEndless.Destroy();

			// Stopping earlier tweens keeps a quick second switch from overlapping sequences on
			// the label. The text changes while the scale is 0, between the 0.1 s shrink and the
			// 0.1 s grow.
			modeText.StopTweens();
			modeText.Sequence(
				modeText.Scale(0.1f, 0).SetEase(Ease.InSine),
				modeText.Finish(() =>
				{
					modeText.SetText("ENDLESS MODE");
				}),
				modeText.Scale(0.1f, 1).SetEase(Ease.OutSine)
			);

			// The level text only shrinks and is destroyed once its 0.1 s shrink ends.
			text.StopTweens();
			text.Sequence(
				text.Scale(0.1f, 0).SetEase(Ease.InSine),
				text.Finish(() =>
				{
					text.Destroy();
				})
			);

			bestScore.StopTweens();
			bestScore.Create(true);
			// Starting at scale 0, it grows over 0.1 s after a 0.1 s delay, as the old label
			// reaches zero; the best score is read inside that delay callback.
			bestScore.SetScale(0);
			bestScore.Sequence(
				bestScore.Delay(0.1f, () =>
				{
					bestScore.SetData(CounterManager.values.score.best);
				}),
				bestScore.Scale(0.1f, 1).SetEase(Ease.InSine)
			);
		}

		protected virtual void OnGameModeChangedToNormal()
		{
			buttonClassic.Destroy();
			buttonEndless.Create(true);

			modeText.StopTweens();
			modeText.Sequence(
				modeText.Scale(0.1f, 0).SetEase(Ease.InSine),
				modeText.Finish(() =>
				{
					modeText.SetText("RACE MODE");
				}),
				modeText.Scale(0.1f, 1).SetEase(Ease.OutSine)
			);

			// Mirrors the endless handler: the best score shrinks and is destroyed, while the
			// level text is created at scale 0 and grows in after 0.1 s.
			bestScore.StopTweens();
			bestScore.Sequence(
				bestScore.Scale(0.1f, 0).SetEase(Ease.InSine),
				bestScore.Finish(() =>
				{
					bestScore.Destroy();
				})
			);

			text.StopTweens();
			text.Create(true);
			text.SetScale(0);
			text.Sequence(
				text.Delay(0.1f, () =>
				{
					text.SetData(CounterManager.values.level);
				}),
				text.Scale(0.1f, 1).SetEase(Ease.InSine)
			);
		}

		public virtual void OnSettingsButtonClicked()
		{
			StatesManager.ChangeState(StatesManager.State.Settings);
		}

		public virtual void OnModeSwitchButtonClicked()
		{
			// No UI changes here; the screen updates only when a GameModeChanged event reaches its
			// handlers.
			LevelsManager.SwitchGameMode();
		}

		public virtual void OnMissionsButtonClicked()
		{
			StatesManager.ChangeState(StatesManager.State.Missions);
		}

		public virtual void OnDailyRewardButtonClicked()
		{
			StatesManager.ChangeState(StatesManager.State.DailyReward);
		}

		public virtual void OnStoreButtonClicked()
		{
			StatesManager.ChangeState(StatesManager.State.Store);
		}
	}
}
