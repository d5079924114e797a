// Stand-in for Unity's engine: UnityEngine.Rendering.ReflectionProbeRefreshMode.
namespace UnityEngine.Rendering
{
    public enum ReflectionProbeRefreshMode
    {
        OnAwake = 0,
        EveryFrame = 1,
        ViaScripting = 2
    }
}
