// Stand-in for the Unity engine (TextMesh, Font, CharacterInfo, TextAnchor, FontStyle): written for this project's
// build, not Unity's code. Nothing is drawn or heard; state is kept as set.
//
// Text size rule (TextMesh bounds), in font pixels:
//   size px   = fontSize, or when 0 the font's fontSize (16 when there is no font);
//   a glyph's advance = its CharacterInfo.width when the font lists the character (scaled by px / info.size when both are set),
//                       else px / 2; a tab is tabSize spaces;
//   width = the widest line's advances; height = lines x px x lineSpacing (no text: 0 x 0).
// A TextMesh turns pixels into local units with characterSize / 10 and places the box by its anchor (UpperLeft: x in [0, w],
// y in [-h, 0]; centre and right, middle and lower likewise) at z = offsetZ; the renderer transforms that box to world space.
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public float width;
        public int size;
    }

    public sealed class Font : Object
    {
        CharacterInfo[] m_Info = new CharacterInfo[0];
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        // Stand-in: the size a TextMesh with fontSize 0 uses (Unity takes it from the font's import settings).
        public int fontSize { get; set; } = 16;
        public CharacterInfo[] characterInfo
        {
            get { return (CharacterInfo[])m_Info.Clone(); }
            set { m_Info = value == null ? new CharacterInfo[0] : (CharacterInfo[])value.Clone(); }
        }
        // A font listing no characters stands for a dynamic font, which has them all.
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            foreach (var i in m_Info) if (i.index == ch) { info = i; return true; }
            info = default(CharacterInfo);
            return false;
        }

        // The text's size in font pixels (see the rule at the top of this file).
        internal static Vector2 Measure(string text, Font font, int fontSize, float lineSpacing, int tabSize)
        {
            if (string.IsNullOrEmpty(text)) return Vector2.zero;
            float px = fontSize > 0 ? fontSize : font != null ? font.fontSize : 16;
            string[] lines = text.Replace("\r", "").Split('\n');
            float widest = 0f;
            foreach (var line in lines)
            {
                float w = 0f;
                foreach (char c in line)
                {
                    if (c == '\t') { w += tabSize * Advance(' ', font, px, fontSize); continue; }
                    w += Advance(c, font, px, fontSize);
                }
                widest = Math.Max(widest, w);
            }
            return new Vector2(widest, lines.Length * px * lineSpacing);
        }
        static float Advance(char c, Font font, float px, int fontSize)
        {
            if (font != null && font.GetCharacterInfo(c, out var info))
                return fontSize > 0 && info.size > 0 ? info.width * fontSize / info.size : info.width;
            return px * 0.5f;
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public int tabSize = 4;
        public float offsetZ;
        public Color color = Color.white;

        internal Bounds LocalBounds()
        {
            Vector2 s = Font.Measure(text, font, fontSize, lineSpacing, tabSize) * (characterSize * 0.1f);
            int col = (int)anchor % 3, row = (int)anchor / 3;
            float cx = col == 0 ? s.x / 2f : col == 1 ? 0f : -s.x / 2f;
            float cy = row == 0 ? -s.y / 2f : row == 1 ? 0f : s.y / 2f;
            return new Bounds(new Vector3(cx, cy, offsetZ), new Vector3(s.x, s.y, 0f));
        }
    }
}
