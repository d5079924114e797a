// Stand-in for Unity's engine: UnityEngine.Light, a light's settings kept as data; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows = LightShadows.None;
        public float shadowBias = 0.05f;
        public float shadowNormalBias = 0.4f;
        public float shadowNearPlane = 0.2f;
        public Texture cookie;
    }
}
