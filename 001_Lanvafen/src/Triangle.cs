/*
 * Stores a triangle as three 2D vertices plus a normal computed by lifting them into the XZ plane.
 * Equality and hashing ignore vertex order, so triangles compare equal regardless of winding.
 * GetVertexIndex maps the vertices back to positions in a shared point list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表示三角形
/// </summary>
public class Triangle : System.IEquatable<Triangle>
{
    public Vector2[] vertex;

    /// <summary>
    /// 法线
    /// </summary>
    public Vector3 normal;

    public Triangle(Vector2 a, Vector2 b, Vector2 c)
    {
        vertex = new Vector2[3] { a, b, c };

        //normal:法线
        Vector2 ab = b - a;
        Vector2 ac = c - a;
        Vector3 c1 = new Vector3(ab.x, 0, ab.y);
        Vector3 c2 = new Vector3(ac.x, 0, ac.y);
        // With both edges in the XZ plane the cross product has only a y component, aby·acx −
        // abx·acy, whose sign gives the winding. Example: a=(0,0), b=(1,0), c=(0,1) gives
        // (0,−1,0).
        normal = Vector3.Cross(c1, c2);
    }

    public bool Equals(Triangle other)
    {
        // Counts this triangle's vertices that are found among other's; three matches means equal.
        // other must not be null.
        int num = 0;
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                if (vertex[i] == other.vertex[j])
                {
                    ++num;
                    break;
                }
            }
        if (num != 3)
            return false;
        return true;
    }

    /// <summary>
    /// The hash ignores vertex order, as Equals does.
    /// </summary>
    public override int GetHashCode()
    {
        return vertex[0].GetHashCode() ^ vertex[1].GetHashCode() ^ vertex[2].GetHashCode();
    }

    public override string ToString()
    {
        return vertex[0] + "," + vertex[1] + "," + vertex[2];
    }

    /// <summary>
    /// 获取当前三角形点的索引号
    /// </summary>
    /// <param name="vList"></param>
    /// <returns></returns>
    public List<int> GetVertexIndex(List<Vector2> vList)
    {
        // Indices come from List.IndexOf, so each is the first exact match. Vertices missing from
        // vList are skipped, which leaves fewer than three entries.
        List<int> iw = new List<int>();

        int index;
        index = vList.IndexOf(vertex[0]);
        if (index != -1)
            iw.Add(index);
        index = vList.IndexOf(vertex[1]);
        if (index != -1)
            iw.Add(index);
        index = vList.IndexOf(vertex[2]);
        if (index != -1)
            iw.Add(index);
        return iw;
    }
}
