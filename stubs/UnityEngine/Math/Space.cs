// Stand-in for Unity's engine type UnityEngine.Space: the coordinate space a transform operation works in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
