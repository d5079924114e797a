// Stand-in for Unity's engine UI: UnityEngine.CanvasRenderer, which would hand a UI mesh to the canvas; it keeps the vertices and material and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private Material m_Material;

        public void SetMaterial(Material material, Texture texture)
        {
            m_Material = material;
        }

        public void SetVertices(List<UIVertex> vertices)
        {
            m_Vertices.Clear();
            m_Vertices.AddRange(vertices);
        }

        public void Clear()
        {
            m_Vertices.Clear();
        }
    }
}
