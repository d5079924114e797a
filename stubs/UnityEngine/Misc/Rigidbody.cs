// Stand-in for Unity's engine: UnityEngine.Rigidbody, kept as data; nothing is simulated, but a body makes its colliders' contacts
// send messages (see PhysicsContacts).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        public Rigidbody()
        {
            PhysicsContacts.Listen();
        }
    }
}
