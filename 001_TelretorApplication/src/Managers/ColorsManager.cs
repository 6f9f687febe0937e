using UnityEngine;

using Telretor;
using Telretor.Managers;

namespace Telretor.Application.Managers {
	/// <summary>
	/// The colours that the store's colour pickers offer for skins and hats (from
	/// ApplicationSettings), and the one picked, which StoreColorPickerElement saves as an index
	/// into them under "colors.color.Skin" / "colors.color.Hat".
	/// </summary>
	public static class ColorsManager {
		/// <summary>
		/// The shared "Player" and "Hats" materials, which the player and the revive screen wear,
		/// hold the saved colours from the start and follow each pick.
		/// </summary>
		public static void Initialize() {
			OnColorSkinChanged(GetSavedColor(ItemsManager.ItemType.Skin));
			OnColorHatChanged(GetSavedColor(ItemsManager.ItemType.Hat));

			Telretor.Application.Events.ColorSkinChanged += OnColorSkinChanged;
			Telretor.Application.Events.ColorHatChanged += OnColorHatChanged;
		}

		private static void OnColorSkinChanged(Color color) {
			MaterialsManager.GetMaterialByName("Player").SetColor(color);
		}

		private static void OnColorHatChanged(Color color) {
			MaterialsManager.GetMaterialByName("Hats").SetColor(color);
		}

		/// <summary>
		/// Entry 0 is the default colour. Types without a picker have no colours.
		/// </summary>
		public static Color[] GetDefinedColors(ItemsManager.ItemType type) {
			switch (type) {
				case ItemsManager.ItemType.Skin:
					return SettingsManager.application.storeSkinColors;
				case ItemsManager.ItemType.Hat:
					return SettingsManager.application.storeHatColors;
			}

			return new Color[0];
		}

		/// <summary>
		/// With nothing saved, or with the -1 saved for a colour outside the list, the default
		/// colour.
		/// </summary>
		public static Color GetSavedColor(ItemsManager.ItemType type) {
			var colors = GetDefinedColors(type);
			var index = StorageManager.GetInt(string.Format("{0}.{1}", "colors.color", type), 0);

			return index >= 0 && index < colors.Length ? colors[index] : colors[0];
		}
	}
}
