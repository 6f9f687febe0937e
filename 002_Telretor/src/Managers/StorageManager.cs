/*
 * Thin wrapper over PlayerPrefs that the other managers use for persisted values; setters change
 * values that Save then writes to disk. It is initialized before the managers that read storage,
 * so the development clearStorage setting wipes everything before they load.
 */
using UnityEngine;
using Telretor.Platform;

namespace Telretor.Managers 
{
    public static class StorageManager
    {
        public static void Initialize() {
            // Clearing storage for easy debugging
            if(Settings.development.clearStorage) {
                Clear();
            }
        }

        #region Gets
        public static int GetInt(string key, int value = 0) => PlayerPrefs.GetInt(key, value);
        public static float GetFloat(string key, float value = 0.0f) => PlayerPrefs.GetFloat(key, value);
        public static string GetString(string key, string value = "") => PlayerPrefs.GetString(key, value);
        /// <summary>
        /// Bools are stored as 1 or 0, and a missing key returns the default: GetBool on an unset
        /// key with true reads 1, so it returns true.
        /// </summary>
        public static bool GetBool(string key, bool value = false) => PlayerPrefs.GetInt(key, value ? 1 : 0) == 1;
        #endregion

        #region Sets
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        #endregion

        #region Actions
        /// <summary>
        /// A missing key counts as 0, so IncreaseInt on it stores just the increment.
        /// </summary>
        public static void IncreaseInt(string key, int value = 1) => PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
        public static void DecreaseInt(string key, int value = 1) => PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - value);
        #endregion

        public static void Save() => PlayerPrefs.Save();
        public static void Clear() {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
