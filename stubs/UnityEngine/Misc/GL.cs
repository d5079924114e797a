// Stand-in for Unity's engine: UnityEngine.GL, immediate-mode drawing; a headless engine draws nothing.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        public static void PushMatrix() { }

        public static void PopMatrix() { }

        public static void Begin(int mode) { }

        public static void End() { }

        public static void Color(Color color) { }

        public static void Vertex(Vector3 vertex) { }
    }
}
