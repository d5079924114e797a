// Stand-in for Unity's engine: UnityEngine.Rigidbody, kept as data; nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }
}
