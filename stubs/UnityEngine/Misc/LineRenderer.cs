// Stand-in for Unity's engine: UnityEngine.LineRenderer, a line through points, kept as data.
namespace UnityEngine
{
    /// <summary>
    /// Holds the line's points, widths and colours as data; unlike Unity's LineRenderer, which
    /// draws the line, this stub draws nothing.
    /// </summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[2];

        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, Mathf.Max(value, 0)); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            int count = Mathf.Min(positions.Length, points.Length);
            System.Array.Copy(points, positions, count);
            return count;
        }

        /// <summary>The box around the points, which are in world space.</summary>
        internal override Bounds WorldBounds()
        {
            return points.Length == 0 ? base.WorldBounds() : BoundsMath.Around(points);
        }
    }
}
