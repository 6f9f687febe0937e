/*
 * Keeps a set of colour schemes loaded from Resources and switches to a random one when the
 * application starts and after a Reset that follows a successful level. UpdateScheme never picks
 * the current or the previous scheme again. SetScheme records the previous scheme and raises the
 * change events that other managers listen to. Initialize must run before ApplicationStarted fires
 * so that the schemes array is filled.
 */
using UnityEngine;

using Telretor;
using Telretor.Entities.Attributes;

namespace Telretor.Application.Managers {
	public static class SchemesManager {
		private static Telretor.Application.Settings.Scheme[] schemes;

		public static Telretor.Application.Settings.Scheme previousScheme;
		public static Telretor.Application.Settings.Scheme currentScheme;

		public static Telretor.Application.Settings.SchemeObstacles schemeObstacles;

		// public
		public static void Initialize() {
			Subscribe();

			schemes = Resources.LoadAll<Telretor.Application.Settings.Scheme>("Schemes/Base/");
			schemeObstacles = Resources.Load<Telretor.Application.Settings.SchemeObstacles>("Schemes/scheme.obstacles");
		}

		// private
		#region Event
		private static void Subscribe() {
			Telretor.Events.ApplicationStarted += OnApplicationStarted;
			Telretor.Application.Events.Reset += OnReset;
		}

		private static void OnApplicationStarted() {
			UpdateScheme();
		}

		private static void OnReset() {
			// A reset after a failed level keeps the current scheme.
			if(LevelsManager.previousLevelSuccess) {
				UpdateScheme();
			}
		}
		#endregion

		#region Scheme
		public static void SetScheme(Telretor.Application.Settings.Scheme scheme) {
			// SchemeChanged fires only when the scheme is actually different, and it always comes
			// before SchemeUpdated. Setting the same scheme again raises only SchemeUpdated.
			if (currentScheme != scheme) {
				previousScheme = currentScheme;
				currentScheme = scheme;

				Telretor.Application.Events.OnSchemeChanged();
				Telretor.Application.Events.OnSchemeUpdated();
			} else {
				Telretor.Application.Events.OnSchemeUpdated();
			}
		}

		private static void UpdateScheme() {
			var random = currentScheme;
			// The loop starts with the current scheme, so it always draws at least once. It keeps
			// drawing until the pick differs from both the current and the previous scheme. With
			// schemes A, B and C, current B and previous A, only C is accepted.
			while(random == currentScheme || random == previousScheme) {
				random = Array_Random.Random(schemes);
			}

			SetScheme(random);
		}

		public static Color32 GetRandomDeadlyObstacleColor() {
			if(schemeObstacles.deadlyObstacleColors.Length > 0) {
				return Array_Random.Random<Color32>(schemeObstacles.deadlyObstacleColors);
			}

			// Used when the obstacle settings list no colours.
			return Color.red;
		}
		#endregion
	}
}
