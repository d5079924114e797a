// Stand-in for Unity's engine: UnityEngine.SpriteRenderer, which shows a sprite in the scene.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
