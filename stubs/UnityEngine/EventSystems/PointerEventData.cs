// Stand-in for Unity's engine UI: UnityEngine.EventSystems.PointerEventData, where the pointer is and what it is over.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 scrollDelta { get; set; }

        public Camera enterEventCamera { get; internal set; }

        public Camera pressEventCamera { get; internal set; }
    }
}
