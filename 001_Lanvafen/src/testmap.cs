/*
 * Models walls as 2D sides, finds axis-aligned rectangles between them, and turns polygon outlines
 * into Unity meshes. Map_Side builds a wall's endpoints and its two Map_Node ends from a
 * WallParameter or from nodes, and can split itself at a point. PolygonWithRect copies sides into
 * BaseSide objects and orders each side's endpoints. It then sorts horizontal and vertical sides
 * for four sweep directions, trims each sweeping side against the sides ahead of it, and keeps the
 * largest Area found. VertexToMesh triangulates the x-z footprint of a vertex array, picks a
 * winding so faces point up or down, and fills UVs from the footprint's bounding box.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX;
using WELDAREX.Extand;
public class Map_Side : BaseSide
{
    /// <summary>
    /// Shared by every Map_Side. Only the two constructors that take a WallParameter increment it
    /// and copy it into sideid, so ids start at 1 in construction order. Sides from the other
    /// constructors keep sideid 0.
    /// </summary>
    public static int index;
    public Map_Node mapnode1;
    public Map_Node mapnode2;
    public WallParameter wpm;
    public int sideid;
    /// <summary>
    /// True marks a horizontal side whose endpoints are ordered by x; false orders them by y. The
    /// WallParameter constructor derives it from the angle, and the node constructor takes it as an
    /// argument.
    /// </summary>
    public bool sideori;
    public Map_Side ()
    {

    }
    public Map_Side (Vector2 v1, Vector2 v2, float angle, float length = 1)
    {
        // This constructor sets neither wpm nor sideid. sidelength is the distance between v1 and
        // v2, which become Vector3 values with z = 0.
        vertex1 = v1; vertex2 = v2; sidelength = Vector3.Distance(v1, v2); sideangle = angle;
        mapnode1 = new Map_Node(this, vertex1.V2TV3(v1), 1);
        mapnode2 = new Map_Node(this, vertex2.V2TV3(v2), 2);
    }
    /// <summary>
    /// 生成新墙的构造函数  
    /// </summary>
    /// <param name="mv1"></param>
    /// <param name="mv2"></param>
    /// <param name="ori"></param>
    /// <param name="wp"></param>
    public Map_Side(Map_Node mv1, Map_Node mv2,bool ori,WallParameter wp)
    {
        // Both nodes are rebound to this side. Only angle and width come from wp; position and
        // length are recomputed from the endpoints.
        mapnode1 = mv1; mapnode2 = mv2;
        mapnode1.belongto = this; mapnode2.belongto = this;
        vertex1 = mapnode1.vertex; vertex2 = mapnode2.vertex;
        wpm = new WallParameter();
        wpm.type = WallType.NormalWall;
        wpm.angle = wp.angle;
        wpm.position = (vertex1 + vertex2) / 2;
        // Endpoints live in x,y while the wall position lives in x,0,z, so the midpoint's y is
        // moved into z. Example: endpoints (0,0) and (4,2) give position (2,0,1) and length about
        // 4.47.
        wpm.position.z = wpm.position.y;wpm.position.y = 0;
        wpm.length = (vertex1 - vertex2).magnitude;
        wpm.width = wp.width;
        index++;
        sideid = index;
        sideori = ori;
        sidelength = wpm.length;
        sideangle = wpm.angle;
    }
    public Map_Side(WallParameter _wpm)
    {
        wpm = _wpm;
        index++;
        sideid = index;
        sidelength = wpm.length;
        // The angle is snapped before sideori is decided because the test below needs exact
        // equality. For example, 179.6 becomes 180 and marks a horizontal side.
        wpm.angle = CorrectAngle(wpm.angle);
        sideangle = wpm.angle;
        //在使用cos和sin的时候，180度得到的是-0，就是因为这个会有影响.
        if(wpm.angle == 0 ||wpm.angle == 180)
        {
            sideori = true;
        }
        else
        {
            sideori = false;
        }
        // vtemp is half the wall length along the wall's direction in the x-z plane. Angle 0 and
        // length 4 give (2,0,0), so the endpoints sit 2 units either side of position before going
        // through XYZ(2).
        Vector3 vtemp = new Vector3(Mathf.Cos(wpm.angle * Mathf.Deg2Rad), 0, Mathf.Sin(wpm.angle * Mathf.Deg2Rad)) * (_wpm.length * 0.5f);
        vertex1 = (wpm.position - vtemp).XYZ(2);
        vertex2 = (wpm.position + vtemp).XYZ(2);
        // The swap makes vertex1 the lower end, by x for horizontal sides and by y otherwise. Node
        // numbers 1 and 2 follow the order after the swap.
        if ((sideori && vertex1.x > vertex2.x) || (!sideori && vertex1.y > vertex2.y))
        {
            Vector3 vtt = vertex1;
            vertex1 = vertex2;
            vertex2 = vtt;
        }
        mapnode1 = new Map_Node(this, vertex1, 1);
        mapnode2 = new Map_Node(this, vertex2, 2);
    }
    float CorrectAngle(float angle)
    {
        // Values inside the open one-degree band around 0, 90, 180 or 270 snap to that value. So
        // 90.5 gives 90, but 91 and 359.5 are returned unchanged.
        if (angle > -1 && angle < 1)
        {
            angle = 0;
        }
        else if (angle > 89 && angle < 91)
        {
            angle = 90;
        }
        else if (angle > 179 && angle < 181)
        {
            angle = 180;
        }
        else if (angle > 269 && angle < 271)
        {
            angle = 270;
        }
        return angle;
    }
    public Map_Node GetNextNode(Map_Node node)
    {
        // Any node that does not equal mapnode1 yields mapnode1, so even a node from another side
        // gets an answer.
        if (node.Equals(mapnode1))
        {
            return mapnode2;
        }
        else
        {
            return mapnode1;
        }
    }
    /// <summary>
    /// 切割这面墙
    /// </summary>
    /// <param name="vertex"></param>
    /// <returns></returns>
    public Map_Side SideSplit(Vector3 vertex)
    {
        // This side keeps vertex1 and now ends at the split point, with wpm position and length
        // recomputed as in the node constructor. Example: (0,0)-(10,0) split at (4,0) becomes
        // (0,0)-(4,0), and the returned side runs (4,0)-(10,0).
        vertex2 = vertex;
        wpm.position = (vertex1 + vertex2) / 2;
        wpm.position.z = wpm.position.y; wpm.position.y = 0;
        wpm.length = (vertex1 - vertex2).magnitude;
        // The old second node goes to the new side, whose constructor rebinds it. Two fresh nodes
        // are made at the split point, one ending this side and one starting the new side. The new
        // side gets the next sideid and copies only angle and width from wpm.
        Map_Node oldmapnode = mapnode2;
        mapnode2 = new Map_Node(this, vertex, 2);
        Map_Node newmapnode = new Map_Node(this, vertex, 1);
        return new Map_Side(newmapnode, oldmapnode, sideori,wpm);
    }
    //设置端点
    public void SetVectex(int m, Map_Node node)
    {
        // Any m other than 1 or 2 changes nothing. wpm keeps its old length and position until
        // SetParam runs.
        if (m == 1)
        {
            mapnode1 = node;
            vertex1 = node.vertex;
        }
        else if (m == 2)
        {
            mapnode2 = node;
            vertex2 = node.vertex;
        }
    }
    //设置参数
    public void SetParam()
    {
        // Recomputes from the current endpoints. Unlike the constructors, the midpoint goes
        // through XYZ(1) instead of having its y moved into z by hand.
        wpm.length = (vertex2 - vertex1).magnitude;
        wpm.position = ((vertex1 + vertex2) / 2).XYZ(1);
    }
    /// <summary>
    /// m = 1 maps (x,y,z) to (x,z,0), and m = 2 maps it to (x,0,y). Any other m gives zero.
    /// </summary>
    Vector3 XY_Z(Vector3 v3,int m)
    {
        if (m == 1)
        {
            return new Vector3(v3.x, v3.z, 0);
        }
        else if (m == 2)
        {
            return new Vector3(v3.x, 0, v3.y);
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 画出墙体
    /// </summary>
    internal void DrawSide()
    {
        // Parent finds Main/Cube with GameObject.Find. One CommonTest marker per endpoint is
        // placed under the new side object.
        GameObject go = new GameObject("side").Parent("Main/Cube");
        CommonTest.TestGameobject(default(Vector3).V2TV3(vertex1)).transform.parent = go.transform;
        CommonTest.TestGameobject(default(Vector3).V2TV3(vertex2)).transform.parent = go.transform;
    }
    internal Vector3 GetNear(Vector3 v1)
    {
        // GetNext uses the same test with the answers swapped, so the two always return opposite
        // endpoints. On a tie, GetNear returns vertex2 and GetNext returns vertex1.
        if(Vector3.Distance(v1,vertex1) < Vector3.Distance(v1, vertex2))
        {
            return vertex1;
        }
        return vertex2;
    }
    internal Vector3 GetNext(Vector3 v1)
    {
        if (Vector3.Distance(v1, vertex1) < Vector3.Distance(v1, vertex2))
        {
            return vertex2;
        }
        return vertex1;
    }
}

class PolygonWithRect : ISingleton<PolygonWithRect>
{
    /// <summary>
    /// Holds the winning Area of the last GetMaxRect call.
    /// </summary>
    public Area A;
    List<BaseSide> Sides = new List<BaseSide>();
    List<Map_Side> inSides;
    List<BaseSide> ups = new List<BaseSide>();
    List<BaseSide> downs = new List<BaseSide>();
    List<BaseSide> lefts = new List<BaseSide>();
    List<BaseSide> rights = new List<BaseSide>();

    List<BaseSide> hsides = new List<BaseSide>();//储存 水平面
    List<BaseSide> vsides = new List<BaseSide>();//储存垂直面

    /// <summary>
    /// 保存中间结果的集合
    /// </summary>
    List<BaseSide> scans = new List<BaseSide>();
    public PolygonWithRect()
    {

    }
    public PolygonWithRect(List<BaseSide> _sides)
    {
        Init(_sides);
    }
    public PolygonWithRect(List<Map_Side> insides)
    {
        Init(insides);
    }
    /// <summary>
    /// 简单赋值和几何处理
    /// </summary>
    /// <param name="_sides"></param>
    internal void Init(List<BaseSide> _sides)
    {
        // The caller's list and its BaseSide objects are used directly, so FormatSides reorders
        // their endpoints in place. hsides and vsides are emptied because ClasssifySides only
        // appends; without Init between two GetMaxRect calls, every side would be classified
        // twice.
        Sides = new List<BaseSide>();
        Sides = _sides;
        FormatSides();
        hsides.Clear();vsides.Clear();
    }
    /// <summary>
    /// 转化模型，形成标准面控制
    /// </summary>
    /// <param name="_sides"></param>
    internal void Init(List<Map_Side> insides)
    {
        // Each Map_Side is copied into a fresh BaseSide, so formatting, sorting and trimming never
        // touch the walls' own vertices. Only endpoints, length and angle are carried over.
        inSides = insides;
        this.Sides = new List<BaseSide>();
        foreach (Map_Side ms in insides)
        {
            BaseSide bside = new BaseSide();
            bside.vertex1 = ms.vertex1;
            bside.vertex2 = ms.vertex2;
            bside.sidelength = ms.sidelength;
            bside.sideangle = ms.sideangle;
            Sides.Add(bside);
        }
        FormatSides();
        hsides.Clear();
        vsides.Clear();
    }

    private void FormatSides()
    {
        // Makes vertex1 the lower end of every side, since IsOver, RenewMside and SideUnconsidered
        // treat vertex1 as a side's start. Example: angle 0 from (5,1) to (2,1) becomes
        // (2,1)-(5,1).
        foreach (BaseSide bs in Sides)
        {
            // Only an exact 90 or 270 is ordered by y; every other angle is ordered by x.
            if (bs.sideangle == 90 || bs.sideangle == 270)
            {
                if (bs.vertex1.y > bs.vertex2.y)
                {
                    Vector3 vt = bs.vertex1;
                    bs.vertex1 = bs.vertex2;
                    bs.vertex2 = vt;
                }
            }
            else
            {
                if (bs.vertex1.x > bs.vertex2.x)
                {
                    Vector3 vt = bs.vertex1;
                    bs.vertex1 = bs.vertex2;
                    bs.vertex2 = vt;
                }
            }
        }
    }
    public void GetMaxRect()
    {
        // Horizontal sides are swept up-to-down and down-to-up, and vertical sides left-to-right
        // and right-to-left, each sweep sorting its list in place. The strict comparison keeps the
        // earlier sweep on a tie of _area.
        ClasssifySides();
        List<Area> rs = new List<Area>();
        rs.Add(ScanArea(hsides, scandir.u2d));
        rs.Add(ScanArea(hsides, scandir.d2u));
        rs.Add(ScanArea(vsides, scandir.l2r));
        rs.Add(ScanArea(vsides, scandir.r2l));
        A = new Area();
        foreach (Area ars in rs)
        {
            if (ars == null)
            {
                continue;
            }
            if (A._area < ars._area)
            {
                A = ars;
            }
        }
    }

    private void ClasssifySides()
    {
        for (int i = 0; i < Sides.Count; i++)
        {
            // Anything not at exactly 0 or 180 counts as vertical.
            if (Sides[i].sideangle == 0 || Sides[i].sideangle == 180)
            {
                hsides.Add(Sides[i]);
            }
            else
            {
                vsides.Add(Sides[i]);
            }
        }
    }

    /// <summary>
    /// For every overlapping pair of a begin side and an end side, the gap across the sweep is
    /// multiplied by the begin side's length, and the largest product is returned. distance starts
    /// at 1000 and is reset after each pair. GetMaxRect uses the other overload.
    /// </summary>
    private float ScanArea(List<BaseSide> begs, List<BaseSide> ends, scandir sd)
    {
        float distance = 1000;
        float wd = 0;
        float maxarea = 0;
        SidesSort(ends, sd);
        foreach (BaseSide bs in begs)
        {
            foreach (BaseSide ms in ends)
            {
                if (IsOver(bs, ms, sd))
                {
                    float mindistance = (sd == scandir.d2u || sd == scandir.u2d) ? Mathf.Abs(bs.vertex1.y - ms.vertex1.y) : Mathf.Abs(bs.vertex1.x - ms.vertex1.x);
                    if (mindistance < distance)
                    {
                        distance = mindistance;
                    }
                    wd = bs.sidelength;
                }
                if (maxarea < distance * wd)
                {
                    maxarea = distance * wd;
                }
                distance = 1000;
            }
        }
        return maxarea;
    }
    /// <summary>
    /// 排序扫描法
    /// </summary>
    /// <param name="ends"></param>
    /// <param name="sd"></param>
    /// <returns></returns>
    private Area ScanArea(List<BaseSide> ends, scandir sd)
    {
        // Every sorted side becomes the scan line in turn. It is cloned so that trimming leaves
        // ends intact, then tested against each side ahead of it in the sweep direction.
        Area A = new Area();
        float distance = 1000;
        float wd = 0, point = 0;
        float maxarea = 0;
        // scans starts as a copy of the sorted ends but can grow during the loop, because
        // RenewMside appends stretched sides and scans.Count is re-read each pass. Indices past
        // ends.Count never equal j, so those sides skip no entry of ends.
        scans.Clear();
        SidesSort(ends, sd);
        ends.ForEach(i =>
        {
            scans.Add(i);
        });
        BaseSide Scanside = new BaseSide();

        for (int i = 0; i < scans.Count; i++)
        {
            Scanside = (BaseSide)scans[i].Clone();
            for (int j = 0; j < ends.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                if (SideUnconsidered(Scanside, ends[j], sd))
                {
                    continue;
                }
                // IsOver also rewrites Scanside.sidelength from its current, possibly trimmed,
                // endpoints. Horizontal sweeps use the gap in y as distance and the scan side's
                // length as point. Vertical sweeps swap roles: the scan side's length is distance
                // and the gap in x is point.
                if (IsOver(Scanside, ends[j], sd))
                {
                    if (sd == scandir.d2u || sd == scandir.u2d)
                    {
                        distance = Mathf.Abs(Scanside.vertex1.y - ends[j].vertex1.y);
                        point = Scanside.sidelength;
                    }
                    else
                    {
                        distance = Scanside.sidelength;
                        point = Mathf.Abs(Scanside.vertex1.x - ends[j].vertex1.x);
                    }

                    if (maxarea < distance * point)
                    {
                        maxarea = distance * point;
                        // pos is the rectangle's centre: the scan side's midpoint moved half the
                        // gap toward the end side. Example for d2u: scan side (0,0)-(4,0) and end
                        // side at y = 3 give area 12, and pos.y = 0 - (0 - 3) * 0.5 = 1.5, so the
                        // centre is (2,1.5).
                        Vector3 pos = (Scanside.vertex2 + Scanside.vertex1) * 0.5f;
                        if (sd == scandir.d2u || sd == scandir.u2d)
                        {
                            pos.y -= (Scanside.vertex1.y - ends[j].vertex1.y) * 0.5f;//这个坐标的y是指的正常的Z.将数据反代回去就知道这是什么了
                        }
                        else
                        {
                            pos.x -= (Scanside.vertex1.x - ends[j].vertex1.x) * 0.5f;
                        }
                        A = new Area(pos, point, distance);
                    }
                    // After each hit the scan side is cut back to the part not yet blocked, so
                    // later end sides only bound the remaining span.
                    RenewMside(Scanside, ends[j], sd);
                }
            }
        }
        return A;
    }

    /// <summary>
    /// 判断这个面是否不需要考虑
    /// </summary>
    /// <param name="scanside"></param>
    /// <param name="endside"></param>
    /// <param name="sd"></param>
    /// <returns></returns>
    private bool SideUnconsidered(BaseSide scanside,BaseSide endside, scandir sd)
    {
        // Skips end sides level with or behind the scan side in the sweep direction. Equal
        // coordinates are skipped as well, so a collinear side never yields a zero-height
        // rectangle.
        if (sd == scandir.d2u && endside.vertex1.y <= scanside.vertex1.y)
        {
            return true;
        }
        if (sd == scandir.u2d && endside.vertex1.y >= scanside.vertex1.y)
        {
            return true;
        }
        if (sd == scandir.l2r && endside.vertex1.x <= scanside.vertex1.x)
        {
            return true;
        }
        if (sd == scandir.r2l && endside.vertex1.x >= scanside.vertex1.x)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 重新修正mside 上短边
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="mj"></param>
    /// <param name="sd"></param>
    private void RenewMside(BaseSide ms, BaseSide mj, scandir sd)
    {
        // Works on one coordinate along the sides: x for horizontal sweeps and y for vertical
        // ones, with s for the scan side and j for the blocking side.
        float s_endx = 0, s_startx = 0, j_startx = 0, j_endx = 0;
        if (sd == scandir.d2u || sd == scandir.u2d)
        {
            s_startx = ms.vertex1.x;
            s_endx = ms.vertex2.x;
            j_startx = mj.vertex1.x;
            j_endx = mj.vertex2.x;
        }
        else
        {
            s_startx = ms.vertex1.y;
            s_endx = ms.vertex2.y;
            j_startx = mj.vertex1.y;
            j_endx = mj.vertex2.y;
        }

        // The scan side lies within j, so its start is moved onto its end, leaving zero length.
        if (s_startx >= j_startx && s_endx <= j_endx)
        {
            s_startx = s_endx;
        }
        else if (s_startx >= j_startx && s_endx > j_endx)
        {
            // The scan side starts inside j and reaches past j's end, so it is trimmed to start at
            // j's end. If it starts exactly at j's end, a copy of j stretched to the scan side's
            // end is queued in scans instead, and the scan side is left as it is.
            if (s_startx == j_endx)
            {
                BaseSide less = (BaseSide)mj.Clone();
                if(sd ==scandir.d2u|| sd ==scandir.u2d)
                {
                    less.vertex2.x = s_endx;
                }
                else
                {
                    less.vertex2.y = s_endx;
                }
                less.sidelength = Mathf.Abs(s_endx - j_startx);
                scans.Add(less);
                return;
            }
            s_startx = j_endx;
        }
        else if (s_startx < j_startx && s_endx <= j_endx)
        {
            // Mirror case: the scan side starts before j and ends inside it. Touching at j's start
            // queues a copy of j stretched back to the scan side's start; otherwise the scan side
            // now ends at j's start.
            if(s_endx== j_startx)
            {
                BaseSide less = (BaseSide)mj.Clone();
                if (sd == scandir.d2u || sd == scandir.u2d)
                {
                    less.vertex1.x = s_startx;
                }
                else
                {
                    less.vertex1.y = s_startx;
                }
                less.sidelength = Mathf.Abs(j_endx - s_startx);
                scans.Add(less);
                return;
            }
            s_endx = j_startx;
        }
        else
        {
            // j lies strictly inside the scan side, so the side with the larger leftover is kept.
            // Example: scan [0,10] against j [3,5] gives 3 not greater than 5, so the scan side
            // becomes [5,10]; a tie also keeps the far part.
            if (Mathf.Abs(s_startx - j_startx) > Mathf.Abs(s_endx - j_endx))
            {
                s_endx = j_startx;
            }
            else
            {
                s_startx = j_endx;
            }
        }

        // Only the along-side coordinates are written back; sidelength is refreshed by the next
        // IsOver call.
        if (sd == scandir.d2u || sd == scandir.u2d)
        {
            ms.vertex1.x = s_startx;
            ms.vertex2.x = s_endx;
        }
        else
        {
            ms.vertex1.y = s_startx;
            ms.vertex2.y = s_endx;
        }
    }

    /// <summary>
    /// 判断两个面是否存在交集
    /// </summary>
    /// <param name="side1"></param>
    /// <param name="_side2"></param>
    /// <param name="sd"></param>
    /// <returns></returns>
    private bool IsOver(BaseSide side1 ,BaseSide _side2, scandir sd)
    {
        // side1 is projected onto side2's line, and both lengths are measured along the sides.
        // side2 is a clone, but side1.sidelength is written on the caller's object.
        Vector3 s1v1 = side1.vertex1;
        Vector3 s1v2 = side1.vertex2;
        BaseSide side2 = (BaseSide)_side2.Clone();
        if (sd == scandir.d2u || sd == scandir.u2d)
        {
            s1v1.y = side2.vertex1.y;
            s1v2.y = side2.vertex1.y;
            side1.sidelength = Mathf.Abs(s1v1.x - s1v2.x);
            side2.sidelength = Mathf.Abs(side2.vertex1.x - side2.vertex2.x);
        }
        else
        {
            s1v1.x = side2.vertex1.x;
            s1v2.x = side2.vertex1.x;
            side1.sidelength = Mathf.Abs(s1v1.y - s1v2.y);
            side2.sidelength = Mathf.Abs(side2.vertex1.y - side2.vertex2.y);
        }

        // f1 is the larger of the two cross distances, which is the full span when each side's
        // vertex1 is its lower end. The sides overlap when their lengths sum to more than that
        // span. [0,4] and [3,6] give 7 > 6, so true; [0,4] and [4,6] give 6, not more than 6, so
        // sides that only touch do not count.
        float f1 = 0;
        if (Vector3.Distance(s1v1, side2.vertex2) < Vector3.Distance(side2.vertex1, s1v2))
        {
            f1 = Vector3.Distance(side2.vertex1, s1v2);
        }
        else
        {
            f1 = Vector3.Distance(s1v1, side2.vertex2);
        }

        if ((side2.sidelength + side1.sidelength) > f1 + 0.00001f)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 对检查面排序
    /// </summary>
    /// <param name="ends"></param>
    /// <param name="sd"></param>
    private void SidesSort(List<BaseSide> ends, scandir sd)
    {
        // Bubble sort on vertex1's coordinate, done in place: d2u sorts ascending y, u2d
        // descending y, l2r ascending x and r2l descending x. Only strictly out-of-order
        // neighbours swap, so equal keys keep their order.
        for (int i = 0; i < ends.Count - 1; i++)
        {
            for (int j = 0; j < ends.Count - 1 - i; j++)
            {
                bool exchange = false;
                if (sd == scandir.d2u)
                {
                    exchange = ends[j].vertex1.y > ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.u2d)
                {
                    exchange = ends[j].vertex1.y < ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.l2r)
                {
                    exchange = ends[j].vertex1.x > ends[j + 1].vertex1.x;
                }
                else if (sd == scandir.r2l)
                {
                    exchange = ends[j].vertex1.x < ends[j + 1].vertex1.x;
                }
                if (exchange)
                {
                    BaseSide ms = ends[j + 1];
                    ends[j + 1] = ends[j];
                    ends[j] = ms;
                }
            }
        }
    }
    /// <summary>
    /// Sweep directions read from start to end: u2d goes from high y to low y, and r2l goes from
    /// high x to low x. SidesSort and SideUnconsidered follow the same reading.
    /// </summary>
    enum scandir
    {
        u2d, d2u, r2l, l2r
    }
}

//生成mesh模型
class VertexToMesh
{
    /// <summary>
    /// mesh and CurObject hold the result of the latest build and are replaced on each call.
    /// vectors is the outline, read only through x and z for triangulation and UVs.
    /// </summary>
    GameObject CurObject;
    Mesh mesh;
    Vector3[] vectors;
    string shadername = "Standard";
    public VertexToMesh()
    {

    }
    public VertexToMesh(Vector3[] vcs)
    {
        vectors = vcs;
    }
    public GameObject ManualCreadGameObject(string name, bool toward)//true顶面朝上
    {
        // Vertices are assigned before triangles and before RecountUV, which reads mesh.vertices.
        // Each call also creates a new material from the Standard shader.
        var triangles = TrianglesOri(toward);
        mesh = new Mesh();
        mesh.vertices = vectors;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();// 设置包围球和模型空间下的包围盒。
        mesh.RecalculateNormals();//(normals代表顶点的法线向量，需要重新计算)  
        mesh.uv = RecountUV();
        CurObject = new GameObject(name);
        CurObject.AddComponent<MeshFilter>().mesh = mesh;
        CurObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find(shadername));
        return CurObject;
    }

    public Mesh ManualCreadMesh(string name, bool toward)//true顶面朝上
    {
        // Same build without creating a GameObject; the mesh is also kept in the mesh field.
        var triangles = TrianglesOri(toward);
        mesh = new Mesh();
        mesh.vertices = vectors;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();// 设置包围球和模型空间下的包围盒。
        mesh.RecalculateNormals();//(normals代表顶点的法线向量，需要重新计算)  
        mesh.uv = RecountUV();
        return mesh;
    }
    /// <summary>
    /// 判断干的顶面朝向
    /// </summary>
    /// <param name="toward"></param>
    /// <returns></returns>
    int[] TrianglesOri(bool toward)
    {
        // The first triangle's normal is the negated cross product of its two edges from the
        // middle vertex. If its y sign disagrees with toward, the indices for the opposite flag
        // are used, reversing every triangle's winding. At least one triangle is needed.
        var triangles = GetTriangles(toward);
        Vector3 top1 = vectors[triangles[0]];
        Vector3 top2 = vectors[triangles[1]];
        Vector3 top3 = vectors[triangles[2]];
        Vector3 v1 = top1 - top2;
        Vector3 v2 = top3 - top2;
        Vector3 normal = -Vector3.Cross(v1, v2);
        if ((toward && normal.y < 0) || (!toward && normal.y > 0))
        {
            triangles = GetTriangles(!toward);
        }
        return triangles;
    }
    /// <summary>
    /// 顶面朝上和下
    /// </summary>
    /// <param name="toward"></param>
    /// <returns></returns>
    int[] GetTriangles(bool toward)
    {

        // The outline is projected onto x-z, with z stored in the Vector2's y, before
        // MeshTriangles triangulates it.
        Vector3[] vectors = this.vectors;
        Vector2[] poss = new Vector2[vectors.Length];
        for (int i = 0; i < vectors.Length; i++)
        {
            poss[i].x = vectors[i].x;
            poss[i].y = vectors[i].z;
        }
        //因为视角朝向的不同使得顶点记录方式不同
        MeshTriangles m = MeshTriangles.Instance;
        int[] dpts = m.TriangulatePolygon(poss);
        if (!toward)
        {
            return dpts;
        }
        else
        {
            // Reversing the whole index array flips each triangle's winding: [0,1,2,0,2,3] becomes
            // [3,2,0,2,1,0].
            int[] Triangles = new int[dpts.Length];
            for (int i = 0; i < dpts.Length; i++)
            {
                var item = dpts[dpts.Length - 1 - i];
                Triangles[i] = item;
            }
            return Triangles;
        }

    }
    /// <summary>
    /// 计算UV
    /// </summary>
    /// <returns></returns>
    Vector2[] RecountUV()
    {
        // Maps each vertex's x and z linearly onto 0..1 over the outline's bounding box; with x
        // from 2 to 6, a vertex at x = 3 gets u = 0.25. It reads mesh.vertices, so the mesh field
        // must already hold vectors in the same order.
        Vector2[] uv = new Vector2[vectors.Length];
        Vector2[] minMax = GetMinMaxXY();
        float duan_x = minMax[1].x - minMax[0].x;
        float duan_y = minMax[1].y - minMax[0].y;
        for (int i = 0; i < vectors.Length; i++)
        {
            uv[i].x = (mesh.vertices[i].x - minMax[0].x) / duan_x;
            uv[i].y = (mesh.vertices[i].z - minMax[0].y) / duan_y;
        }
        return uv;
    }

    /// <summary>
    /// 获取xy的最大最小值
    /// </summary>
    /// <returns></returns>
    Vector2[] GetMinMaxXY()
    {
        Vector2[] m = new Vector2[2];
        // min is seeded from vectors[0] and max from vectors[1], but the loop then visits every
        // vertex, so the result is the true x and z bounds. At least two vertices are needed, and
        // the z range is returned in the y fields.
        m[0] = new Vector2(vectors[0].x, vectors[0].z);
        m[1] = new Vector2(vectors[1].x, vectors[1].z);
        for (int i = 0; i < vectors.Length; i++)
        {
            m[0].x = vectors[i].x < m[0].x ? vectors[i].x : m[0].x;
            m[0].y = vectors[i].z < m[0].y ? vectors[i].z : m[0].y;
            m[1].x = vectors[i].x > m[1].x ? vectors[i].x : m[1].x;
            m[1].y = vectors[i].z > m[1].y ? vectors[i].z : m[1].y;
        }
        return m;
    }

    /// <summary>
    /// 计算高  
    /// </summary>
    /// <returns></returns>
    Vector3[] CalcVerts()
    {
        return null;
    }
}
