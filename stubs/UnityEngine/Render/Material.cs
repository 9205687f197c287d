// Stand-in for the Unity engine (Material, Shader, RenderSettings): written for this project's build, not Unity's code.
// Nothing is drawn or heard; state is kept as set. A shader is known by its name only: particle shaders have "_MainTex" and
// "_TintColor", "Unlit/..." shaders "_MainTex", the others "_Color" and "_MainTex"; a material also has every property set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        internal string[] Properties
        {
            get
            {
                if (name.Contains("Particles")) return new[] { "_MainTex", "_TintColor" };
                if (name.StartsWith("Unlit/")) return new[] { "_MainTex" };
                return new[] { "_Color", "_MainTex" };
            }
        }
    }

    public class Material : Object
    {
        Shader m_Shader;
        // Replaced, never changed in place, so that a copy made by Instantiate does not share edits.
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Renderer m_Owner; // the renderer that made this material as its own instance (Renderer.material)

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            m_Shader = source.m_Shader; m_Props = source.m_Props; name = source.name;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string kind, string name, T fallback) { return m_Props.TryGetValue(kind + name, out var v) && v is T t ? t : fallback; }
        void Set(string kind, string name, object value) { m_Props = new Dictionary<string, object>(m_Props) { [kind + name] = value }; }

        public Color GetColor(string propertyName)
        {
            return Get("c:", propertyName, propertyName == "_TintColor" ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white);
        }
        public void SetColor(string propertyName, Color color) { Set("c:", propertyName, color); }
        public Texture GetTexture(string propertyName) { return Get<Texture>("t:", propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { Set("t:", propertyName, texture); }
        public Vector2 GetTextureOffset(string propertyName) { return Get("o:", propertyName, Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Set("o:", propertyName, offset); }
        public Vector2 GetTextureScale(string propertyName) { return Get("s:", propertyName, Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { Set("s:", propertyName, scale); }
        public bool HasProperty(string propertyName)
        {
            return m_Props.Keys.Any(k => k.Substring(2) == propertyName) || (m_Shader != null && m_Shader.Properties.Contains(propertyName));
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}
