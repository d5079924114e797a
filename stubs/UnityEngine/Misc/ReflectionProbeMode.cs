// Stand-in for Unity's engine: UnityEngine.Rendering.ReflectionProbeMode.
namespace UnityEngine.Rendering
{
    public enum ReflectionProbeMode
    {
        Baked = 0,
        Realtime = 1,
        Custom = 2
    }
}
