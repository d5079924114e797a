// Stand-in for Unity's UnityEngine.Input: the state that the host sets between frames.
namespace UnityEngine
{
    public static class Input
    {
        internal static void BeginFrame() { }
    }
}
