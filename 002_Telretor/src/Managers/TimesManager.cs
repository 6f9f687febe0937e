using UnityEngine;

namespace Telretor.Managers {
    /// <summary>
    /// Support class of TimesManager
    /// MANAGING TIMES IN THE PROJECT, FOR EXAMPLE, STOPING TIME IF APPLICATION PUSHED
    /// </summary>
    public static class TimesManager
    {
        private static float previousTimeScale;
        private static bool paused;

        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        /// <summary>
        /// The scale is saved on the first of repeated pauses (focus and pause both arrive), so a
        /// slowed or paused game scale is restored on resume.
        /// </summary>
        private static void OnApplicationPaused(bool audio) {
            if(!paused) previousTimeScale = Time.timeScale;
            paused = true;
            Time.timeScale = 0.0f;
        }

        /// <summary>
        /// Resumes at the scale saved on pause; a repeated resume changes nothing.
        /// </summary>
        private static void OnApplicationResumed() {
            if(paused) Time.timeScale = previousTimeScale;
            paused = false;
        }
    }
}
