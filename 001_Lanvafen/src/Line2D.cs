/*
 * A 2D segment from A to B that answers the geometric questions Polygon.Union needs. It tells
 * which side of the line a point lies on, where and how two segments cross, and whether two lines
 * are parallel and how far apart they are. The left-rotated unit normal is cached lazily. Setting
 * A or B recomputes it, while the constructor leaves it unset until SignedDistance, ClassifyPoint
 * or Normalize first runs. Side tests use DelaunayHelper.EPSILON, and Intersection honours the
 * DelaunayHelper.initVec sentinel.
 */
using UnityEngine;

public class Line2D : System.IEquatable<Line2D>
{
    private Vector2 a;

    private Vector2 b;

    private Vector2 normal;

    /// <summary>
    /// False until ComputeNormal first runs; it guards the lazy computation.
    /// </summary>
    private bool isNormalized;
    
    public Line2D(Vector2 a, Vector2 b)
    {
        this.a = a;
        this.b = b;
    }

    public Vector2 A
    {
        get { return a; }
        set
        {
            a = value;
            ComputeNormal();
        }
    }

    public Vector2 B
    {
        get { return b; }
        set
        {
            b = value;
            ComputeNormal();
        }
    }

    /// <summary>
    /// Returns the cached field as it stands, which is Vector2.zero if the normal has not been
    /// computed yet.
    /// </summary>
    public Vector2 Normal
    {
        get { return normal; }
    }

    /// <summary>
    /// 判断输入点某侧
    /// </summary>
    /// <param name="p"></param>
    /// <returns>内侧还是外侧</returns>
    public PointClassification ClassifyPoint(Vector2 p)
    {
        // SignedDistance is 1000 times the perpendicular distance, so the ON_LINE band is about
        // ±0.000005 world units. Example: A=(0,0), B=(1,0) has normal (0,1); p=(0,1) gives 1000
        // and RIGHT_SIDE, and p=(0,−1) gives LEFT_SIDE.
        PointClassification result = PointClassification.ON_LINE;
        float d = SignedDistance(p);
        if (d > DelaunayHelper.EPSILON)
        {
            result = PointClassification.RIGHT_SIDE;
        }
        else if (d < -DelaunayHelper.EPSILON)
        {
            result = PointClassification.LEFT_SIDE;
        }

        return result;
    }

    /// <summary>
    /// 计算线段交叉点
    /// </summary>
    /// <param name="other"></param>
    /// <param name="pIntersectPoint">交叉点存储位置</param>
    /// <returns>当前线段与其他线段是否交叉</returns>
    public LineClassification Intersection(Line2D other, ref Vector2 pIntersectPoint)
    {
        // ABCD is the cross product of the two direction vectors. Dividing ACCD and ACAB by it
        // gives t along this segment and u along other at the shared point. Example: (0,0)→(2,2)
        // against (0,2)→(2,0) gives ABCD=−8 and ACCD=ACAB=−4, so t=u=0.5 and the point is (1,1).
        float ABCD = (other.B.y - other.A.y) * (this.B.x - A.x) - (other.B.x -other.A.x) * (this.B.y - A.y);
        float ACCD = (other.B.x - other.A.x) * (A.y - other.A.y) - (other.B.y - other.A.y) * (A.x - other.A.x);
        float ACAB = (other.A.x - this.A.x) * (this.B.y - A.y) - (other.A.y - A.y) * (B.x - A.x);

        // A zero denominator (exact test) means parallel lines; they are collinear when the offset
        // between them also lies along the lines.
        if (ABCD == 0)
        {
            if (ACCD == 0 && ACAB == 0)
            {
                return LineClassification.COLLINEAR;
            }
            else
            {
                return LineClassification.PARALELL;
            }
        }

        ACCD /= ABCD;
        ACAB /= ABCD;

        // The point is computed from t on this line even when it lies outside either segment.
        float x = A.x + ACCD * (B.x - A.x);
        float y = A.y + ACCD * (B.y - A.y);

        // Callers pass initVec to skip writing the point; any other starting value is overwritten.
        if (pIntersectPoint != DelaunayHelper.initVec)
        {
            pIntersectPoint.x = x;
            pIntersectPoint.y = y;
        }

        // Both parameters in [0,1], endpoints included, means the segments themselves cross.
        // Otherwise A_BISECTS_B means only u is in range, so this infinite line crosses the other
        // segment, and B_BISECTS_A means the reverse.
        if (ACCD >= 0 && ACCD <= 1 && ACAB >= 0 && ACAB <= 1)
        {
            return LineClassification.SEGMENTS_INTERSECT;
        }

        if (ACAB >= 0 && ACAB <= 1)
        {
            return LineClassification.A_BISECTS_B;
        }


        if (ACCD >= 0 && ACCD <= 1)
        {
            return LineClassification.B_BISECTS_A;
        }
        return LineClassification.LINES_INTERSECT;
    }

