// Stand-in for the Unity engine (Texture, Texture2D, TextureFormat): written for this project's build,
// not Unity's code. Nothing is drawn or heard; state is kept as set. Pixels are kept in Unity's order (rows bottom-up);
// LoadImage reads only the size of a PNG or JPEG (the pixels stay blank); EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = Math.Max(0, width); this.height = Math.Max(0, height); this.format = format;
            m_Pixels = new Color[this.width * this.height];
        }

        Color[] Pixels { get { if (m_Pixels.Length != width * height) Array.Resize(ref m_Pixels, width * height); return m_Pixels; } }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

        // Copies from RenderTexture.active (the screen when none: nothing is drawn there, so black).
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            Color[] src = rt != null && rt.pixels != null && rt.pixels.Length == sw * sh ? rt.pixels : null;
            int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            var dst = Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    dst[dy * width + dx] = src != null ? src[sy * sw + sx] : Color.black;
                }
        }

        public bool LoadImage(byte[] data)
        {
            int w, h; bool png;
            if (!ReadImageSize(data, out w, out h, out png)) return false;
            width = w; height = h; format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            m_Pixels = new Color[w * h];
            return true;
        }

        internal static bool ReadImageSize(byte[] d, out int w, out int h, out bool png)
        {
            w = h = 0; png = false;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = BigEndian(d, 16, 4); h = BigEndian(d, 20, 4); png = true;
                return w > 0 && h > 0;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int p = 2;
            while (p + 4 <= d.Length)
            {
                if (d[p] != 0xFF) { p++; continue; }
                byte m = d[p + 1];
                if (m == 0xFF) { p++; continue; }
                if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { p += 2; continue; }
                if (m == 0xD9 || m == 0xDA) return false;
                int len = BigEndian(d, p + 2, 2);
                if (m >= 0xC0 && m <= 0xC3 && p + 9 <= d.Length)
                {
                    h = BigEndian(d, p + 5, 2); w = BigEndian(d, p + 7, 2);
                    return w > 0 && h > 0;
                }
                p += 2 + len;
            }
            return false;
        }
        static int BigEndian(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | d[at + i]; return v; }

        public byte[] EncodeToPNG()
        {
            bool rgb = format == TextureFormat.RGB24;
            int bpp = rgb ? 3 : 4, w = width, h = height;
            var px = Pixels;
            var raw = new byte[(w * bpp + 1) * h];
            int o = 0;
            for (int row = 0; row < h; row++)
            {
                raw[o++] = 0;
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    raw[o++] = ToByte(c.r); raw[o++] = ToByte(c.g); raw[o++] = ToByte(c.b);
                    if (!rgb) raw[o++] = ToByte(c.a);
                }
            }
            byte[] packed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                packed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new byte[13];
                PutBE(ihdr, 0, w); PutBE(ihdr, 4, h);
                ihdr[8] = 8; ihdr[9] = (byte)(rgb ? 2 : 6);
                Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", packed); Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }
        static byte ToByte(float v) { return (byte)(Mathf.Clamp01(v) * 255f); }
        static void PutBE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
            crc = Crc32(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            PutBE(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint[] s_CrcTable;
        static uint Crc32(uint crc, byte[] data, int start, int count)
        {
            if (s_CrcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_CrcTable = t;
            }
            for (int i = start; i < start + count; i++) crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
