// Stand-in for Unity's UnityEngine.Touch: one finger on a touch screen, as the host sets it (Input.SetTouches).
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }

        public TouchPhase phase { get; set; }
    }
}
