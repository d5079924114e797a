// Stand-in for Unity's engine: UnityEngine.MeshFilter, the mesh of an object.
using System;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh meshValue;
        [NonSerialized] private Mesh ownMesh;

        public Mesh sharedMesh
        {
            get { return meshValue; }
            set { meshValue = value; }
        }

        /// <summary>The mesh, copied for this object alone the first time it is asked for (a new empty one when there is none).</summary>
        public Mesh mesh
        {
            get
            {
                if (meshValue != null && meshValue == ownMesh) return meshValue;
                Mesh copy = new Mesh();
                if (meshValue != null)
                {
                    copy.CopyFrom(meshValue);
                    copy.name = meshValue.name + " Instance";
                }
                meshValue = copy;
                ownMesh = copy;
                return copy;
            }
            set
            {
                meshValue = value;
                ownMesh = value;
            }
        }
    }
}
