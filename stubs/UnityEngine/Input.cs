// Stand-in for the Unity engine: keys, the mouse and touches, set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// True only on the first frame a key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        /// <summary>
        /// The host holds or releases a key.
        /// </summary>
        public static void SetKey(KeyCode key, bool hold)
        {
            if (hold && held.Add(key)) down.Add(key);
            if (!hold) held.Remove(key);
        }

        /// <summary>
        /// The host puts a finger down at the position, or moves the finger that is down.
        /// </summary>
        public static void SetTouch(Vector2 position)
        {
            if (touches.Count == 0 || touches[0].phase == TouchPhase.Ended)
            {
                touches.Clear();
                touches.Add(new Touch { position = position, phase = TouchPhase.Began });
            }
            else
                touches[0] = new Touch { position = position, phase = touches[0].phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved };
        }

        /// <summary>
        /// The host lifts the finger: its phase is Ended for the next frame, then it is gone.
        /// </summary>
        public static void Lift()
        {
            if (touches.Count > 0) touches[0] = new Touch { position = touches[0].position, phase = TouchPhase.Ended };
        }

        internal static void EndFrame()
        {
            down.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
                touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
