// Stand-in for Unity's engine: UnityEngine.Gizmos, editor drawing; a headless engine draws nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
