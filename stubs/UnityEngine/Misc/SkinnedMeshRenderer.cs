// Stand-in for Unity's engine: UnityEngine.SkinnedMeshRenderer; no skinning runs, so the baked mesh is the shared mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;

        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh != null) mesh.CopyFrom(sharedMesh);
            else mesh.Clear();
        }

        internal override Bounds? LocalBounds()
        {
            if (sharedMesh == null) return null;
            return sharedMesh.bounds;
        }
    }
}
