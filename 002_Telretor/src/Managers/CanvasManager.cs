using Telretor.Entities;
using Telretor.Managers;
using Telretor.Presentations;
using UnityEngine;

namespace Telretor.Managers 
{
    /// <summary>
    /// Support class of CanvasManager
    /// MANAGING MAIN CANVAS, THEIR CAMERA, SCREENS AND UI OF THE SCENE
    /// </summary>
    public static class CanvasManager
    {
        /// <summary>
        /// Assigned by ScenesManager when the application has loaded; null during initialization.
        /// </summary>
        public static Entities.Canvas canvas;

        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationLoaded += OnApplicationLoaded;
        }

        /// <summary>
        /// Relies on ScenesManager having subscribed to ApplicationLoaded earlier than this class,
        /// so both the camera and the canvas already exist when this runs.
        /// </summary>
        private static void OnApplicationLoaded() {
            // After application loaded event initialized previous object camera assigned to the canvas
            canvas.GetComponent<UnityEngine.Canvas>().worldCamera = CameraManager.camera.GetCamera();
        }
    }
}
