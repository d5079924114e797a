// Stand-in for the NavMeshComponents package's NavMeshSurface: the component that bakes the walkable surface. The engine stand-in's NavMesh finds straight paths and keeps no baked data, so baking has nothing to store.
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public LayerMask layerMask = -1;

        public void BuildNavMesh()
        {
        }

        public void RemoveData()
        {
        }
    }
}
