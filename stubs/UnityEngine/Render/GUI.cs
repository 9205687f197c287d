// Stand-in for the Unity engine (GUI immediate-mode controls, GUITexture): written for this project's build,
// not Unity's code. Nothing is drawn or heard; state is kept as set. OnGUI runs once a frame; what it draws is listed in
// GUI.Drawn. GUI coordinates have their origin top-left, y down. As in Unity, a press belongs to the first control drawn under
// it, and that control is clicked when the release comes inside it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUI
    {
        // Stand-in only: what the last frame's OnGUI calls drew, e.g. "Button 'RESET SAVE' (10,10,200,50)"; cleared as a frame's GUI begins.
        public static readonly List<string> Drawn = new List<string>();

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        static int s_Behaviour, s_Control;
        static long s_Hot = -1;
        static Vector2 s_DownAt;
        static GUI() { Host.Resetting += () => { Drawn.Clear(); s_Hot = -1; }; }

        internal static void BeginFrame()
        {
            Drawn.Clear();
            s_Behaviour = 0; s_Control = 0;
            if (Input.GetMouseButtonDown(0)) { s_Hot = -1; s_DownAt = Mouse; }
        }
        // Unity's GUIUtility.BeginGUI: each OnGUI starts with the GUI state reset.
        internal static void BeginBehaviour()
        {
            s_Behaviour++; s_Control = 0;
            color = backgroundColor = Color.white;
            enabled = true;
        }
        internal static void EndFrame() { if (Input.GetMouseButtonUp(0)) s_Hot = -1; }

        static Vector2 Mouse { get { var m = Input.mousePosition; return new Vector2(m.x, Screen.height - m.y); } }

        // Returns true in the frame the control is clicked.
        static bool Control(Rect r, out long id)
        {
            id = ((long)s_Behaviour << 24) | (long)++s_Control;
            if (!enabled) return false;
            if (Input.GetMouseButtonDown(0) && s_Hot < 0 && r.Contains(s_DownAt)) s_Hot = id;
            if (Input.GetMouseButtonUp(0) && s_Hot == id) { s_Hot = -1; return r.Contains(Mouse); }
            return false;
        }
        static void Record(string kind, string text, Rect r)
        {
            Drawn.Add(kind + " '" + (text ?? "").Replace("\n", "\\n") + "' " + Format(r));
        }
        static string Format(Rect r)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2},{3})", r.x, r.y, r.width, r.height);
        }

        public static bool Button(Rect position, string text)
        {
            Record("Button", text, position);
            return Control(position, out _);
        }
        public static bool Toggle(Rect position, bool value, string text)
        {
            bool clicked = Control(position, out _);
            if (clicked) value = !value;
            Drawn.Add("Toggle '" + (text ?? "") + "' " + (value ? "on " : "off ") + Format(position));
            return value;
        }
        public static string TextField(Rect position, string text)
        {
            Control(position, out _);
            Record("TextField", text, position);
            return text;
        }
        public static void Label(Rect position, string text) { Record("Label", text, position); }
        public static void Box(Rect position, string text) { Record("Box", text, position); }
        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            Drawn.Add("Texture " + image.name + " " + Format(position));
        }
    }

    public sealed class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
