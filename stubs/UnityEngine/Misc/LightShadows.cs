// Stand-in for Unity's engine: UnityEngine.LightShadows.
namespace UnityEngine
{
    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }
}
