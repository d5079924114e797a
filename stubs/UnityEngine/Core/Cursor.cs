// Stand-in for Unity's UnityEngine.Cursor: the mouse cursor's visibility and image, kept; nothing is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        internal static Texture2D texture { get; private set; }

        internal static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }
}
