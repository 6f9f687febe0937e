/*
 * Updates shared materials in response to scheme and application events. A scheme change gives the
 * Plate material a randomly chosen numbered texture from Resources. When the application finishes,
 * the Preset and Plate colours and the fog are reset to white and the plate texture goes back to
 * 1002. Because SchemesManager raises SchemeChanged before SchemeUpdated, the texture swap happens
 * before the colour update.
 */
using DG.Tweening;

using UnityEngine;

using Telretor;
using Telretor.Entities.Attributes;

using Telretor.Application;

using Telretor.Managers;
using Telretor.Shaders;

namespace Telretor.Application.Managers {
	public static class ShadersManager {
		public static void Initialize() {
			Subscribe();
		}

		#region Event
		private static void Subscribe() {
			Telretor.Events.ApplicationFinished += OnApplicationFinished;
			Telretor.Application.Events.SchemeChanged += OnSchemeChanged;
			Telretor.Application.Events.SchemeUpdated += OnSchemeUpdated;
		}

		private static void OnApplicationFinished() {
			UpdateColors(Color.white);
			UpdatePlatesTexture(1002);
		}

		private static void OnSchemeUpdated() {
			UpdateColors();
		}
		#endregion

		#region Colors
		private static void UpdateColors() {
		}

		/// <summary>
		/// Sets the Preset and Plate materials to the same colour and passes the colour to the rect
		/// fog, so all three stay matched.
		/// </summary>
		private static void UpdateColors(Color color) {
			Material_Color.SetColor(MaterialsManager.GetMaterialByName("Preset"), color);
			Material_Color.SetColor(MaterialsManager.GetMaterialByName("Plate"), color);

			EffectsManager.SetRectFogColor(color);
		}
		#endregion

		#region Platess
		private static void OnSchemeChanged() {
			UpdatePlatesTexture(Math.Random(1002, 1024));
		}

		private static void UpdatePlatesTexture(int index) {
			// Loads the texture from Resources at "Textures/Plates/{index}", for example
			// "Textures/Plates/1002", and assigns it to the material's _BaseMap.
			MaterialsManager.GetMaterialByName("Plate").SetTexture("_BaseMap", Resources.Load<Texture>($"Textures/Plates/{index}"));
		}
		#endregion
	}
}
