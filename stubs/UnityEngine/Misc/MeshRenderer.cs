// Stand-in for Unity's engine: UnityEngine.MeshRenderer, which shows the mesh of its object's MeshFilter.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return null;
            return filter.sharedMesh.bounds;
        }
    }
}
