/*
 * Runs once the application starts. It creates a Control under the canvas, a ParticleCamera under
 * the camera, and a DirectionalMain under the Node on the camera's camera object.
 */
using UnityEngine;
using Telretor.Managers;
using Telretor.Application.Entities;
using Telretor.Entities;

namespace Telretor.Application.Managers
{
    public static class SceneManager
    {
        #region Methods

        public static void Initialize()
        {
            Subscribe();
        }

        private static void Subscribe()
        {
            Telretor.Events.ApplicationStarted     += OnApplicationStarted;
        }

        private static void OnApplicationStarted()
        {
            PrefabsManager.Instantiate<Control>().SetParent(CanvasManager.canvas, false);

            PrefabsManager.Instantiate<ParticleCamera>().SetParent(CameraManager.camera, false);
            PrefabsManager.Instantiate<DirectionalMain>()
                .SetParent(CameraManager.camera.GetCamera().GetComponent<Node>(), false);
        }

        #endregion
    }
}
