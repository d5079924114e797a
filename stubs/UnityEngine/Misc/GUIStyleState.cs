// Stand-in for Unity's engine: UnityEngine.GUIStyleState, how an immediate-mode GUI element looks in one state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}
