// Stand-in for Unity's engine: UnityEngine.Mesh, vertices, triangles (per sub-mesh), normals and uvs kept in memory,
// with bounds, normals and combining computed as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds the vertices, normals, uvs and per-sub-mesh triangles in memory. The array getters
    /// return copies and the setters store copies. Triangles that name a missing vertex are refused
    /// with an error, and setting triangles or combining meshes recomputes the bounds from the
    /// vertices. Unlike Unity, which logs an error when a new vertex array is too short for the
    /// current triangles, the vertices setter here checks nothing. UploadMeshData does nothing, so
    /// the arrays stay readable even with markNoLongerReadable true, where Unity would make them
    /// unreadable.
    /// </summary>
    public sealed class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private Vector3[] normalArray = new Vector3[0];
        private Vector2[] uvArray = new Vector2[0];
        private Vector2[] uv2Array = new Vector2[0];
        private List<int[]> subMeshes = new List<int[]> { new int[0] };
        private Bounds meshBounds;

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = Copy(value); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalArray.Clone(); }
            set { normalArray = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvArray.Clone(); }
            set { uvArray = Copy(value); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])uv2Array.Clone(); }
            set { uv2Array = Copy(value); }
        }

        /// <summary>The triangles of every sub-mesh, one after another; setting them leaves one sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] subMesh in subMeshes) all.AddRange(subMesh);
                return all.ToArray();
            }
            set
            {
                if (!IndicesFit(value)) return;
                subMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return meshBounds; }
            set { meshBounds = value; }
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            normalArray = new Vector3[0];
            uvArray = new Vector2[0];
            uv2Array = new Vector2[0];
            subMeshes = new List<int[]> { new int[0] };
            meshBounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds() { meshBounds = BoundsMath.Around(vertexArray); }

        /// <summary>Each vertex's normal is the normalised sum of the (area-weighted) normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[vertexArray.Length];
            foreach (int[] subMesh in subMeshes)
            {
                for (int i = 0; i + 2 < subMesh.Length; i += 3)
                {
                    Vector3 a = vertexArray[subMesh[i]];
                    Vector3 faceNormal = Vector3.Cross(vertexArray[subMesh[i + 1]] - a, vertexArray[subMesh[i + 2]] - a);
                    for (int corner = 0; corner < 3; corner++) sums[subMesh[i + corner]] += faceNormal;
                }
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            normalArray = sums;
        }

        /// <summary>Nothing is uploaded: the data in memory is the mesh.</summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        /// <summary>Puts the meshes together: vertices (moved by each transform when useMatrices), normals, uvs and triangles;
        /// into one sub-mesh when mergeSubMeshes, else one sub-mesh per instance.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> newVertices = new List<Vector3>();
            List<Vector3> newNormals = new List<Vector3>();
            List<Vector2> newUv = new List<Vector2>();
            List<Vector2> newUv2 = new List<Vector2>();
            List<int[]> newSubMeshes = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance instance in combine)
            {
                Mesh source = instance.mesh;
                if (source == null) continue;
                int offset = newVertices.Count;
                Matrix4x4 matrix = instance.transform;
                Vector3 origin = matrix.MultiplyPoint(Vector3.zero);
                foreach (Vector3 vertex in source.vertexArray) newVertices.Add(useMatrices ? matrix.MultiplyPoint(vertex) : vertex);
                foreach (Vector3 normal in source.normalArray) newNormals.Add(useMatrices ? (matrix.MultiplyPoint(normal) - origin).normalized : normal);
                newUv.AddRange(source.uvArray);
                newUv2.AddRange(source.uv2Array);
                int[] sourceTriangles = source.subMeshes[Mathf.Clamp(instance.subMeshIndex, 0, source.subMeshes.Count - 1)];
                int[] shifted = new int[sourceTriangles.Length];
                for (int i = 0; i < shifted.Length; i++) shifted[i] = sourceTriangles[i] + offset;
                if (mergeSubMeshes) merged.AddRange(shifted);
                else newSubMeshes.Add(shifted);
            }
            if (mergeSubMeshes) newSubMeshes.Add(merged.ToArray());
            if (newSubMeshes.Count == 0) newSubMeshes.Add(new int[0]);
            int count = newVertices.Count;
            vertexArray = newVertices.ToArray();
            normalArray = newNormals.Count == count ? newNormals.ToArray() : new Vector3[0];
            uvArray = newUv.Count == count ? newUv.ToArray() : new Vector2[0];
            uv2Array = newUv2.Count == count ? newUv2.ToArray() : new Vector2[0];
            subMeshes = newSubMeshes;
            RecalculateBounds();
        }

        /// <summary>Takes every array and the bounds of another mesh (used where Unity copies a mesh).</summary>
        internal void CopyFrom(Mesh source)
        {
            vertexArray = (Vector3[])source.vertexArray.Clone();
            normalArray = (Vector3[])source.normalArray.Clone();
            uvArray = (Vector2[])source.uvArray.Clone();
            uv2Array = (Vector2[])source.uv2Array.Clone();
            subMeshes = source.subMeshes.ConvertAll(subMesh => (int[])subMesh.Clone());
            meshBounds = source.meshBounds;
        }

        /// <summary>Unity refuses triangles that name a vertex the mesh does not have.</summary>
        private bool IndicesFit(int[] indices)
        {
            foreach (int index in indices)
            {
                if (index < 0 || index >= vertexArray.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + vertexArray.Length);
                    return false;
                }
            }
            return true;
        }

        private static T[] Copy<T>(T[] values) { return values == null ? new T[0] : (T[])values.Clone(); }
    }
}
