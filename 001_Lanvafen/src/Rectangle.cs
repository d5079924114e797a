/*
 * Axis-aligned box stored both as a lower-left corner plus size and as a centre. Polygon.Union
 * uses it for a quick overlap test, DelaunayHelper.CircleBounds builds one around a circle, and
 * Spilt cuts one into a grid of cells. Each constructor derives the other form once; the fields
 * are public and are not kept in step afterwards.
 */
using UnityEngine;

/// <summary>
/// 四边形
/// </summary>
public class Rectangle
{
    public float leftX;

    public float leftY;

    public float width;

    public float height;

    public Vector2 center;

    /// <summary>
    /// Builds from a centre and size: centre (5,5) with size 4×2 gives corner (3,4).
    /// </summary>
    public Rectangle(float width, float height, Vector2 center)
    {
        this.width = width;
        this.height = height;

        this.center = center;
        leftX = this.center.x - this.width * 0.5f;
        leftY = this.center.y - this.height * 0.5f;
    }

    public Rectangle(float leftX, float leftY, float width, float height)
    {
        this.leftX = leftX;
        this.leftY = leftY;
        this.width = width;
        this.height = height;

        center = new Vector2(this.leftX + this.width * 0.5f, this.leftY + this.height * 0.5f);
    }

    //判断点是否在正方形范围
    public bool contains(float x, float y)
    {
        // Edges count as inside.
        if (x >= leftX && x <= leftX + width &&
            y >= leftY && y <= leftY + height)
        {
            return true;
        }
        return false;
    }

    public bool intersection(Rectangle other)
    {
        // Compares the doubled centre distance with the summed sizes, which equals checking that
        // the centre gap is within the summed half-sizes, so touching boxes count as intersecting.
        // Example: centres 3 apart on x with widths 2 each give 6 > 4, so false.
        float dx = Mathf.Abs(center.x - other.center.x) * 2;
        float dy =  Mathf.Abs(center.y - other.center.y) * 2;

        float widthH = this.width + other.width;
        float heightH = this.height + other.height;

        if (dx <= widthH && dy <= heightH)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将四边形分割成n*n的小面片
    /// </summary>
    /// <param name="rect">大正方形范围</param>
    /// <param name="num">把正方形分割成几小块面片分别计算这些小面片的正方形</param>
    /// <returns></returns>
    public static Rectangle[] Spilt(Rectangle rect, int num)
    {
        // Cell i*num+j lies in column i along x and row j along y; num must be positive, and the
        // grid has num×num cells.
        Rectangle[] rectArr = new Rectangle[num * num];
        //小面片大小
        float spWidth = rect.width / num;
        float spHeight = rect.height / num;
        for (int i = 0; i < num; i++)
        {
            for (int j = 0; j < num; j++)
            {
                //转换为小面片的坐标
                rectArr[i * num + j] = new Rectangle(spWidth, spHeight, new Vector2(rect.leftX + spWidth * 0.5f + spWidth * i, rect.leftY + spHeight * 0.5f + spHeight * j));
            }
        }
        return rectArr;
    }
    /// <summary>
    /// 画出范围框debug专用
    /// </summary>
    public void Debug()
    {
        //左下角
        Vector3 p1 = new Vector3(leftX, 2.9f, leftY);
        //右下角
        Vector3 p2 = new Vector3(leftX + width, 2.9f, leftY);
        //右上角
        Vector3 p3 = new Vector3(leftX + width, 2.9f, leftY + height);
        //左上角
        Vector3 p4 = new Vector3(leftX, 2.9f, leftY + height);
        //画线
        Gizmos.DrawLine(p1, p2);
        // Gizmos.DrawLine only draws when called from OnDrawGizmos or OnDrawGizmosSelected; the
        // box lies in the XZ plane at height 2.9.
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4);
        Gizmos.DrawLine(p4, p1);
    }

}
