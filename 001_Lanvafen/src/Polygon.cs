/*
 * Holds a polygon as 2D vertices, optionally paired with the 3D vertices they came from, and
 * merges two overlapping polygons. The 3D constructor projects its input with
 * DelaunayHelper.Vec3ToVec2, normalises it with ClockwisePoints, and maps each resulting vertex
 * back to a source vertex. Union first rejects polygons whose Rectangle() boxes do not overlap. It
 * then threads both vertex lists into PolygonNode rings and lets IntersectPoint splice paired
 * crossing nodes into both rings. Finally LinkToPolygon walks the rings, switching ring at each
 * crossing, to emit the result polygons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地形三角形面片顶点
/// </summary>
public class Polygon
{
    /// <summary>
    /// Vertex count; the loops use it rather than vertexV.Length.
    /// </summary>
    public int vertexNmu;

    /// <summary>
    /// 2维下坐标
    /// </summary>
    public Vector2[] vertexV;

    /// <summary>
    /// 3维下坐标
    /// </summary>
    public Vector3[] vertex3
    {
        get;
        private set;
    }

    /// <summary>
    /// Bounding box cached by Rectangle() on its first call; it is not reset when vertices change.
    /// </summary>
    private Rectangle rect;

    public Polygon(Vector2[] vertex)
    {
        // Four-point input is replaced by its bounding-box corners. Other lengths keep the
        // caller's array itself, so later in-place edits such as Check2D change it too.
        this.vertexV = DelaunayHelper.ClockwisePoints(vertex);
        this.vertexNmu = vertexV.Length;
    }

    public Polygon(Vector3[] vertex)
    {
        this.vertexNmu = vertex.Length;

        Vector2[] v3_v2 = DelaunayHelper.Vec3ToVec2(vertex);
        this.vertexV = DelaunayHelper.ClockwisePoints(v3_v2);

        // For each output vertex, finds the projected source vertex within 0.008. A corner that
        // matches no input vertex, which happens when four points are not an axis-aligned
        // rectangle, falls back to vertex[0].
        Dictionary<int, int> dic_v2_v3 = new Dictionary<int, int>();
        for (int i = 0; i < vertexNmu; i++)
        {
            dic_v2_v3.Add(i, DelaunayHelper.IndexOfArray(v3_v2, vertexV[i]));
        }
        this.vertex3 = new Vector3[vertexNmu];
        foreach (KeyValuePair<int, int> kv in dic_v2_v3)
        {
            if (kv.Value == -1)
                this.vertex3[kv.Key] = vertex[0];
            else
                this.vertex3[kv.Key] = vertex[kv.Value];
        }
    }

    /// <summary>
    /// 求得2维下的交集的顶点们
    /// </summary>
    /// <param name="xmin"></param>
    /// <param name="xmax"></param>
    /// <param name="ymin"></param>
    /// <param name="ymax"></param>
    public void Check2D(float xmin, float xmax, float ymin, float ymax)
    {
        // Each coordinate is clamped on its own, so a vertex at (−3,5) in the box [0,4]×[0,4]
        // becomes (0,4).
        float x, y;
        for (int i = 0; i < vertexNmu; i++)
        {
            x = vertexV[i].x;
            y = vertexV[i].y;
            if (x < xmin)
                x = xmin;
            else if (x > xmax)
                x = xmax;
            if (y < ymin)
                y = ymin;
            else if (y > ymax)
                y = ymax;

            vertexV[i] = new Vector2(x, y);
        }
    }

    /// <summary>
    /// 求得3维下的交集的顶点们
    /// </summary>
    /// <param name="xmin"></param>
    /// <param name="xmax"></param>
    /// <param name="ymin"></param>
    /// <param name="ymax"></param>
    /// <param name="zmin"></param>
    /// <param name="zmax"></param>
    public void Check3D(float xmin, float xmax, float ymin, float ymax, float zmin, float zmax)
    {
        // Reads vertex3, which only the Vector3 constructor sets, so on a polygon built from 2D
        // points this throws.
        float x, y, z;
        for (int i = 0; i < vertexNmu; i++)
        {
            x = vertex3[i].x;
            y = vertex3[i].y;
            z = vertex3[i].z;
            if (x < xmin)
                x = xmin;
            else if (x > xmax)
                x = xmax;
            if (y < ymin)
                y = ymin;
            else if (y > ymax)
                y = ymax;
            if (z < zmin)
                z = zmin;
            else if (z > zmax)
                z = zmax;

            vertex3[i] = new Vector3(vertex3[i].x, y, vertex3[i].z);
        }
    }

    //判断多边形顶点是否为顺时针
    public bool IsCW()
    {
        // Picks the lowest vertex (smallest y, then smallest x), which is a convex corner of a
        // simple polygon, and decides from the turn at that corner alone.
        if (vertexV == null || vertexNmu <= 0)
            return false;
        Vector2 v = vertexV[0];
        int cur = 0;
        for (int i = 1; i < vertexNmu; i++)
        {
            if (v.y > vertexV[i].y)
            {
                v = vertexV[i];
                cur = i;
            }
            else if (v.y == vertexV[i].y)
            {
                if (v.x > vertexV[i].x)
                {
                    v = vertexV[i];
                    cur = i;
                }
            }
        }
        //note of the last indx's next is 0 
        int pre = (cur - 1) >= 0 ? (cur - 1) : (vertexNmu - 1);
        // pre and nxt wrap around, so the neighbours of index 0 are the last vertex and index 1.
        int nxt = (cur + 1) >= vertexNmu ? 0 : cur + 1;

        Vector2 op = vertexV[pre];
        Vector2 ep = vertexV[nxt];
        // Cross product of (pre−v) and (nxt−v); the result is true only when it is negative.
        // Example: (0,0),(1,0),(1,1),(0,1) picks (0,0) with pre (0,1) and nxt (1,0), giving val −1
        // and true. Collinear neighbours give 0 and false.
        float val = Multiply(op, ep, v);
        if (val < 0)
            return true;
        return false;
    }

    private float Multiply(Vector2 sp, Vector2 ep, Vector2 op)
    {
        return ((sp.x - op.x) * (ep.y - op.y) - (ep.x - op.x) * (sp.y - op.y));
    }

    /// <summary>
    /// 获取多边形针对xz轴上向量最大的正方形
    /// </summary>
    /// <returns></returns>
    public Rectangle Rectangle()
    {
        // Returns null for an empty polygon; after the first call the cached box is returned even
        // if the vertices have changed since.
        if (vertexV == null || vertexNmu <= 0)
        {
            return null;
        }
        if (rect != null)
        {
            return rect;
        }
        //获取最小X值和最小Y值
        float min_x, min_y, max_x, max_y;
        min_x = vertexV[0].x;
        min_y = vertexV[0].y;
        max_x = min_x;
        max_y = min_y;
        for (int i = 1; i < vertexNmu; i++)
        {
            if (vertexV[i].x < min_x)
            {
                min_x = vertexV[i].x;
            }
            else if (vertexV[i].x > max_x)
            {
                max_x = vertexV[i].x;
            }

            if (vertexV[i].y < min_y)
            {
                min_y = vertexV[i].y;
            }
            else if (vertexV[i].y > max_y)
            {
                max_y = vertexV[i].y;
            }
        }
        // The box is axis-aligned with each side taken from the extents, so it is square only when
        // the extents match.
        rect = new Rectangle(min_x, min_y, max_x - min_x, max_y - min_y); //返回整个正方形
        return rect;
    }

    /// <summary>
    /// 求两个多边形的并集
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public List<Polygon> Union(Polygon polygon)
    {
        //如果间距大于两面片的最大值说明间距太大无法比较
        if (!this.Rectangle().intersection(polygon.Rectangle()))
        {
            // Boxes that neither overlap nor touch cannot have crossing edges. This path, like
            // finding no crossings, returns null rather than an empty list, so a polygon lying
            // fully inside the other also yields null.
            return null;
        }

        // cv0 holds this polygon (isMain true) and cv1 the other. Each node links to the next by
        // index, and the last node's next stays null; the walks treat null as a wrap back to
        // element 0.
        List<PolygonNode> cv0 = new List<PolygonNode>();
        List<PolygonNode> cv1 = new List<PolygonNode>();

        PolygonNode node;
        for (int i = 0; i < vertexNmu; i++)
        {
            node = new PolygonNode(vertexV[i], false, true); //节点并不是交叉点
            if (i > 0)
                cv0[i - 1].next = node; //接着上一个节点
            cv0.Add(node); //加入到顶点链表
        }
        for (int i = 0; i < polygon.vertexNmu; i++)
        {
            node = new PolygonNode(polygon.vertexV[i], false, false);//节点并不是交叉点
            if (i > 0)
                cv1[i - 1].next = node;//接着上一个节点
            cv1.Add(node);//加入到顶点链表
        }
        int num = IntersectPoint(cv0, cv1);//有交叉点的数量
        if (num > 0)
        {
            return LinkToPolygon(cv0, cv1);//连接所有点画出新的图形
        }
        return null;
    }

    /// <summary>
    /// 得到所有交叉点
    /// </summary>
    /// <param name="cv0"></param>
    /// <param name="cv1"></param>
    /// <returns></returns>
    private int IntersectPoint(List<PolygonNode> cv0, List<PolygonNode> cv1)
    {
        int count = 0;

        // Walks this polygon's ring by next links, so crossing nodes spliced in become edge starts
        // too; for each edge it scans every edge of the other ring.
        PolygonNode node = cv0[0];
        while (node != null)
        {
            PolygonNode nodeJ;
            Line2D l0;
            if (node.next == null)
            {
                l0 = new Line2D(node.v, cv0[0].v);
            }
            else
            {
                l0 = new Line2D(node.v, node.next.v);//获取线段
            }
            nodeJ = cv1[0];
            Line2D l1;
            Vector2 interPoint;
            bool isInter = false;
            while (nodeJ != null)
            {
                if (nodeJ.next == null)
                {
                    l1 = new Line2D(nodeJ.v, cv1[0].v);
                }
                else
                {
                    l1 = new Line2D(nodeJ.v, nodeJ.next.v);
                }

                // Resetting to zero keeps the value different from initVec, so Intersection always
                // writes the crossing point.
                interPoint = Vector2.zero;
                if (l0.Intersection(l1, ref interPoint) == LineClassification.SEGMENTS_INTERSECT)//判断两个线段是否交叉
                {
                    // A crossing already present in cv0 (exact match) is skipped. This stops an
                    // edge that starts or ends at a spliced node from finding its own endpoint
                    // again.
                    if (GetNodeIndex(cv0, interPoint) == -1)
                    {
                        count++;
                        //交点在当前线段与其他线段的交叉处，所以存在2个节点（1个在当前线段中应该插入到0线长度索引中的下个节点，另一个应该插入在1线段中作为第二条线的点的下一个索引节点中）

                        PolygonNode pInterSelf = new PolygonNode(interPoint, true, true);//标记为交叉点
                        PolygonNode pInterOther = new PolygonNode(interPoint, true, false);//标记为交叉点

                        // Nodes are appended to the Lists for bookkeeping only. The order of
                        // travel comes from next, and element 0 stays each ring's first vertex.
                        cv0.Add(pInterSelf);//放到链表中
                        cv1.Add(pInterOther);//放到链表中
                        pInterSelf.other = pInterOther;
                        pInterOther.other = pInterSelf;
                        // Splices each copy right after the edge start in its own ring; the two
                        // copies point at each other through other.
                        pInterSelf.next = node.next;//放到正确位置,替换node.next
                        node.next = pInterSelf;//当前线段的下一个起始点
                        pInterOther.next = nodeJ.next;//放到正确位置,替换node.next
                        nodeJ.next = pInterOther; //另一个线段的下一个起始点

                        //因为圆上的点是逆时针获得的，所以叉乘来逆推点是否在一个边的右边还是左边
                        if (l0.ClassifyPoint(l1.B) == PointClassification.RIGHT_SIDE)//如果在右边
                        {
                            // Exit marking depends on whether the other edge's end lies on the
                            // RIGHT_SIDE of this edge per Line2D.ClassifyPoint; unmarked crossings
                            // stay entry points.
                            pInterSelf.o = true;//是出点
                            pInterOther.o = true;//是出点
                        }
                        // After a splice the same node is examined again, now against the shorter
                        // edge up to the new crossing. All crossings on one edge are therefore
                        // found, and linked in order along it, before the walk moves on.
                        isInter = true;
                        break;
                    }
                }
                nodeJ = nodeJ.next;
            }
            if (!isInter)
            {
                node = node.next;
            }
        }
        return count;
    }

    /// <summary>
    /// 已有交点了，遍历处理交叉点得到的新的图形（已经处理好交叉点的情况）
    /// </summary>
    /// <param name="cv0"></param>
    /// <param name="cv1"></param>
    /// <returns></returns>
    private List<Polygon> LinkToPolygon(List<PolygonNode> cv0, List<PolygonNode> cv1)
    {
        List<Polygon> unionPolygonList = new List<Polygon>();
        // Starts a new output ring at each unprocessed crossing in cv0's list; crossings already
        // passed by an earlier walk are marked p and skipped.
        for (int i = 0; i < cv0.Count; i++)
        {
            //获得所有交叉点，遍历交叉点，以这些交叉点为处理每一个新多边形的起点
            PolygonNode temp = cv0[i];
            if (temp.i && !temp.p)
            {
                List<Vector2> unionPoint = new List<Vector2>();
                //不断更换当前线段或其他线段的下一个线段（只用于在线段交叉处）
                //这个while循环是处理一个多边形的顶点连接顺序（相当于连接途中交叉的点）
                while (temp != null)
                {
                    // At a crossing both copies are marked processed. An entry point seen on the
                    // main ring switches to the other ring, and an exit point seen on the other
                    // ring switches back to main. So after an entry the walk follows the other
                    // polygon, and after an exit it follows this one.
                    temp.p = true;
                    if (temp.i) //是交点
                    {
                        temp.other.p = true;
                        if (!temp.o) //是入点
                        {
                            if (temp.isMain)
                            {
                                temp = temp.other;
                            }
                        }
                        else //是出点
                        {
                            if (!temp.isMain)
                            {
                                temp = temp.other;
                            }
                        }
                    }
                    unionPoint.Add(temp.v);
                    // A null next marks the ring's last vertex; the walk wraps to element 0 of
                    // that node's own list.
                    if (temp.next == null)
                    {
                        if (temp.isMain)
                        {
                            temp = cv0[0];
                        }
                        else
                        {
                            temp = cv1[0];
                        }
                    }
                    else
                    {
                        temp = temp.next;
                    }
                    //根据圆的外接顶点连接是相连的这里可以判断如果到了不是交点将要从头获取一个多边形的起点
                    if (temp.v == unionPoint[0])
                    {
                        //因为圆的外接最后和第一个是一样的所有到了结束节点
                        break;
                    }
                }
                // The ring stops once it returns to its first point. It goes through the Vector2
                // constructor, so a four-point result is replaced by its bounding-box corners.
                unionPolygonList.Add(new Polygon(unionPoint.ToArray()));
            }
        }
        return unionPolygonList;
    }

    /// <summary>
    /// 获取所有交点顶点索引号
    /// </summary>
    /// <param name="cv"></param>
    /// <param name="node"></param>
    /// <returns></returns>
    private int GetNodeIndex(List<PolygonNode> cv, Vector2 node)
    {
        // Exact Vector2 == comparison; returns the list index, not the ring position, or −1.
        for (int i = 0; i < cv.Count; i++)
        {
            if (cv[i].v == node)
            {
                return i;
            }
        }
        return -1;
    }
}

/// <summary>
/// 一个顶点
/// </summary>
internal class PolygonNode
{
    public Vector2 v; //顶点
    public bool i; //是否是交点
    public bool p; //是否处理过
    public bool o; //是否是出点
    public PolygonNode other; //如果是交点对应的关联交点
    public bool isMain; //在主多边形还是副多边形
    public PolygonNode next; //下一个

    /// <summary>
    /// p and o start false and other and next start null; IntersectPoint sets them for crossing
    /// nodes, and LinkToPolygon sets p as it walks.
    /// </summary>
    public PolygonNode(Vector2 pt, bool isInters, bool main)
    {
        this.v = pt;
        this.i = isInters;
        this.isMain = main;
    }

    public override string ToString()
    {
        return this.v.ToString() + "-->交点：" + this.i + "出点：" + this.o + "主：" + this.isMain + "处理：" + this.p;
    }
}
