// Stand-in for Unity's engine: UnityEngine.ControllerColliderHit, what OnControllerColliderHit is told about a hit.
namespace UnityEngine
{
    public class ControllerColliderHit
    {
    }
}
