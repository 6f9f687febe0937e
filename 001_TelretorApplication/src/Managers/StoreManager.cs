/*
 * Creates the store scene from its prefab when the application starts and keeps it in a static
 * field. The null check means a later ApplicationStarted reuses the existing scene instead of
 * creating another.
 */
using UnityEngine;

using DG.Tweening;

using Telretor;
using Telretor.Entities.Attributes;

using Telretor.Application;

using Telretor.Application.Entities;

namespace Telretor.Application.Managers {
    public static class StoreManager {
		public static StoreScene storeScene;

		public static void Initialize() {
			Subscribe();
		}

		private static void Subscribe() {
			Telretor.Events.ApplicationStarted += OnApplicationStarted;
		}

        private static void OnApplicationStarted() {
			if(storeScene == null) {
				storeScene = Telretor.Managers.PrefabsManager.Instantiate<StoreScene>();
            }
		}
    }
}
