// Stand-in for Unity's engine: the contact messages of the physics step. Nothing is simulated; each fixed step, colliders whose
// world boxes overlap are in contact, and, as Unity requires, a pair with a Rigidbody on one side gets OnTriggerStay (when one
// of them is a trigger) or, with a non-kinematic Rigidbody, OnCollisionStay.
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsContacts
    {
        private static bool listening;

        /// <summary>Starts sending contact messages; a Rigidbody calls it, since no contact message goes without one.</summary>
        internal static void Listen()
        {
            if (listening) return;
            listening = true;
            EngineLoop.EngineFixedUpdate += Step;
        }

        private static void Step()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>().Where(collider => collider.isActive).ToArray();
            foreach (Collider first in colliders)
            {
                Rigidbody body = first.GetComponentInParent<Rigidbody>();
                if (body == null) continue;
                foreach (Collider second in colliders)
                {
                    Rigidbody otherBody = second.GetComponentInParent<Rigidbody>();
                    if (otherBody == body) continue;
                    if (otherBody != null && first.GetInstanceID() > second.GetInstanceID()) continue;
                    if (!Overlap(first.bounds, second.bounds)) continue;
                    if (first.isTrigger || second.isTrigger)
                    {
                        Send(first, "OnTriggerStay", second);
                        Send(second, "OnTriggerStay", first);
                    }
                    else if (!body.isKinematic || (otherBody != null && !otherBody.isKinematic))
                    {
                        Send(first, "OnCollisionStay", new Collision { collider = second });
                        Send(second, "OnCollisionStay", new Collision { collider = first });
                    }
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        private static void Send(Collider receiver, string message, object argument)
        {
            // As in Unity, disabled behaviours are told too.
            foreach (MonoBehaviour behaviour in receiver.GetComponents<MonoBehaviour>())
                if (receiver.isActive) behaviour.CallMessage(message, argument);
        }
    }
}
