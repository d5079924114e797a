// Stand-in for Unity's engine: the pixels that the stand-in's textures keep in memory (row 0 at the bottom, as Unity counts).
namespace UnityEngine
{
    internal static class PixelBuffer
    {
        internal static Color[] Filled(int width, int height, Color color)
        {
            Color[] pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
            return pixels;
        }

        /// <summary>Turns pixels into 8-bit RGBA bytes, top row first, as image files store them.</summary>
        internal static byte[] ToRgbaTopFirst(Color[] pixels, int width, int height)
        {
            byte[] bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color color = pixels[y * width + x];
                    int offset = ((height - 1 - y) * width + x) * 4;
                    bytes[offset] = ToByte(color.r);
                    bytes[offset + 1] = ToByte(color.g);
                    bytes[offset + 2] = ToByte(color.b);
                    bytes[offset + 3] = ToByte(color.a);
                }
            }
            return bytes;
        }

        /// <summary>Turns 8-bit RGBA bytes, top row first, into pixels with row 0 at the bottom.</summary>
        internal static Color[] FromRgbaTopFirst(byte[] bytes, int width, int height)
        {
            Color[] pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int offset = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(bytes[offset] / 255f, bytes[offset + 1] / 255f, bytes[offset + 2] / 255f, bytes[offset + 3] / 255f);
                }
            }
            return pixels;
        }

        private static byte ToByte(float value)
        {
            return (byte)(Mathf.Clamp01(value) * 255f + 0.5f);
        }
    }
}
