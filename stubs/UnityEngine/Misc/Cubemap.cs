// Stand-in for Unity's engine: UnityEngine.Cubemap, six square faces. Only a clear ever fills a face here, so each face keeps
// the one colour it was cleared to rather than a buffer of pixels.
namespace UnityEngine
{
    public class Cubemap : Texture
    {
        private Color[] faceColors = new Color[6];

        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            textureWidth = width;
            textureHeight = width;
        }

        public Color GetPixel(CubemapFace face, int x, int y)
        {
            if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight) return new Color(0f, 0f, 0f, 0f);
            return faceColors[(int)face];
        }

        internal void Clear(Color color)
        {
            for (int face = 0; face < faceColors.Length; face++) faceColors[face] = color;
        }
    }
}
