using Telretor.Application;

namespace Telretor.Application.Managers {
	public static class UpdatesManager {
		public static void Initialize() {
			Subscribe();
		}

		#region Event
		private static void Subscribe() {
			Telretor.Events.ApplicationUpdated += OnApplicationUpdated;
		}

		/// <summary>
		/// Re-raises every ApplicationUpdated as the Telretor.Application Update event.
		/// </summary>
		private static void OnApplicationUpdated() {
			Telretor.Application.Events.OnUpdate();
		}
		#endregion
	}
}
