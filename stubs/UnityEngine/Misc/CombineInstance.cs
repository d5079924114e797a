// Stand-in for Unity's engine: UnityEngine.CombineInstance, one mesh (and sub-mesh) to merge with Mesh.CombineMeshes, and where it goes.
namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }
}
