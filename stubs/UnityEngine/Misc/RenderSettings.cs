// Stand-in for Unity's engine: UnityEngine.RenderSettings, the scene's lighting settings kept as data.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);

        public static Material skybox { get; set; }
    }
}
