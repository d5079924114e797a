// Stand-in for Unity's engine: UnityEngine.RenderTexture, a render target; a camera that renders into it only clears it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            textureWidth = width;
            textureHeight = height;
            pixels = PixelBuffer.Filled(width, height, new Color(0f, 0f, 0f, 0f));
        }

        /// <summary>The target that ReadPixels reads from; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public int antiAliasing { get; set; } = 1;

        /// <summary>Frees nothing: the pixels are managed memory.</summary>
        public void Release() { }

        internal Color ReadPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight) return Color.black;
            return pixels[y * textureWidth + x];
        }

        internal void Clear(Color color)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        }
    }
}
