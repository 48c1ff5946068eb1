// Stand-in for UnityEngine (Unity engine), written for this project: Input, fed by the simulation members below.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, Mouse0 = 323, Mouse1 = 324 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>State is set by the simulation members (simulatedMousePosition, SimulateMouseButton, SimulateTouch, SimulateKey, SimulateAxis);
    /// "Down"/"Up" flags and touches last until the end of the next PlayerLoop.Step.</summary>
    public static class Input
    {
        static readonly bool[] s_held = new bool[3], s_down = new bool[3], s_up = new bool[3];
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => simulatedMousePosition;
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_up[button];
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_held[button];
        public static int touchCount => s_touches.Count;
        public static Touch GetTouch(int index) => s_touches[index];
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out var v) ? v : 0f;

        // ---- simulation ----
        public static Vector3 simulatedMousePosition { get; set; }
        /// <summary>Press (pressed=true) or release a mouse button: sets the held state and the Down/Up flag for the next frame.</summary>
        public static void SimulateMouseButton(int button, bool pressed)
        {
            if (s_held[button] == pressed) return;
            s_held[button] = pressed;
            (pressed ? s_down : s_up)[button] = true;
        }
        /// <summary>Adds a touch seen during the next frame only.</summary>
        public static void SimulateTouch(Touch touch) => s_touches.Add(touch);
        public static void SimulateKey(KeyCode key, bool pressed)
        {
            if (pressed ? s_keys.Add(key) : s_keys.Remove(key)) { if (pressed) s_keysDown.Add(key); }
        }
        public static void SimulateAxis(string axisName, float value) => s_axes[axisName] = value;

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_down[i] = s_up[i] = false;
            s_touches.Clear(); s_keysDown.Clear();
        }
        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_held[i] = false;
            s_keys.Clear(); s_axes.Clear(); simulatedMousePosition = Vector3.zero;
        }
    }
}
