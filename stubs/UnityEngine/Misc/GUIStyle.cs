// Stand-in for Unity's engine: UnityEngine.GUIStyle, the look of an immediate-mode GUI element, kept as data.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }
}
