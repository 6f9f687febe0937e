// Stand-in for UnityEngine.Input (the engine is absent): one finger/mouse whose state the host sets, edges computed per frame;
// the phone has no keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        B = 98, C = 99, D = 100, E = 101, G = 103, R = 114, S = 115, V = 118, X = 120
    }

    public static class Input
    {
        private static readonly Queue<bool> pointerChanges = new Queue<bool>();
        private static bool pointerQueued;
        private static bool pointerDown;
        private static bool pointerPressed;
        private static Vector2 pointerPosition;
        private static Vector2 framePosition;

        /// Host hook: the finger (or mouse button 0) is down or up at that screen position (pixels, origin bottom left).
        /// A press and release between two frames are seen on two successive frames.
        public static void StandInPointer(bool down, Vector2 position)
        {
            pointerPosition = position;
            if (down == pointerQueued) return;
            pointerQueued = down;
            pointerChanges.Enqueue(down);
        }

        internal static void BeginFrame()
        {
            pointerPressed = false;
            if (pointerChanges.Count > 0)
            {
                bool down = pointerChanges.Dequeue();
                pointerPressed = down && !pointerDown;
                pointerDown = down;
            }
            framePosition = pointerPosition;
        }

        internal static void Reset()
        {
            pointerChanges.Clear();
            pointerQueued = pointerDown = pointerPressed = false;
            pointerPosition = framePosition = Vector2.zero;
        }

        public static Vector3 mousePosition
        {
            get { return new Vector3(framePosition.x, framePosition.y, 0f); }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && pointerDown;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && pointerPressed;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
