// Stand-in for Unity's engine: UnityEngine.RaycastHit, where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
