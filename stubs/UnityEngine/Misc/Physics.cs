// Stand-in for Unity's engine: UnityEngine.Physics. Nothing is simulated; queries test the world boxes (bounds) of the enabled
// colliders of active scene objects, triggers included, as Unity does by default.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        internal const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every collider that the ray meets within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders(layerMask))
            {
                if (IntersectBox(ray, collider.bounds, out float distance, out Vector3 normal) && IntersectMesh(ray, collider as MeshCollider, ref distance, ref normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = collider });
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        /// <summary>
        /// A mesh collider that isn't convex is met where the ray meets the front of one of its mesh's triangles (clockwise
        /// as seen), as in Unity, not anywhere in its box; other colliders keep the box's distance.
        /// </summary>
        private static bool IntersectMesh(Ray ray, MeshCollider collider, ref float distance, ref Vector3 normal)
        {
            Mesh mesh = collider == null || collider.convex ? null : collider.sharedMesh;
            if (mesh == null || mesh.triangles.Length == 0) return true;
            Vector3[] vertices = mesh.vertices;
            int[] triangles = mesh.triangles;
            bool met = false;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = collider.transform.TransformPoint(vertices[triangles[i]]);
                Vector3 edge1 = collider.transform.TransformPoint(vertices[triangles[i + 1]]) - a;
                Vector3 edge2 = collider.transform.TransformPoint(vertices[triangles[i + 2]]) - a;
                Vector3 p = Vector3.Cross(ray.direction, edge2);
                float determinant = Vector3.Dot(edge1, p);
                if (determinant < 1e-8f) continue;
                Vector3 t = ray.origin - a;
                float u = Vector3.Dot(t, p) / determinant;
                Vector3 q = Vector3.Cross(t, edge1);
                float v = Vector3.Dot(ray.direction, q) / determinant;
                float along = Vector3.Dot(edge2, q) / determinant;
                if (u < 0 || v < 0 || u + v > 1 || along < 0 || (met && along >= distance)) continue;
                met = true;
                distance = along;
                normal = Vector3.Cross(edge1, edge2).normalized;
            }
            return met;
        }

        /// <summary>The colliders whose box comes within radius of the segment from point0 to point1.</summary>
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask))
            {
                Bounds box = collider.bounds;
                box.extents += new Vector3(radius, radius, radius);
                if (box.Contains(point0) || box.Contains(point1)) { found.Add(collider); continue; }
                Vector3 along = point1 - point0;
                if (IntersectBox(new Ray(point0, along), box, out float distance, out Vector3 normal) && distance <= along.magnitude) found.Add(collider);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Whether the two colliders' boxes, each moved to the given position, overlap; if so, the way (along the axis of least
        /// overlap) and distance that colliderA must move to leave colliderB. Rotations are taken as the colliders' own.
        /// </summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            Bounds a = colliderA.bounds;
            a.center += positionA - colliderA.transform.position;
            Bounds b = colliderB.bounds;
            b.center += positionB - colliderB.transform.position;
            direction = Vector3.zero;
            distance = Mathf.Infinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float overlap = Mathf.Min(AxisValue(a.max, axis), AxisValue(b.max, axis)) - Mathf.Max(AxisValue(a.min, axis), AxisValue(b.min, axis));
                if (overlap <= 0f)
                {
                    direction = Vector3.zero;
                    distance = 0f;
                    return false;
                }
                if (overlap < distance)
                {
                    distance = overlap;
                    direction = Axis(axis) * (AxisValue(a.center, axis) < AxisValue(b.center, axis) ? -1f : 1f);
                }
            }
            return true;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(collider => collider.isActive && (layerMask & (1 << collider.gameObject.layer)) != 0);
        }

        /// <summary>Slab test of a ray against a box: the distance to where the ray enters it, and the face it enters through.
        /// A ray that starts inside the box does not hit it.</summary>
        private static bool IntersectBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            Vector3 origin = ray.origin;
            Vector3 direction = ray.direction;
            Vector3 min = box.min;
            Vector3 max = box.max;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float start = AxisValue(origin, axis);
                float step = AxisValue(direction, axis);
                float low = AxisValue(min, axis);
                float high = AxisValue(max, axis);
                if (Mathf.Abs(step) < 1e-12f)
                {
                    if (start < low || start > high) return false;
                    continue;
                }
                float near = (low - start) / step;
                float far = (high - start) / step;
                float side = -1f;
                if (near > far)
                {
                    float swap = near;
                    near = far;
                    far = swap;
                    side = 1f;
                }
                if (near > enter)
                {
                    enter = near;
                    normal = Axis(axis) * side;
                }
                exit = Mathf.Min(exit, far);
                if (enter > exit) return false;
            }
            if (enter < 0f) return false;
            distance = enter;
            return true;
        }

        private static float AxisValue(Vector3 vector, int axis) { return axis == 0 ? vector.x : axis == 1 ? vector.y : vector.z; }

        private static Vector3 Axis(int axis) { return axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward; }
    }
}
