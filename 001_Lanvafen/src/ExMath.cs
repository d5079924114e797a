/*
 * Static line geometry helpers. GetIntersection intersects two infinite lines, each given by two
 * points, and reports whether they cross. VectorTranslation shifts both ends of a segment by the
 * same offset.
 */
using UnityEngine;

public class ExMath
{
    /// <summary>
    /// 两条直线(a1a2、b1b2，同一平面内)的交点写入point；平行或重合时返回0且不写point，相交时返回1
    /// </summary>
    public static int GetIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, ref Vector3 point)
    {
        Vector3 da = a2 - a1;
        Vector3 db = b2 - b1;
        Vector3 cross = Vector3.Cross(da, db);
        float denominator = cross.sqrMagnitude;
        // A cross product this small means the lines are parallel or coincident, or a segment has
        // zero length. In that case point is left unchanged.
        if (denominator < 1e-10f)
        {
            return 0;
        }
        // Solves a1 + t·da = b1 + s·db by crossing both sides with db. E.g. a1=(0,0,0),
        // a2=(2,0,0), b1=(1,-1,0), b2=(1,1,0) gives cross=(0,0,4), denominator 16, numerator 8, so
        // t=0.5 and point=(1,0,0).
        float t = Vector3.Dot(Vector3.Cross(b1 - a1, db), cross) / denominator;
        point = a1 + da * t;
        return 1;
    }

    /// <summary>
    /// 线段两端沿direction平移distance
    /// </summary>
    public static void VectorTranslation(ref Vector3 v1, ref Vector3 v2, Vector3 direction, float distance)
    {
        v1 += direction * distance;
        v2 += direction * distance;
    }
}
