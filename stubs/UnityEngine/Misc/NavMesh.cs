// Stand-in for Unity's engine: UnityEngine.AI.NavMesh. No navigation mesh is baked, so every place is walkable and a path
// is the straight line between its ends.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.pathCorners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
