// Stand-in for Unity's engine: the boxes that meshes, renderers and colliders report as bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class BoundsMath
    {
        /// <summary>The smallest box that holds every point; an empty box at the origin when there are none.</summary>
        internal static Bounds Around(IList<Vector3> points)
        {
            if (points.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds box = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 point in points) box.Encapsulate(point);
            return box;
        }

        /// <summary>The world-space box around a box in an object's local space.</summary>
        internal static Bounds ToWorld(Transform transform, Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Vector3[] corners = new Vector3[8];
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 point = new Vector3((corner & 1) != 0 ? max.x : min.x, (corner & 2) != 0 ? max.y : min.y, (corner & 4) != 0 ? max.z : min.z);
                corners[corner] = transform.TransformPoint(point);
            }
            return Around(corners);
        }
    }
}
