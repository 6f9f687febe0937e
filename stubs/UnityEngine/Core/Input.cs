// Stand-in for UnityEngine.Input (the engine is absent): one finger/mouse and keys whose state the host sets; edges are computed per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122
    }

    public static class Input
    {
        private static readonly Queue<bool> pointerChanges = new Queue<bool>();
        private static bool pointerQueued;
        private static bool pointerDown;
        private static bool pointerPressed;
        private static bool pointerReleased;
        private static Vector2 pointerPosition;
        private static Vector2 framePosition;
        private static Vector2 pointerDelta;
        private static readonly Queue<KeyValuePair<KeyCode, bool>> keyChanges = new Queue<KeyValuePair<KeyCode, bool>>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();

        /// Host hook: the finger (or mouse button 0) is down or up at that screen position (pixels, origin bottom left).
        /// A press and release between two frames are seen on two successive frames.
        public static void StandInPointer(bool down, Vector2 position)
        {
            pointerPosition = position;
            if (down == pointerQueued) return;
            pointerQueued = down;
            pointerChanges.Enqueue(down);
        }

        /// Host hook: a key goes down or up.
        public static void StandInKey(KeyCode key, bool down)
        {
            keyChanges.Enqueue(new KeyValuePair<KeyCode, bool>(key, down));
        }

        internal static void BeginFrame()
        {
            pointerPressed = pointerReleased = false;
            if (pointerChanges.Count > 0)
            {
                bool down = pointerChanges.Dequeue();
                pointerPressed = down && !pointerDown;
                pointerReleased = !down && pointerDown;
                pointerDown = down;
            }
            pointerDelta = pointerPressed ? Vector2.zero : pointerPosition - framePosition;
            framePosition = pointerPosition;

            keysPressed.Clear();
            keysReleased.Clear();
            while (keyChanges.Count > 0)
            {
                KeyValuePair<KeyCode, bool> change = keyChanges.Dequeue();
                if (change.Value && keysHeld.Add(change.Key)) keysPressed.Add(change.Key);
                else if (!change.Value && keysHeld.Remove(change.Key)) keysReleased.Add(change.Key);
            }
        }

        internal static void Reset()
        {
            pointerChanges.Clear();
            pointerQueued = pointerDown = pointerPressed = pointerReleased = false;
            pointerPosition = framePosition = pointerDelta = Vector2.zero;
            keyChanges.Clear();
            keysHeld.Clear();
            keysPressed.Clear();
            keysReleased.Clear();
        }

        public static bool touchSupported
        {
            get { return true; }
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

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && pointerReleased;
        }

        public static int touchCount
        {
            get { return pointerDown || pointerReleased ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = pointerPressed ? TouchPhase.Began : pointerReleased ? TouchPhase.Ended
                : pointerDelta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = framePosition, deltaPosition = pointerDelta, phase = phase };
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysPressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysReleased.Contains(key);
        }
    }
}
