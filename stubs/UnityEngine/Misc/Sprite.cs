// Stand-in for Unity's engine: UnityEngine.Sprite, a rectangle of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        /// <summary>The part of the texture, in pixels.</summary>
        public Rect rect { get; private set; }
    }
}
