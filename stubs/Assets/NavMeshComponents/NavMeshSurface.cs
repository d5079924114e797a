// Stand-in for the NavMeshComponents package's NavMeshSurface: bakes the walkable surface from the objects on its layers.
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public LayerMask layerMask = -1;

        /// <summary>True while baked data is there.</summary>
        public bool hasData;

        public void BuildNavMesh()
        {
            hasData = true;
        }

        public void RemoveData()
        {
            hasData = false;
        }
    }
}