    /// <summary>
    /// Returns NaN unless IsParalell holds. The offset between the start points is projected onto
    /// other's unit normal, and its absolute value is returned.
    /// </summary>
    public float ParalellDistance(Line2D other)
    {
        if (!IsParalell(other))
        {
            return float.NaN;
        }

        //求输入点到当前线的垂线上的距离，再求距离在输入点到当前线垂线方向上的距离
        Vector2 direction = other.Normalize(); //两直线平行那么是要获取另一条线的法线方向
        // direction has unit length when other's endpoints differ, so the division leaves d
        // unchanged.
        float d = Vector2.Dot(other.A - A, direction) / direction.magnitude;
        if (d < 0)
        {
            d = -d;
        }

        return d;
    }

    /// <summary>
    /// Same projection as ParalellDistance but keeps the sign, which is positive when other.A is
    /// offset from A along other's normal.
    /// </summary>
    public float SignedParalellDistance(Line2D other)
    {
        if (!IsParalell(other))
        {
            return float.NaN;
        }

        //求输入点到当前线的垂线上的距离，再求距离在输入点到当前线垂线方向上的距离
        Vector2 direction = other.Normalize(); //两直线平行那么是要获取另一条线的法线方向
        float d = Vector2.Dot(other.A - A, direction) / direction.magnitude;

        return d;
    }

    //平行：向量的向量夹角相等
    public bool IsParalell(Line2D other)
    {
        // Parallel when the unit directions are equal or opposite to within 0.01 per component, so
        // (0,0)→(1,0) and (5,1)→(3,1) count as parallel.
        Vector2 main = GetDirection();
        Vector2 outer = other.GetDirection();

        //判断是否有限差（目标数字 - 实际数字）小于0.01e，如果小于则判为True即一样的直线方向
        //判断是否反方向相同
        if (
                (Mathf.Abs((main + outer).x) < 0.01f && Mathf.Abs((main + outer).y) < 0.01f)
                ||
                (Mathf.Abs(main.x - outer.x) < 0.01f && Mathf.Abs(main.y - outer.y) < 0.01f)
        )
        {
            return true;
        }
        return false;
    }

    //垂直：向量的 点积= 0 即为垂直

    /// <summary>
    /// 输入点做当前线段的垂线
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public Line2D VerticalLine2D(Vector2 p)
    {
        //定义线的法线，就是定义线的行走方向往左旋转90°
        Ray ray = new Ray(p, Normalize());
        // Ray normalises its direction, so the new line runs 2 units from p along this line's
        // normal; the Vector3 point converts back to Vector2 by dropping z.
        Vector3 dPoint = ray.GetPoint(2);//取线上点，2只是比较大导致直线比比较长一些
        return new Line2D(p, dPoint);
    }

    private Vector2 Normalize()
    {
        if (!isNormalized)
        {
            ComputeNormal();
        }

        return normal;
    }

    //交叉点是否出现在线段以外
    // (B.x - A.x)*(C.y - A.y) - (C.x - A.x)*(B.y - A.y);
    public float SignedDistance(Vector2 point)
    {
        if (!isNormalized)
        {
            ComputeNormal();
        }

        Vector2 ac = (point - a) * 1000; //* 1000放大一些才容易看出点乘结果
        return Vector2.Dot(ac, normal); //点型乘
    }

    /// <summary>
    /// Rotates the unit direction 90° anticlockwise, (x,y) → (−y,x). When a equals b, both the
    /// direction and the normal are zero.
    /// </summary>
    private void ComputeNormal()
    {
        normal = GetDirection();
        normal = new Vector2(-normal.y, normal.x);
        isNormalized = true;
    }

    public Vector2 GetDirection()
    {
        return (b - a).normalized;
    }

    /// <summary>
    /// other must not be null.
    /// </summary>
    public bool Equals(Line2D other)
    {
        // Equality ignores direction, and so does GetHashCode.
        return (a == other.a && b == other.b) || (a == other.b && b == other.a);
    }

    public override int GetHashCode()
    {
        return a.GetHashCode() ^ b.GetHashCode();
    }

    //打印a指向b
    public override string ToString()
    {
        return a + "-->" + b;
    }

    /// <summary>
    /// 画出线段debug专用
    /// </summary>
    /// <param name="duration"></param>
    public void Debug(float duration)
    {
        // Draws in the XZ plane at height 4: the 2D x maps to world X and the 2D y maps to world
        // Z.
        Vector3 a = new Vector3(A.x, 4, A.y);
        Vector3 b = new Vector3(B.x, 4, B.y);
        //scene里画的线
        UnityEngine.Debug.DrawLine(a, b, Color.red, duration);
    }
}
