// Stand-in for Unity's engine: UnityEngine.GUI, the immediate-mode GUI. A headless engine draws it nowhere and sends it no
// mouse events, so no button is ever clicked and nothing changes.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool changed { get; set; }

        public static bool Button(Rect position, string text) { return false; }

        public static void Label(Rect position, string text) { }

        public static void Box(Rect position, string text, GUIStyle style) { }

        public static void DrawTexture(Rect position, Texture image) { }

        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }
    }
}
