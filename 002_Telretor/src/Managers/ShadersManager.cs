/*
 * Caps Shader.globalMaximumLOD at 1000 while the application is paused and raises it to 9001 on
 * resume; shader parts with a LOD above the cap are not used.
 */
using Telretor.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Managers 
{
    public static class ShadersManager
    {
        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        private static void OnApplicationPaused(bool sound) {
            Shader.globalMaximumLOD = 1000;
        }

        private static void OnApplicationResumed() {
            Shader.globalMaximumLOD = 9001;
        }
    }
}
