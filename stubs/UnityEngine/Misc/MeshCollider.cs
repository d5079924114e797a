// Stand-in for Unity's engine: UnityEngine.MeshCollider; it uses its object's MeshFilter mesh until it is given one.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        private Mesh colliderMesh;
        private bool meshAssigned;

        public bool convex;

        public Mesh sharedMesh
        {
            get
            {
                if (meshAssigned) return colliderMesh;
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
            set
            {
                colliderMesh = value;
                meshAssigned = true;
            }
        }

        internal override Bounds LocalBounds()
        {
            Mesh mesh = sharedMesh;
            return mesh != null ? mesh.bounds : base.LocalBounds();
        }
    }
}
