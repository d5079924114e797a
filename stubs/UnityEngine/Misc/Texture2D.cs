// Stand-in for Unity's engine: UnityEngine.Texture2D, a texture whose pixels are kept in memory; PNG and JPG go through StbImageSharp.
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private static Texture2D white;
        internal Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            mipmapCount = mipChain ? 1 + (int)Mathf.Log(Mathf.Max(Mathf.Max(width, height), 1), 2) : 1;
            SetSize(width, height, PixelBuffer.Filled(width, height, new Color(0f, 0f, 0f, 0f)));
        }

        /// <summary>A small white texture, shared.</summary>
        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    white.SetPixels(PixelBuffer.Filled(4, 4, Color.white));
                }
                return white;
            }
        }

        public int mipmapCount { get; private set; }

        private void SetSize(int width, int height, Color[] newPixels)
        {
            textureWidth = width;
            textureHeight = height;
            pixels = newPixels;
        }

        /// <summary>Reads a pixel; coordinates outside the texture repeat it.</summary>
        public Color GetPixel(int x, int y)
        {
            if (textureWidth == 0 || textureHeight == 0) return new Color(0f, 0f, 0f, 0f);
            // Coordinates always repeat here, whatever the texture's wrap mode, while Unity's
            // GetPixel clamps them when the wrap mode is Clamp.
            return pixels[Repeat(y, textureHeight) * textureWidth + Repeat(x, textureWidth)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * textureWidth - 0.5f;
            float y = v * textureHeight - 0.5f;
            int x0 = Mathf.FloorToInt(x);
            int y0 = Mathf.FloorToInt(y);
            float tx = x - x0;
            float ty = y - y0;
            Color bottom = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color top = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Mix(bottom, top, ty);
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight) return;
            pixels[y * textureWidth + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new UnityException("SetPixels: the array has fewer pixels than the texture.");
            System.Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Nothing is uploaded anywhere: the pixels in memory are the texture.</summary>
        public void Apply() { }

        /// <summary>Copies a rectangle of the active RenderTexture (or of the screen, which a headless engine keeps black) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            int sourceX = (int)source.x;
            int sourceY = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    Color color = active != null ? active.ReadPixel(sourceX + x, sourceY + y) : Color.black;
                    SetPixel(destX + x, destY + y, color);
                }
            }
        }

        /// <summary>Replaces size and pixels with a decoded PNG or JPG; false when the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return false;
            }
            if (image == null) return false;
            // mipmapCount keeps the value the constructor worked out for the old size, while in
            // Unity the count follows the size of the loaded image.
            SetSize(image.Width, image.Height, PixelBuffer.FromRgbaTopFirst(image.Data, image.Width, image.Height));
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(PixelBuffer.ToRgbaTopFirst(pixels, textureWidth, textureHeight), textureWidth, textureHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(PixelBuffer.ToRgbaTopFirst(pixels, textureWidth, textureHeight), textureWidth, textureHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        private static Color Mix(Color from, Color to, float t)
        {
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        private static int Repeat(int value, int length)
        {
            int result = value % length;
            return result < 0 ? result + length : result;
        }
    }
}
