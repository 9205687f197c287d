// Stand-in for the Unity engine (RenderTexture, RenderTextureFormat): written for this project's build, not Unity's code.
// Pixels are kept in memory (bottom row first) for Camera.Render to fill and Texture2D.ReadPixels to copy.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        internal Color[] pixels = new Color[0];
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
            pixels = new Color[System.Math.Max(width, 0) * System.Math.Max(height, 0)];
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            int n = System.Math.Max(width, 0) * System.Math.Max(height, 0);
            if (pixels.Length != n) pixels = new Color[n];
            // Always true here, whereas Unity's Create returns false when the texture cannot be
            // made.
            return true;
        }

        static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            for (int i = 0; i < s_Free.Count; i++)
            {
                var t = s_Free[i];
                if (t.width == width && t.height == height && t.depth == depthBuffer && t.format == format && !t.m_Destroyed)
                { s_Free.RemoveAt(i); t.Create(); return t; }
            }
            var rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            // The pool here is never trimmed, unlike Unity, which frees temporary textures left
            // unused for a few frames.
            if (temp != null && !s_Free.Contains(temp)) s_Free.Add(temp);
        }
    }
}
