// Stand-in for Unity's engine type UnityEngine.Random: named by a using alias; no member of it is called.
namespace UnityEngine
{
    public static class Random
    {
    }
}
