// Stand-in for Unity's engine: UnityEngine.TextureFormat (the stand-in keeps every texture as Color pixels; the format is data).
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
