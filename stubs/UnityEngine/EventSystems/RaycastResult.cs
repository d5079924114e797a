// Stand-in for Unity's engine UI: UnityEngine.EventSystems.RaycastResult, one object under the pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        /// <summary>The sorting order of the canvas that draws the object (one that overrides sorting, else its parents').</summary>
        public int sortingOrder { get; set; }
    }
}
