// Stand-in for Unity's engine type UnityEngine.Bounds: an axis-aligned box kept as centre and extents (half the size).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        /// <summary>
        /// Private here, while Unity's SetMinMax is public, so outside code can set a box by its
        /// corners only through center and extents or size.
        /// </summary>
        private void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 currentMin = min;
            Vector3 currentMax = max;
            SetMinMax(
                new Vector3(Math.Min(currentMin.x, point.x), Math.Min(currentMin.y, point.y), Math.Min(currentMin.z, point.z)),
                new Vector3(Math.Max(currentMax.x, point.x), Math.Max(currentMax.y, point.y), Math.Max(currentMax.z, point.z)));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.m_Center - bounds.m_Extents);
            Encapsulate(bounds.m_Center + bounds.m_Extents);
        }

        public bool Contains(Vector3 point)
        {
            Vector3 low = min;
            Vector3 high = max;
            return point.x >= low.x && point.x <= high.x
                && point.y >= low.y && point.y <= high.y
                && point.z >= low.z && point.z <= high.z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture.NumberFormat, "Center: {0}, Extents: {1}", m_Center, m_Extents);
        }
    }
}
