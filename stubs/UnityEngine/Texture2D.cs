// Stand-in for the Unity engine (UnityEngine.dll): Texture and Texture2D holding real pixels (rows bottom-up, as Unity).
// LoadImage reads PNG (8/16-bit, not interlaced); a JPEG gives its size with blank pixels. EncodeToPNG writes a real PNG;
// EncodeToJPG writes the same PNG bytes (no JPEG encoder here; LoadImage reads them back).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        /// <summary>
        /// This returns the instance id as a pointer, not a handle to any graphics resource as in
        /// Unity.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
        public Vector2 texelSize { get { return new Vector2(m_Width == 0 ? 0f : 1f / m_Width, m_Height == 0 ? 0f : 1f / m_Height); } }
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        TextureFormat m_Format = TextureFormat.RGBA32;
        bool m_Mipmap = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_Format = format;
            m_Mipmap = mipmap;
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color32[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 255);
        }

        public TextureFormat format { get { return m_Format; } }
        public int mipmapCount { get { return m_Mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }
        public bool alphaIsTransparency { get; set; }

        /// <summary>
        /// Each read creates a new texture, where Unity hands back one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color32(255, 255, 255, 255)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.Fill(new Color32(0, 0, 0, 0)); return t; } }

        void Fill(Color32 c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = Mod(x, m_Width); y = Mod(y, m_Height); }
            else { x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); }
            return y * m_Width + x;
        }

        static int Mod(int a, int n) { return n == 0 ? 0 : ((a % n) + n) % n; }

        public Color GetPixel(int x, int y) { return m_Pixels.Length == 0 ? Color.clear : (Color)m_Pixels[Index(x, y)]; }

        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Pixels.Length == 0) return Color.clear;
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are dropped here, whereas Unity clamps or repeats
            // them by the wrap mode.
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }
        /// <summary>
        /// The mip level is ignored in this and the other miplevel overloads, so level 0 is always
        /// read or written, where Unity uses the smaller mip.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = m_Pixels[Index(x + i, y + j)];
            return r;
        }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { SetPixels(x, y, blockWidth, blockHeight, colors); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }

        /// <summary>
        /// Apply does nothing here, because the pixels are already what GetPixel reads, and
        /// makeNoLongerReadable leaves the texture readable, unlike Unity.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// The format stays as it was, whereas Unity switches it to a compressed one.
        /// </summary>
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height) { Allocate(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { m_Format = format; m_Mipmap = hasMipMap; Allocate(width, height); return true; }

        /// <summary>Reads the screen (the active render texture): nothing is drawn, so the block reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        /// <summary>
        /// This always gives four bytes per pixel in r, g, b, a order, without mips, whatever the
        /// format, whereas Unity lays the bytes out by the format and includes mips.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            var b = new byte[m_Pixels.Length * 4];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                b[i * 4] = m_Pixels[i].r; b[i * 4 + 1] = m_Pixels[i].g; b[i * 4 + 2] = m_Pixels[i].b; b[i * 4 + 3] = m_Pixels[i].a;
            }
            return b;
        }

        /// <summary>
        /// Data too short for the whole texture fills only its first pixels, whereas Unity throws
        /// instead.
        /// </summary>
        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < m_Pixels.Length && i * 4 + 3 < data.Length; i++)
                m_Pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
        }

        // ---- image files ----
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>
        /// markNonReadable is ignored.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 8) return false;
            try
            {
                if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') return DecodePng(data);
                if (data[0] == 0xFF && data[1] == 0xD8)
                {
                    int w, h;
                    if (!JpegSize(data, out w, out h)) return false;
                    m_Format = TextureFormat.RGB24;
                    Allocate(w, h);
                    return true;
                }
            }
            catch (Exception) { }
            // A failed load leaves the texture as it was, whereas Unity replaces it with a small
            // error image.
            return false;
        }

        /// <summary>A blank picture of the size the header tells (2x2 when unreadable).</summary>
        internal void SetPlaceholderSize(byte[] data)
        {
            int w = 2, h = 2;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                w = ReadInt(data, 16); h = ReadInt(data, 20);
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8) JpegSize(data, out w, out h);
            if (w <= 0 || h <= 0 || w > 16384 || h > 16384) { w = 2; h = 2; }
            Allocate(w, h);
        }

        static int ReadInt(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }

        static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                i += 2 + ((d[i + 2] << 8) | d[i + 3]);
            }
            return false;
        }

        bool DecodePng(byte[] data)
        {
            int pos = 8, w = 0, h = 0, depth = 0, ctype = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (type == "IHDR") { w = ReadInt(data, start); h = ReadInt(data, start + 4); depth = data[start + 8]; ctype = data[start + 9]; interlace = data[start + 12]; }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(data, start, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, start, trns, 0, len); }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            if (w <= 0 || h <= 0) return false;
            // Interlaced PNGs and bit depths other than 8 and 16 load as blank pixels of the right
            // size and still report success, where Unity decodes them.
            if (interlace != 0 || (depth != 8 && depth != 16))
            {
                Allocate(w, h);
                return true;
            }
            int channels = ctype == 0 ? 1 : ctype == 2 ? 3 : ctype == 3 ? 1 : ctype == 4 ? 2 : 4;
            int bpp = channels * depth / 8;
            int stride = w * bpp;
            byte[] raw;
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            using (var o = new MemoryStream()) { z.CopyTo(o); raw = o.ToArray(); }
            var cur = new byte[stride];
            var prev = new byte[stride];
            m_Width = w; m_Height = h;
            m_Pixels = new Color32[w * h];
            // Three-channel PNGs become RGB24 here, whereas Unity loads every PNG as RGBA32.
            m_Format = channels == 3 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            int rp = 0;
            for (int y = 0; y < h; y++)
            {
                int filter = raw[rp++];
                Array.Copy(raw, rp, cur, 0, stride);
                rp += stride;
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int v = cur[i];
                    switch (filter)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) >> 1; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                    }
                    cur[i] = (byte)v;
                }
                int row = (h - 1 - y) * w;
                int step = depth / 8;
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    byte r, g, bl, al = 255;
                    if (ctype == 0) { r = g = bl = cur[o]; }
                    else if (ctype == 4) { r = g = bl = cur[o]; al = cur[o + step]; }
                    else if (ctype == 2) { r = cur[o]; g = cur[o + step]; bl = cur[o + 2 * step]; }
                    else if (ctype == 6) { r = cur[o]; g = cur[o + step]; bl = cur[o + 2 * step]; al = cur[o + 3 * step]; }
                    else
                    {
                        int idx = cur[o];
                        r = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3] : (byte)0;
                        g = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3 + 1] : (byte)0;
                        bl = palette != null && idx * 3 + 2 < palette.Length ? palette[idx * 3 + 2] : (byte)0;
                        if (trns != null && idx < trns.Length) al = trns[idx];
                    }
                    m_Pixels[row + x] = new Color32(r, g, bl, al);
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, m_Width); WriteInt(ihdr, 4, m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            WriteChunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var comp = new MemoryStream();
            using (var z = new ZLibStream(comp, CompressionLevel.Optimal, true)) { raw.Position = 0; raw.CopyTo(z); }
            WriteChunk(ms, "IDAT", comp.ToArray());
            WriteChunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        static void WriteInt(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static uint[] s_Crc;

        static uint Crc(byte[] type, byte[] data)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_Crc = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc(t, data));
            s.Write(crc, 0, 4);
        }

        internal override Object CloneAsset()
        {
            var t = (Texture2D)base.CloneAsset();
            t.m_Pixels = (Color32[])m_Pixels.Clone();
            return t;
        }
    }
}
