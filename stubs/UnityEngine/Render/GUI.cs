// Stand-in for the Unity engine (GUI immediate-mode controls, GUIElement, GUITexture, GUIText): written for this project's build,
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
        static string s_Typed;
        // Stand-in only: text typed into the TextField that has the keyboard focus (the last one clicked), taken at its next OnGUI.
        public static void TypeText(string text) { s_Typed = text; }

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        static int s_Behaviour, s_Control;
        static long s_Hot = -1, s_Focus = -1;
        static Vector2 s_DownAt;
        static GUI() { Host.Resetting += () => { Drawn.Clear(); s_Hot = s_Focus = -1; s_Typed = null; }; }

        internal static void BeginFrame()
        {
            Drawn.Clear();
            s_Behaviour = 0; s_Control = 0;
            if (Input.GetMouseButtonDown(0)) { s_Hot = s_Focus = -1; s_DownAt = Mouse; }
        }
        // Unity's GUIUtility.BeginGUI: each OnGUI starts with the GUI state reset.
        internal static void BeginBehaviour()
        {
            s_Behaviour++; s_Control = 0;
            color = backgroundColor = contentColor = Color.white;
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
            if (Control(position, out long id)) s_Focus = id;
            if (s_Focus == id && s_Typed != null) { text = s_Typed; s_Typed = null; }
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

    public class GUIElement : Behaviour
    {
        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
        // In screen pixels, origin bottom-left (as Input.mousePosition).
        public Rect GetScreenRect() { return ScreenRect(Screen.width, Screen.height); }
        internal virtual Rect ScreenRect(float w, float h) { return new Rect(0f, 0f, 0f, 0f); }
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        // Unity's placement: the position is a viewport point, the scale a viewport size, the inset adds pixels.
        internal override Rect ScreenRect(float w, float h)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float x0 = (p.x - s.x * 0.5f) * w + pixelInset.xMin, x1 = (p.x + s.x * 0.5f) * w + pixelInset.xMax;
            float y0 = (p.y - s.y * 0.5f) * h + pixelInset.yMin, y1 = (p.y + s.y * 0.5f) * h + pixelInset.yMax;
            return Rect.MinMaxRect(x0, y0, x1, y1);
        }
    }

    public sealed class GUIText : GUIElement
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public float lineSpacing = 1f;
        public int tabSize = 4;
        public Vector2 pixelOffset;

        // The text's size by the rule in Text.cs, placed by its anchor at the viewport position plus pixelOffset.
        internal override Rect ScreenRect(float w, float h)
        {
            Vector2 s = Font.Measure(text, font, fontSize, lineSpacing, tabSize);
            Vector3 p = transform.position;
            float ax = p.x * w + pixelOffset.x, ay = p.y * h + pixelOffset.y;
            int col = (int)anchor % 3, row = (int)anchor / 3;
            float x = col == 0 ? ax : col == 1 ? ax - s.x / 2f : ax - s.x;
            float y = row == 0 ? ay - s.y : row == 1 ? ay - s.y / 2f : ay;
            return new Rect(x, y, s.x, s.y);
        }
    }
}
