/*
 * Provides static 2D geometry helpers on Unity vectors: point-to-segment distance, segment
 * crossing tests and points, overlap classes for collinear segments, and point-in-polygon and
 * point-in-triangle tests. It also covers areas, angles, circumcentres, segment length changes,
 * axis rotation matrices and bounding boxes. Float tolerances use ERRORVALUE. CollinearLineSegment
 * builds on PointInLineSegment and Sort, and one PointInPolygon overload uses PointToLineSegment
 * to catch points on an edge.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyMathf
{
    //点point到线段pstart, pend的最小距离
    public const float ERRORVALUE = 0.0015f;

    public static float PointToLineSegment(Vector2 p1, Vector2 p2, Vector2 p)
    {
        float x1 = p1.x;
        float y1 = p1.y;
        float x2 = p2.x;
        float y2 = p2.y;
        float x = p.x;
        float y = p.y;

        float value = PointToSegDist(x, y, x1, y1, x2, y2);

        return value;
    }

    //点到线段的最小距离
    public static float PointToSegDist(float x, float y, float x1, float y1, float x2, float y2)
    {
        // cross is the dot product of (p2 - p1) and (p - p1). At or below 0, p projects before p1;
        // at or beyond d2, the squared length, it projects past p2; otherwise the foot lies at
        // fraction r. For segment (0,0)-(2,0) and p (1,1): cross 2, d2 4, r 0.5, foot (1,0),
        // distance 1. A zero-length segment returns at the first test, so d2 is never a divisor
        // then.
        float cross = (x2 - x1) * (x - x1) + (y2 - y1) * (y - y1);
        if (cross <= 0)
            return Mathf.Sqrt((x - x1) * (x - x1) + (y - y1) * (y - y1));

        float d2 = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
        if (cross >= d2)
            return Mathf.Sqrt((x - x2) * (x - x2) + (y - y2) * (y - y2));
         
        float r = cross / d2;
        float px = x1 + (x2 - x1) * r;
        float py = y1 + (y2 - y1) * r;

        return Mathf.Sqrt((x - px) * (x - px) + (py - y) * (py - y));
    }

    //叉乘计算两线段是否相交
    public static bool LineSegmentIsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        // d1 is the cross product of the two directions. When it is near zero the segments are
        // parallel or collinear and count as not crossing, so collinear overlaps go through
        // CollinearLineSegment instead.
        float d1 = (b.x - a.x) * (c.y - d.y) - (c.x - d.x) * (b.y - a.y);//两线段平行时 d1==0 (cross product)
        if (d1 <= ERRORVALUE && d1 >= -ERRORVALUE) { return false; }
        // d2 and d3 give the sides of line ab on which c and d lie. A product of zero or more
        // means they are on the same side or one touches the line, so touching is not a crossing.
        float d2 = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        float d3 = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);
        if (d2 * d3 >= 0.0) { return false; }
        // d4 gives a's side of line cd, and d5 = d4 + d2 - d3 gives b's side through the
        // four-point signed-area identity.
        float d4 = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);
        float d5 = d4 + d2 - d3;
        if (d4 * d5 >= 0.0) { return false; }
        return true;
    }

    public static Vector2 LineSegmentCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        // Returns (-1000, -1000) for a zero-length segment or when the same side tests as
        // LineSegmentIsCross find no strict crossing.
        if (a == b || c == d)
        {
            return new Vector2(-1000, -1000); ;
        }
        float d2 = (a.x - c.x) * (b.y - c.y) - (a.y - c.y) * (b.x - c.x);
        float d3 = (a.x - d.x) * (b.y - d.y) - (a.y - d.y) * (b.x - d.x);
        if (d2 * d3 >= 0.0)
        {
            return new Vector2(-1000, -1000); ;
        }
        float d4 = (c.x - a.x) * (d.y - a.y) - (c.y - a.y) * (d.x - a.x);
        float d5 = d4 + d2 - d3;
        if (d4 * d5 >= 0.0)
        {
            return new Vector2(-1000, -1000); ;
        }
        // t is the fraction along a to b where cd is met. For a (0,0), b (2,0), c (1,-1), d (1,1):
        // d2 -2, d3 2, d4 2, t 0.5, result (1,0).
        float t = d4 / (d3 - d2);
        float dx = t * (b.x - a.x);
        float dy = t * (b.y - a.y);

        return new Vector2(a.x + dx, a.y + dy);
    }

    public static Vector2 LineCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        // Intersects the infinite lines, with no range check. Parallel lines make denominator
        // zero, so the float division gives infinite or NaN coordinates.
        float denominator = (d.y - c.y) * (b.x - a.x) - (d.x - c.x) * (b.y - a.y);
        float yunsu = (d.x - c.x) * (a.y - c.y) - (d.y - c.y) * (a.x - c.x);
        float yunsuv = (c.x - a.x) * (b.y - a.y) - (c.y - a.y) * (b.x - a.x);
        yunsu = yunsu / denominator;
        yunsuv = yunsuv / denominator;
        float one_point_x = a.x + (yunsu) * (b.x - a.x);
        float one_point_y = a.y + (yunsu) * (b.y - a.y);
        return new Vector2(one_point_x, one_point_y);
    }

    public static LineSegmentState CollinearLineSegment(ref Vector2[] array)
    {
        // array holds segments 0-1 and 2-3. It is passed by ref because the shared-endpoint case
        // replaces it with a sorted three-point array.
        if (array.Length != 4)
        {
            return LineSegmentState.none;
        }

        if (!PointInLineSegment(array[0], array[1], array[2]) &&
            !PointInLineSegment(array[0], array[1], array[3]) &&
            !PointInLineSegment(array[2], array[3], array[0]) &&
            !PointInLineSegment(array[2], array[3], array[1]))
        {
            return LineSegmentState.none;
        }

        if ((array[0] == array[2] && array[1] == array[3]) || (array[0] == array[3] && array[1] == array[2]))
        {
            return LineSegmentState.same;
        }

        for (int i = 0; i < array.Length; i++)
        {
            for (int j = i + 1; j < array.Length; j++)
            {
                // On a shared endpoint, if one segment lies within the other, the first copy of
                // that point (index i) is dropped and the other three are sorted. Otherwise the
                // segments only touch, giving none. The first equal pair found decides the result.
                if (array[i] == array[j])
                {
                    if ((PointInLineSegment(array[0], array[1], array[2]) && PointInLineSegment(array[0], array[1], array[3])) ||
                        (PointInLineSegment(array[2], array[3], array[0]) && PointInLineSegment(array[2], array[3], array[1])))
                    {
                        List<Vector2> newarray = new List<Vector2>();
                        for (int d = 0; d < array.Length; d++)
                        {
                            if (d != i)
                            {
                                newarray.Add(array[d]);
                            }
                        }
                        array = newarray.ToArray();
                        Sort(array);
                        return LineSegmentState.contain;
                    }
                    else
                    {
                        return LineSegmentState.none;
                    }

                }
            }
        }

        // With no shared points, full containment sorts all four points in place.
        if ((PointInLineSegment(array[0], array[1], array[2]) && PointInLineSegment(array[0], array[1], array[3])) ||
            (PointInLineSegment(array[2], array[3], array[0]) && PointInLineSegment(array[2], array[3], array[1])))
        {
          Sort(array);
          return LineSegmentState.contain;
        }


        // Reached when an endpoint lies on the other segment but neither segment contains the
        // other, as in a partial overlap or one segment ending on the other's interior.
        return LineSegmentState.corss;
    }

    public static void Sort(Vector2[] array)
    {
        // Sorts ascending by squared distance from -GlobalValue.initVec2, using an offset copy as
        // keys. The copy and the array are swapped together so each key stays with its point.
        Vector2[] copy = new Vector2[array.Length];
        for (int i = 0; i < copy.Length; i++)
        {
            copy[i] = array[i] + GlobalValue.initVec2;
        }
        Vector2 temp;
        for (int i = 0; i < copy.Length; i++)
        {
            for (int j = i + 1; j < copy.Length; j++)
            {
                if (copy[i].x * copy[i].x + copy[i].y * copy[i].y > copy[j].x * copy[j].x + copy[j].y * copy[j].y)
                {
                    temp = copy[i];
                    copy[i] = copy[j];
                    copy[j] = temp;

                    temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }

    public static void Sort(List<Vector2> array)
    {
        Vector2[] copy = new Vector2[array.Count];
        for (int i = 0; i < copy.Length; i++)
        {
            copy[i] = array[i] + GlobalValue.initVec2;
        }
        Vector2 temp;
        for (int i = 0; i < copy.Length; i++)
        {
            for (int j = i + 1; j < copy.Length; j++)
            {
                if (copy[i].x * copy[i].x + copy[i].y * copy[i].y > copy[j].x * copy[j].x + copy[j].y * copy[j].y)
                {
                    temp = copy[i];
                    copy[i] = copy[j];
                    copy[j] = temp;

                    temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }

    public static float Slope(MyVector2<Vector2> wall)
    {
        // A rise under 0.01 returns 0 and a run under 0.01 returns 999, and the rise test comes
        // first. Otherwise |dy| is divided by the signed dx: wall.x (0,0) and wall.y (2,1) give 1
        // / (0 - 2) = -0.5.
        if (Mathf.Abs(wall.x.y - wall.y.y) < 0.01)
        {
            return 0;
        }
        if (Mathf.Abs(wall.x.x - wall.y.x) < 0.01)
        {
            return 999;
        }
        return Mathf.Abs(wall.x.y - wall.y.y) / (wall.x.x - wall.y.x);
    }

 

    //((ax-x)^2+(ay-y)^2)^0.5+((bx-x)^2+(by-y)^2)^0.5-((ax-bx)^2+(ay-by)^2)^0.5==0
    //((x - ax) ^ 2 + (y-ay) ^ 2) ^ 0.5 + ((x - bx) ^ 2 + (y - by) ^ 2) ^ 0.5- ((ax - bx) ^ 2 + (ay - by) ^ 2) ^ 0.5 == 0
    //  (x-ax)*x/[(x - ax) ^ 2 + (y-ay) ^ 2) ^ 0.5][2*x] +  (x-bx)*x/[((x - bx) ^ 2 + (y - by) ^ 2) ^ 0.5][2*x]  == 1
    //  (y-ay)*y/[(x - ax) ^ 2 + (y-ay) ^ 2) ^ 0.5][2*y] +  (y-by)*y/[((x - ax) ^ 2 + (y-ay) ^ 2) ^ 0.5][2*y]  == 1
    public static bool PointInLineSegment(Vector2 p1, Vector2 p2, Vector2 p)
    {
        // p counts as on the segment when passing through it adds less than ERRORVALUE to the
        // length. For (0,0)-(2,0) and p (1,0.05), b + c is about 2.0025, so the gap of 0.0025
        // fails.
        float a = Vector2.Distance(p1, p2);
        float b = Vector2.Distance(p1, p);
        float c = Vector2.Distance(p2, p);
        return c + b - a < ERRORVALUE ? true : false;
    }

    public static bool PointCollineation(Vector3 _p1, Vector3 _p2, Vector3 _p)
    {
        Vector2 p1 = Helper.Vec3ToVec2(_p1);
        Vector2 p2 = Helper.Vec3ToVec2(_p2);
        Vector2 p = Helper.Vec3ToVec2(_p);

        // Three points are collinear when one lies between the other two, so trying each point as
        // the middle one covers every order.
        if (PointInLineSegment(p1, p2, p)) return true;
        if (PointInLineSegment(p1, p, p2)) return true;
        if (PointInLineSegment(p, p2, p1)) return true;

        return false;
    }

    public static bool PointinTriangle(Vector3 A, Vector3 B, Vector3 C, Vector3 P)
    {
        return SameSide(A, B, C, P) && SameSide(B, C, A, P) && SameSide(C, A, B, P);
    }

    private static bool SameSide(Vector3 A, Vector3 B, Vector3 C, Vector3 P)
    {
        Vector3 AB = B - A;
        Vector3 AC = C - A;
        Vector3 AP = P - A;
        // v1 and v2 point the same way when C and P lie on one side of AB. A dot product of
        // exactly zero, with P on that line, still counts as inside.
        Vector3 v1 = Vector3.Cross(AB, AC);
        Vector3 v2 = Vector3.Cross(AB, AP);
        return Vector3.Dot(v1, v2) >= 0;
    }

    public static bool PointLeftSideLine( Vector2 p1, Vector2 p2, Vector2 p)
    {
        // The Vector2 arguments widen with z = 0, so only the z component of the cross product can
        // be nonzero. The method returns true only when that component is negative.
        if (Vector3.Cross(p-p1, p2-p).z < 0)
        {
            return true;
        }
        return false;
    }
    //求多边形面积
    public static float Ploygon_Area(Vector2[] p)
    {
        float value = 0;
        // Fans triangles from p[0] and sums twice their signed areas; the absolute value removes
        // the winding. Fewer than three points give 0. For the unit square the sum is 1 + 1 = 2,
        // so the area is 1.
        for (int x = 1; x < p.Length - 1; x++)
        {
            value += (p[x].x - p[0].x) * (p[x + 1].y - p[0].y) - (p[x].y - p[0].y) * (p[x + 1].x - p[0].x);
        }
        return 0.5f * Mathf.Abs(value);
    }

    //求三角面积
    public static float Triangle_Area(Vector2 p1, Vector2 p2, Vector2 p3)//x1 y1 x2 y2 x3 y3
    {
        float value = 0.5f * (p1.x * p2.y - p1.y * p2.x + p2.x * p3.y - p2.y * p3.x + p3.x * p1.y - p3.y * p1.x);
        return value < 0 ? -value : value;
    }

    //点是否在多边形内
    public static bool PointInPolygon(Vector2 p, Vector2[] ptPolygon)
    {
        int nCross = 0;
        // Casts a ray toward +x and counts crossings; an odd count means inside. The half-open
        // test min <= p.y < max counts a vertex shared by two edges once, and skipping horizontal
        // edges keeps the division below from using a zero divisor.
        for (int i = 0; i < ptPolygon.Length; i++)
        {
            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Length];
            // 求解 y=p.y 与 p1p2 的交点
            if (p1.y == p2.y)   // p1p2 与 y=p0.y平行
                continue;
            if (p.y < Mathf.Min(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;
            if (p.y >= Mathf.Max(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;
            // 求交点的 X 坐标 --------------------------------------------------------------
            float x = (float)(p.y - p1.y) * (float)(p2.x - p1.x) / (float)(p2.y - p1.y) + p1.x;

            if (x > p.x)
                nCross++; // 只统计单边交点
        }
        // 单边交点为偶数，点在多边形之外 ---
        return (nCross % 2 == 1);
    }

    public static bool PointInPolygon(Vector2 p, List<Vector2> ptPolygon,ref int edgePoint)
    {
        int nCross = 0;
        for (int i = 0; i < ptPolygon.Count; i++)
        {
            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Count];
            // A point on an edge returns true at once and adds 1 to the caller's edgePoint
            // counter. Mathf.Approximately against 0 allows only a tiny distance.
            if (Mathf.Approximately(PointToLineSegment(p1, p2, p),0))
            {
                edgePoint += 1;
                return true;
            }
            // 求解 y=p.y 与 p1p2 的交点
            if (p1.y == p2.y)   // p1p2 与 y=p0.y平行
                continue;
            if (p.y < Mathf.Min(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;
            if (p.y >= Mathf.Max(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;
            // 求交点的 X 坐标 --------------------------------------------------------------
            float x = (float)(p.y - p1.y) * (float)(p2.x - p1.x) / (float)(p2.y - p1.y) + p1.x;

            if (x > p.x)
                nCross++; // 只统计单边交点
        }
        // 单边交点为偶数，点在多边形之外 ---
        return (nCross % 2 == 1);
    }

    public static bool ClockWise(List<Vector3> vec)
    {
        float area = 0;
        for (int i = 0; i < vec.Count - 1; i++)
        {
            // Sums the x step times the average y over consecutive points, a shoelace form whose
            // sign follows the winding.
            area = area + (vec[i + 1].x - vec[i].x) * (vec[i + 1].y + vec[i].y) * 0.5f;
        }
        return area >= 0;
    }



    // 计算两个向量间的夹角(弧度)
    public static float GetCosRadian(Vector2 v1, Vector2 v2, Vector2 direction)
    {
        // Returns 0 when v1 equals v2. Otherwise it returns the angle in radians, from 0 to π,
        // between v2 - v1 and direction. A zero direction normalises to zero, which gives π/2.
        Vector2 vDir = v2 - v1;
        if (vDir == Vector2.zero)
        {
            return 0;
        }
        vDir = vDir.normalized;
        direction = direction.normalized;
        return Mathf.Acos(Vector3.Dot(vDir, direction));
    }

    // 计算两个向量间的夹角(角度制)
    public static float GetDegree(Vector2 v1, Vector2 v2,Vector2 direction)
    {
        float fDegree = 0.0f;
        float fCosRadian = GetCosRadian(v1, v2,direction);
        // Acos drops the sign, so the y order of the points picks the half: a lower v2 gives 180
        // minus the angle, and 180 folds to 0, leaving a result in [0, 180).
        float fDegree2 = fCosRadian * (180.0f / Mathf.PI);
        //cos 值相等时代表y值符号相反 ===================================================
        if (v2.y >= v1.y)
        {
            fDegree = fDegree2;
        }
        else
        {
            fDegree = 180.0f - fDegree2;
        }

        if (fDegree == 180)
            fDegree = 0;

        return fDegree;
    }


    // 计算两个向量间的夹角(角度制)
    public static float GetDegree_360(Vector2 v1, Vector2 v2, Vector2 direction)
    {
        float fDegree = 0.0f;
        float fCosRadian = GetCosRadian(v1, v2, direction);
        float fDegree2 = fCosRadian * (180.0f / Mathf.PI);
        //cos 值相等时代表y值符号相反 ===================================================
        if (v2.y >= v1.y)
        {
            fDegree = fDegree2;
        }
        else
        {
            // Direction (1,0), v1 (0,0) and v2 (0,-1) give 90, which becomes 270.
            fDegree = 360.0f - fDegree2;
        }

        if (fDegree == 360)
            fDegree = 0;

        return fDegree;
    }

    //求三角形外接圆心
    public static Vector2 CircumCircle(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        float A = p1.x * p1.x + p1.y * p1.y;
        float B = p2.x * p2.x + p2.y * p2.y;
        float C = p3.x * p3.x + p3.y * p3.y;

        // D is zero for collinear points, and the division then gives infinite or NaN coordinates.
        float D = (p3.y - p2.y) * p1.x + (p1.y - p3.y) * p2.x + (p2.y - p1.y) * p3.x;

        return new Vector2(((B - C) * p1.y + (C - A) * p2.y + (A - B) * p3.y) / (2 * D),
            ((C - B) * p1.x + (A - C) * p2.x + (B - A) * p3.x) / (2 * D));
    }

    public static Vector2 SetLength(float value, Vector2 tempStart, Vector2 tempEnd)
    {
        // Moves tempEnd along the line from tempStart until the distance equals the clamped value;
        // tempStart does not move. Atan covers only -90 to 90 degrees, so flag restores leftward
        // or downward directions. For start (0,0), end (-3,0) and value 5: length 2, angle 0, flag
        // false, end (-5,0). Equal points move toward -y.
        value = Mathf.Clamp(value, 0.3f, 100);
        float length = value - Vector2.Distance(tempStart, tempEnd);
        float x = tempEnd.x - tempStart.x;
        float y = tempEnd.y - tempStart.y;
        float _radian = 0;
        if (x == 0)
        {
            _radian = Mathf.PI * 0.5f;
        }
        else
        {
            _radian = Mathf.Atan(y / x);
        }
        bool flag = false;
        if (x > 0)
        {
            flag = true;
        }
        else if (x == 0)
        {
            if (y > 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
        }
        else
        {
            flag = false;
        }
        if (flag == true)
        {
            tempEnd = tempEnd + new Vector2(length * Mathf.Cos(_radian), length * Mathf.Sin(_radian));
        }
        else
        {
            tempEnd = tempEnd - new Vector2(length * Mathf.Cos(_radian), length * Mathf.Sin(_radian));
        }

        return tempEnd;
    }

    public static Matrix4x4 RotateRoundZ(float radian)
    {
        // new Matrix4x4() is all zeros, so the untouched axis and m33 must be set to 1 by hand. At
        // π/2, MultiplyPoint maps (1,0,0) to (0,-1,0).
        Matrix4x4 mat = new Matrix4x4();
        mat.m00 = Mathf.Cos(radian);
        mat.m01 = Mathf.Sin(radian);
        mat.m10 = -mat.m01;
        mat.m11 = mat.m00;
        mat.m22 = mat.m33 = 1;

        return mat;
    }

    public static Matrix4x4 RotateRoundX(float radian)
    {
        Matrix4x4 mat = new Matrix4x4();
        mat.m11 = Mathf.Cos(radian);
        mat.m12 = Mathf.Sin(radian);
        mat.m21 = -mat.m12;
        mat.m22 = mat.m11;
        mat.m00 = mat.m33 = 1;
        return mat;
    }

    public static Matrix4x4 RotateRoundY(float radian)
    {
        Matrix4x4 mat = new Matrix4x4();
        mat.m00 = Mathf.Cos(radian);
        mat.m02 = -Mathf.Sin(radian);
        mat.m20 = -mat.m02;
        mat.m22 = mat.m00;
        mat.m11 = mat.m33 = 1;
        return mat;
    }

    //求点集的最小、最大坐标
    public static void ExtremePoint(Vector2[] points, out Vector2 min, out Vector2 max)
    {
        // Throws IndexOutOfRangeException on an empty array, because points[0] is read first.
        min = points[0];
        max = points[0];
        for (int i = 1; i < points.Length; i++)
        {
            min = new Vector2(Mathf.Min(min.x, points[i].x), Mathf.Min(min.y, points[i].y));
            max = new Vector2(Mathf.Max(max.x, points[i].x), Mathf.Max(max.y, points[i].y));
        }
    }

    //求点集包围盒的中心点、尺寸、最小和最大坐标
    public static Vector2 CalMidVert(Vector2[] points, out Vector2 size, out Vector2 min, out Vector2 max)
    {
        ExtremePoint(points, out min, out max);
        size = max - min;
        return (min + max) * 0.5f;
    }

    //两线段的位置关系
    public enum LineSegmentState
    {
        /// <summary>
        /// none: no overlap; same: identical segments; contain: one segment within the other;
        /// corss: any other contact that CollinearLineSegment finds.
        /// </summary>
        none = 0,
        same = 1,
        contain = 2,
        corss = 3,
    }

}
