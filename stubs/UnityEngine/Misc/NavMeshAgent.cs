// Stand-in for Unity's engine: UnityEngine.AI.NavMeshAgent. With no navigation mesh the agent walks the straight line to its
// destination, turning toward it, once a frame while it is enabled and active.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 target;
        private bool hasTarget;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float baseOffset;

        public NavMeshAgent()
        {
            EngineLoop.EngineUpdate += Step;
        }

        public Vector3 destination
        {
            get { return target; }
            set
            {
                target = value;
                hasTarget = true;
            }
        }

        private void Step()
        {
            if (destroyed)
            {
                EngineLoop.EngineUpdate -= Step;
                return;
            }
            if (!hasTarget || !isActiveAndEnabled || !owner.inScene) return;
            Vector3 position = transform.position;
            Vector3 goal = new Vector3(target.x, target.y + baseOffset, target.z);
            Vector3 toGoal = goal - position;
            // Full speed from the first frame and right up to the goal: there is no acceleration
            // or stopping distance, unlike Unity's agent, which speeds up and brakes before it
            // arrives.
            float step = speed * Time.deltaTime;
            if (toGoal.magnitude <= step)
            {
                transform.position = goal;
                hasTarget = false;
                return;
            }
            transform.position = position + toGoal.normalized * step;
            Vector3 flat = new Vector3(toGoal.x, 0f, toGoal.z);
            if (flat.sqrMagnitude > 0f) transform.rotation = TurnToward(transform.rotation, Quaternion.LookRotation(flat, Vector3.up), angularSpeed * Time.deltaTime);
        }

        private static Quaternion TurnToward(Quaternion from, Quaternion to, float maxDegrees)
        {
            float degrees = Mathf.Acos(Mathf.Min(Mathf.Abs(Quaternion.Dot(from, to)), 1f)) * 2f * Mathf.Rad2Deg;
            return degrees <= maxDegrees ? to : Quaternion.Lerp(from, to, maxDegrees / degrees);
        }
    }
}
