// Stand-in for the Unity engine (Input, Touch, KeyCode): the state the host feeds for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323, Mouse1 = 324
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_Mouse;
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        /// <summary>
        /// Stored but ignored: fed input always makes at most one touch, with fingerId 0.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Settable here so the host can feed tilt, while in Unity this property is read-only.
        /// </summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);

        public static Vector3 mousePosition { get { return s_Mouse; } }
        /// <summary>
        /// Only button 0 is ever reported, and it follows the fed touch, unlike Unity, which reads
        /// each real mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        internal static void BeginFrame()
        {
            // A frame with no fed input has no touch at all, while in Unity a held finger stays in
            // the list as Stationary.
            s_Touches = new Touch[0];
            s_MouseDown = s_MouseUp = false;
            s_Down.Clear(); s_Up.Clear();
        }
        internal static void Feed(TouchPhase phase, Vector2 pos, Vector2 prev)
        {
            s_Touches = new[] { new Touch { fingerId = 0, position = pos, deltaPosition = pos - prev, phase = phase } };
            s_Mouse = pos;
            s_MouseDown = phase == TouchPhase.Began;
            s_MouseUp = phase == TouchPhase.Ended;
            s_MouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }
        internal static void FeedKey(KeyCode key, bool down)
        {
            if (down) { s_Down.Add(key); s_Held.Add(key); } else { s_Up.Add(key); s_Held.Remove(key); }
        }
        internal static void Clear() { BeginFrame(); s_Held.Clear(); s_MouseHeld = false; s_Mouse = Vector3.zero; }
    }
}
