// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: a Texture2D keeps real pixels
// (GetPixel/SetPixel/GetPixels/SetPixels and the 32-bit forms), which the paint kits read and
// write; Apply uploads nothing. A RenderTexture only has a size.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        int w, h;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            // The format is only stored here. Pixels stay 32-bit colours whatever it is, so an
            // RGB24 texture here keeps alpha, unlike Unity, which drops it.
            this.format = format;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }

        /// <summary>A new 4x4 white texture each time, as the engine's built-in one.</summary>
        public static Texture2D whiteTexture { get { return Filled(Color.white, "UnityWhite"); } }

        static Texture2D Filled(Color c, string name)
        {
            var t = new Texture2D(4, 4) { name = name };
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
            return t;
        }

        public bool Resize(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
            return true;
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % w) + w) % w;
                y = ((y % h) + h) % h;
            }
            else
            {
                x = Mathf.Clamp(x, 0, w - 1);
                y = Mathf.Clamp(y, 0, h - 1);
            }
            return y * w + x;
        }

        public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : (Color)pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("Array size must be width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>Reads from the screen or RenderTexture.active: the stand-in draws nothing, so the pixels read are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, Color.clear);
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

        /// <summary>Pixels as bytes (RGBA, bottom row first) with a small header; not a real PNG but LoadImage reads it back.</summary>
        public byte[] EncodeToPNG()
        {
            var bytes = new byte[8 + pixels.Length * 4];
            BitConverter.GetBytes(w).CopyTo(bytes, 0);
            BitConverter.GetBytes(h).CopyTo(bytes, 4);
            for (int i = 0; i < pixels.Length; i++)
            {
                bytes[8 + i * 4] = pixels[i].r;
                bytes[9 + i * 4] = pixels[i].g;
                bytes[10 + i * 4] = pixels[i].b;
                bytes[11 + i * 4] = pixels[i].a;
            }
            return bytes;
        }
        /// <summary>
        /// Unity returns JPEG data here. This stub ignores quality and returns the same
        /// header-and-RGBA bytes as EncodeToPNG.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        /// <summary>Reads what EncodeToPNG wrote; other bytes leave a 2x2 blank texture and answer false.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 8)
            {
                int nw = BitConverter.ToInt32(data, 0), nh = BitConverter.ToInt32(data, 4);
                // A 2x2 image needs exactly 8 + 2 × 2 × 4 = 24 bytes. Any other length, a real PNG
                // included, falls through to the 2x2 blank.
                if (nw >= 0 && nh >= 0 && (long)nw * nh * 4 + 8 == data.Length)
                {
                    Resize(nw, nh);
                    for (int i = 0; i < pixels.Length; i++)
                        pixels[i] = new Color32(data[8 + i * 4], data[9 + i * 4], data[10 + i * 4], data[11 + i * 4]);
                    return true;
                }
            }
            Resize(2, 2);
            return false;
        }

        internal override Object CloneAsset()
        {
            var clone = (Texture2D)base.CloneAsset();
            clone.pixels = (Color32[])pixels.Clone();
            return clone;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// The format is dropped here, while in Unity this constructor sets the texture's format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public int depth { get; set; }

        /// <summary>What ReadPixels reads from; null means the screen.</summary>
        public static RenderTexture active { get; set; }

        /// <summary>
        /// This allocates nothing and reports success, while in Unity Create makes the GPU texture.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
    }
}
