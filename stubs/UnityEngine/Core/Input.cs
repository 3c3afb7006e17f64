// Stand-in for Unity's UnityEngine.Input (no devices here): keys, axes and touches fed by Engine for one frame at a time; no mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new();
        internal static readonly Queue<Touch[]> touchQueue = new();
        static HashSet<KeyCode> down = new();
        static Touch[] current = Array.Empty<Touch>();

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
            current = touchQueue.Count > 0 ? touchQueue.Dequeue() : Array.Empty<Touch>();
        }

        internal static void Clear()
        {
            pendingKeys.Clear(); down.Clear(); touchQueue.Clear();
            current = Array.Empty<Touch>();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Here only the arrow keys drive the two axes, and any other name gives 0, unlike Unity,
        /// which by default also reads WASD and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow)
            : axisName == "Vertical" ? Axis(KeyCode.UpArrow, KeyCode.DownArrow) : 0f;
        static float Axis(KeyCode plus, KeyCode minus) => (down.Contains(plus) ? 1f : 0f) - (down.Contains(minus) ? 1f : 0f);
        // No mouse here: the host's input is keys and touches.
        public static bool GetButtonDown(string buttonName) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
    }

    public enum KeyCode
    {
        D = 100, K = 107, L = 108, N = 110, P = 112, R = 114, S = 115, U = 117,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }
}
