/*
 * Reads the platform configuration from one JSON resource into static fields and indexes the
 * game's settings assets by name on demand. Initialize has to run first: until it does, the
 * bundle, development and settings fields stay null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Telretor.Platform
{
    /// <summary>
    /// The platform settings that the game ships in Resources (settings.platform), and the game's
    /// own settings assets under Resources/Settings, by asset name.
    /// </summary>
    public class Settings : Structure
    {
        public class Publisher
        {
            public enum Type
            {
                Telbetor
            }
        }

        private class Data
        {
            public string bundle;
            public Development development;
            public Settings settings;
        }

        public static Development development;
        /// <summary>
        /// Inside this class, Settings and Development name the nested types inherited from
        /// Structure, not this class itself.
        /// </summary>
        public static Settings settings;
        private static string bundle;
        private static Dictionary<string, ScriptableObject> assets;

        public static void Initialize()
        {
            var data = Json.Get<Data>("settings.platform");
            bundle = data.bundle;
            development = data.development;
            settings = data.settings;
        }

        public static string GetApplicationBundle() => bundle;

        /// <summary>
        /// Loads every asset in Resources/Settings on the first call and returns the same cached
        /// dictionary after that; two assets with the same name make ToDictionary throw.
        /// </summary>
        public static Dictionary<string, ScriptableObject> GetSettings() => assets ??= Resources.LoadAll<ScriptableObject>("Settings").ToDictionary(asset => asset.name);
    }
}
