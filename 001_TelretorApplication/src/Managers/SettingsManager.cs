/*
 * Fetches the application, sound and music settings objects from the platform settings by key and
 * keeps them in static fields for the other managers. Each lookup uses `as`, so an entry of
 * another type leaves that field null.
 */
using UnityEngine;

using Telretor;
using Telretor.Entities.Attributes;
using Telretor.Utilities.Files;

namespace Telretor.Application.Managers {
	public static class SettingsManager {
		public static Telretor.Application.Settings.ApplicationSettings application;
		public static Telretor.Application.Settings.SoundSettings sound;
		public static Telretor.Application.Settings.MusicSettings music;

		public static void Initialize() {
			application = Telretor.Platform.Settings.GetSettings()["settings.application"] as Telretor.Application.Settings.ApplicationSettings;
			sound = Telretor.Platform.Settings.GetSettings()["settings.sound"] as Telretor.Application.Settings.SoundSettings;
			music = Telretor.Platform.Settings.GetSettings()["settings.music"] as Telretor.Application.Settings.MusicSettings;
		}
	}
}
