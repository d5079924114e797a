// Stand-in for Unity's engine UI: UnityEngine.TextAlignment, how the lines of a TextMesh line up.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
