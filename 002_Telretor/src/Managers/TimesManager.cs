using UnityEngine;

namespace Telretor.Managers {
    /// <summary>
    /// Support class of TimesManager
    /// MANAGING TIMES IN THE PROJECT, FOR EXAMPLE, STOPING TIME IF APPLICATION PUSHED
    /// </summary>
    public static class TimesManager
    {
        private static float previousTimeScale;

        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        /// <summary>
        /// The previous scale is saved but resume always sets 1, so a slowed or paused game scale
        /// is not restored.
        /// </summary>
        private static void OnApplicationPaused(bool audio) {
            previousTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
        }

        /// <summary>
        /// Always resumes at normal speed.
        /// </summary>
        private static void OnApplicationResumed() {
            Time.timeScale = 1.0f;
        }
    }
}
