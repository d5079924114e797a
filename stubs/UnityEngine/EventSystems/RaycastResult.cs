// Stand-in for Unity's engine UI: UnityEngine.EventSystems.RaycastResult, one object under the pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
