using UnityEngine;

namespace Telretor.Extensions
{
    public static class Renderer_Visibility
    {
        /// <summary>
        /// True when some corner or the centre of the renderer's bounds lies in front of the camera
        /// and inside its view.
        /// </summary>
        public static bool IsVisibleFrom(this Renderer renderer, UnityEngine.Camera camera)
        {
            var bounds = renderer.bounds;

            for (int i = 0; i < 9; i++)
            {
                var point = i == 8 ? bounds.center : bounds.center + Vector3.Scale(bounds.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var viewport = camera.WorldToViewportPoint(point);

                if (viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1) return true;
            }

            return false;
        }
    }
}
