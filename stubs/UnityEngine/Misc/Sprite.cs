// Stand-in for Unity's engine: UnityEngine.Sprite, a rectangle of a texture with its pivot and scale.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        /// <summary>The part of the texture, in pixels.</summary>
        public Rect rect { get; private set; }

        /// <summary>The pivot, in pixels from the rect's lower left corner.</summary>
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>The box the sprite covers in its object's space, in units.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>A sprite of a part of a texture; pivot is given relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}
