// Stand-in for Unity's engine: UnityEngine.CharacterController, an upright capsule that Move walks through the scene: it stops
// short of the solid collider ahead of it and stands on the one below it (found by rays against the colliders' boxes).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public float skinWidth = 0.08f;
        public float stepOffset = 0.3f;

        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position;
            Vector3 across = new Vector3(motion.x, 0f, motion.z);
            if (across.sqrMagnitude > 0f)
            {
                float length = across.magnitude;
                if (NearestSolid(new Ray(position, across), length + radius, out RaycastHit wall)) length = Mathf.Max(wall.distance - radius, 0f);
                position += across.normalized * length;
            }
            float halfHeight = Mathf.Max(height * 0.5f, radius);
            bool grounded = false;
            if (motion.y <= 0f && NearestSolid(new Ray(position, Vector3.down), halfHeight + skinWidth - motion.y, out RaycastHit ground))
            {
                position.y = ground.point.y + halfHeight;
                grounded = true;
            }
            else
            {
                position.y += motion.y;
            }
            transform.position = position;
            isGrounded = grounded;
        }

        /// <summary>The nearest collider along the ray that the capsule cannot pass: not a trigger and not itself.</summary>
        private bool NearestSolid(Ray ray, float maxDistance, out RaycastHit nearest)
        {
            foreach (RaycastHit hit in Physics.RaycastAll(ray, maxDistance, Physics.AllLayers))
            {
                if (hit.collider.isTrigger || hit.collider.gameObject == gameObject) continue;
                nearest = hit;
                return true;
            }
            nearest = new RaycastHit();
            return false;
        }

        internal override Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
        }
    }
}
