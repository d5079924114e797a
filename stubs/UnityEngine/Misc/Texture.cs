// Stand-in for Unity's engine: UnityEngine.Texture, the base of the textures; it keeps its size and filter mode, and draws nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int textureWidth;
        internal int textureHeight;

        public virtual int width { get { return textureWidth; } }

        public virtual int height { get { return textureHeight; } }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
