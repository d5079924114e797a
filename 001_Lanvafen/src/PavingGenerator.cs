/*
 * Builds and edits tile areas (PavingArea) laid on a floor, ceiling or wall surface, where
 * attachId holds that surface's id. Generation turns side segments into a scratch HousePlan and
 * hands each area to PavingAreaManager. It builds the plan either directly or through a graph of
 * closed rings, then refreshes the cached vertices and collision lines. Editing has two phases: a
 * Prepare method fills moveParms, oriPos, moveWalls and moveAreas, then the move methods read
 * those lists to reposition vertices and refresh line and mesh controllers. MoveInfoClear resets
 * the lists. Drag actions record undo steps that are replayed through MoveVertexAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public partial class PavingGenerator : Singleton<PavingGenerator>
{
    #region data

    /// <summary>
    /// Segments collected through AddSide. CreateGraph, RectAreaData, CeilingAreaData and
    /// CircleAreaData read them and clear the list. LineManage (while drawing lines) and
    /// PassByPoint also read the current contents.
    /// </summary>
    public List<MyVector2<Vector2>> sideList; //外部边界

    /// <summary>
    /// Filled by UpdateVertexList. For each area on the current attachId it holds either the area's
    /// own Vertex objects, or one new Vertex at the centre when the area's first line is a circle.
    /// </summary>
    private List<Vertex> vertexs; //顶点列表
    /// <summary>
    /// Overwritten by ClickPosCheck with every line segment of the plan before snapping.
    /// </summary>
    private List<LineSeg> lines; //线段列表
    /// <summary>
    /// Built by CreateGraph and read only by GraphToPlan, so CreateGraph must run first.
    /// </summary>
    private Graph graph;
    /// <summary>
    /// Scratch plan produced by the AreaData methods or GraphToPlan and then passed to CreateAreas,
    /// CreateWave or ExecuteAdd. It is a separate object from HousePlanHelper.Plan.
    /// </summary>
    private HousePlan plan;

    private string attachId; //地砖的附属ID

    /// <summary>
    /// Collision segments rebuilt by UpdateAllLine and tested by LineManage. Circles are stored as
    /// many short chords rather than as one arc.
    /// </summary>
    private List<MyVector2<Vector2>> allLine;
    /// <summary>
    /// Holds the same Vertex objects the plan's areas hold, not copies, so writing Data through
    /// UpdateVertex or MoveVertexAction changes the plan's geometry directly.
    /// </summary>
    private List<Vertex> allVertex;

    /// <summary>
    /// Filled by CheckVertexOrAngleMove. Index 0 is the dragged corner, index 1 its neighbour that
    /// keeps its x, and index 2 its neighbour that keeps its y. AngleMove and PrepareAngleMove
    /// depend on that order.
    /// </summary>
    private List<Vertex> angleMove;
    /// <summary>
    /// One entry per prepared vertex, in the same order as oriPos. Move methods address entries by
    /// index, so index 0 is always the first vertex passed to PrepareVertexMove.
    /// </summary>
    private List<MoveParm> moveParms;
    /// <summary>
    /// Line controllers touching any prepared vertex, each listed once. They are refreshed with
    /// VertexUpdate after every accepted move.
    /// </summary>
    private List<LineSegController> moveWalls;
    /// <summary>
    /// Area controllers affected by the edit. Index 0 is the area being edited. Index 1, when
    /// present, is an area whose AttachId is that area's id, so it is redrawn together with it.
    /// </summary>
    private List<PavingAreaController> moveAreas;

    public Dictionary<string, Dictionary<LineSeg, bool>> vertex2wall;

    /// <summary>
    /// Positions of the prepared vertices at preparation time. AreaMove adds its offset to these
    /// values, not to the current positions, so repeated calls do not accumulate.
    /// </summary>
    private List<Vector2> oriPos; //顶点原始位置

    /// <summary>
    /// Static, so the mode is shared by every instance. GenerateFirstArea sets it from the clicked
    /// object's name, and the wall-only branches in UpdateAllLine and RecordFirst test it.
    /// </summary>
    private static AreaState state;

    #endregion

    /// <summary>
    /// The constructor is empty. All lists are created in the overridden Init, and most methods
    /// dereference them, so Init must have run first.
    /// </summary>
    public PavingGenerator()
    {
    }

    public List<MyVector2<Vector2>> AllLine
    {
        // Holds whatever UpdateAllLine last built. It is empty until then.
        get { return allLine; }
    }

    public string AttachId
    {
        get { return attachId; }
        set { attachId = value; }
    }

    /// <summary>
    /// 获取当前附属ID（地面ID）的第一块地砖
    /// </summary>
    /// <returns>该附属ID下的第一块地砖</returns>
    public PavingArea GetFirstArea()
    {
        // Returns the first area in plan order whose AttachId matches, or null when none does.
        // UpdateAllLine, CreateCheck, MoveVertexAction and EffectiveDrag also treat that first
        // area as the base area of the surface.
        return HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == attachId);
    }

    /// <summary>
    /// 绘制完成（右键结束），生成地砖区块，显示地砖形状
    /// </summary>
    public void DrawDone()
    {
        
        // The vertex manager step runs before the caches are rebuilt, then UpdateData refreshes
        // allVertex, allLine and vertexs from the live plan.
        Singleton<PavingVertexManager>.Instance.DrawDownVertexSet();
        UpdateData();
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    public void UpdateData()
    {
        // allVertex must be rebuilt first, because UpdateAllLine looks up each line's endpoint
        // positions in it by id.
        UpdateAllVertexList();
        UpdateAllLine();
        UpdateVertexList();
    }

    /// <summary>
    /// 更新当前所有边（或以attachid结尾为基准，将不属于此基准的边进行缓存，方便以后的地砖在新建时碰撞判断）
    /// </summary>
    private void UpdateAllLine()
    {
        allLine = new List<MyVector2<Vector2>>();
        List<Vector2> circleVertexs = new List<Vector2>();
        Vector2 v1, v2;
        // The areas are filtered to the current surface, and index 0 is then taken out as the base
        // area. At least one area with this attachId must exist, or the index access fails.
        List<PavingArea> paving = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == attachId); //拿到地砖
        PavingArea area = paving[0];
        paving.Remove(area);
        // Only the remaining areas on this surface contribute edges. The base area's outline is
        // the surface itself, so it is never a collision.
        foreach (PavingArea a in paving)
        {
            foreach (LineSeg l in a.Lines)
            {
                //获得边对应的数据
                v1 = (Vector2) allVertex.Find(v => v.Id == l.Start).Data;
                v2 = (Vector2) allVertex.Find(v => v.Id == l.End).Data;
                //圆
                if (l.Rad != 0)
                {
                    //获得圆各边
                    circleVertexs.Clear();
                    // A circular line is sampled by AreaDraw.CirclePoints around its Center, with
                    // the start vertex on the rim. Each pair of consecutive samples becomes one
                    // chord in allLine.
                    Vector3[] points = AreaDraw.CirclePoints((Vector2) l.Center, v1);
                    foreach (Vector3 p in points)
                    {
                        circleVertexs.Add(Helper.Vec3ToVec2(p));
                    }

                    // circleVertexs holds only this circle's points, so each ring closes back on
                    // its own index 0 through the modulo.
                    for (int i = 0, length = circleVertexs.Count; i < length; i++)
                    {
                        allLine.Add(new MyVector2<Vector2>(circleVertexs[i], circleVertexs[(i + 1) % length]));
                    }
                }
                else //普通多边形
                {
                    // A straight line contributes its own two endpoints as one segment.
                    allLine.Add(new MyVector2<Vector2>(v1, v2));
                }
            }
        }

        //墙纸拆分地砖碰撞检测(墙纸的拼接线判断)
        if (state == AreaState.wall)
        {
            // On walls, the base area's controller carries polygons in polygon_bk stored in tile
            // units. Each is scaled by tileValue through TileToV, and its edges, closed back to
            // index 0, are added as collisions. For example, vertex (0.5, 2) with tileValue (4, 3)
            // becomes (2, 6).
            PavingAreaController first = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id];
            Vector2 div = first.tileValue;
            foreach (Polygon p in first.polygon_bk)
            {
                for (int i = 0, length = p.vertexV.Length; i < length; i++)
                {
                    allLine.Add(new MyVector2<Vector2>(TileToV(p.vertexV[i], div), TileToV(p.vertexV[(i + 1) % length], div)));
                }
            }
        }
    }

    /// <summary>
    /// 更新当前所有边（除了移动的地砖）
    /// </summary>
    /// <param name="move"></param>
    private void UpdateAllLine(PavingArea move)
    {
        // Same collection as the overload above, but it excludes the area being moved instead of
        // the base area. The base area's edges are therefore included here, and a dragged area
        // collides with the base outline too.
        allLine = new List<MyVector2<Vector2>>();
        List<Vector2> circleVertexs = new List<Vector2>();
        Vector2 v1, v2;
        foreach (PavingArea p in HousePlanHelper.Plan.PavingAreas)
        {
            if (p.AttachId == attachId && p.Id != move.Id)
            {
                foreach (LineSeg l in p.Lines)
                {
                    v1 = (Vector2) allVertex.Find(v => v.Id == l.Start).Data;
                    v2 = (Vector2) allVertex.Find(v => v.Id == l.End).Data;
                    if (l.Rad != 0)
                    {
                        //如果是圆形 获得圆的顶点
                        circleVertexs.Clear();
                        Vector3[] points = AreaDraw.CirclePoints((Vector2) l.Center, v1);
                        foreach (Vector3 pp in points)
                        {
                            circleVertexs.Add(Helper.Vec3ToVec2(pp));
                        }

                        for (int i = 0, length = circleVertexs.Count; i < length; i++)
                        {
                            allLine.Add(new MyVector2<Vector2>(circleVertexs[i], circleVertexs[(i + 1) % length]));
                        }
                    }
                    else
                    {
                        allLine.Add(new MyVector2<Vector2>(v1, v2));
                    }
                }
            }
        }

        if (state == AreaState.wall)
        {
            // The wall polygons are read from the first area on this surface, just as in the
            // overload above.
            PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == attachId);
            PavingAreaController first = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][area.Id];
            Vector2 div = first.tileValue;
            foreach (Polygon p in first.polygon_bk)
            {
                for (int i = 0, length = p.vertexV.Length; i < length; i++)
                {
                    allLine.Add(new MyVector2<Vector2>(TileToV(p.vertexV[i], div), TileToV(p.vertexV[(i + 1) % length], div)));
                }
            }
        }
    }

    /// <summary>
    /// 更新当前所有顶点
    /// </summary>
    public void UpdateAllVertexList()
    {
        // Vertices of every area in the whole plan are gathered, not only this surface's, so id
        // lookups succeed for any area.
        allVertex.Clear();
        foreach (PavingArea p in HousePlanHelper.Plan.PavingAreas)
        {
            foreach (Vertex v in p.Vertexs)
            {
                allVertex.Add(v);
            }
        }
    }

    /// <summary>
    /// 更新第一片地砖顶点（地砖右键顶点时，用此顶点生成新的地砖）
    /// </summary>
    public void UpdateVertexList()
    {
        vertexs.Clear();
        // Rebuilds the vertex list from the current surface's areas, in plan order.
        List<PavingArea> p = HousePlanHelper.Plan.PavingAreas.FindAll(pp => pp.AttachId == attachId);
        for (int i = 0, length = p.Count; i < length; i++)
        {
            // Only the first line is checked: an area whose first line has a non-zero Rad counts
            // as a circle and contributes just its centre.
            if (p[i].Lines[0].Rad != 0)
            {
                vertexs.Add(new Vertex(p[i].Lines[0].Center));
            }
            else
            {
                foreach (Vertex v in p[i].Vertexs)
                {
                    vertexs.Add(v);
                }
            }
        }
    }

    public List<Vertex> AllVertex
    {
        get { return allVertex; }
    }

    public List<Vertex> Vertexs
    {
        get { return vertexs; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        // Every working list starts empty. sideList, moveParms and oriPos are later cleared again
        // by the methods that consume them.
        sideList = new List<MyVector2<Vector2>>();
        allLine = new List<MyVector2<Vector2>>();
        vertexs = new List<Vertex>();
        lines = new List<LineSeg>();
        allVertex = new List<Vertex>();
        angleMove = new List<Vertex>();
        moveParms = new List<MoveParm>();
        moveWalls = new List<LineSegController>();
        moveAreas = new List<PavingAreaController>();
        oriPos = new List<Vector2>();
    }

    /// <summary>
    /// 添加边
    /// </summary>
    /// <param name="myVector2"></param>
    public void AddSide(MyVector2<Vector2> myVector2)
    {
        // Sides are only stored here. The next CreateGraph or AreaData call consumes them.
        sideList.Add(myVector2);
    }


    #region  生成地砖 Action

    /// <summary>
    /// 生成第一块地砖
    /// </summary>
    ///
    public void GenerateFirstArea(GameObject obj)
    {
        // The object's name is split on '_'. Two parts mean a floor or ceiling named prefix plus
        // room id, and attachId becomes the whole name. One part means a wall, and attachId
        // becomes the parent's name. Any other count leaves attachId and State as they were.
        string[] arr = obj.name.Split('_');
        // The clicked mesh's material is kept so that an existing area without bricks can be shown
        // with its own copy of it below.
        Singleton<PavingAreaManager>.Instance.matFirst = obj.GetComponent<MeshRenderer>().material;

        //地面和天花板的命名格式为 ground/ceiling + _ +RoomId
        //如果是墙体天花板  命名为 ground/ceiling + _ +RoomId_背面墙id
        if (arr.Length == 2)
        {
            if (arr[0] == "floor")
            {
                State = AreaState.floor;
            }
            else if (arr[0] == "ceiling")
            {
                State = AreaState.ceiling;
            }

            attachId = obj.name;
        }
        else if (arr.Length == 1)
        {
            attachId = obj.transform.parent.name;
            State = AreaState.wall;
        }

        Vector2 tempV2;
        List<Vector2> tempsideList = new List<Vector2>();
        // An area already attached to this surface means it was generated before, so it is reused
        // rather than built again.
        PavingArea areaIdex = HousePlanHelper.Plan.PavingAreas.Find(a => a.AttachId == attachId); //地砖id 地面和天花板的地砖id和旁边的房间id一样
        if (areaIdex != null) //已生成过
        {
            AreaDraw.firstPaving = false;
            RecordFirst(areaIdex);
            // An area without bricks gets its renderer switched on, with a new Material created
            // from matFirst so that edits do not change the shared one.
            if (areaIdex.Bricks.Count == 0)
            {
                MeshRenderer mr = Singleton<DataController>.Instance.AreasParent.Find(areaIdex.Id).GetComponent<MeshRenderer>();
                mr.enabled = true;
                mr.material = new Material(Singleton<PavingAreaManager>.Instance.matFirst);
            }

            UpdateVertexList();
        }
        else //未生成过
        {
            // First visit: the outline is built from the room (floor or ceiling) or from the wall
            // surface, then turned into an area.
            AreaDraw.firstPaving = true;
            if (state == AreaState.floor || state == AreaState.ceiling) //地面天花板的 生成addArea
            {
                //重构area的Vertexs 获取地面和天花板对应的房间的顶点数据
                Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Id == arr[1]);
                if (room != null)
                {
                    foreach (Wall w in room.WallSurfaces)
                    {
                        // Each wall surface of the room contributes the 2D projection of its
                        // wallVertArray[1], in WallSurfaces order. An unknown room leaves the list
                        // empty, so no sides are added.
                        tempV2 = Helper.Vec3ToVec2(Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][w.Id].wallVertArray[1]);
                        tempsideList.Add(tempV2);
                    }
                }

                // Consecutive points become sides, with the last joined back to the first. For
                // points A, B, C this gives AB, BC and CA.
                for (int i = 0, length = tempsideList.Count; i < length; i++)
                {
                    AddSide(new MyVector2<Vector2>(tempsideList[i], tempsideList[(i + 1) % length]));
                }

                if (state == AreaState.floor)
                {
                    RectAreaData();
                }
                else
                {
                    CeilingAreaData();
                }
            }
            else if (state == AreaState.wall)
            {
                WallSurfacesController wall = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][attachId];
                WallAreaData(wall);
            }

            // CreateAreas may skip an area that duplicates an existing one. GetFirstArea then
            // reads the live plan, not the local one, so RecordFirst receives whatever area the
            // plan lists first for this surface.
            CreateAreas(plan); //生成地砖
            areaIdex = GetFirstArea(); //获得地砖id

            RecordFirst(areaIdex); //记录第一块地砖

            DrawDone(); //保存刷新生成的地砖数据
        }
    }

    /// <summary>
    /// 记录第一块地的顶点数据，alt生成地砖用
    /// </summary>
    /// <param name="areaIdex"></param>
    private void RecordFirst(PavingArea areaIdex)
    {
        // The outline is taken as the start vertex of each line in line order, so it follows edge
        // order rather than the order of the Vertexs list.
        List<Vector2> firstA = new List<Vector2>();
        // The door list is reset on every call, so on non-wall surfaces it stays empty and
        // EffectiveDrag's door test finds nothing.
        AreaDraw.doorAreaV = new List<Vector2[]>();

        Vector2 vec;
        foreach (LineSeg l in areaIdex.Lines)
        {
            vec = (Vector2) areaIdex.Vertexs.Find(v => v.Id == l.Start).Data;
            firstA.Add(vec);
        }

        AreaDraw.firstAreaV = firstA.ToArray();

        //墙纸瓷砖的检测碰撞（开门洞口）
        if (state == AreaState.wall)
        {
            PavingAreaController first = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][areaIdex.Id];
            //缩放系数
            Vector2 div = first.tileValue;
            Vector2[] ve;

            foreach (Polygon p in first.polygon_bk)
            {
                // Only vertexV indices 0 to 3 are read, so every polygon_bk polygon is treated as
                // a quad and must have at least four vertices.
                ve = new Vector2[] { TileToV(p.vertexV[0], div), TileToV(p.vertexV[1], div), TileToV(p.vertexV[2], div), TileToV(p.vertexV[3], div) };
                AreaDraw.doorAreaV.Add(ve);
            }
        }
    }

    public static Vector2 TileToV(Vector2 v, Vector2 tile)
    {
        // Multiplies component by component, turning tile-unit coordinates into surface
        // coordinates. Vec2ToVec3 divides by the same values. For example, (0.25, 0.5) with tile
        // (4, 2) gives (1, 1).
        return new Vector2(v.x*tile.x,v.y*tile.y);
    }
    
    /// <summary>
    /// 生成矩形地砖的方法
    /// </summary>
    public void GenerateRectArea()
    {
        // The sides collected so far are turned into a graph, its closed rings become areas in the
        // scratch plan, then the areas are created and the caches refreshed.
        CreateGraph();
        GraphToPlan(graph);
        CreateAreas(plan);
        DrawDone();
    }

    /// <summary>
    /// 生成圆形地砖的方法
    /// </summary>
    public void GenerateCircleArea(Vector2 center, Vector2 point)
    {
        // Builds a two-vertex circle area from the centre and one rim point, then creates it and
        // refreshes the caches.
        CircleAreaData(center, point);
        CreateAreas(plan);
        DrawDone();
    }

    /// <summary>
    /// 生成波波砖的方法
    /// </summary>
    /// <param name="area"></param>
    /// <param name="pavingWay"></param>
    /// <param name="width"></param>
    public void GenerateWaveArea(PavingArea area, string pavingWay, float width)
    {
        // Wave areas skip CreateCheck's duplicate test, and DrawDone is not called afterwards, so
        // the cached vertex and line lists are not refreshed here.
        WaveAreaData(area, pavingWay, width);
        CreateWave(plan);
    }

    /// <summary>
    /// 开槽
    /// </summary>
    public void GenerateInciseArea()
    {
        // Uses the same sides-to-rings conversion as GenerateRectArea, but passes the plan to
        // ExecuteAdd instead of CreateAreas and does not call DrawDone.
        CreateGraph();
        GraphToPlan(graph);
        ExecuteAdd(plan);
    }
   

    /// <summary>
    /// 创建图，包含定点和边
    /// </summary>
    public void CreateGraph()
    {
        List<Vertex> verList = new List<Vertex>();
        List<Edge> eList = new List<Edge>();

        // Distinct endpoints are collected by exact Vector2 equality, so points that differ by any
        // rounding stay separate vertices.
        List<Vector2> points = new List<Vector2>();
        foreach (MyVector2<Vector2> item in sideList)
        {
            if (!points.Contains(item.x))
            {
                points.Add(item.x);
            }

            if (!points.Contains(item.y))
            {
                points.Add(item.y);
            }
        }

        for (int i = 0; i < points.Count; i++)
        {
            // Each distinct point gets one Vertex with a fresh GUID. The IVector2 cast lets it be
            // compared with Vertex.Data.
            Vertex ve = verList.Find(v => v.Data.Equals((IVector2) points[i]));
            if (ve == null)
            {
                verList.Add(new Vertex(GUIDUtility.GUID, points[i]));
            }
        }

        for (int i = 0; i < sideList.Count; i++)
        {
            // Both ends of a side are looked up among those vertices, so sides meeting at a point
            // share the same Vertex object.
            Vertex v1 = verList.Find(v => v.Data.Equals((IVector2) sideList[i].x));
            Vertex v2 = verList.Find(v => v.Data.Equals((IVector2) sideList[i].y));
            eList.Add(new Edge(GUIDUtility.GUID, v1, v2));
        }
        
        // Sides are consumed here. A second call with no new AddSide builds an empty graph.
        sideList.Clear();
        
        //去重id
        verList = new List<Vertex>();
        // The vertex list is rebuilt from edge endpoints in first-seen order, keeping one Vertex
        // per position.
        for (int i = 0; i < eList.Count; i++)
        {
            Vertex v1 = verList.Find(v => v.Data.Equals(eList[i].start.Data));
            if (v1 == null)
            {
                verList.Add(eList[i].start);
            }

            v1 = verList.Find(v => v.Data.Equals(eList[i].end.Data));
            if (v1 == null)
            {
                verList.Add(eList[i].end);
            }
        }
        
        graph = new Graph(); //定义图
        
        for (int i = 0; i < verList.Count; i++) //将点加入图中
        {
            graph.AddVertex(verList[i]);
        }

        // Every edge endpoint takes the id of the listed vertex at the same position, so the
        // graph's edges and vertices agree on ids.
        for (int i = 0; i < eList.Count; i++)
        {
            for (int j = 0; j < verList.Count; j++)
            {
                if (eList[i].start.Data.Equals(verList[j].Data))
                {
                    eList[i].start.Id = verList[j].Id;
                }

                if (eList[i].end.Data.Equals(verList[j].Data))
                {
                    eList[i].end.Id = verList[j].Id;
                }
            }
        }

        for (int i = 0; i < eList.Count; i++) //将边加入图中
        {
            graph.AddEdge(eList[i].start, eList[i].end, 1);
        }
    }

    /// <summary>
    ///  传入图，将图转为地砖数据HousePlan
    /// </summary>
    /// <param name="graph"></param>
    private void GraphToPlan(Graph graph)
    {
        // Without a graph the scratch plan is cleared, and later calls that read plan.PavingAreas
        // must not run.
        if (graph == null)
        {
            plan = null;
            return;
        }

        plan = new HousePlan();
        plan.Walls = new List<Wall>();
        plan.PavingAreas = new List<PavingArea>();

        // GetRings returns each closed ring as an array of positions in houseDic, and the matching
        // area id at the same index in ids.
        GraphHelper.RingCallBack rc = GraphHelper.GetRings(graph, true); //父类的回调
        //当前选中有几个闭合空间
        if (rc != null && rc.houseDic != null && rc.houseDic.Count > 0)
        {
            for (int i = 0, length = rc.houseDic.Count; i < length; i++)
            {
                // A ring of fewer than three points has no area and is skipped.
                if (rc.houseDic[i].Length < 3)
                {
                    continue;
                }

                List<string> verIds = new List<string>();
                List<Vertex> vers = new List<Vertex>();
                List<Vertex> newVers = new List<Vertex>();
                for (int j = 0, length2 = rc.houseDic[i].Length; j < length2; j++)
                {
                    Vector2 posi = rc.houseDic[i][j];

                    Vertex ver;
                    Vertex oldVer = HousePlanHelper.Plan.Vertexs.Find(v => v.Data.Equals((IVector2) posi));
                    string id=string.Empty ;
                    if (oldVer == null || HousePlanHelper.IsPavingVertex(oldVer))
                    {
                        id = GUIDUtility.GUID;
                        ver = new Vertex(id, posi);
                        newVers.Add(ver);
                    }
                    else if (oldVer != null && !HousePlanHelper.IsPavingVertex(oldVer))
                    {
                        id = GUIDUtility.GUID;
                        ver = new Vertex(id, posi);
                        newVers.Add(ver);
                    }
                    else  //获取SharedVertex的ID 目的是为被SharedVertex引用的属性进行更新
                    {
                        id = oldVer.Id;
                        ver = oldVer;
                    }

                    vers.Add(ver);
                    verIds.Add(id);
                }

                List<LineSeg> lines = new List<LineSeg>();
                for (int j = 0, length2 = rc.houseDic[i].Length; j < length2; j++)
                {
                    int endIndex = (j + 1) % length2;
                    lines.Add(new LineSeg()
                    {
                        Id = GUIDUtility.GUID,
                        Start = verIds[j],
                        End = verIds[endIndex]
                    });
                }

                // The area id comes from the ring result rather than a fresh GUID. Vertices and
                // lines are the ones just built for this ring.
                PavingArea area = new PavingArea()
                {
                    Id = rc.ids[i],
                    Vertexs = vers,
                    Lines = lines,
                    //最新的地砖类需要添加三个属性----------和shared联系的属性
                    Panner = Vector2.zero,
                    Angle = 0,
                    SeamColor = Color.white,
                    SeamSize = 0.5f,
                    //----------------------
                    AttachId = attachId,
                    AngleBrickSize = new IVector2(15, 15),
                    AngleToAttach = new IVector3(),
                    Bricks = new List<Brick>()
                };
                plan.PavingAreas.Add(area);
            }
        }
    }
    
    /// <summary>
    /// 碰线处理----人物可见拼接线
    /// </summary>
    /// <returns></returns>
    public bool LineManage(MyVector2<Vector2> side)
    {
        List<MyVector2<Vector2>> deList = new List<MyVector2<Vector2>>();
        // The drawn segment is tested against all collision lines, plus, while a line is being
        // drawn, the sides already placed in this drawing.
        deList.AddRange(allLine);
        if (AreaDraw.State == DrawAreaState.drawline)
        {
            deList.AddRange(sideList);
        }

        // The first segment whose crossing point is found and is not a touch decides the result. A
        // crossing within 0.03 of either segment's end counts as touching, and touching is allowed.
        int length = deList.Count;
        for (int i = 0; i < length; i++)
        {
            // A result equal to GlobalValue.initVec2 is treated as having no single crossing
            // point, and the collinear cases below are examined instead.
            Vector2 point = MyMathf.LineSegmentCrossPoint(side.x, side.y, deList[i].x, deList[i].y);
            if (point != GlobalValue.initVec2)
            {
                if (Vector2.Distance(point, side.x) < 0.03f || Vector2.Distance(point, side.y) < 0.03f)
                {
                    continue;
                }

                if (Vector2.Distance(point, deList[i].x) < 0.03f || Vector2.Distance(point, deList[i].y) < 0.03f)
                {
                    continue;
                }

                return true;
            }
            else
            {
                Vector2[] vec = new[] { side.x, side.y, deList[i].x, deList[i].y };
                // The four endpoints are classified as collinear cases. The call takes the array
                // by ref and may shorten it, which is why its length is checked afterwards.
                MyMathf.LineSegmentState state = MyMathf.CollinearLineSegment(ref vec);
                if (state == MyMathf.LineSegmentState.same)
                {
                    // An identical segment, or one contained in the other, ends the test with no
                    // collision.
                    return false;
                }

                if (state == MyMathf.LineSegmentState.contain)
                {
                    if (vec.Length == 3)
                    {
                        return false;
                    }

                    if (vec.Length == 4)
                    {
                        return false;
                    }
                }
                else if (state == MyMathf.LineSegmentState.corss)
                {
                    if (side.x != deList[i].x)
                    {
                        if (side.x != deList[i].y)
                        {
                            if (side.y != deList[i].x)
                            {
                                if (side.y != deList[i].y)
                                {
                                    if (MyMathf.Slope(side) != MyMathf.Slope(deList[i]))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    return true;
                }
            }
        }

        // No segment decided the result, so there is no collision.
        return false;
    }


    /// <summary>
    /// 绘制房间时拆墙判断
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <returns></returns>
    public bool PassByPoint(Vector2 pos1, Vector2 pos2)
    {
        bool value = false;
        // Only each side's start point is tested against the segment from pos1 to pos2. Any hit
        // returns true at once.
        foreach (MyVector2<Vector2> item in sideList)
        {
            if (MyMathf.PointInLineSegment(pos1, pos2, item.x))
            {
                value = true;
                return value;
            }
        }

        return value;
    }

    /// <summary>
    /// 计算碰撞坐标
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public Vector2[] InnerPoint(Vector2 pos1, Vector2 pos2, float width)
    {
        float angle;

        // The segment's slope angle comes from atan(dy/dx), and a vertical segment uses 90 degrees
        // directly to avoid dividing by zero.
        float deltaX = pos2.x - pos1.x;
        float deltaY = pos2.y - pos1.y;
        if (deltaX == 0)
        {
            angle = 90 * Mathf.Deg2Rad;
        }
        else
        {
            angle = Mathf.Atan(deltaY / deltaX);
        }

        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);

        // a1/a2 and b1/b2 are the segment offset by width to either side of its line.
        Vector2 a1 = new Vector2(pos1.x + width * sin, pos1.y - width * cos);
        Vector2 b1 = new Vector2(pos1.x - width * sin, pos1.y + width * cos);

        Vector2 a2 = new Vector2(pos2.x + width * sin, pos2.y - width * cos);
        Vector2 b2 = new Vector2(pos2.x - width * sin, pos2.y + width * cos);

        // The branches choose the offset on the left of the travel direction from pos1 to pos2.
        // For example, (0,0) to (2,0) with width 0.1 returns (0,0.1) and (2,0.1). A zero-length
        // segment returns the a pair.
        if (deltaX > 0)
        {
            return new[] { b1, b2 };
        }
        else if (deltaX == 0)
        {
            if (deltaY > 0)
            {
                return new[] { b1, b2 };
            }
            else
            {
                return new[] { a1, a2 };
            }
        }

        return new[] { a1, a2 };
    }

    /// <summary>
    /// Each entry is one offset segment as a two-point array. Adjacent entries are trimmed or
    /// extended to meet at the intersections of their lines, so the offsets join into a closed
    /// inner outline.
    /// </summary>
    public void InsideWall(ref List<Vector2[]> innerPoint)
    {
        // A single segment has no neighbour to meet, so it is left as it is.
        if (innerPoint.Count == 1)
        {
            return;
        }

        // When segment 0's end is closer to segment 1's start, the segments run head to tail and
        // index 1 is each segment's end. Otherwise the roles of the two indices are swapped in the
        // second loop.
        if (Vector2.Distance(innerPoint[0][1], innerPoint[1][0]) <
            Vector2.Distance(innerPoint[0][1], innerPoint[1][1]))
        {
            // Only even indices are visited. Each one writes its new ends into the adjacent ends
            // of its odd neighbours, so every joint is set without visiting odd entries.
            for (int i = 0, length = innerPoint.Count; i < length; i = i + 2)
            {
                innerPoint[i][0] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1],
                    innerPoint[(i - 1 + length) % length][0],
                    innerPoint[(i - 1 + length) % length][1]);
                innerPoint[i][1] =
                    MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i + 1) % length][0],
                        innerPoint[(i + 1) % length][1]);
                innerPoint[(i - 1 + length) % length][1] = innerPoint[i][0];
                innerPoint[(i + 1) % length][0] = innerPoint[i][1];
            }
        }
        else
        {
            for (int i = 0, length = innerPoint.Count; i < length; i = i + 2)
            {
                innerPoint[i][1] = MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1],
                    innerPoint[(i - 1 + length) % length][0],
                    innerPoint[(i - 1 + length) % length][1]);
                innerPoint[i][0] =
                    MyMathf.LineCrossPoint(innerPoint[i][0], innerPoint[i][1], innerPoint[(i + 1) % length][0],
                        innerPoint[(i + 1) % length][1]);
                innerPoint[(i - 1 + length) % length][0] = innerPoint[i][1];
                innerPoint[(i + 1) % length][1] = innerPoint[i][0];
            }
        }
    }

    /// <summary>
    /// 开槽需要挤出形状
    /// </summary>
    /// <param name="plan"></param>
    private void ExecuteAdd(HousePlan plan)
    {
        for (int i = 0, length = plan.PavingAreas.Count; i < length; i++)
        {
        }
    }

    #endregion


    #region  生成各种地砖的数据

    /// <summary>
    /// 参数为Rect地砖数据
    /// </summary>
    private void RectAreaData()
    {
        // Builds one polygon area from the collected sides. Vertices are deduplicated by exact
        // position and ordered by first appearance in sideList.
        List<LineSeg> lines = new List<LineSeg>(); //边
        List<IVector2> points = new List<IVector2>(); //位置
        List<Vertex> Vertexs = new List<Vertex>(); //Vertex

        foreach (MyVector2<Vector2> item in sideList)
        {
            if (!points.Contains(item.x))
            {
                points.Add(item.x);
            }

            if (!points.Contains(item.y))
            {
                points.Add(item.y);
            }
        }

        for (int i = 0; i < points.Count; i++)
        {
            Vertex ve = Vertexs.Find(v => v.Data.Equals(points[i]));
            if (ve == null)
            {
                Vertexs.Add(new Vertex(GUIDUtility.GUID, points[i]));
            }
        }

        // Each side becomes a LineSeg between the ids of its endpoints. Every side endpoint must
        // match a created vertex, or v1 or v2 is null.
        for (int i = 0; i < sideList.Count; i++)
        {
            Vertex v1 = Vertexs.Find(v => v.Data.Equals((IVector2) sideList[i].x));
            Vertex v2 = Vertexs.Find(v => v.Data.Equals((IVector2) sideList[i].y));
            lines.Add(new LineSeg()
            {
                Id = GUIDUtility.GUID,
                Start = v1.Id,
                End = v2.Id
            });
        }

        PavingArea area = new PavingArea()
        {
            Id = GUIDUtility.GUID,
            Vertexs = Vertexs,
            Lines = lines,
            //最新的地砖类需要添加四个属性
            Panner = Vector2.zero,
            Angle = 0,
            SeamColor = Color.gray,
            SeamSize = 0.5f,
            AngleBrickSize = new IVector2(15, 15),
            //-------------------------------
            AttachId = attachId
            , AngleToAttach = new IVector3(),
            Bricks = new List<Brick>()
        };

        // The scratch plan holds just this area, and sideList is emptied so the next drawing
        // starts fresh.
        plan = new HousePlan();
        plan.PavingAreas = new List<PavingArea>();
        plan.PavingAreas.Add(area);

        sideList.Clear();
    }

    /// <summary>
    /// 参数为Circle的地砖数据
    /// </summary>
    /// <param name="center"></param>
    /// <param name="point"></param>
    private void CircleAreaData(Vector2 center, Vector2 point)
    {
        // The second vertex is the rim point reflected through the centre. For centre (1,1) and
        // point (3,1) it is (-1,1).
        Vector2 v1 = 2 * center - point;

        List<Vertex> vertexs = new List<Vertex>();
        List<LineSeg> lines = new List<LineSeg>();
        vertexs.Add(new Vertex(GUIDUtility.GUID, point));
        vertexs.Add(new Vertex(GUIDUtility.GUID, v1));

        // The whole circle is stored as one LineSeg with Rad 360 and a Center. Code elsewhere
        // detects circles by that value.
        lines.Add(new LineSeg()
        {
            Id = GUIDUtility.GUID, Start = vertexs[0].Id, End = vertexs[1].Id,
            Rad = 360, Center = center
        });

        PavingArea area = new PavingArea()
        {
            Id = GUIDUtility.GUID,
            Vertexs = vertexs,
            Lines = lines,
            //最新的地砖类需要添加三个属性
            Panner = Vector2.zero,
            Angle = 0,
            SeamColor = Color.gray,
            SeamSize = 0.5f,
            AngleBrickSize = new IVector2(15, 15),
            //-------------------------------
            AttachId = attachId,
           Bricks = new List<Brick>()
        };

        plan = new HousePlan();
        plan.PavingAreas = new List<PavingArea>();
        plan.PavingAreas.Add(area);
        sideList.Clear();
    }

    /// <summary>
    /// 参数为Wave的地砖数据
    /// </summary>
    /// <param name="area"></param>
    /// <param name="pavingWay"></param>
    /// <param name="width"></param>
    private void WaveAreaData(PavingArea area, string pavingWay, float width)
    {
        List<Vertex> vs = new List<Vertex>();
        List<LineSeg> lines = new List<LineSeg>();
        // New lists are created, but they hold the source area's own Vertex and LineSeg objects,
        // so the wave shares geometry with it.
        vs.AddRange(area.Vertexs);
        lines.AddRange(area.Lines);
        // The wave is attached to the source area itself (AttachId = area.Id) and takes its
        // AngleToAttach. The width argument is carried in Angle.
        PavingArea wave = new PavingArea()
        {
            Id = GUIDUtility.GUID, //地砖id
            PavingWay = pavingWay, //地砖类型
            Vertexs = vs, //place里定点
            Lines = lines, //place里的边
            Panner = new IVector2(),
            SeamColor = Color.gray,
            SeamSize = 0,
            Angle = width,
            AttachId = area.Id,
            AngleToAttach = area.AngleToAttach,
            Bricks = new List<Brick>()
        };

        plan = new HousePlan();
        plan.PavingAreas = new List<PavingArea>();
        plan.PavingAreas.Add(wave);
    }

    /// <summary>
    /// 参数为Wall的地砖数据
    /// </summary>
    /// <param name="wall"></param>
    private void WallAreaData(WallSurfacesController wall)
    {
        Vector3 v3 = new Vector3();

        // The wall area is a rectangle as wide as half the floor height on each side of the wall
        // line, offset by 0.001 along the spreading axis.
        float wallHeight = HousePlanHelper.FloorHeight * 0.5f;
        float y = 0.001f;
        List<Vector2> area = new List<Vector2>();
        // The wall's 2D endpoints come from wallVertArray indices 1 and 2.
        Vector2 v1 = Helper.Vec3ToVec2(wall.wallVertArray[1]);
        Vector2 v2 = Helper.Vec3ToVec2(wall.wallVertArray[2]);

        // For a wall at Angle 90, the rectangle spreads along x. For example, v1 (2,5), v2 (2,1)
        // and FloorHeight 3 give wallHeight 1.5 and corners (0.501,5), (0.501,1), (3.501,1),
        // (3.501,5).
        if (wall.Model.Angle == 90)
        {
            if (v1.y > v2.y)
            {
                area.Add(new Vector2(v1.x - wallHeight + y, v1.y));
                area.Add(new Vector2(v2.x - wallHeight + y, v2.y));
                area.Add(new Vector2(v2.x + wallHeight + y, v2.y));
                area.Add(new Vector2(v1.x + wallHeight + y, v1.y));
                v3 = new Vector3(-90, 0, -90);
            }
            else
            {
                area.Add(new Vector2(v2.x - wallHeight - y, v2.y));
                area.Add(new Vector2(v1.x - wallHeight - y, v1.y));
                area.Add(new Vector2(v1.x + wallHeight - y, v1.y));
                area.Add(new Vector2(v2.x + wallHeight - y, v2.y));
                v3 = new Vector3(90, 0, 90);
            }
        }
        else if (wall.Model.Angle == 0)
        {
            if (v1.x > v2.x)
            {
                area.Add(new Vector2(v2.x, v2.y + wallHeight - y));
                area.Add(new Vector2(v2.x, v2.y - wallHeight - y));
                area.Add(new Vector2(v1.x, v1.y - wallHeight - y));
                area.Add(new Vector2(v1.x, v1.y + wallHeight - y));
                v3 = new Vector3(0, -90, 0);
            }
            else
            {
                area.Add(new Vector2(v1.x, v1.y + wallHeight + y));
                area.Add(new Vector2(v1.x, v1.y - wallHeight + y));
                area.Add(new Vector2(v2.x, v2.y - wallHeight + y));
                area.Add(new Vector2(v2.x, v2.y + wallHeight + y));
                v3 = new Vector3(-180, 90, 0);
            }
        }

        // A wall at any other Angle leaves the point list empty, so the area gets no vertices or
        // lines and a zero AngleToAttach.
        List<LineSeg> lines = new List<LineSeg>();
        List<Vertex> Vertexs = new List<Vertex>();
        for (int i = 0; i < area.Count; i++)
        {
            Vertexs.Add(new Vertex(GUIDUtility.GUID, area[i]));
        }

        // Vertices are joined in list order and the last closes back to the first, giving four
        // lines for a rectangle.
        for (int i = 0, length = Vertexs.Count; i < length; i++)
        {
            lines.Add(new LineSeg()
            {
                Id = GUIDUtility.GUID,
                Start = Vertexs[i].Id,
                End = Vertexs[(i + 1) % length].Id
            });
        }

        PavingArea pav = new PavingArea()
        {
            Id = GUIDUtility.GUID,
            Vertexs = Vertexs,
            Lines = lines,
            //最新的地砖类需要添加三个属性
            Panner = Vector2.zero,
            Angle = 0,
            SeamColor = Color.gray,
            SeamSize = 0.5f,
            AngleBrickSize = new IVector2(15, 15),
            //-------------------------------
            AttachId = attachId
            , AngleToAttach = v3,
            Bricks = new List<Brick>()
        };

        // Rotations with a z of plus or minus 90, which only the Angle 90 branches set, also set
        // the area's Angle to 90.
        if (Mathf.Abs(v3.z) == 90)
        {
            pav.Angle = 90;
        }

        plan = new HousePlan();
        plan.PavingAreas = new List<PavingArea>();
        plan.PavingAreas.Add(pav);
    }

    /// <summary>
    /// 返回墙纸碰撞顶点
    /// </summary>
    /// <param name="wall"></param>
    /// <returns></returns>
    public Vector3[] WallAreaBK(WallSurfacesController wall, Polygon pol, Vector2 tileValue)
    {
        // Uses the same half-height and 0.001 offset as WallAreaData, so the two stay aligned.
        // Keep them in step when changing either one.
        float wallHeight = HousePlanHelper.FloorHeight * 0.5f;
        float y = 0.001f;
        Vector2 v1 = Helper.Vec3ToVec2(wall.wallVertArray[1]);
        Vector2 v2 = Helper.Vec3ToVec2(wall.wallVertArray[2]);

        // Each branch reads vertex3 indices 0 to 3 and folds the vertex's y into the axis that
        // WallAreaData spreads along. For example, with Angle 90, v1.y > v2.y and wallHeight 1.5,
        // vertex3 (2,1.5,4) gives flattened x 2.001 and z 4.
        if (wall.Model.Angle == 90)
        {
            if (v1.y > v2.y)
            {
                Vector3[] ve = new Vector3[]
                {
                    Vec2ToVec3(new Vector2(pol.vertex3[0].x - pol.vertex3[0].y + wallHeight + y, pol.vertex3[0].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[1].x - pol.vertex3[1].y + wallHeight + y, pol.vertex3[1].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[2].x - pol.vertex3[2].y + wallHeight + y, pol.vertex3[2].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[3].x - pol.vertex3[3].y + wallHeight + y, pol.vertex3[3].z),wallHeight, tileValue)
                };
                return ve;
            }
            else
            {
                Vector3[] ve = new Vector3[]
                {
                    Vec2ToVec3(new Vector2(pol.vertex3[0].x + pol.vertex3[0].y - wallHeight - y, pol.vertex3[0].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[1].x + pol.vertex3[1].y - wallHeight - y, pol.vertex3[1].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[2].x + pol.vertex3[2].y - wallHeight - y, pol.vertex3[2].z),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[3].x + pol.vertex3[3].y - wallHeight - y, pol.vertex3[3].z),wallHeight, tileValue)
                };
                return ve;
            }
        }
        else if (wall.Model.Angle == 0)
        {
            if (v1.x > v2.x)
            {
                Vector3[] ve = new Vector3[]
                {
                    Vec2ToVec3(new Vector2(pol.vertex3[0].x, pol.vertex3[0].z + pol.vertex3[0].y - wallHeight - y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[1].x, pol.vertex3[1].z + pol.vertex3[1].y - wallHeight - y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[2].x, pol.vertex3[2].z + pol.vertex3[2].y - wallHeight - y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[3].x, pol.vertex3[3].z + pol.vertex3[3].y - wallHeight - y),wallHeight, tileValue)
                };
                return ve;
            }
            else
            {
                Vector3[] ve = new Vector3[]
                {
                    Vec2ToVec3(new Vector2(pol.vertex3[0].x, pol.vertex3[0].z - pol.vertex3[0].y + wallHeight + y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[1].x, pol.vertex3[1].z - pol.vertex3[1].y + wallHeight + y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[2].x, pol.vertex3[2].z - pol.vertex3[2].y + wallHeight + y),wallHeight, tileValue),
                    Vec2ToVec3(new Vector2(pol.vertex3[3].x, pol.vertex3[3].z - pol.vertex3[3].y + wallHeight + y),wallHeight, tileValue)
                };
                return ve;
            }
        }

        // A wall at any angle other than 0 or 90 has no branch and returns null.
        return null;
    }

    /// <summary>
    /// 参数为天花板的地砖数据
    /// </summary>
    private void CeilingAreaData()
    {
        // Same construction as RectAreaData. Only AngleToAttach differs, with a fixed (-180, 0,
        // -180) turn for ceilings.
        List<LineSeg> lines = new List<LineSeg>();
        List<IVector2> points = new List<IVector2>();
        List<Vertex> Vertexs = new List<Vertex>();

        foreach (MyVector2<Vector2> item in sideList)
        {
            if (!points.Contains(item.x))
            {
                points.Add(item.x);
            }

            if (!points.Contains(item.y))
            {
                points.Add(item.y);
            }
        }

        for (int i = 0; i < points.Count; i++)
        {
            Vertex ve = Vertexs.Find(v => v.Data.Equals(points[i]));
            if (ve == null)
            {
                Vertexs.Add(new Vertex(GUIDUtility.GUID, points[i]));
            }
        }

        for (int i = 0; i < sideList.Count; i++)
        {
            Vertex v1 = Vertexs.Find(v => v.Data.Equals((IVector2) sideList[i].x));
            Vertex v2 = Vertexs.Find(v => v.Data.Equals((IVector2) sideList[i].y));
            lines.Add(new LineSeg()
            {
                Id = GUIDUtility.GUID,
                Start = v1.Id,
                End = v2.Id
            });
        }

        PavingArea area = new PavingArea()
        {
            Id = GUIDUtility.GUID,
            Vertexs = Vertexs,
            Lines = lines,
            //最新的地砖类需要添加三个属性
            Panner = Vector2.zero,
            Angle = 0,
            SeamColor = Color.gray,
            SeamSize = 0.5f,
            AngleBrickSize = new IVector2(15, 15),
            //-------------------------------
            AttachId = attachId,
            AngleToAttach = new Vector3(-180, 0, -180),
            Bricks = new List<Brick>()
        };

        plan = new HousePlan();
        plan.PavingAreas = new List<PavingArea>();
        plan.PavingAreas.Add(area);

        sideList.Clear();
    }

    #endregion

    #region 旋转地砖

    /// <summary>
    /// 墙纸旋转
    /// </summary>
    /// <param name="area"></param>
    /// <param name="paving"></param>
    /// <param name="center"></param>
    public void RotateWallArea(List<PavingArea> area, bool paving, Vector3 center)
    {
        // Every area is rotated about the same centre, using the first area's AngleToAttach for
        // all of them.
        foreach (PavingArea p in area)
        {
            Transform tran = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][p.Id].Obj.transform;
            // Both branches turn about the X axis by the Y angle first and then about the Z axis.
            // paving uses the negative angles and otherwise the positive ones.
            if (paving)
            {
                tran.RotateAround(center, Vector3.right, -area[0].AngleToAttach.Y);
                tran.RotateAround(center, Vector3.forward, -area[0].AngleToAttach.Z);
            }
            else
            {
                tran.RotateAround(center, Vector3.right, area[0].AngleToAttach.Y);
                tran.RotateAround(center, Vector3.forward, area[0].AngleToAttach.Z);
            }
        }
    }

    #endregion

    #region  生成地砖

    /// <summary>
    /// 生成地砖=>直接生成
    /// </summary>
    /// <param name="plan"></param>
    private void CreateAreas(HousePlan plan)
    {
        int length = plan.PavingAreas.Count;
        for (int i = 0; i < length; i++)
        {
            // An area that matches an existing area on the same surface is skipped, so no
            // duplicate is created.
            if (CreateCheck(plan.PavingAreas[i]))
            {
                continue;
            }

            Singleton<PavingAreaManager>.Instance.CreateArea(plan.PavingAreas[i]);
        }
    }

    /// <summary>
    /// 绘制时，检查新加入的地砖是否会重合
    /// </summary>
    /// <param name="plan"></param>
    /// <returns></returns>
    private bool CreateCheck(PavingArea plan)
    {
        // Areas on the same surface are compared, except the first one, which is the base area.
        // With no areas at all there is nothing to compare against.
        List<PavingArea> area = HousePlanHelper.Plan.PavingAreas.FindAll(p => p.AttachId == plan.AttachId);
        if (area.Count > 0)
        {
            area.RemoveAt(0);
        }
        else
        {
            return false;
        }

        Vector2[] v = PavingAreaPoins(plan);

        foreach (PavingArea p in area)
        {
            Vector2[] v1 = PavingAreaPoins(p);

            // SameArea is one-sided: this area counts as a duplicate when each of its points lies
            // within 0.03 of some point of the other area.
            if (SameArea(v, v1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 生成波浪地砖
    /// </summary>
    /// <param name="plan"></param>
    private void CreateWave(HousePlan plan)
    {
        int length = plan.PavingAreas.Count;
        for (int i = 0; i < length; i++)
        {
            // Every wave area is created, with no duplicate check.
            Singleton<PavingAreaManager>.Instance.CreateWaveArea(plan.PavingAreas[i]);
        }
    }

    /// <summary>
    /// 生成Wave型的UV
    /// </summary>
    /// <param name="vertex"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    public Vector2[] MakeWaveUV(Vector3[] vertex, float width)
    {
        Vector2[] v = new Vector2[vertex.Length];
        for (int i = 0, length = v.Length; i < length; i++)
        {
            v[i] = Helper.Vec3ToVec2(vertex[i]);
        }

        Vector2[] area = new Vector2[vertex.Length];
        // The first half of the vertices gets the top row (v 1) with u alternating 0 and 1. The
        // second half gets the bottom row (v 0).
        int mid = vertex.Length / 2;
        // width_n is the ratio of sqrt(|v0 - vmid|^2 - width^2) to |v0 - v1|. For example, v0
        // (0,0), v1 (4,0), vmid (1,3) and width 3 give sqrt(10 - 9)/4 = 0.25. A width larger than
        // |v0 - vmid| gives NaN.
        float width_n = Mathf.Sqrt(Mathf.Pow(Vector2.Distance(v[0], v[mid]), 2) - Mathf.Pow(width, 2)) / Vector2.Distance(v[0], v[1]);
        for (int i = 0, length = vertex.Length; i < length; i++)
        {
            if (i < mid)
            {
                area[i] = new Vector2(i % 2, 1);
            }
            else
            {
                // Even bottom vertices get u width_n and odd ones 1 - width_n, so 0.25 and 0.75 in
                // the example above.
                if (i % 2 == 0)
                {
                    area[i] = new Vector2(width_n, 0);
                }
                else
                {
                    area[i] = new Vector2((1 - width_n), 0);
                }
            }
        }

        return area;
    }

    /// <summary>
    /// 判断多边形顶点是否为顺时针方向
    /// </summary>
    /// <param name="vertexV"></param>
    /// <returns></returns>
    public bool IsCW(Vector2[] vertexV)
    {
        // A null or empty array returns false.
        if (vertexV == null || vertexV.Length <= 0)
        {
            return false;
        }

        int length = vertexV.Length;

        // The lowest vertex is found, taking the smallest x on ties. Such a vertex is always
        // convex, so the turn there gives the winding of the whole polygon.
        Vector2 pMinY = vertexV[0]; //设置Y轴最小值的顶点（多边形的顶点）
        int keyIn = 0;
        for (int i = 1; i < length; i++)
        {
            if (pMinY.y > vertexV[i].y)
            {
                pMinY = vertexV[i]; //返回Y值最小的坐标
                keyIn = i;
            }
            else if (pMinY.y == vertexV[i].y && pMinY.x > vertexV[i].x)
            {
                pMinY = vertexV[i];
                keyIn = i;
            }
        }

        // Its neighbours are taken cyclically. For example, the square (0,0),(0,1),(1,1),(1,0)
        // gives +1 and returns false, while the reverse order gives -1 and returns true.
        int key1 = keyIn - 1 >= 0 ? keyIn - 1 : length - 1;
        int key2 = keyIn + 1 < length ? keyIn + 1 : 0;
        Vector2 pt1 = vertexV[key1];
        Vector2 pt2 = vertexV[key2];
        float state = this.Multiply(pt1, pt2, pMinY); //求叉积的值来判断方向   
        if (state < 0)
        {
            return true;
        }

        return false;
    }

    private Vector3 Vec2ToVec3(Vector2 point, float pavingHeight, Vector2 tileValue)
    {
        // Divides by tileValue, the inverse of TileToV, and places the 2D y on world z at the
        // given height.
        return new Vector3(point.x / tileValue.x , pavingHeight, point.y / tileValue.y);
    }

    /// <summary>
    /// 叉积
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="ep"></param>
    /// <param name="op"></param>
    /// <returns></returns>
    private float Multiply(Vector2 sp, Vector2 ep, Vector2 op)
    {
        // This is the z component of (sp - op) x (ep - op). It is positive when ep lies
        // counter-clockwise from sp as seen from op.
        return ((sp.x - op.x) * (ep.y - op.y) - (ep.x - op.x) * (sp.y - op.y));
    }

    /// <summary>
    /// 顶点拖拽
    /// </summary>
    /// <param name="movePara"></param>
    private void VertexMove(MoveParm movePara)
    {
        // A missing or destroyed marker object stops the move entirely, so the vertex data is left
        // unchanged as well.
        if (!movePara.obj)
        {
            return;
        }

        // The vertex data is updated in the shared cache first, then the marker is placed at (x,
        // keeps its y, z = 2D y).
        UpdateVertex(movePara.id, new IVector2(movePara.movePosition.x, movePara.movePosition.y));
        movePara.obj.transform.position = new Vector3(movePara.movePosition.x, movePara.obj.transform.position.y, movePara.movePosition.y);
    }

    /// <summary>
    /// 处理顶点撤销
    /// </summary>
    /// <param name="vertexMoves"></param>
    public void MoveVertexAction(List<Vertex> vertexMoves)
    {
        // Positions from the undo or redo list are written into the shared vertices with matching
        // ids, which changes the plan directly.
        for (int i = 0, length = allVertex.Count; i < length; i++)
        {
            for (int j = 0, length2 = vertexMoves.Count; j < length2; j++)
            {
                if (vertexMoves[j].Id == allVertex[i].Id)
                {
                    allVertex[i].Data = vertexMoves[j].Data;
                }
            }
        }

        var paving = HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == attachId);
        // The first area on the surface, the base area, is excluded from the refresh. At least one
        // area must exist, or RemoveAt fails.
        paving.RemoveAt(0);
        List<PavingArea> wall = new List<PavingArea>();
        foreach (PavingArea item in paving)
        {
            // Areas attached to each refreshed area, such as wall finishes, are collected so their
            // meshes can follow the new outline.
            wall.AddRange(HousePlanHelper.Plan.PavingAreas.FindAll(a => a.AttachId == item.Id));
        }

        foreach (PavingArea p in paving) //地砖原本的位置
        {
            foreach (Vertex ver in p.Vertexs)
            {
                Singleton<PavingVertexManager>.Instance.pavingVertexs[HousePlanHelper.PlanInfo.Id][ver.Id].UpdatePosition();
            }

            foreach (LineSeg line in p.Lines)
            {
                Singleton<LineSegManager>.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][line.Id].VertexUpdate();
            }

            Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][p.Id].ResetMesh();
        }

        foreach (PavingArea w in wall)
        {
            Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][w.Id].ResetMesh();
        }
    }

    /// <summary>
    /// 拖拽地砖
    /// </summary>
    public void DragAreaAction(List<Vertex> form, Vector2 offset)
    {
        // The offset is applied first, so the after-snapshot below reads the moved positions.
        AreaMove(offset);

        List<Vertex> vertexs = new List<Vertex>();
        foreach (Vertex vm in form)
        {
            vertexs.Add(new Vertex()
            {
                Id = vm.Id,
                Data = allVertex.Find(v => v.Id == vm.Id).Data
            });
        }

        // The step pairs the before list (form) with the after list and MoveVertexAction. Undo and
        // redo therefore only rewrite vertex data and refresh the surface's areas.
        Step<List<Vertex>> step = new Step<List<Vertex>>(form, vertexs, MoveVertexAction, false);
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    /// <summary>
    /// 拖拽顶点
    /// </summary>
    public void DragVertexAction(List<Vertex> form)
    {
        // No movement happens here. The vertices must already be at their new positions, which are
        // read back by id.
        List<Vertex> vertexs = new List<Vertex>();

        foreach (Vertex ve in form)
        {
            vertexs.Add(new Vertex() { Id = ve.Id, Data = GetVertexData(ve.Id) });
        }

        Step<List<Vertex>> step = new Step<List<Vertex>>(form, vertexs, MoveVertexAction, false);
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    /// <summary>
    /// 拖动墙体
    /// </summary>
    public void DragWallAction(List<Vertex> form, Vector2 offset)
    {
        // Records only. The offset is not applied here, so the wall vertices must already have
        // been moved.
        List<Vertex> vertexs = new List<Vertex>();
        foreach (Vertex vm in form)
        {
            vertexs.Add(new Vertex()
            {
                Id = vm.Id,
                Data = allVertex.Find(v => v.Id == vm.Id).Data
            });
        }

        Step<List<Vertex>> step = new Step<List<Vertex>>(form, vertexs, MoveVertexAction, false);
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    /// <summary>
    /// 移动地砖
    /// </summary>
    /// <param name="offsetPosition"></param>
    public void AreaMove(Vector2 offsetPosition)
    {
        // Nothing happens unless a Prepare method has registered at least one area.
        if (moveAreas.Count > 0)
        {
            for (int i = 0; i < oriPos.Count; i++)
            {
                // Each prepared vertex goes to its original position plus the total offset. For
                // example, oriPos (1,2) with offset (0.5,0) gives (1.5,2), however many times the
                // drag updates.
                moveParms[i].movePosition = oriPos[i] + offsetPosition;
                VertexMove(moveParms[i]);
            }

            if (moveWalls != null && moveWalls.Count > 0)
            {
                for (int i = 0; i < moveWalls.Count; i++)
                {
                    moveWalls[i].VertexUpdate();
                }
            }

            foreach (PavingAreaController p in moveAreas)
            {
                p.ResetMesh();
            }
        }
    }

    /// <summary>
    /// 移动circle边控制器
    /// </summary>
    /// <param name="position"></param>
    public void CircleMove(Vector2 position)
    {
        // Requires PrepareCircleMove, which puts the dragged rim vertex at index 0 and the
        // opposite one at index 1.
        moveParms[0].movePosition = position;
        VertexMove(moveParms[0]);
        //找到圆的另一个顶点
        Vector2 center = (Vector2) moveWalls[0].Model.Center;
        // The opposite vertex is mirrored through the circle's centre. For centre (0,0) and
        // position (2,1) it goes to (-2,-1).
        moveParms[1].movePosition = 2 * center - position;
        VertexMove(moveParms[1]);

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }

        if (moveAreas != null && moveAreas.Count > 0)
        {
            for (int i = 0; i < moveAreas.Count; i++)
            {
                moveAreas[i].ResetMesh();
            }
        }
    }

    /// <summary>
    /// 拖动角的移动
    /// </summary>
    /// <param name="position"></param>
    public void AngleMove(Vector2 position)
    {
        bool a = false;
        bool b = false;

        // The corner's position in the area's vertex order is needed to read two neighbours on
        // each side.
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(m => m.Id == moveAreas[0].Model.Id);
        List<string> ids = new List<string>();
        foreach (Vertex v in area.Vertexs)
        {
            ids.Add(v.Id);
        }

        string id = moveParms[0].id;
        Vector2 oldp = Vector2.zero;
        for (int i = 0, length = ids.Count; i < length; i++)
        {
            if (ids[i] == id)
            {
                int indexF2 = (i - 2 + length) % length;
                Vector2 oldF2 = GetVertexData(ids[indexF2]);

                int indexF = (i - 1 + length) % length;
                Vector2 oldF = GetVertexData(ids[indexF]);

                oldp = GetVertexData(ids[i]);

                int indexA = (i + 1) % length;
                Vector2 oldA = GetVertexData(ids[indexA]);

                int indexA2 = (i + 2) % length;
                Vector2 oldA2 = GetVertexData(ids[indexA2]);

                // The five positions around the corner give the distinct x and y values, sorted,
                // that bound where the corner may go.
                Vector2[] tempPos = new[] { oldF2, oldF, oldp, oldA, oldA2 };
                List<float> vecX = new List<float>();
                for (int m = 0; m < tempPos.Length; m++)
                {
                    if (!vecX.Contains(tempPos[m].x))
                    {
                        vecX.Add(tempPos[m].x);
                    }
                }

                vecX.Sort();
                List<float> vecY = new List<float>();
                for (int n = 0; n < tempPos.Length; n++)
                {
                    if (!vecY.Contains(tempPos[n].y))
                    {
                        vecY.Add(tempPos[n].y);
                    }
                }

                vecY.Sort();

                Vector2 rangeFrontVec = new Vector2(vecX[0], vecY[0]);
                Vector2 rangeAfterVec = new Vector2(vecX[vecX.Count - 1], vecY[vecY.Count - 1]);

                //三个顶点不在同一个面上
                if (oldp.x > rangeFrontVec.x && oldp.x < rangeAfterVec.x && oldp.y > rangeFrontVec.y && oldp.y < rangeAfterVec.y)
                {
                    rangeFrontVec += new Vector2(0.36f, 0.36f);
                    rangeAfterVec -= new Vector2(0.36f, 0.36f);
                }
                else
                {
                    // Otherwise each axis is bounded by the nearest distinct neighbouring value
                    // plus or minus 0.36, and left open (plus or minus 10000) where there is none.
                    // For example, xs {0,2,5} with the corner at x 5 allow x from 2.36 to 10000.
                    int indexX = vecX.IndexOf(oldp.x);
                    if (indexX - 1 < 0)
                    {
                        rangeFrontVec.x = -10000;
                    }
                    else
                    {
                        rangeFrontVec.x = vecX[indexX - 1] + 0.36f;
                    }

                    if (indexX + 1 >= vecX.Count)
                    {
                        rangeAfterVec.x = 10000;
                    }
                    else
                    {
                        rangeAfterVec.x = vecX[indexX + 1] - 0.36f;
                    }

                    int indexY = vecY.IndexOf(oldp.y);
                    if (indexY - 1 < 0)
                    {
                        rangeFrontVec.y = -10000;
                    }
                    else
                    {
                        rangeFrontVec.y = vecY[indexY - 1] + 0.36f;
                    }

                    if (indexY + 1 >= vecY.Count)
                    {
                        rangeAfterVec.y = 10000;
                    }
                    else
                    {
                        rangeAfterVec.y = vecY[indexY + 1] - 0.36f;
                    }
                }

                if (position.x < rangeFrontVec.x || position.x > rangeAfterVec.x)
                {
                    a = true;
                }

                if (position.y < rangeFrontVec.y || position.y > rangeAfterVec.y)
                {
                    b = true;
                }

                break;
            }
        }

        // When both coordinates are out of range the drag is ignored. When only one is, that
        // coordinate is held at the corner's old value.
        if (a && b)
        {
            return;
        }

        if (a)
        {
            position = new Vector2(oldp.x, position.y);
        }
        else if (b)
        {
            position = new Vector2(position.x, oldp.y);
        }

        moveParms[0].movePosition = position;
        // Neighbour 1 keeps its x and follows the new y. Neighbour 2 keeps its y and follows the
        // new x, so both edges at the corner stay axis-aligned.
        moveParms[1].movePosition = new Vector2(angleMove[1].Data.X, position.y);
        moveParms[2].movePosition = new Vector2(position.x, angleMove[2].Data.Y);

        // A held x leaves neighbour 2 where it is, and a held y leaves neighbour 1 where it is, so
        // only the neighbours that actually change are moved.
        if (a)
        {
            VertexMove(moveParms[1]);
            VertexMove(moveParms[0]);
        }
        else if (b)
        {
            VertexMove(moveParms[2]);
            VertexMove(moveParms[0]);
        }
        else
        {
            VertexMove(moveParms[2]);
            VertexMove(moveParms[1]);
            VertexMove(moveParms[0]);
        }

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }

        if (moveAreas != null && moveAreas.Count > 0)
        {
            for (int i = 0; i < moveAreas.Count; i++)
            {
                moveAreas[i].ResetMesh();
            }
        }
    }

    /// <summary>
    /// 移动线，只是移动线的顶点自身
    /// </summary>
    /// <param name="position"></param>
    public void VertexMoveSelf(string id, Vector2 position)
    {
        // Each affected area is checked with the dragged vertex's new position substituted, and
        // any failure returns without moving anything.
        for (int i = 0; i < moveAreas.Count; i++)
        {
            Vector2[] poss = new Vector2[moveAreas[i].Model.Vertexs.Count];
            int index = 0;
            //根据地砖 查找地砖所有顶点 判断ID是否相等
            for (int j = 0; j < poss.Length; j++)
            {
                string jj = moveAreas[i].Model.Vertexs[j].Id;
                if (jj != id)
                {
                    poss[j] = GetVertexData(jj);
                }
                else
                {
                    poss[j] = position;
                    index = j;
                }
            }

            for (int j = 0; j < poss.Length; j++)
            {
                if (j == index)
                {
                    continue;
                }

                // Landing exactly on another vertex of the area is rejected.
                if (poss[index] == poss[j])
                {
                    return;
                }
            }
            
            //焦点检测(回退到原点，在进行角度检测)
            Vector2[] poss1 = new[]
            {
                poss[(index - 2 + poss.Length) % poss.Length], poss[(index - 1 + poss.Length) % poss.Length],
                poss[index],
                poss[(index + 1) % poss.Length], poss[(index + 2) % poss.Length]
            };

            // The angles at the vertex and at its two neighbours are measured. Any angle under 15
            // or over 345 degrees is rejected, which keeps corners from collapsing into spikes.
            for (int j = 0; j < 3; j++)
            {
                float value = MyMathf.GetDegree_360(poss1[j + 1], poss1[j], poss1[j + 2] - poss1[j + 1]);
                if (value < 0)
                {
                    value = -value;
                }

                if (value < 15 || value > 345)
                {
                    return;
                }
            }

            for (int j = 0; j < poss.Length; j++)
            {
                int next = (j + 1) % poss.Length;
                // The new position may not come within 0.5 of an edge it is not part of.
                if (poss[j] != position && poss[next] != position && MyMathf.PointToLineSegment(poss[j], poss[next], position) < 0.5f)
                {
                    return;
                }

                // Each edge is tested against itself and every later edge, and any crossing
                // rejects the move, so the outline cannot self-intersect.
                for (int k = next; k < poss.Length; k++)
                {
                    if (MyMathf.LineSegmentIsCross(poss[j], poss[(j + 1) % poss.Length], poss[k], poss[(k + 1) % poss.Length]))
                    {
                        return;
                    }
                }
            }
        }

        // Only the first prepared vertex moves. This relies on PrepareVertexMoveSelf having
        // prepared exactly the dragged vertex.
        moveParms[0].movePosition = position;
        VertexMove(moveParms[0]);

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }

        if (moveAreas != null && moveAreas.Count > 0)
        {
            for (int i = 0; i < moveAreas.Count; i++)
            {
                moveAreas[i].ResetMesh();
            }
        }
    }

    /// <summary>
    /// 移动边控制器
    /// </summary>
    /// <param name="position"></param>
    public void EdgeMove(Vector2 position, Vector2 offsetPosition, List<Vertex> vertexs)
    {
        // A single line controller means a circle edge, which is moved like CircleMove with the
        // opposite point mirrored through the centre.
        if (moveWalls.Count == 1)
        {
            moveParms[0].movePosition = position;
            VertexMove(moveParms[0]);

            //找到圆的另一个顶点
            Vector2 center = (Vector2) moveWalls[0].Model.Center;
            moveParms[1].movePosition = 2 * center - position;
            VertexMove(moveParms[1]);
        }
        else
        {
            Line2D[] fp = new Line2D[2];
            Vector2[] aps = new Vector2[2];
            //第一步先拿到直线公式
            Line2D line = new Line2D((Vector2) vertexs[0].Data, (Vector2) vertexs[1].Data); //这条线
            fp[0] = line.VerticalLine2D((Vector2) vertexs[0].Data);
            fp[1] = line.VerticalLine2D((Vector2) vertexs[1].Data);

            Vector2 direction = line.GetDirection();
            // An axis-aligned edge only takes the offset across it. For example, a horizontal edge
            // (0,0)-(4,0) with offset (0.7,1) moves by (0,1) to (0,1)-(4,1).
            if (direction == new Vector2(0, 1) || direction == new Vector2(0, -1))
            {
                offsetPosition = new Vector2(offsetPosition.x, 0);
            }
            else if (direction == new Vector2(1, 0) || direction == new Vector2(-1, 0))
            {
                offsetPosition = new Vector2(0, offsetPosition.y);
            }

            // The shifted line is intersected with the two perpendiculars, so the ends slide
            // straight out and the edge keeps its length.
            Line2D moveLine = new Line2D(line.A + offsetPosition, line.B + offsetPosition);
            moveLine.Intersection(fp[0], ref aps[0]);
            moveLine.Intersection(fp[1], ref aps[1]);

            // Each new endpoint is validated before anything moves. aps has two entries, so two
            // prepared vertices are assumed.
            for (int i = 0; i < oriPos.Count; i++)
            {
                moveParms[i].movePosition = aps[i];

                if (moveAreas != null && moveAreas.Count > 0)
                {
                    for (int j = 0; j < moveAreas.Count; j++)
                    {
                        Vector2[] poss = new Vector2[moveAreas[j].Model.Vertexs.Count];
                        for (int k = 0; k < poss.Length; k++)
                        {
                            string kk = moveAreas[j].Model.Vertexs[k].Id;
                            if (kk != moveParms[i].id)
                            {
                                poss[k] = GetVertexData(kk);
                            }
                            else
                            {
                                poss[k] = moveParms[i].movePosition;
                            }
                        }

                        for (int k = 0; k < poss.Length; k++)
                        {
                            int kn = (k + 1) % poss.Length;
                            if (poss[k] != moveParms[i].movePosition && poss[kn] != moveParms[i].movePosition)
                            {
                                // Vertex2Line classifies each edge not touching the moved point
                                // against the moved edge. Type 1 rejects a moved endpoint within
                                // 0.3 of that edge, and type 2 rejects that edge's start within
                                // 0.3 of the new edge.
                                int type = Vertex2Line(poss[k], poss[kn]);
                                if (type != 0)
                                {
                                    if (type == 1)
                                    {
                                        if (MyMathf.PointToLineSegment(poss[k], poss[kn],
                                            moveParms[i].movePosition) < 0.3f)
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        if (MyMathf.PointToLineSegment(aps[0], aps[1], poss[k]) < 0.3f)
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            // Each edge is tested against itself and every later edge, and any
                            // crossing rejects the whole edge move.
                            for (int j2 = kn; j2 < poss.Length; j2++)
                            {
                                if (MyMathf.LineSegmentIsCross(poss[k], poss[(k + 1) % poss.Length],
                                    poss[j2],
                                    poss[(j2 + 1) % poss.Length]))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Only after every check has passed are both endpoints moved.
            for (int i = 0; i < oriPos.Count; i++)
            {
                VertexMove(moveParms[i]);
            }
        }

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }

        if (moveAreas != null && moveAreas.Count > 0)
        {
            for (int i = 0; i < moveAreas.Count; i++)
            {
                moveAreas[i].ResetMesh();
            }
        }
    }

    /// <summary>
    /// 移动顶点前---检查数据---初始化Lines、顶点
    /// </summary>
    /// <param name="id">当前选中的顶点的ID</param>
    /// <param name="parent">地砖ID</param>
    public void PrepareVertexMove(string id, string parent)
    {
        // The vertex's marker object is found under the area's vertex parent by id. The move
        // parameter starts at zero and is filled in by the move methods.
        moveParms.Add(new MoveParm(id, Vector2.zero, Singleton<DataController>.Instance.AreaVertexsParent.Find(parent)
            .Find(id).gameObject));
        //先查找到地砖 
        List<LineSeg> line = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == parent).Lines;

        // Every line of the area that ends at this vertex is registered, each controller once, so
        // it redraws when the vertex moves.
        if (line != null && line.Count > 0) //更新线段
        {
            for (int i = 0, length = line.Count; i < length; i++)
            {
                LineSegController controller = Singleton<LineSegManager>.Instance.lineSegs[HousePlanHelper.PlanInfo.Id][line[i].Id];
                if (line[i].Start == id || line[i].End == id)
                {
                    if (!moveWalls.Contains(controller))
                    {
                        moveWalls.Add(controller);
                    }
                }
            }
        }

        PavingAreaController area = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][parent];
        // The area is registered only once. The first area attached to it, if any, is registered
        // right after it as moveAreas[1].
        if (!moveAreas.Contains(area))
        {
            moveAreas.Add(area);


            //墙纸
            PavingArea move = HousePlanHelper.Plan.PavingAreas.Find(m => m.AttachId == parent);
            if (move != null)
            {
                moveAreas.Add(Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][move.Id]);
            }
        }

        // The current position is recorded in the same order as moveParms. This method clears
        // nothing, so callers clear moveParms and oriPos first when starting a new edit.
        oriPos.Add((Vector2) allVertex.Find(v => v.Id == id).Data);
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="id">拖动顶点的ID</param>
    /// <param name="areaId">地砖对应的ID</param>
    /// <returns></returns>
    public List<Vertex> PrepareVertexMoveSelf(string id, string areaId)
    {
        List<Vertex> move = new List<Vertex>();

        // Resets the per-vertex lists so the dragged vertex becomes index 0. moveWalls and
        // moveAreas are only reset by MoveInfoClear.
        moveParms.Clear();
        oriPos.Clear();
        PrepareVertexMove(id, areaId);
        move.Add(new Vertex() {Id = id, Data = GetVertexData(id) });
        return move;
    }

    /// <summary>
    /// 角度检查
    /// </summary>
    public List<Vertex> PrepareAngleMove()
    {
        List<Vertex> move = new List<Vertex>();
        // Requires a successful CheckVertexOrAngleMove. The area is found by holding that exact
        // Vertex object.
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Vertexs.Contains(angleMove[0]));

        moveParms.Clear();
        oriPos.Clear();
        // Vertices are prepared in angleMove order (corner, x-keeping neighbour, y-keeping
        // neighbour), the index order AngleMove relies on.
        for (int i = 0, length = angleMove.Count; i < length; i++)
        {
            PrepareVertexMove(angleMove[i].Id, area.Id);
            move.Add(new Vertex() {Id = angleMove[i].Id, Data = allVertex.Find(v => v.Id == angleMove[i].Id).Data});
        }

        return move;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="vertexid">顶点</param>
    /// <param name="areaId">面积</param>
    /// <returns></returns>
    public List<Vertex> PrepareCircleMove(string vertexid, string areaId)
    {
        List<Vertex> move = new List<Vertex>();

        moveParms.Clear();
        oriPos.Clear();
        PrepareVertexMove(vertexid, areaId);
        move.Add(new Vertex() {Id = vertexid, Data = allVertex.Find(v => v.Id == vertexid).Data});
        //找到圆的另一个点
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
        // A circle area built by CircleAreaData has two vertices, so the other one is the first
        // vertex with a different id.
        string otherPoint =
            area.Vertexs.Find(v => v.Id != vertexid).Id;
        PrepareVertexMove(otherPoint, areaId);
        move.Add(new Vertex() {Id = otherPoint, Data = allVertex.Find(v => v.Id == otherPoint).Data});
        return move;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="edgeId"></param>
    public List<Vertex> PrepareEdgeMove(string edgeId, string areaId)
    {
        List<Vertex> move = new List<Vertex>();

        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
        LineSeg edge = area.Lines.Find(e => e.Id == edgeId);

        moveParms.Clear();
        oriPos.Clear();

        // For a circle edge both vertices are prepared in Start, End order. For a straight edge
        // its two endpoints are prepared in the order they appear in the area's vertex list.
        if (edge.Rad == 360)
        {
            PrepareVertexMove(edge.Start, areaId);
            move.Add(new Vertex() {Id = edge.Start, Data = allVertex.Find(v => v.Id == edge.Start).Data});

            PrepareVertexMove(edge.End, areaId);
            move.Add(new Vertex() {Id = edge.End, Data = allVertex.Find(v => v.Id == edge.End).Data});
        }
        else
        {
            for (int i = 0, length = area.Vertexs.Count; i < length; i++)
            {
                if (area.Vertexs[i].Id == edge.Start || area.Vertexs[i].Id == edge.End)
                {
                    PrepareVertexMove(area.Vertexs[i].Id, area.Id);
                    move.Add(new Vertex()
                    {
                        Id = area.Vertexs[i].Id,
                        Data = area.Vertexs[i].Data
                    });
                }
            }
        }

        // The edited area is selected once preparation has registered it.
        if (moveAreas.Count != 0)
        {
            moveAreas[0].Select();
        }

        return move;
    }

    /// <summary>
    /// 初始化移动整个地砖
    /// </summary>
    /// <param name="area"></param>
    public List<Vertex> PrepareAreaMove(PavingArea area)
    {
        List<Vertex> move = new List<Vertex>();

        // Every vertex of the area is prepared. Nothing is cleared first, so MoveInfoClear should
        // run before this.
        for (int i = 0; i < area.Vertexs.Count; i++)
        {
            PrepareVertexMove(area.Vertexs[i].Id, area.Id);
            move.Add(new Vertex()
            {
                Id = area.Vertexs[i].Id,
                Data = area.Vertexs[i].Data
            });
        }

        return move;
    }

    /// <summary>
    /// 顶点移动检测顶点是否可以移动 -- 地砖的方块判断顶点是否可以做点移动或者角度切换
    /// </summary>
    /// <returns></returns>
    public bool CheckVertexOrAngleMove(string vertexid, string areaId)
    {
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
      
        // The corner is stored first, then each vertex it shares a line with, in line order.
        angleMove.Clear();
        angleMove.Add(area.Vertexs.Find(v => v.Id == vertexid));//将顶点 x 
        List<LineSeg> mark = new List<LineSeg>();

       
        for (int i = 0, length = area.Lines.Count; i < length; i++)
        {
            if (area.Lines[i].Start == vertexid)
            {
                angleMove.Add(area.Vertexs.Find(v => v.Id == area.Lines[i].End)); //判断前面的顶点是否 匹配上地砖中的一个属性
                mark.Add(area.Lines[i]);
            }
            else if (area.Lines[i].End == vertexid)
            {
                angleMove.Add(area.Vertexs.Find(v => v.Id == area.Lines[i].Start));//判断后面的顶点是否 匹配上地砖中的一个属性
                mark.Add(area.Lines[i]);
            }
        }

        bool checkH = false;
        bool checkV = false;

        // For each line at the corner, the other lines touching its two ends are found, and the
        // last match wins. Each is classed as horizontal (0), vertical (90) or other (180), with a
        // 0.1 tolerance.
        for (int i = 0; i < mark.Count; i++)
        {
            LineSeg startLine=null;
            LineSeg endLine=null;
            for (int j = 0, length = area.Lines.Count; j < length; j++)
            {
                if (area.Lines[j] != mark[i])
                {
                    //判断左边的边是否是垂直的 相等就证明是垂直的 否则就是横了
                    if (area.Lines[j].Start == mark[i].Start || area.Lines[j].End == mark[i].Start)
                    {
                        startLine = area.Lines[j];
                    }

                    if (area.Lines[j].Start == mark[i].End || area.Lines[j].End == mark[i].End)
                    {
                        endLine = area.Lines[j];
                    }
                }
            }

            // A line without a neighbouring line at either end means the outline is not closed
            // there, so the angle drag is refused.
            if (startLine == null || endLine == null)
            {
                return false;
            }

            float angle1;
            Vector2 p1 = (Vector2) (area.Vertexs.Find(v => v.Id == startLine.Start).Data);
            Vector2 p2 = (Vector2) (area.Vertexs.Find(v => v.Id == startLine.End).Data);

            //纵坐标
            if (Mathf.Abs(p1.y - p2.y) < 0.1f)
            {
                angle1 = 0;
            }
            //横坐标相等
            else if (Mathf.Abs(p1.x - p2.x) < 0.1f)
            {
                angle1 = 90;
            }
            else
            {
                angle1 = 180;
            }

            float angle2;
            p1 = (Vector2) area.Vertexs.Find(v => v.Id == endLine.Start).Data;
            p2 = (Vector2) area.Vertexs.Find(v => v.Id == endLine.End).Data;
            if (Mathf.Abs(p1.y - p2.y) < 0.1f)
            {
                angle2 = 0;
            }
            else if (Mathf.Abs(p1.x - p2.x) < 0.1f)
            {
                angle2 = 90;
            }
            else
            {
                angle2 = 180;
            }

            // When both flanking lines are horizontal, checkH is set. When both are vertical,
            // checkV is set.
            if (angle1 == angle2)
            {
                if (angle1 == 0)
                {
                    //横坐标联动
                    checkH = true;
                }

                if (angle1 == 90)
                {
                    //纵坐标联动
                    checkV = true;
                }
            }
        }
        
        // Both being set means an axis-aligned corner. For the rectangle (0,0),(4,0),(4,3),(0,3)
        // at (0,0), the bottom edge is flanked by vertical lines and the left edge by horizontal
        // ones.
        if (checkH && checkV) //不在同一面上
        {
            Vector2 p1 = (Vector2) angleMove[0].Data;
            // The neighbours are swapped so that angleMove[1] is the one not sharing the corner's
            // x, the horizontal neighbour that AngleMove lets follow the new y.
            if (((Vector2) angleMove[1].Data).x == p1.x)
            {
                Vertex ver = angleMove[1];
                angleMove[1] = angleMove[2];
                angleMove[2] = ver;
            }

            return true;
        }
        else
        {
            angleMove.Clear();
            return false;
        }
    }

    /// <summary>
    /// 圆型检测顶点是否可以移动
    /// </summary>
    /// <param name="vertexid"></param>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public bool CheckVertexOrCircleMove(string vertexid, string areaId)
    {
        PavingArea area = HousePlanHelper.Plan.PavingAreas.Find(a => a.Id == areaId);
        // Only the first line is tested. Rad 360 is the marker CircleAreaData gives a circle.
        if (area.Lines[0].Rad == 360)
        {
            return true;
        }

        return false;
    }


    public Vector2 GetVertexData(string vertexId)
    {
        // The id must be present in allVertex, or the lookup returns null and the cast fails.
        return (Vector2) allVertex.Find(v => v.Id == vertexId).Data;
    }

    /// <summary>
    /// 清理数据
    /// </summary>
    public void MoveInfoClear()
    {
        // Clears every list the Prepare methods fill, ending the current edit.
        angleMove.Clear();
        moveParms.Clear();
        moveWalls.Clear();
        moveAreas.Clear();
        oriPos.Clear();
    }

    /// <summary>
    /// 顶点据更新
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    public void UpdateVertex(string id, Vector2 data)
    {
        // The Vector2 is stored in the shared Vertex, so the plan's area sees the new position at
        // once.
        allVertex.Find(v => v.Id == id).Data = data;
    }

    /// <summary>
    /// 顶点更新安全性
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool UpdateVertexSafe(string id, IVector2 data)
    {
        bool safe = true;

        for (int i = 0, length = allVertex.Count; i < length; i++)
        {
            if (id == allVertex[i].Id)
            {
                // Each line of the edited area that ends at this vertex is checked with its other
                // endpoint.
                foreach (LineSeg line in moveAreas[0].Model.Lines)
                {
                    Vector2 other = GlobalValue.initVec2;
                    Vector2 move = Vector2.zero;

                    if (line.Start == id)
                    {
                        move = GetVertexData(line.Start);
                        other = GetVertexData(line.End);
                    }
                    else if (line.End == id)
                    {
                        move = GetVertexData(line.End);
                        other = GetVertexData(line.Start);
                    }
                    else
                    {
                        continue;
                    }

                    if (other != GlobalValue.initVec2)
                    {
                        // The move is unsafe within 0.3 of the other endpoint (squared 0.09), or
                        // when it crosses to the other side of it. For example, with other (0,0)
                        // and current (2,0), (-1,0) gives dot -2 and (0.2,0) gives 0.04, so both
                        // fail.
                        if ((other - (Vector2) data).sqrMagnitude < 0.09f ||
                            Vector2.Dot(move - other, (Vector2) data - other) < 0)
                        {
                            safe = false;
                            break;
                        }
                    }
                }
            }
        }

        return safe;
    }

    public static bool PointInPolygon(Vector2 p, Vector2[] ptPolygon, ref int index)
    {
        //检测点是否落在多边形边上
        int nCross = 0;
        for (int i = 0; i < ptPolygon.Length; i++)
        {
            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % ptPolygon.Length];
            // A point within 0.01 of an edge increments index and returns false, so callers tell
            // boundary points from outside points by index.
            if (MyMathf.PointToLineSegment(p1, p2, p) < 0.01f)
            {
                index++;
                return false;
            }

            // 求解 y=p.y 与 p1p2 的交点

            if (p1.y == p2.y) // p1p2 与 y = p0.y平行
                continue;
            // Edges spanning the horizontal through p are counted with a half-open y range, so a
            // vertex shared by two edges is counted once.
            if (p.y < Mathf.Min(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;
            if (p.y >= Mathf.Max(p1.y, p2.y)) // 交点在p1p2延长线上
                continue;

            // 求交点的 X 坐标
            float x = (p.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;
            // Only crossings to the right of p are counted. An odd count means p is inside.
            if (x > p.x)
            {
                nCross++; // 只统计单边交点
            }
        }

        return (nCross % 2 == 1);
    }

    public bool EffectiveDrag()
    {
        // Returns true as soon as any one of the following conditions holds for the edited area.
        var paving = HousePlanHelper.Plan.PavingAreas.FindAll(w => w.AttachId == moveAreas[0].Model.AttachId);
        Vector2[] firstArea = PavingAreaPoins(paving[0]);
        Vector2[] effectiveArea = PavingAreaPoins(moveAreas[0].Model);

        // The edited area coincides with the base area, the first one on its surface.
        if (SameArea(firstArea, effectiveArea))
        {
            return true;
        }

        foreach (Vector2 v in effectiveArea)
        {
            int index = 0;
            // One of its vertices lies strictly outside the base area. Points on the base outline
            // set index and do not count.
            if (!PointInPolygon(v, firstArea, ref index) && index == 0)
            {
                return true;
            }
        }

        // The base area and the edited area itself are removed, so the following test runs only
        // against the other areas on the surface.
        paving.RemoveAt(0);
        paving.Remove(moveAreas[0].Model);

        foreach (PavingArea p in paving)
        {
            firstArea = PavingAreaPoins(p);
            if (SameArea(firstArea, effectiveArea))
            {
                return true;
            }
        }

        for (int i = 0, length = effectiveArea.Length; i < length; i++)
        {
            // One of its edges collides with the other areas' lines, which are rebuilt without the
            // edited area.
            UpdateAllLine(moveAreas[0].Model);
            if (LineManage(new MyVector2<Vector2>(effectiveArea[i], effectiveArea[(i + 1) % length])))
            {
                return true;
            }
        }

        // Any door corner recorded by RecordFirst lies inside the edited area.
        foreach (Vector2[] v1 in AreaDraw.doorAreaV)
        {
            foreach (Vector2 v in v1)
            {
                if (MyMathf.PointInPolygon(v, effectiveArea))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Checks only one direction: each point of v1 must be within 0.03 of some point of v2. An
    /// empty v1 returns true.
    /// </summary>
    private bool SameArea(Vector2[] v1, Vector2[] v2)
    {
        foreach (Vector2 vv1 in v1)
        {
            bool cross = false;
            foreach (Vector2 vv2 in v2)
            {
                if (Vector2.Distance(vv1, vv2) < 0.03f)
                {
                    cross = true;
                    break;
                }
            }

            if (!cross)
            {
                return false;
            }
        }

        return true;
    }

    public void UpdataDrag()
    {
        if (moveAreas.Count > 0)
        {
            // The edited area is refreshed with SpecialHeight first, then its mesh is rebuilt,
            // along with the mesh of its attached area if one is registered.
            moveAreas[0].SpecialHeight(true);
            moveAreas[0].ResetMesh();
            if (moveAreas.Count > 1)
            {
                moveAreas[1].ResetMesh();
            }
        }
    }


    public Vector2[] PavingAreaPoins(PavingArea area)
    {
        List<Vector2> vs = new List<Vector2>();
        // A circle is expanded into rim points by RadVertexs. Polygons return their vertex
        // positions in stored order.
        if (area.Lines[0].Rad == 360)
        {
            vs = PavingAreaManager.RadVertexs(area, area.Lines[0]);
        }
        else
        {
            foreach (Vertex ve in area.Vertexs)
            {
                vs.Add((Vector2) ve.Data);
            }
        }

        return vs.ToArray();
    }

    public static bool IfWave(string pavingWay)
    {
        // The match is exact and case-sensitive.
        if (pavingWay == "Wave" || pavingWay == "Wave2")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private int Vertex2Line(Vector2 a, Vector2 b)
    {
        // The edge a-b is compared with the edge being moved (oriPos[0] to oriPos[1]). Slopes
        // within 0.05 count as parallel.
        if (Mathf.Abs(MyMathf.Slope(new MyVector2<Vector2>(a, b)) - MyMathf.Slope(new MyVector2<Vector2>(oriPos[0], oriPos[1]))) < 0.05f)
        {
            float xa, xb;
            if ((a.x - b.x) > 0)
            {
                xa = b.x;
                xb = a.x;
            }
            else
            {
                xa = a.x;
                xb = b.x;
            }

            float ya, yb;
            if ((a.y - b.y) > 0)
            {
                ya = b.y;
                yb = a.y;
            }
            else
            {
                ya = a.y;
                yb = b.y;
            }

            float x1 = moveParms[0].movePosition.x;
            float y1 = moveParms[0].movePosition.y;
            float x2 = moveParms[1].movePosition.x;
            float y2 = moveParms[1].movePosition.y;

            float d = 0.1f;
            // For a parallel vertical edge, the result is 1 when both new endpoints are within 0.1
            // of its ends or either new endpoint lies more than 0.1 inside its span. For example,
            // span 0..4 with y1 1 gives 1.
            if (xa == xb) // x相等
            {
                if (Mathf.Abs(ya - y1) < d || Mathf.Abs(yb - y1) < d)
                {
                    if (Mathf.Abs(ya - y2) < d || Mathf.Abs(yb - y2) < d)
                    {
                        return 1;
                    }
                }

                if (y1 - ya > d && yb - y1 > d || y2 - ya > d && yb - y2 > d) //都是交叉的
                {
                    return 1;
                }

                // The result is 2 when one end of a-b lies more than 0.1 between the two new
                // endpoints, meaning the moved edge reaches past it. Otherwise it is 0.
                if (ya - y1 > d && y2 - ya > d || yb - y1 > d && y2 - yb > d || ya - y2 > d && y1 - ya > d ||
                    (yb - y2 > d && y1 - yb > d))
                {
                    return 2;
                }

                return 0;
            }

            // A horizontal edge uses the same rules on x.
            if (ya == yb) // y相等
            {
                if (Mathf.Abs(xa - x1) < d || Mathf.Abs(xb - x1) < d)
                {
                    if (Mathf.Abs(xa - x2) < d || Mathf.Abs(xb - x2) < d)
                    {
                        return 1;
                    }
                }

                if (x1 - xa > d && xb - x1 > d || x2 - xa > d && xb - x2 > d) //都是交叉的
                {
                    return 1;
                }

                if (xa - x1 > d && x2 - xa > d || xb - x1 > d && x2 - xb > d || xa - x2 > d && x1 - xa > d ||
                    (xb - x2 > d && x1 - xb > d))
                {
                    return 2;
                }

                return 0;
            }
        }
        else
        {
            // For a non-parallel edge, the result is 0 when exactly one new endpoint lies on a-b
            // and 1 otherwise. A parallel edge that is neither vertical nor horizontal also gives
            // 1.
            if (MyMathf.PointInLineSegment(a, b, moveParms[0].movePosition) !=
                MyMathf.PointInLineSegment(a, b, moveParms[1].movePosition))
            {
                return 0;
            }
        }

        return 1;
    }

    public void ClickPosCheck(ref Vector2 Pos)
    {
        float x = Pos.x, z = Pos.y;
        // Pos is snapped to any line in the plan within 0.3. Every line in range is applied in
        // turn, so a later line can overwrite a coordinate set by an earlier one.
        lines = HousePlanHelper.AllLineSeg();
        for (int i = 0, length = lines.Count; i < length; i++)
        {
            MyVector2<Vector2> l = Singleton<PavingAreaManager>.Instance.GetLineVertexData(lines[i]);
            float startX = l.x.x;
            float startZ = l.x.y;
            float endX = l.y.x;
            float endZ = l.y.y;
            if (MyMathf.PointToSegDist(x, z, startX, startZ, endX, endZ) < 0.3f)
            {
                // A vertical line snaps x and a horizontal line snaps y. A steep line (|slope| >
                // 1) solves x from z, and a shallow one solves z from x. For example, line
                // (0,0)-(1,2) with Pos (0.6,1.0) gives (0.5,1.0).
                if (endX - startX == 0)
                {
                    Pos.x = startX;
                }
                else if (endZ - startZ == 0)
                {
                    Pos.y = startZ;
                }
                else if (Mathf.Abs((endZ - startZ) / (endX - startX)) > 1)
                {
                    x = (z - startZ) * (endX - startX) / (endZ - startZ) + startX;
                    Pos.x = x;
                }
                else if (Mathf.Abs((endZ - startZ) / (endX - startX)) <= 1)
                {
                    z = (x - startX) * (endZ - startZ) / (endX - startX) + startZ;
                    Pos.y = z;
                }
            }
        }
    }

    /// <summary>
    /// 地砖的模式
    /// </summary>
    public static AreaState State
    {
        get { return state; }
        // The setter writes the static field, so changing the mode affects every instance and
        // every later wall check.
        set { state = value; }
    }

    #endregion
}
