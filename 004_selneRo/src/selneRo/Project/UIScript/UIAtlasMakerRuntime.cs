using System;
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Builds NGUI atlases while the game runs: packs textures (one sprite each, named after the
    /// texture) into the atlas's texture, keeping the sprites it already holds.
    /// </summary>
    public static class UIAtlasMakerRuntime
    {
        /// <summary>Crop each new texture to the part that is not fully transparent.</summary>
        public static bool atlasTrimming = true;
        /// <summary>Premultiply the colours by alpha; the atlas is marked so.</summary>
        public static bool atlasPMA = false;
        /// <summary>Unity's own packer in the engine; here both settings pack with UITexturePacker.</summary>
        public static bool unityPacking = false;
        /// <summary>Pixels left between sprites.</summary>
        public static int atlasPadding = 1;
        /// <summary>Lets the atlas grow to 4096 pixels a side instead of 2048.</summary>
        public static bool allow4096 = false;

        /// <summary>
        /// Places rectangles in rows (tallest first) inside a power-of-two texture that grows until
        /// everything fits.
        /// </summary>
        public static class UITexturePacker
        {
            /// <summary>Keeps the width and height of the atlas equal.</summary>
            public static bool forceSquareAtlas = false;

            /// <summary>
            /// The places (in pixels, from the bottom left) of rectangles of the given sizes in a texture
            /// of width by height, or null when they do not fit in maxSize.
            /// </summary>
            public static Rect[] Pack(int[] widths, int[] heights, int padding, int maxSize, out int width, out int height)
            {
                int area = 0;
                for (int i = 0; i < widths.Length; i++)
                {
                    area += (widths[i] + padding) * (heights[i] + padding);
                }
                int w = 1, h = 1;
                while (w * h < area)
                {
                    if (w <= h) w <<= 1; else h <<= 1;
                }
                while (w <= maxSize && h <= maxSize)
                {
                    if (forceSquareAtlas) w = h = Math.Max(w, h);
                    Rect[] rects = TryPack(widths, heights, padding, w, h);
                    if (rects != null)
                    {
                        width = w;
                        height = h;
                        return rects;
                    }
                    if (w <= h) w <<= 1; else h <<= 1;
                }
                width = height = 0;
                return null;
            }

            static Rect[] TryPack(int[] widths, int[] heights, int padding, int w, int h)
            {
                int[] order = new int[widths.Length];
                for (int i = 0; i < order.Length; i++) order[i] = i;
                Array.Sort(order, (a, b) => heights[b] != heights[a] ? heights[b].CompareTo(heights[a]) : a.CompareTo(b));
                Rect[] rects = new Rect[widths.Length];
                int x = 0, y = 0, rowHeight = 0;
                foreach (int i in order)
                {
                    if (widths[i] > w) return null;
                    if (x + widths[i] > w)
                    {
                        x = 0;
                        y += rowHeight + padding;
                        rowHeight = 0;
                    }
                    if (y + heights[i] > h) return null;
                    rects[i] = new Rect(x, y, widths[i], heights[i]);
                    x += widths[i] + padding;
                    rowHeight = Math.Max(rowHeight, heights[i]);
                }
                return rects;
            }
        }

        class Entry
        {
            public string name;
            public int width, height;
            public Color[] pixels;
        }

        /// <summary>
        /// Adds texs to atlas as sprites named after each texture; a sprite of the same name is
        /// replaced. The atlas gets a new texture holding its old sprites and the new ones.
        /// </summary>
        public static void AddOrUpdate(UIAtlas atlas, Texture2D[] texs)
        {
            List<Entry> entries = ReadSprites(atlas, null);
            for (int i = 0; i < texs.Length; i++)
            {
                Texture2D tex = texs[i];
                if (tex == null) continue;
                Entry e = Trim(tex.name, tex.width, tex.height, tex.GetPixels());
                if (atlasPMA)
                {
                    for (int p = 0; p < e.pixels.Length; p++)
                    {
                        Color c = e.pixels[p];
                        e.pixels[p] = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
                    }
                }
                entries.RemoveAll(old => old.name == e.name);
                entries.Add(e);
            }
            Build(atlas, entries);
        }

        /// <summary>
        /// Copies the sprites of srcAtlas named in spriteList into atlas (names it lacks are skipped).
        /// </summary>
        public static void CloneAtlas(UIAtlas atlas, UIAtlas srcAtlas, List<string> spriteList)
        {
            List<Entry> entries = ReadSprites(atlas, null);
            foreach (Entry e in ReadSprites(srcAtlas, spriteList))
            {
                entries.RemoveAll(old => old.name == e.name);
                entries.Add(e);
            }
            Build(atlas, entries);
        }

        /// <summary>
        /// The pixels of the atlas's sprites (those named in names, or all when names is null).
        /// </summary>
        static List<Entry> ReadSprites(UIAtlas atlas, List<string> names)
        {
            List<Entry> entries = new List<Entry>();
            Texture2D tex = atlas.spriteMaterial != null ? atlas.spriteMaterial.mainTexture as Texture2D : null;
            if (tex == null) return entries;
            for (int i = 0; i < atlas.spriteList.Count; i++)
            {
                UISpriteData sd = atlas.spriteList[i];
                if (names != null && !names.Contains(sd.name)) continue;
                // Sprite rows count from the top of the texture, pixel rows from the bottom.
                Color[] pixels = tex.GetPixels(sd.x, tex.height - sd.y - sd.height, sd.width, sd.height);
                entries.Add(new Entry { name = sd.name, width = sd.width, height = sd.height, pixels = pixels });
            }
            return entries;
        }

        static Entry Trim(string name, int width, int height, Color[] pixels)
        {
            int xMin = 0, yMin = 0, xMax = width - 1, yMax = height - 1;
            if (atlasTrimming)
            {
                xMin = width; yMin = height; xMax = -1; yMax = -1;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        if (pixels[y * width + x].a <= 0f) continue;
                        xMin = Math.Min(xMin, x); xMax = Math.Max(xMax, x);
                        yMin = Math.Min(yMin, y); yMax = Math.Max(yMax, y);
                    }
                }
                if (xMax < 0)
                {
                    xMin = yMin = xMax = yMax = 0;
                }
            }
            Entry e = new Entry { name = name, width = xMax - xMin + 1, height = yMax - yMin + 1 };
            e.pixels = new Color[e.width * e.height];
            for (int y = 0; y < e.height; y++)
            {
                Array.Copy(pixels, (y + yMin) * width + xMin, e.pixels, y * e.width, e.width);
            }
            return e;
        }

        static void Build(UIAtlas atlas, List<Entry> entries)
        {
            int[] widths = new int[entries.Count], heights = new int[entries.Count];
            for (int i = 0; i < entries.Count; i++)
            {
                widths[i] = entries[i].width;
                heights[i] = entries[i].height;
            }
            int w, h;
            Rect[] rects = UITexturePacker.Pack(widths, heights, atlasPadding, allow4096 ? 4096 : 2048, out w, out h);
            if (rects == null)
            {
                Debug.LogError("UIAtlasMakerRuntime: the sprites do not fit in the atlas " + atlas.name);
                return;
            }
            Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
            tex.name = atlas.name;
            tex.SetPixels(new Color[w * h]);
            atlas.spriteList.Clear();
            for (int i = 0; i < entries.Count; i++)
            {
                int x = (int)rects[i].x, y = (int)rects[i].y;
                tex.SetPixels(x, y, widths[i], heights[i], entries[i].pixels);
                atlas.spriteList.Add(new UISpriteData { name = entries[i].name, x = x, y = h - y - heights[i], width = widths[i], height = heights[i] });
            }
            tex.Apply();
            if (atlas.spriteMaterial == null)
            {
                atlas.spriteMaterial = new Material(Shader.Find(atlasPMA ? "Unlit/Premultiplied Colored" : "Unlit/Transparent Colored"));
            }
            atlas.spriteMaterial.mainTexture = tex;
            atlas.premultipliedAlpha = atlasPMA;
        }
    }
}
