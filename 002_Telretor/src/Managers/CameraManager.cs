using UnityEngine;
using Telretor.Managers;
using Telretor.Entities;

namespace Telretor.Managers 
{
    /// <summary>
    /// Support class of CameraManager
    /// MANAGING MAIN CAMERA OF THE SCENE
    /// </summary>
    public static class CameraManager
    {
        /// <summary>
        /// Assigned by ScenesManager when the application has loaded; null until then.
        /// </summary>
        public static Entities.Camera camera;

        public static void Initialize() { }
    }
}
