/*
 * Static geometry helpers shared by Line2D and Polygon. They build a circumcircle from three
 * points and the bounding boxes of circles and point sets. They also project 3D points to 2D by
 * dropping a constant axis, normalise points into the unit square for UVs, find points by index
 * with a tolerance, and sort points in place around their mean. EPSILON is the shared tolerance,
 * and initVec is the sentinel that stops Line2D.Intersection from writing its output point. The
 * helpers hold no state, so call order does not matter; the Polygon constructors call Vec3ToVec2,
 * ClockwisePoints and IndexOfArray in that order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delaunay算法帮助类
/// </summary>
public class DelaunayHelper
{
    /// <summary>
    /// Shared tolerance: CircumCircle treats y values closer than this as equal, and
    /// Line2D.ClassifyPoint uses it as the band around zero that counts as ON_LINE.
    /// </summary>
    public const float EPSILON = 0.005f;

    /// <summary>
    /// Sentinel value: when the ref point passed to Line2D.Intersection equals this vector, the
    /// computed intersection is not written back.
    /// </summary>
    public static Vector2 initVec = new Vector2(-10000f, -10000f);

    public DelaunayHelper()
    {
    }

    /// <summary>
    /// 通过圆获取圆的外接正方形
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    public static Rectangle CircleBounds(Circle c)
    {
        // Rectangle takes the lower-left corner, then width and height, so a circle at (3,4) with
        // r=2 gives corner (1,2) and size 4×4.
        return new Rectangle(c.center.x - c.r, c.center.y - c.r, c.r * 2, c.r * 2);
    }

    /// <summary>
    /// 获取三角形的外接圆
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="p3"></param>
    /// <returns></returns>
    public static Circle CircumCircle(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        //判断点是否重合（由于浮点误差的存在，所以认为两个浮点相差小于0.005f时，认为是同一个浮点）
        if ((Mathf.Abs(p1.y - p2.y) < EPSILON) && (Mathf.Abs(p2.y - p3.y) < EPSILON))
        {
            // Reached when all three y values lie within EPSILON of each other, i.e. the points
            // sit on one horizontal line and have no circumcircle.
            Debug.Log("CircumCircle: Points are coincident.");
            return null;
        }

        // m1 and m2 are the slopes of the perpendicular bisectors of p1-p2 and p2-p3, which pass
        // through the midpoints (mx1,my1) and (mx2,my2); the centre is where the bisectors meet. A
        // zero y difference makes a slope infinite, which is why the branches below avoid using
        // that slope.
        float m1 = -(p2.x - p1.x) / (p2.y - p1.y);
        float m2 = -(p3.x - p2.x) / (p3.y - p2.y);
        float mx1 = (p1.x + p2.x) / 2f;
        float mx2 = (p2.x + p3.x) / 2f;
        float my1 = (p1.y + p2.y) / 2f;
        float my2 = (p2.y + p3.y) / 2f;

        float dx = 0f, dy = 0f, rsqr = 0f;
        float xc, yc;
        //如果直接相等的话，有时候会出现错误
        if (Mathf.Abs(p2.y - p1.y) < EPSILON)
        {
            //P2和P1在相同的水平线上
            xc = (p2.x + p1.x) / 2f;
            // Here p1-p2 is horizontal, so its bisector is the vertical line x = xc and only m2 is
            // used. Example: p1=(0,0), p2=(2,0), p3=(0,2) gives m2=1 and mx2=my2=1, so xc=1, yc=1
            // and r=√2 measured from p2.
            yc = m2 * (xc - mx2) + my2;  //使用P3顶点求出y
        }
        else if (Mathf.Abs(p3.y - p2.y) < EPSILON)
        {
            //P3和P2在相同的水平线上
            xc = (p3.x + p2.x) / 2f;
            // Mirror case: p2-p3 is horizontal, so its bisector is vertical and the centre's y
            // comes from the p1-p2 bisector.
            yc = m1 * (xc - mx1) + my1; //使用P1顶点求出y
        }
        else
        {
            //点位置正常 计算出点
            if (m1 == m2)
            {
                // Equal bisector slopes mean parallel bisectors, which happens when the three
                // points are collinear; the test is an exact float comparison.
                Debug.Log("CircumCircle: Points are collinear.");
                return null;
            }
            // Intersection of y = m1(x−mx1)+my1 and y = m2(x−mx2)+my2, solved for x.
            xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
            yc = m1 * (xc - mx1) + my1;
        }

        // The radius is measured to p2; the other two points lie at the same distance from the
        // centre, up to rounding.
        dx = p2.x - xc;
        dy = p2.y - yc;
        rsqr = dx * dx + dy * dy;  //计算圆的半径
        float r = Mathf.Sqrt(rsqr);

        return new Circle(new Vector2(xc, yc), r);
    }

    /// <summary>
    /// 将2维的点进行一个算法计算让它在1*1的面积内
    /// </summary>
    /// <param name="vertex"></param>
    /// <param name="mid">中点</param>
    /// <returns></returns>
    public static Vector2[] PolygonUV(Vector3[] vertex, Vector3 mid)
    {
        // Drops the constant axis first, so the 2D normalisation below works in the polygon's own
        // plane.
        Vector2[] v2 = Vec3ToVec2(vertex);

        Vector2[] uvs = PolygonUV(v2);

        // Plane through the first three vertices, so at least three non-collinear vertices are
        // needed. When mid lies on the side the plane's normal points to, every u is mirrored to
        // 1−u and v is kept.
        Plane plane = new Plane(vertex[0], vertex[1], vertex[2]);
        float distance = plane.GetDistanceToPoint(mid);
        if (distance > 0)
        {
            for (int i = 0, len = uvs.Length; i < len; i++)
            {
                uvs[i] = new Vector2(1 - uvs[i].x, uvs[i].y);
            }
        }
        return uvs;
    }


    /// <summary>
    /// 获取约束框投影到2维的坐标中xy轴距离差值占总体的百分比
    /// </summary>
    /// <param name="vertex"></param>
    /// <returns></returns>
    public static Vector2[] PolygonUV(Vector2[] vertex)
    {
        // Finds the axis-aligned bounds, then maps each point to ((x−min_x)/width,
        // (y−min_y)/height). Example: (2,4),(6,4),(6,8) gives min (2,4), size 4×4 and UVs
        // (0,0),(1,0),(1,1). If all x or all y are equal, that size is 0 and the coordinate
        // becomes NaN (0/0).
        float min_x = vertex[0].x, min_y = vertex[0].y;
        float max_x = min_x, max_y = min_y;
        for (int i = 1; i < vertex.Length; i++)
        {
            if (vertex[i].x < min_x)
            {
                min_x = vertex[i].x;
            }
            else if (vertex[i].x > max_x)
            {
                max_x = vertex[i].x;
            }
            if (vertex[i].y < min_y)
            {
                min_y = vertex[i].y;
            }
            else if (vertex[i].y > max_y)
            {
                max_y = vertex[i].y;
            }
        }
        float delta_x = max_x - min_x;
        float delta_y = max_y - min_y;
        Vector2[] uvs = new Vector2[vertex.Length];
        for (int i = 0; i < vertex.Length; i++)
        {
            uvs[i] = new Vector2((vertex[i].x - min_x) / delta_x, (vertex[i].y - min_y) / delta_y);
        }
        return uvs;
    }

    /// <summary>
    /// 吧四边形按照顺时针来排序
    /// </summary>
    /// <param name="vPoints"></param>
    /// <returns></returns>
    public static Vector2[] ClockwisePoints(Vector2[] vPoints)
    {
        // An array of any other length is returned as the same instance, unchanged.
        if (vPoints.Length != 4)
            return vPoints;

        // The four input points are not reordered; they are replaced by the corners of their
        // axis-aligned bounding box, listed as (min,min), (min,max), (max,max), (max,min). A
        // quadrilateral that is not axis-aligned therefore comes back as its bounding rectangle.
        float min_x = vPoints[0].x, min_y = vPoints[0].y;
        float max_x = min_x, max_y = min_y;
        for (int i = 1; i < 4; i++)
        {
            if (vPoints[i].x < min_x)
                min_x = vPoints[i].x;
            else if (vPoints[i].x > max_x)
                max_x = vPoints[i].x;

            if (vPoints[i].y < min_y)
                min_y = vPoints[i].y;
            else if (vPoints[i].y > max_y)
                max_y = vPoints[i].y;
        }

        return new Vector2[] { new Vector2(min_x, min_y),
                                new Vector2(min_x, max_y),
                                new Vector2(max_x, max_y),
                                new Vector2(max_x, min_y)};
    }

    /// <summary>
    /// 获取数组中等于目标值的索引号
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="vs"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int IndexOfArray<T>(T[] vs, T v)
    {
        // Returns the first index whose element v.Equals, or −1 when none does; a null v of
        // reference type throws here.
        for (int i = 0, len = vs.Length; i < len; i++)
        {
            if (v.Equals(vs[i]))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// 获取向量数组中等于目标向量的索引号
    /// </summary>
    /// <param name="vs"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static int IndexOfArray(Vector2[] vs, Vector2 v)
    {
        // Returns the first point within 0.008 of v, so near-duplicate points resolve to the
        // earliest index; the Polygon constructor uses this to map 2D corners back to their 3D
        // source.
        for (int i = 0, len = vs.Length; i < len; i++)
        {
            if (Vector2.Distance(v, vs[i]) < 0.008f)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 取3维数组中有2不变的1个值变的数组
    /// </summary>
    /// <param name="vertex"></param>
    /// <returns></returns>
    public static Vector2[] Vec3ToVec2(Vector3[] vertex)
    {
        // For each axis, counts the vertices whose coordinate is within 0.03 of the first
        // vertex's; a count equal to len means that axis is constant and is dropped.
        int len = vertex.Length;
        int x = 0, y = 0, z = 0;
        float ox = vertex[0].x, oy = vertex[0].y, oz = vertex[0].z;
        foreach (Vector3 v3 in vertex)
        {
            if (Mathf.Abs(ox - v3.x) < 0.03f)
                x++;
            if (Mathf.Abs(oy - v3.y) < 0.03f)
                y++;
            if (Mathf.Abs(oz - v3.z) < 0.03f)
                z++;
        }
        Vector2[] vertex_result = new Vector2[len];
        // With no constant axis, z is dropped. When several axes are constant, the branch order
        // makes x win over y and y over z. Example: all y≈0 gives (x, z); all x≈5 gives (z, y).
        if ((x != len) && (y != len) && (z != len))
        {
            for (int i = 0; i < len; i++)
            {
                vertex_result[i] = new Vector2(vertex[i].x, vertex[i].y);
            }
        }
        else if (x == len)
        {
            for (int i = 0; i < len; i++)
            {
                vertex_result[i] = new Vector2(vertex[i].z, vertex[i].y);
            }
        }
        else if (y == len)
        {
            for (int i = 0; i < len; i++)
            {
                vertex_result[i] = new Vector2(vertex[i].x, vertex[i].z);
            }
        }
        else if (z == len)
        {
            for (int i = 0; i < len; i++)
            {
                vertex_result[i] = new Vector2(vertex[i].x, vertex[i].y);
            }
        }
        return vertex_result;
    }

    #region 四边形顶点按顺时针冒泡排序

    /// <summary>
    /// Comparator for the bubble sort: true means a must move after b. Points with x ≥ center.x go
    /// after those left of it. Two points on the vertical through the centre put lower y first.
    /// Otherwise the sign of the cross product of (a−c) and (b−c) decides, and points at the same
    /// angle are ordered nearer first.
    /// </summary>
    private static bool PointCmp(Vector2 a, Vector2 b, Vector2 center)
    {
        if (a.x - center.x >= 0 && b.x - center.x < 0)
            return true;
        if (a.x - center.x < 0 && b.x - center.x >= 0)
            return false;
        if (a.x - center.x == 0 && b.x - center.x == 0)
            return a.y > b.y;
        float det = (a.x - center.x) * (b.y - center.y) - (b.x - center.x) * (a.y - center.y);
        if (det < 0)
            return true;
        if (det > 0)
            return false;
        float d1 = (a.x - center.x) * (a.x - center.x) + (a.y - center.y) * (a.y - center.y);
        float d2 = (b.x - center.x) * (b.x - center.x) + (b.y - center.y) * (b.y - center.y);
        return d1 > d2;
    }

    /// <summary>
    /// Sorts the list in place with a bubble sort around the mean point, using O(n²) comparisons;
    /// lists of 0 or 1 points are left unchanged.
    /// </summary>
    public static void ClockwiseSortPoints(List<Vector2> vPoints)
    {
        Vector2 center;
        double x = 0, y = 0;
        for (int i = 0; i < vPoints.Count; i++)
        {
            x += vPoints[i].x;
            y += vPoints[i].y;
        }
        // The center is the mean of the points; an empty list gives NaN.
        center.x = (float)(x / vPoints.Count);
        center.y = (float)(y / vPoints.Count);
        for (int i = 0; i < vPoints.Count - 1; i++)
        {
            for (int j = 0; j < vPoints.Count - i - 1; j++)
            {
                if (PointCmp(vPoints[j], vPoints[j + 1], center))
                {
                    Vector2 temp = vPoints[j];
                    vPoints[j] = vPoints[j + 1];
                    vPoints[j + 1] = temp;
                }
            }
        }
    }

    #endregion
}
