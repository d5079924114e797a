// Stand-in for Unity's engine type UnityEngine.Plane: a unit normal and the signed distance of the origin from the plane.

namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = Vector3.Normalize(inNormal);
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
            m_Distance = -Vector3.Dot(m_Normal, a);
        }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }

        /// <summary>True when the ray meets the plane ahead of its origin; enter is the distance along the ray
        /// (negative behind the origin, 0 when the ray runs parallel).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float directionDot = Vector3.Dot(ray.direction, m_Normal);
            float originDot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(directionDot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = originDot / directionDot;
            return enter > 0f;
        }
    }
}
