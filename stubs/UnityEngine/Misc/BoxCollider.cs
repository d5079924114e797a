// Stand-in for Unity's engine: UnityEngine.BoxCollider, a box in its object's space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }

        /// <summary>As Unity does when a box collider is added at run time: the box takes the bounds of its object's mesh.</summary>
        internal void FitToMesh()
        {
            MeshFilter filter = owner.GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            center = filter.sharedMesh.bounds.center;
            size = filter.sharedMesh.bounds.size;
        }
    }
}
