// Stand-in for Unity's engine: UnityEngine.Cubemap, six square faces of pixels kept in memory.
namespace UnityEngine
{
    public class Cubemap : Texture
    {
        internal Color[][] faces = new Color[6][];

        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            textureWidth = width;
            textureHeight = width;
            format = textureFormat;
            for (int face = 0; face < faces.Length; face++) faces[face] = PixelBuffer.Filled(width, width, new Color(0f, 0f, 0f, 0f));
        }

        public TextureFormat format { get; private set; }

        public Color GetPixel(CubemapFace face, int x, int y)
        {
            if (x < 0 || y < 0 || x >= textureWidth || y >= textureHeight) return new Color(0f, 0f, 0f, 0f);
            return faces[(int)face][y * textureWidth + x];
        }

        internal void Clear(Color color)
        {
            foreach (Color[] face in faces)
                for (int i = 0; i < face.Length; i++) face[i] = color;
        }
    }
}
