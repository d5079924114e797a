// Stand-in for Unity's engine: UnityEngine.Collider. Nothing is simulated; a collider is the world box around its shape,
// which Physics queries test.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The world box around the collider; empty when the collider is off.</summary>
        public Bounds bounds
        {
            get { return isActive ? BoundsMath.ToWorld(transform, LocalBounds()) : new Bounds(Vector3.zero, Vector3.zero); }
        }

        /// <summary>True when the collider takes part in queries: enabled, on an active object of the scene.</summary>
        internal bool isActive { get { return enabled && owner != null && owner.inScene && owner.activeInHierarchy; } }

        /// <summary>The collider's shape as a box in its object's space.</summary>
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
    }
}
