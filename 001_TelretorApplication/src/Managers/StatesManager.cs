/*
 * Holds the screen state of the application and moves between states in response to level
 * completion, losing and application start. ChangeState ignores a request for the current state.
 * Otherwise it records the previous state, raises StateChanged and then the state's own events,
 * including Reset in some cases and the platform ad hooks. After a level ends, a pending daily
 * reward takes priority over active missions, which take priority over the finish screen.
 */
using Telretor;
using Telretor.Application;

using Character = Telretor.Application.Entities.Character;
using Telretor.Application.Entities;

using Telretor.Managers;

namespace Telretor.Application.Managers {
	public class StatesManager {
		public enum State {
			None,
			Pause,
			Menu,
			Game,
			Finish,
			Complete,
			Lose,
			Settings,
			Missions,
			DailyReward,
			Store,
			Revive,
			Tutorial
		}

		public static State currentState;
		public static State previousState;

		public static void Initialize() {
			Subscribe();
		}

		private static void Subscribe() {
			Telretor.Events.ApplicationStarted += OnApplicationStarted;

			Telretor.Application.Events.CompleteState += OnCompleteState;
			Telretor.Application.Events.LoseState += OnLoseState;
			Telretor.Application.Events.GameReviveSucceed += OnGameReviveSucceed;
		}

        private static void OnCompleteState() {
            // The order of these checks sets the priority: daily reward first, then missions, then
            // finish.
            if(Telretor.Managers.RewardsManager.GetState() == RewardsManager.State.Available) {
				ChangeState(State.DailyReward);
				return;
			}

			if(MissionsManager.IsAnyMissionActive()) {
				ChangeState(State.Missions);
				return;
			}

			ChangeState(State.Finish);
		}

        private static void OnLoseState() {
			// A loss right after a revive goes straight to the finish screen and skips the reward
			// and mission screens.
			if(previousState == State.Revive) {
				ChangeState(State.Finish);
				return;
			}

            if(Telretor.Managers.RewardsManager.GetState() == RewardsManager.State.Available) {
				ChangeState(State.DailyReward);
				return;
			}

			if(MissionsManager.IsAnyMissionActive()) {
				ChangeState(State.Missions);
                return;
			}

			ChangeState(State.Finish);
		}

		private static void OnApplicationStarted() {
			// On the first startup both checks fail, so the game always opens on the menu.
			if(CounterManager.values.isNotFirstStartup && Telretor.Managers.RewardsManager.GetState() == RewardsManager.State.Available) {
				ChangeState(State.DailyReward);
				return;
			}
			
			if(CounterManager.values.isNotFirstStartup && MissionsManager.IsAnyMissionActive()) {
				ChangeState(State.Missions);
				return;
			}

			ChangeState(State.Menu);
        }

		#region Revive
		private static void OnGameReviveSucceed() {
        }
        #endregion

        public static void ChangeState(State state) {
			if(currentState != state) {
				previousState = currentState;
				currentState = state;

				Telretor.Application.Events.OnStateChanged();

				switch (currentState) {
					case State.Menu: {
						Events.OnGameShowed();

						// Resets only when coming from no state or from the finish screen.
						// Returning to the menu from settings or the store keeps the current run.
						if (previousState == State.None || previousState == State.Finish) {
							Telretor.Application.Events.OnReset();
						}
						Telretor.Application.Events.OnMenu();
						// The ad result is ignored. The empty callback only satisfies the call.
						Telretor.Platform.Ad.OnMenu(result => { });
					} break;
					case State.Game: {
						Events.OnGameShowed();
						Telretor.Application.Events.OnGame();
						Telretor.Platform.Ad.OnGame(result => { });
					} break;
					case State.Finish: {
						Events.OnGameShowed();
						Telretor.Application.Events.OnFinish();
						// Coming back from settings does not trigger the finish ad again.
						if (previousState != State.Settings) {
							Telretor.Platform.Ad.OnFinish(result => { });
						}
					} break;
					case State.Complete: {
						Telretor.Application.Events.OnComplete();
					} break;
					case State.Lose: {
						Telretor.Application.Events.OnLose();
					} break;
					case State.Settings: {
						Telretor.Application.Events.OnSettings();
					} break;
					case State.Pause: {
						Telretor.Application.Events.OnPause();
					} break;
					case State.Missions: {
						// The reset happens only when this is the first state after startup, so
						// the level is prepared behind the missions screen.
						if(previousState == State.None) {
							Telretor.Application.Events.OnReset();
						}

						Telretor.Application.Events.OnMissions();
					} break;
					case State.DailyReward: {
						// The daily reward event is raised before the reset here, whereas missions
						// raise the reset first.
						Telretor.Application.Events.OnDailyReward();

						if(previousState == State.None) {
							Telretor.Application.Events.OnReset();
						}
					} break;
					case State.Store: {
						Telretor.Application.Events.OnStore();
						Telretor.Application.Events.OnGameHidden();
					} break;
					case State.Revive: {
						Telretor.Application.Events.OnRevive();
					} break;
					case State.Tutorial: {
						Telretor.Application.Events.OnTutorial();
					} break;
				}
			}
        }

        public static void ChangeStateToPrevious() {
			// Two calls in a row switch back and forth. From Menu to Settings, one call returns to
			// Menu and makes Settings the previous state.
			ChangeState(previousState);
        }
    }
}
