/*
 * Counts consecutive perfect landings and raises streak events for the sound and other listeners.
 * A perfect landing adds one, a normal landing resets the count, and any other landing type leaves
 * it unchanged. Reset and ReviveState also reset the count.
 */
using DG.Tweening;

using UnityEngine;

using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;

namespace Telretor.Application.Managers {
    public static class StreakManager {
        #region FIELDS
        public static int index;
        #endregion

		public static void Initialize() {
			Subscribe();
		}

		private static void Subscribe() {
			Events.Reset += OnReset;
			Events.ReviveState += OnReviveState;

			Events.PlayerLanded += OnPlayerLanded;
		}

		public static void OnReset() {
			Reset();
		}

		public static void OnReviveState() {
			Reset();
		}

		#region Handlers
		private static void OnPlayerLanded(Plate plate, Character.PerfectLandingType perfectLandingType) {
			switch (perfectLandingType) {
				case Character.PerfectLandingType.Normal: Reset(); break;
				case Character.PerfectLandingType.Perfect: Update(); break;
			}
		}
		#endregion

		#region Methods
		public static void Reset() {
			index = 0;

			// StreakReset comes before StreakUpdated, so handlers of the update already see index
			// 0.
			Events.OnStreakReset();
			Events.OnStreakUpdated();
		}

		private static void Update() {
			index++;

			Events.OnStreakUpdated();

			switch (index) {
				// Perfect fires only when the count reaches exactly 3. Later perfect landings in
				// the same streak do not raise it again.
				case 3: Events.OnPerfect(); break;
			}
		}
		#endregion
	}
}
