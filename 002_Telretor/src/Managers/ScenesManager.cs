/*
 * Builds the scene once the application has loaded: the main camera, the first canvas prefab,
 * every prefab under Misc, and every Presentation prefab placed under the canvas in ascending
 * orderInParent. CanvasManager, initialized after this manager, reads the camera and canvas fields
 * in its own ApplicationLoaded handler.
 */
using System.Linq;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Presentations;
using UnityEngine;

namespace Telretor.Managers 
{
    public static class ScenesManager 
    {
        public static void Initialize() {
            Subscribe();
        }

        private static void Subscribe() {
            Events.ApplicationLoaded += OnApplicationLoaded;
        }

        private static void OnApplicationLoaded() {
            CameraManager.camera = PrefabsManager.Instantiate<Entities.Camera>("Cameras/camera.main");
            CanvasManager.canvas = PrefabsManager.Instantiate<Entities.Canvas>();

            foreach(var prefab in PrefabsManager.GetPrefabs("Misc")) {
                PrefabsManager.Instantiate(prefab);
            }

            var presentations = PrefabsManager.GetPrefabs<Presentation>().OrderBy(presentation => presentation.orderInParent);

            foreach(var presentation in presentations) {
                PrefabsManager.Instantiate(presentation).SetParent(CanvasManager.canvas, false);
            }
        }
    }
}
