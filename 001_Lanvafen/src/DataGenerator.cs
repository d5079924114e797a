/*
 * Turns drawn wall segments into the house plan. AddWall gathers segments in wallList and splits
 * them, and any walls they cross, at each meeting point. Generate then merges collinear
 * pass-through joints, builds a vertex/edge graph, turns its rings into rooms and its leftover
 * edges into standalone walls, and calls ExecuteAdd. ExecuteAdd snapshots the live plan and lets
 * CheckFormPlan carry doorways, names and room objects over to matching new rooms through
 * changeRoom and changeDoorway. It then deletes the old objects, creates the new ones and records
 * undo steps. Other members load saved plans, snap clicks, union room outlines and test rooms for
 * overlap.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class DataGenerator : Singleton<DataGenerator>
{
    /// <summary>
    /// Working set of drawn segments, each a pair of endpoints (x one end, y the other). AddWall
    /// appends and splits entries, CreateGraph consumes them, and UpdateAllVertexList empties the
    /// list after each Generate.
    /// </summary>
    public List<MyVector2<Vector2>> wallList;

    /// <summary>
    /// Positions of the live plan's vertices, rebuilt by UpdateAllVertexList; AddWall also appends
    /// the split points it finds, so they are listed before the next rebuild.
    /// </summary>
    private List<Vector2> allVertexList;

    /// <summary>
    /// Segments returned by DataController.AfterMove; MoveUpdate takes them out of wallList and
    /// re-adds each through AddWall.
    /// </summary>
    private List<MyVector2<Vector2>> moveWallList;

    /// <summary>
    /// Replaced by a fresh instance on each BuildBound call.
    /// </summary>
    private ClipperLib.Clipper clipper;
    /// <summary>
    /// Result of CreateGraph; null when there is nothing to build, which GraphToPlan turns into a
    /// null plan.
    /// </summary>
    private Graph graph;
    /// <summary>
    /// Candidate plan produced by GraphToPlan and passed to ExecuteAdd; null when the graph was
    /// null.
    /// </summary>
    private HousePlan plan;

    /// <summary>
    /// Snapshot of the live plan taken by BuildPlanUp at the start of ExecuteAdd. CheckFormPlan
    /// prunes it so that DeleteFormPlan removes only what the new plan does not keep. ExecuteDelete
    /// sets it to null.
    /// </summary>
    private HousePlan planUp;
    // 改变的房间
    public List<string> changeRoom;
    // 改变关联门窗ID列表
    public List<Doorway> changeDoorway;

    /// <summary>
    /// Horizontal positions (X and Z of each structural part's Position), filled by
    /// UpdateStructuralPartMid.
    /// </summary>
    private List<Vector2> allStructuralMid;

    public List<Vector2> AllStructuralMid { get { return allStructuralMid; } }
    public List<Vector2> AllVertexList { get { return allVertexList; } }
    // 判断是do操作 还是 load操作 loadParent也用这个bool 用于添加结构物的坐标
    public bool loadBool;
    // 用于判断添加重新赋值的房间和做关联
    public static string moveChangeRoom;
    /// <summary>
    /// Creates the list fields; graph, plan and planUp stay null until Generate or ExecuteAdd run.
    /// </summary>
    protected override void Init()
    {
        wallList = new List<MyVector2<Vector2>>();
        allVertexList = new List<Vector2>();

        changeRoom = new List<string>();
        changeDoorway = new List<Doorway>();
        moveWallList = new List<MyVector2<Vector2>>();
        allStructuralMid = new List<Vector2>();
    }

    /// <summary>
    /// Empties only the drawing set and the vertex positions; changeRoom, changeDoorway and
    /// moveWallList keep their contents.
    /// </summary>
    public void Clear()
    {
        wallList.Clear();
        allVertexList.Clear();
    }

    /// <summary>
    /// Full pipeline for the drawn segments, and the order matters. DeleteSameVertex merges
    /// collinear joints before CreateGraph reads wallList, GraphToPlan needs the graph, and
    /// ExecuteAdd needs the plan. UpdateAllVertexList and SetPlanCenter then read the live plan
    /// that ExecuteAdd has just rewritten. Nothing happens when no segment was added.
    /// </summary>
    public void Generate()
    {
        if (wallList.Count == 0)
        {
            return;
        }

        DeleteSameVertex();
        CreateGraph();
        GraphToPlan(graph);
        ExecuteAdd(plan);

        UpdateAllVertexList();
        SetPlanCenter();
        // Redraws structural parts against the new walls and flags the live plan as modified.
        StructuralPartManager.Instance.DrawUpdate();
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// Builds the graph from wallList: unique endpoints become vertices with fresh GUIDs, each
    /// segment becomes a weight-1 edge, and wallList is emptied once the edges exist.
    /// </summary>
    public void CreateGraph()
    {
        // With nothing drawn, the graph is cleared and LineDraw is told the drawing is finished.
        if (wallList.Count == 0)
        {
            graph = null;
            GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
            return;
        }

        // A single segment that WallManager already reports as a wall between the same points adds
        // nothing, so it is handled like an empty list.
        if (wallList.Count == 1)
        {
            if (WallManager.Instance.IsWall(wallList[0].x, wallList[0].y))
            {
                graph = null;
                GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
                return;
            }
        }

        List<Vertex> vList = new List<Vertex>();
        List<Edge> eList = new List<Edge>();
        List<Vector2> points = new List<Vector2>();

        // List.Contains compares with Vector2.Equals, which is exact, so near-identical endpoints
        // survive this step and are merged by DeleteSameVertex.
        foreach (var wall in wallList)
        {
            if (!points.Contains(wall.x))
            {
                points.Add(wall.x);
            }
            if (!points.Contains(wall.y))
            {
                points.Add(wall.y);
            }
        }
        //去处重合的端点
        DeleteSameVertex(points);

        // DeleteSameVertex has collapsed points closer than 0.01 on both axes onto the earlier one
        // and rewritten the matching wallList endpoints. That rewrite is what lets the exact Find
        // calls below match every segment end to a vertex. The Find here keeps one vertex per
        // position.
        for (int i = 0; i < points.Count; i++)
        {
            var v = vList.Find(v2 => v2.Data.Equals(points[i]));
            if (v == null)
            {
                vList.Add(new Vertex(GUIDUtility.GUID, points[i]));
            }
        }

        for (int i = 0; i < wallList.Count; i++)
        {
            Vertex v1 = vList.Find(v => v.Data.Equals(wallList[i].x));
            Vertex v2 = vList.Find(v => v.Data.Equals(wallList[i].y));
            eList.Add(new Edge(GUIDUtility.GUID, v1, v2));
        }
        // The segments now live in eList; clearing here leaves wallList free for the next round of
        // AddWall calls.
        wallList.Clear();
        // The vertex list is rebuilt from the edge endpoints, so only vertices used by some edge
        // reach the graph, in the order the edges mention them.
        vList = new List<Vertex>();

        for (int i = 0; i < eList.Count; i++)
        {
            var v = vList.Find(v2 => v2.Data.Equals(eList[i].start.Data));
            if (v == null)
            {
                vList.Add(eList[i].start);
            }
            v = vList.Find(v2 => v2.Data.Equals(eList[i].end.Data));
            if (v == null)
            {
                vList.Add(eList[i].end);
            }
        }

        graph = new Graph();
        for (int i = 0; i < vList.Count; i++)
        {
            graph.AddVertex(vList[i]);
        }

        // Gives each edge end the id of the vertex with the same position, so the edges added
        // below refer to the vertices stored in the graph.
        for (int i = 0; i < eList.Count; i++)
        {
            for (int j = 0; j < vList.Count; j++)
            {
                if (eList[i].start.Data.Equals(vList[j].Data))
                {
                    eList[i].start.Id = vList[j].Id;
                }
                if (eList[i].end.Data.Equals(vList[j].Data))
                {
                    eList[i].end.Id = vList[j].Id;
                }
            }

        }

        // Every edge gets weight 1 between vertices already added to the graph.
        for (int i = 0; i < eList.Count; i++)
        {
            graph.AddEdge(eList[i].start, eList[i].end, 1);
        }
    }
    /// <summary>
    /// 将图可视化数据转换为标准数据
    /// </summary>
    private void GraphToPlan(Graph graph)
    {
        // A null graph (an empty or redundant drawing) yields a null plan, which ExecuteAdd
        // ignores.
        if (graph == null)
        {
            plan = null;
            return;
        }

        // Fresh plan with empty lists. It holds only what the drawing produces, while
        // HousePlanHelper.Plan stays untouched until ExecuteAdd swaps the objects.
        plan = new HousePlan
        {
            Vertexs = new List<Vertex>(),
            Walls = new List<Wall>(),
            Rooms = new List<Room>(),
            Doorways = new List<Doorway>(),
        };

        wallList.Clear();

        // GetRings returns each closed ring as a point array in houseDic, with its room id at the
        // same index in ids.
        GraphHelper.RingCallBack tmpIdpC = GraphHelper.GetRings(graph);

        if (tmpIdpC != null && tmpIdpC.houseDic != null && tmpIdpC.houseDic.Count > 0)
        {
            for (int k = 0, n = tmpIdpC.houseDic.Count; k < n; k++)
            {
                // Fewer than three points cannot enclose a room.
                if (tmpIdpC.houseDic[k].Length < 3)
                {
                    continue;
                }

                List<string> newPointId = new List<string>();
                List<Vertex> verts = new List<Vertex>();
                List<Vertex> tmplist = new List<Vertex>();
                for (int i = 0, t = tmpIdpC.houseDic[k].Length; i < t; i++)
                {
                    Vector2 point = tmpIdpC.houseDic[k][i];
                    Vertex item;
                    // Every ring point gets a new Vertex with a fresh GUID, whichever of the first
                    // two branches runs. newPointId and verts keep ring order, so indexes i and
                    // i+1 describe one side.
                    Vertex tmp = HousePlanHelper.Plan.Vertexs.Find(ver => ver.Data.Equals(point));
                    string id = string.Empty;
                    if (tmp == null || HousePlanHelper.IsRoomVertex(tmp))
                    {
                        id = GUIDUtility.GUID;
                        item = new Vertex(id, point);
                        tmplist.Add(item);
                    }
                    else if (tmp != null && !HousePlanHelper.IsRoomVertex(tmp))
                    {
                        id = GUIDUtility.GUID;
                        item = new Vertex(id, point);
                        tmplist.Add(item);
                    }
                    else
                    {
                        id = tmp.Id;
                        item = tmp;
                    }


                    verts.Add(item);

                    newPointId.Add(id);
                }

                List<Vector2> tmpV2 = new List<Vector2>();
                foreach (var item in tmplist)
                {
                    tmpV2.Add((Vector2)item.Data);
                }

                // Rings whose area, as computed by MyMathf.Ploygon_Area, is below 1 are skipped
                // before any of their vertices or walls enter the plan; a ring of area 0.5, for
                // example, never becomes a room.
                if (MyMathf.Ploygon_Area(tmpV2.ToArray()) < 1)
                {
                    continue;
                }

                // Only rings that pass the area test add their vertices to the plan.
                plan.Vertexs.AddRange(tmplist);

                List<Wall> walls = new List<Wall>();
                for (int i = 0, s = tmpIdpC.houseDic[k].Length; i < s; i++)
                {
                    // next wraps to 0 on the last point, so a ring of 4 points yields sides 0-1,
                    // 1-2, 2-3 and 3-0. Each wall therefore ends where the next begins, which
                    // WallSurfaces relies on.
                    int next = (i + 1) % s;

                    Wall wall;
                    // Looks for a live wall joining the same two vertex ids in either direction. A
                    // new wall is made when there is none or when the found wall belongs to a
                    // room, and only new walls go into plan.Walls.
                    Wall tmp = HousePlanHelper.Plan.Walls.Find(w => (w.StartId == newPointId[i] && w.EndId == newPointId[next]) || (w.StartId == newPointId[next] && w.EndId == newPointId[i]));
                    if (tmp == null || HousePlanHelper.IsRoomWall(tmp))
                    {
                        wall = new Wall
                        {
                            Id = GUIDUtility.GUID,
                            StartId = newPointId[i],
                            StartVertex = verts[i],
                            EndId = newPointId[next],
                            EndVertex = verts[next],
                            Width = 0.24f,
                            Height = HousePlanHelper.FloorHeight,
                        };

                        // Geometric match with ends within 0.1 in either orientation. A redrawn
                        // side keeps the width and height of the wall at that place instead of the
                        // 0.24 and floor-height defaults.
                        Wall v2 = HousePlanHelper.Plan.Walls.Find(w => (Vector2.Distance((Vector2)w.StartVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1f && Vector2.Distance((Vector2)w.EndVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1f)
                                                      || (Vector2.Distance((Vector2)w.StartVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1f && Vector2.Distance((Vector2)w.EndVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1f));
                        if (v2 != null)
                        {
                            wall.Width = v2.Width;
                            wall.Height = v2.Height;
                        }

                        plan.Walls.Add(wall);
                    }
                    else
                    {
                        wall = tmp;
                    }

                    if (wall != null)
                    {
                        walls.Add(wall);
                    }
                }

                // Builds one surface per wall, points each wall's WallFaceId at its surface, and
                // merges surfaces across straight joints. The walls list itself is only read; only
                // its items' WallFaceId values change.
                List<Wall> wallSurfaces = WallSurfaces(ref walls, newPointId);
                // The room id comes from GetRings at the same index k as the ring.
                Room room = new Room
                {
                    Id = tmpIdpC.ids[k],
                    VertexIds = newPointId,
                    Walls = walls,
                    WallSurfaces = wallSurfaces,
                    Name = "未命名",
                    MidVert = Vector2.zero,
                };

                // DataManager.SortSides orders the room's walls and surfaces together before the
                // room is stored.
                DataManager.SortSides(room.Walls, room.WallSurfaces);
                plan.Rooms.Add(room);
            }
        }

        // Second pass over every vertex pair of the graph. An edge not already covered by a plan
        // wall, such as a dangling line that closes no ring, becomes a standalone wall with its
        // own vertices.
        for (int i = 0, max = graph.GetNumOfVertex(); i < max; i++)
        {
            for (int j = i + 1; j < max; j++)
            {
                Vertex v1 = graph.GetVertex(i);
                Vertex v2 = graph.GetVertex(j);
                if (graph.IsEdge(v1, v2))
                {
                    bool flag = true;

                    foreach (var wall in plan.Walls)
                    {
                        // Wall ends are looked up in the new plan first; when that yields
                        // GlobalValue.initVec2, the live plan is asked instead.
                        IVector2 startVec = (IVector2)plan.GetVertexData(wall.StartId);
                        if (startVec.Equals((IVector2)GlobalValue.initVec2))
                        {
                            startVec = (IVector2)HousePlanHelper.Plan.GetVertexData(wall.StartId);
                        }

                        IVector2 endVec = (IVector2)plan.GetVertexData(wall.EndId);
                        if (endVec.Equals((IVector2)GlobalValue.initVec2))
                        {
                            endVec = (IVector2)HousePlanHelper.Plan.GetVertexData(wall.EndId);
                        }

                        // An edge and a wall match when their end positions are equal in either
                        // direction; any match means the edge is already a wall, and flag turns
                        // false.
                        if (startVec.Equals(v1.Data) && endVec.Equals(v2.Data) || startVec.Equals(v2.Data) && endVec.Equals(v1.Data))
                        {
                            flag = false;
                            break;
                        }
                    }
                    // Both ends join plan.Vertexs unless the same objects are already there.
                    if (flag)
                    {
                        if (!plan.Vertexs.Contains(v1))
                        {
                            plan.Vertexs.Add(v1);
                        }
                        if (!plan.Vertexs.Contains(v2))
                        {
                            plan.Vertexs.Add(v2);
                        }

                        Wall w = new Wall
                        {
                            Id = GUIDUtility.GUID,
                            StartId = v1.Id,
                            StartVertex = v1,
                            EndId = v2.Id,
                            EndVertex = v2,
                            Width = 0.24f,
                            Height = HousePlanHelper.FloorHeight
                        };

                        // Same 0.1 geometric match as for room walls, so a standalone wall redrawn
                        // in place keeps its old width and height.
                        Wall v3 = HousePlanHelper.Plan.Walls.Find(w3 => (Vector2.Distance((Vector2)w3.StartVertex.Data, (Vector2)w.StartVertex.Data) < 0.1f && Vector2.Distance((Vector2)w3.EndVertex.Data, (Vector2)w.EndVertex.Data) < 0.1f)
                                                      || (Vector2.Distance((Vector2)w3.StartVertex.Data, (Vector2)w.EndVertex.Data) < 0.1f && Vector2.Distance((Vector2)w3.EndVertex.Data, (Vector2)w.StartVertex.Data) < 0.1f));
                        if (v3 != null)
                        {
                            w.Width = v3.Width;
                            w.Height = v3.Height;
                        }

                        plan.Walls.Add(w);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Snaps one coordinate of point to proofreadValue when it lies within 0.3. X is tested first,
    /// and Y only if X did not qualify. Example: (2.8, 5) with value 3 becomes (3, 5), while (5,
    /// 2.9) becomes (5, 3).
    /// </summary>
    private void Proofread(Vertex point, float proofreadValue)
    {
        if (Mathf.Abs(point.Data.X - proofreadValue) < 0.3f)
        {
            point.Data.X = proofreadValue;
        }
        else if (Mathf.Abs(point.Data.Y - proofreadValue) < 0.3f)
        {
            point.Data.Y = proofreadValue;
        }
    }

    /// <summary>
    /// Rebuilds scene objects from a stored plan in dependency order: vertices, walls, wall
    /// surfaces, doorways that need walls, rooms, then structural parts, finishing with DrawDone.
    /// </summary>
    public void LoadFormPlan(HousePlan housePlan)
    {
        if (housePlan == null)
            return;

        HousePlanHelper.FillData();

        for (int i = 0, m = housePlan.Vertexs.Count; i < m; i++)
        {
            VertexManager.Instance.InstantiateVertex(housePlan.Vertexs[i]);
        }
        // 以墙体构造链接的两个顶点
        for (int i = 0, m = housePlan.Walls.Count; i < m; i++)
        {
            WallManager.Instance.InstantiateWall(housePlan.Walls[i]);
        }
        List<Wall> wallSurfaces = HousePlanHelper.AllWallSurfaces();
        for (int i = 0, m = wallSurfaces.Count; i < m; i++)
        {
            WallManager.Instance.InstantiateWallSurfaces(wallSurfaces[i]);
        }

        // loadBool is set only when the loaded plan has vertices.
        if (housePlan.Vertexs.Count > 0)
        {
            loadBool = true;
        }

        for (int i = 0, m = housePlan.Doorways.Count; i < m; i++)
        {
            // Type 11 is excluded, and a Distance already non-zero is left as stored.
            if (HousePlanHelper.Version < 1.3f && housePlan.Doorways[i].Type >= 10 && housePlan.Doorways[i].Type != 11 && housePlan.Doorways[i].Distance == 0)
            {
                // 1.3 以前保存的数据，窗没有离地高度，这里进行数据兼容
                housePlan.Doorways[i].Distance = 0.9f;
            }

            // Doorways whose wall id has no wall controller are removed from the stored plan;
            // stepping i and m back keeps the loop on the element that slid into slot i.
            if (WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(housePlan.Doorways[i].WallId))
            {
                DoorwayManager.Instance.InstantiateDoorway(housePlan.Doorways[i]);
            }
            else
            {
                housePlan.Doorways.RemoveAt(i);
                i--;
                m--;
            }
        }

        for (int i = 0, m = housePlan.Rooms.Count; i < m; i++)
        {
            // A room is instantiated only when it has as many vertex ids as walls. Otherwise it is
            // deleted and i and m step back, which relies on DeleteRoom removing the room from
            // this same Rooms list.
            if (housePlan.Rooms[i].VertexIds.Count == housePlan.Rooms[i].Walls.Count)
            {
                RoomManager.Instance.InstantiateRoom(housePlan.Rooms[i]);
            }
            else
            {
                RoomManager.Instance.DeleteRoom(housePlan.Rooms[i]);
                i--;
                m--;
            }
        }

        // Missing lists are created on HousePlanHelper.Plan rather than on the housePlan argument.
        if (housePlan.PavingAreas == null)
        {
            HousePlanHelper.Plan.PavingAreas = new List<PavingArea>();
        }

        if (housePlan.StructuralParts == null)
        {
            HousePlanHelper.Plan.StructuralParts = new List<StructuralPart>();
        }

        for (int i = 0, m = housePlan.StructuralParts.Count; i < m; i++)
        {
            StructuralPartManager.Instance.InstantiateStructuralPart(housePlan.StructuralParts[i]);
        }

        DrawDone();
    }

    /// <summary>
    /// Creates scene objects for a plan and gives every room its default decoration entries.
    /// ExecuteAdd and ExecuteDelete also pass it to undo steps as the counterpart of
    /// DeleteFormPlan.
    /// </summary>
    public void CreateFormPlan(HousePlan plan)
    {
        List<Wall> changeWall = new List<Wall>();
        List<float> oldWidth = new List<float>();
        // Vertices come before walls and walls before rooms, since walls hold vertices and rooms
        // hold walls.
        for (int i = 0, m = plan.Vertexs.Count; i < m; i++)
        {
            VertexManager.Instance.CreateVertex(plan.Vertexs[i]);
        }
        for (int i = 0, m = plan.Walls.Count; i < m; i++)
        {
            WallManager.Instance.CreateWall(plan.Walls[i]);
            // CheckWallWidth records each wall whose width differs from a live wall at the same
            // place, together with that live width, for the restore loop after the rooms.
            CheckWallWidth(plan.Walls[i], ref changeWall, ref oldWidth);
        }

        for (int i = 0, m = plan.Rooms.Count; i < m; i++)
        {
            RoomManager.Instance.CreateRoom(plan.Rooms[i]);
            // 默认说天花板，墙裙，地板
            DefaultDecorateManager.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, plan.Rooms[i].Name, "DM");
            DefaultDecorateManager.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "天花板", "DD");
            DefaultDecorateManager.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "灯饰", "DD");
            DefaultDecorateManager.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "踢脚线", "TJ");
            DefaultDecorateManager.Instance.AddDefaultRoomDecorate(plan.Rooms[i].Id, plan.Rooms[i].Id, "顶角线", "DJ");
        }

        // 将门改变的墙体宽度重新赋值回来
        for (int i = 0, m = changeWall.Count; i < m; i++)
        {
            // changeWall and oldWidth share indexes, so entry i of one belongs to entry i of the
            // other; the widths are applied through each wall controller's Thickness only after
            // the rooms exist.
            WallManager.Instance.walls[HousePlanHelper.PlanInfo.Id][changeWall[i].Id].Thickness(oldWidth[i]);
        }
        DrawDone();
    }

    /// <summary>
    /// Reverse of CreateFormPlan: rooms, then walls, then vertices, then doorways. Counting down
    /// keeps each index valid even when a delete call removes the item from the list being walked.
    /// </summary>
    public void DeleteFormPlan(HousePlan plan)
    {
        for (int i = plan.Rooms.Count - 1; i >= 0; i--)
        {
            RoomManager.Instance.DeleteRoom(plan.Rooms[i]);
        }
        for (int i = plan.Walls.Count - 1; i >= 0; i--)
        {
            WallManager.Instance.DeleteWall(plan.Walls[i]);
        }
        for (int i = plan.Vertexs.Count - 1; i >= 0; i--)
        {
            VertexManager.Instance.DeleteVertex(plan.Vertexs[i]);
        }
        // DeleteDepend.addOperation is off only while doorways are deleted and is switched back on
        // before DrawDone.
        DeleteDepend.addOperation = false;
        for (int i = plan.Doorways.Count - 1; i >= 0; i--)
        {
            DoorwayManager.Instance.DeleteDoorway(plan.Doorways[i]);
        }
        DeleteDepend.addOperation = true;
        DrawDone();
    }
    /// <summary>
    /// 检查修改前后平面图中重叠的房间
    /// </summary>
    public void CheckFormPlan(HousePlan plan)
    {
        // Compares every room of planUp with every room of the new plan. Matched pairs leave both
        // plans so that neither room is deleted or recreated, and their doorways, names or room
        // objects carry over.
        LineDraw.draging = false;


        // 重叠房间判断
        if (planUp.Rooms.Count > 0)
        {
            for (int i = 0, max = planUp.Rooms.Count; i < max; i++)
            {
                for (int j = 0, n = plan.Rooms.Count; j < n; j++)
                {
                    // oldTone maps old wall surfaces to matching new ones; the partial-overlap
                    // branch reads it to move each old surface onto its new position.
                    Dictionary<Wall, Wall> oldTone = new Dictionary<Wall, Wall>();
                    Dictionary<Wall, Wall> newToOld = new Dictionary<Wall, Wall>();
                    // The first test needs equal surface counts and, for each old surface, a new
                    // surface with both ends within 0.1. The second test then separates identical
                    // rooms (every vertex matched within 0.1) from rooms whose sides line up but
                    // whose vertices differ.
                    if (ComparisonRoom(planUp.Rooms[i], plan.Rooms[j], ref oldTone, ref newToOld))
                    {
                        // 完全重叠
                        if (ComparisonRoom(planUp.Rooms[i], plan.Rooms[j]))
                        {
                            // Identical room: its vertices and walls leave both plans, and the
                            // doorways on its walls leave planUp. The existing objects stay in the
                            // scene untouched and nothing is rebuilt for this room.
                            foreach (var vertexId in planUp.Rooms[i].VertexIds)
                            {
                                for (int k = 0, maxV = planUp.Vertexs.Count; k < maxV; k++)
                                {
                                    if (vertexId == planUp.Vertexs[k].Id)
                                    {
                                        planUp.Vertexs.Remove(planUp.Vertexs[k]);

                                        break;
                                    }
                                }
                            }
                            foreach (var vertexId in plan.Rooms[j].VertexIds)
                            {
                                for (int k = 0, maxV = plan.Vertexs.Count; k < maxV; k++)
                                {
                                    if (vertexId == plan.Vertexs[k].Id)
                                    {
                                        plan.Vertexs.Remove(plan.Vertexs[k]);

                                        break;
                                    }
                                }
                            }
                            foreach (var wall in planUp.Rooms[i].Walls)
                            {
                                planUp.Walls.Remove(wall);
                                for (int w = 0, wmax = planUp.Doorways.Count; w < wmax; w++)
                                {
                                    if (planUp.Doorways[w].WallId == wall.Id)
                                    {
                                        planUp.Doorways.RemoveAt(w);
                                        w--;
                                        wmax--;
                                    }
                                }
                            }
                            foreach (var wall in plan.Rooms[j].Walls)
                            {
                                plan.Walls.Remove(wall);
                            }
                        }
                        // 部分重叠
                        else
                        {
                            // 清除结构物
                            StructuralPartManager.Instance.ExecuteDeleteStructuralParts(planUp.Rooms[i].Id);
                            // flag is true when the old room has no decorations. Below, it decides
                            // whether doorway moves get undo steps and whether the old room object
                            // is kept or replaced by the new room.
                            bool flag = HousePlanHelper.DecorateList(planUp.Rooms[i].Id).Count == 0;
                            foreach (var wall in planUp.Rooms[i].Walls)
                            {
                                // 找到planUp对应的显示数据.
                                List<Doorway> dList = HousePlanHelper.Plan.Doorways.FindAll(d => d.WallId == wall.Id);
                                Wall newSidePlan = null;
                                foreach (var item in plan.Rooms[j].Walls)
                                {
                                    // The new wall at the same place, ends within 0.1 in either
                                    // orientation, receives this old wall's doorways, and its
                                    // surface takes the wall's width.
                                    if ((Vector2.Distance((Vector2)item.StartVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1f && Vector2.Distance((Vector2)item.EndVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1)
                                        || (Vector2.Distance((Vector2)item.StartVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1f && Vector2.Distance((Vector2)item.EndVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1))
                                    {
                                        newSidePlan = item;
                                        plan.Rooms[j].WallSurfaces.Find(f => f.Id == item.WallFaceId).Width = item.Width;
                                        break;
                                    }
                                }
                                // 进行墙上物关联再重新赋值
                                if (dList.Count > 0)
                                {
                                    if (newSidePlan != null)
                                    {
                                        string t;
                                        string bid = newSidePlan.Id;
                                        foreach (var item in dList)
                                        {
                                            t = item.WallId;
                                            if (flag)
                                            {
                                                // Undo step that moves the doorway to the new wall
                                                // bid and back to the wall id held in t. Each action
                                                // first checks that the doorway controller still
                                                // exists and then records a Modify operation.
                                                Step<Doorway> step = new Step<Doorway>(item, r =>
                                                {
                                                    if (!DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(r.Id))
                                                    {
                                                        return;
                                                    }
                                                    DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id][r.Id].ChangeWallId(bid, true);
                                                    OperationHandler.Instance.AddHandleDic(r.Id, new OperationHandler.Param(r, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
                                                }, r =>
                                                {
                                                    if (!DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(r.Id))
                                                    {
                                                        return;
                                                    }
                                                    DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id][r.Id].ChangeWallId(t, true);
                                                    OperationHandler.Instance.AddHandleDic(r.Id, new OperationHandler.Param(r, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
                                                }, false);
                                                HousePlanHelper.UndoRedo.AddStep(step);
                                            }
                                            // The doorway data now points at the new wall.
                                            // Removing it from planUp keeps DeleteFormPlan from
                                            // deleting it, and changeDoorway lets ChangeUpdate
                                            // move its controller once the new walls exist.
                                            item.WallId = newSidePlan.Id;
                                            // 关联后给关联过的墙加入
                                            planUp.Doorways.Remove(item);
                                            changeDoorway.Add(item);
                                        }
                                    }
                                    else
                                    {
                                        // With no matching new wall, the doorways on this old wall
                                        // are deleted from the scene.
                                        foreach (var item in dList)
                                        {
                                            DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id][item.Id].Delete();
                                        }
                                    }
                                }
                            }
                            // 如果全部墙体都没关联到新建房间则认为是移动走房间的一部分，应保留其原房间名称
                            if (flag)
                            {
                                // moveChangeRoom gets the new room's id and the new room takes the
                                // old name. break leaves the j loop without removing the pair, so
                                // the old room is deleted and the new one created as usual.
                                moveChangeRoom = plan.Rooms[j].Id;
                                plan.Rooms[j].Name = planUp.Rooms[i].Name;
                                break;
                            }

                            // 否则重新赋值两个房间的数据，缺点是会重新做关联
                            changeRoom.Add(planUp.Rooms[i].Id);
                            // Decorated room: the old Room object is kept and given the new room's
                            // geometry, so decorations tied to its id survive, and its id was
                            // queued in changeRoom for ChangeUpdate.
                            foreach (var item in planUp.Rooms[i].VertexIds)
                            {
                                planUp.Vertexs.Remove(planUp.Vertexs.Find(v => v.Id == item));
                            }
                            planUp.Rooms[i].VertexIds.Clear();
                            for (int w = 0, wmax = planUp.Rooms[i].Walls.Count; w < wmax; w++)
                            {
                                // Old walls leave the scene through DeleteWallOnly and leave
                                // planUp; new walls are created now and leave plan, so ExecuteAdd
                                // neither deletes nor recreates them.
                                WallManager.Instance.DeleteWallOnly(planUp.Rooms[i].Walls[w]);
                                planUp.Walls.Remove(planUp.Rooms[i].Walls[w]);
                            }
                            planUp.Rooms[i].Walls.Clear();
                            for (int w = 0, wmax = plan.Rooms[j].Walls.Count; w < wmax; w++)
                            {
                                WallManager.Instance.CreateWall(plan.Rooms[j].Walls[w]);
                                plan.Walls.Remove(plan.Rooms[j].Walls[w]);
                            }
                            // The old room adopts the new vertex ids and walls in their ring
                            // order.
                            foreach (var item in plan.Rooms[j].VertexIds)
                            {
                                planUp.Rooms[i].VertexIds.Add(item);
                            }
                            foreach (var item in plan.Rooms[j].Walls)
                            {
                                planUp.Rooms[i].Walls.Add(item);
                            }
                            // Each old surface moves onto its matched new surface. If its start
                            // lies within 0.2 of the new start, the ends map straight, otherwise
                            // crossed. Walls that pointed at the new surface are repointed to the
                            // old one, whose height resets to the floor height.
                            for (int w = 0, wmax = planUp.Rooms[i].WallSurfaces.Count; w < wmax; w++)
                            {
                                if (Vector2.Distance((Vector2)planUp.Rooms[i].WallSurfaces[w].StartVertex.Data, (Vector2)oldTone[planUp.Rooms[i].WallSurfaces[w]].StartVertex.Data) < 0.2f)
                                {
                                    WallManager.Instance.ChangeWallSurfaceV(planUp.Rooms[i].WallSurfaces[w], oldTone[planUp.Rooms[i].WallSurfaces[w]].StartVertex, oldTone[planUp.Rooms[i].WallSurfaces[w]].EndVertex);
                                }
                                else
                                {
                                    WallManager.Instance.ChangeWallSurfaceV(planUp.Rooms[i].WallSurfaces[w], oldTone[planUp.Rooms[i].WallSurfaces[w]].EndVertex, oldTone[planUp.Rooms[i].WallSurfaces[w]].StartVertex);
                                }
                                foreach (var item in planUp.Rooms[i].Walls)
                                {
                                    if (item.WallFaceId == oldTone[planUp.Rooms[i].WallSurfaces[w]].Id)
                                    {
                                        item.WallFaceId = planUp.Rooms[i].WallSurfaces[w].Id;
                                        planUp.Rooms[i].WallSurfaces[w].Height = HousePlanHelper.FloorHeight;
                                    }
                                }
                            }
                        }
                        // The matched pair leaves both lists, and n, max, i and j step back. break
                        // ends the j loop, so the outer i++ lands on the room that slid into slot
                        // i.
                        planUp.Rooms.RemoveAt(i);
                        plan.Rooms.RemoveAt(j);
                        n--;
                        max--;
                        j--;
                        i--;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: a new wall of width 0.24 over a live wall of width 0.12 adds (wall, 0.12). Equal
    /// widths, or no live wall at that place, add nothing.
    /// </summary>
    private void CheckWallWidth(Wall wall, ref List<Wall> changeWall, ref List<float> oldWidth)
    {
        Wall item = HousePlanHelper.Plan.Walls.Find(w => (Vector2.Distance((Vector2)w.StartVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1f && Vector2.Distance((Vector2)w.EndVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1f)
                                        || (Vector2.Distance((Vector2)w.StartVertex.Data, (Vector2)wall.EndVertex.Data) < 0.1f && Vector2.Distance((Vector2)w.EndVertex.Data, (Vector2)wall.StartVertex.Data) < 0.1f));
        if (item != null && item.Width != wall.Width)
        {
            changeWall.Add(wall);
            oldWidth.Add(item.Width);
        }
    }

    /// <summary>
    /// True when both rooms have the same number of surfaces and every old surface has a new
    /// surface whose two ends each lie within 0.1 of one of the old ends. Each dictionary keeps the
    /// first pair per key and is cleared first, so entries from an earlier call never remain.
    /// </summary>
    public bool ComparisonRoom(Room oldRoom, Room newRoom, ref Dictionary<Wall, Wall> oldToNew, ref Dictionary<Wall, Wall> newToOld)
    {
        oldToNew.Clear();
        newToOld.Clear();
        List<Wall> oldRowV = oldRoom.WallSurfaces;
        List<Wall> newRowV = newRoom.WallSurfaces;
        if (oldRowV.Count != newRowV.Count)
            return false;
        bool flag;
        foreach (var oldwall in oldRowV)
        {
            flag = false;
            foreach (var newwall in newRowV)
            {
                if (Vector2.Distance((Vector2)oldwall.StartVertex.Data, (Vector2)newwall.StartVertex.Data) < 0.1f || Vector2.Distance((Vector2)oldwall.StartVertex.Data, (Vector2)newwall.EndVertex.Data) < 0.1f)
                {
                    if (Vector2.Distance((Vector2)oldwall.EndVertex.Data, (Vector2)newwall.StartVertex.Data) < 0.1f || Vector2.Distance((Vector2)oldwall.EndVertex.Data, (Vector2)newwall.EndVertex.Data) < 0.1f)
                    {
                        if (!oldToNew.ContainsKey(oldwall))
                        {
                            oldToNew.Add(oldwall, newwall);
                        }
                        if (!newToOld.ContainsKey(newwall))
                        {
                            newToOld.Add(newwall, oldwall);
                        }
                        flag = true;
                    }
                }
            }
            if (!flag)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Vertex-level check: equal vertex counts, and every old vertex (read from the live plan)
    /// within 0.1 of some new vertex. New vertices are read through the room's walls because they
    /// are not in the live plan yet.
    /// </summary>
    public bool ComparisonRoom(Room oldRoom, Room newRoom)
    {
        int oldRowV = oldRoom.VertexIds.Count;
        int newRowV = newRoom.VertexIds.Count;
        if (oldRowV != newRowV)
            return false;
        Vector2 oldv;
        Vector2 roomv;
        bool flag;
        for (int i = 0; i < oldRowV; i++)
        {
            oldv = HousePlanHelper.Plan.GetVertexData(oldRoom.VertexIds[i]);
            flag = false;
            for (int j = 0; j < newRowV; j++)
            {
                roomv = GetVertexData(newRoom, newRoom.VertexIds[j]);
                if (Vector2.Distance(oldv, roomv) < 0.1f)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the position of the first wall end with this id, or (0, 0) when no wall of the room
    /// uses it.
    /// </summary>
    private Vector2 GetVertexData(Room Room, string id)
    {
        foreach (var item in Room.Walls)
        {
            if (item.StartId == id)
            {
                return (Vector2)item.StartVertex.Data;
            }
            else if (item.EndId == id)
            {
                return (Vector2)item.EndVertex.Data;
            }
        }
        return new Vector2(0, 0);
    }

    /// <summary>
    /// Replaces the current plan with the given one. planUp holds the live lists before
    /// CheckFormPlan prunes it. Old objects are deleted before new ones are created, and
    /// ChangeUpdate runs last because it works on controllers made by CreateFormPlan.
    /// </summary>
    public void ExecuteAdd(HousePlan plan)
    {
        if (plan == null)
        {
            return;
        }
        planUp = BuildPlanUp();  // 修改前的
        if (planUp.Walls != null)
        {
            // 修改房间属性
            CheckFormPlan(plan);
        }

        if (planUp != null && planUp.Walls.Count > 0)
        {
            //删除文字
            DecorateMenuModel.curSelectRoomId = null;
            // After pruning, planUp holds only what the new plan does not keep, and deleting it
            // first clears the scene for the new objects.
            DeleteFormPlan(planUp);
            // After a deletion that removed anything, the drawing state returns to none unless
            // lines or rectangles are being drawn.
            if (planUp.Rooms.Count > 0 || planUp.Doorways.Count > 0 || planUp.Vertexs.Count > 0)
            {
                if (LineDraw.State != DrawState.drawline && LineDraw.State != DrawState.drawrect)
                {
                    LineDraw.State = DrawState.none;
                }
            }

            // The deletion and the creation are stored as two steps, each pairing one of
            // DeleteFormPlan and CreateFormPlan with the other as its inverse.
            Step<HousePlan> deleteStep = new Step<HousePlan>(planUp, DeleteFormPlan, CreateFormPlan, false);
            HousePlanHelper.UndoRedo.AddStep(deleteStep);
        }

        if (plan != null && plan.Walls.Count > 0)
        {
            Step<HousePlan> createStep = new Step<HousePlan>(plan, CreateFormPlan, DeleteFormPlan, true);
            HousePlanHelper.UndoRedo.AddStep(createStep);
            // The creation step is registered before CreateFormPlan runs.
            CreateFormPlan(plan);
        }

        ChangeUpdate();
    }
    /// <summary>
    /// 墙体、门窗添加修改后数据关联
    /// </summary>
    private void ChangeUpdate()
    {
        // 门改变后，要重新赋值给操作管理类
        for (int i = 0, m = changeDoorway.Count; i < m; i++)
        {
            // Doorways queued by CheckFormPlan move to their new wall id. The parity of
            // AngleRotate is read before the move and, when odd, Rotate is called once afterwards;
            // AngleRotate 3 gives parity 1 and one extra Rotate. Doorways without a controller are
            // skipped.
            if (DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(changeDoorway[i].Id))
            {
                var dController = DoorwayManager.Instance.doorways[HousePlanHelper.PlanInfo.Id][changeDoorway[i].Id];
                int OldRotateAngle = dController.Model.AngleRotate % 2;
                dController.ChangeWallId(changeDoorway[i].WallId, true);

                if (OldRotateAngle == 1)
                {
                    dController.Rotate();
                }

                OperationHandler.Instance.AddHandleDic(changeDoorway[i].Id, new OperationHandler.Param(changeDoorway[i], OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
            }
        }
        // changeDoorway is drained on each call, so no entries carry into the next ExecuteAdd.
        changeDoorway.Clear();
        // Any room rewritten in place clears the whole undo history before the room controllers
        // are refreshed.
        if (changeRoom.Count > 0)
        {
            HousePlanHelper.UndoRedo.Clear();
        }
        for (int i = 0, m = changeRoom.Count; i < m; i++)
        {
            if (RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(changeRoom[i]))
            {
                var rmController = RoomManager.Instance.rooms[HousePlanHelper.PlanInfo.Id][changeRoom[i]];
                // 两个房间为一个重叠房间，将第一个房间的重叠房间ID赋值为第二个房间
                rmController.RoomControllerChange();
            }
        }
        // DrawDone runs only when a room was rewritten.
        if (changeRoom.Count > 0)
        {
            changeRoom.Clear();
            DrawDone();
        }
    }

    // 复制一份修改前的
    private HousePlan BuildPlanUp()
    {
        // Shallow snapshot: new lists holding the same room, wall, vertex and doorway objects as
        // the live plan. CheckFormPlan can remove entries without touching the live lists, while
        // edits to a room reached through planUp also change the live room.
        planUp = new HousePlan();
        planUp.Rooms = new List<Room>();
        planUp.Walls = new List<Wall>();
        planUp.Vertexs = new List<Vertex>();
        planUp.Doorways = new List<Doorway>();
        foreach (var item in HousePlanHelper.Plan.Rooms)
        {
            planUp.Rooms.Add(item);
        }
        foreach (var item in HousePlanHelper.Plan.Walls)
        {
            planUp.Walls.Add(item);
        }
        foreach (var item in HousePlanHelper.Plan.Vertexs)
        {
            planUp.Vertexs.Add(item);
        }
        foreach (var item in HousePlanHelper.Plan.Doorways)
        {
            planUp.Doorways.Add(item);
        }
        return planUp;
    }

    /// <summary>
    /// Creates one surface per wall. Then, at each room vertex where exactly two surfaces meet in a
    /// straight line with equal width and height, it replaces them by one surface across the
    /// vertex. Example: surfaces (0,0)-(2,0) and (2,0)-(4,0) at vertex (2,0) become (0,0)-(4,0),
    /// and both walls' WallFaceId point at it.
    /// </summary>
    private static List<Wall> WallSurfaces(ref List<Wall> walls, List<string> vertexIds)
    {
        List<Wall> wallSurfaces = new List<Wall>();
        foreach (var item in walls)
        {
            Wall wSide = new Wall
            {
                Id = GUIDUtility.GUID,
                StartId = item.StartId,
                StartVertex = item.StartVertex,
                EndId = item.EndId,
                EndVertex = item.EndVertex,
                Width = item.Width,
                Height = item.Height,
            };
            item.WallFaceId = wSide.Id;
            wallSurfaces.Add(wSide);
        }
        // v21 comes from the surface ending at the vertex and v22 from the one starting there;
        // with ring-ordered walls, each vertex has one of each.
        Vertex v21 = new Vertex();
        Vertex v22 = new Vertex();
        Vertex v = new Vertex();
        List<Wall> verWall = new List<Wall>();
        foreach (var rv in vertexIds)
        {
            verWall.Clear();
            for (int j = 0, m = wallSurfaces.Count; j < m; j++)
            {
                if (wallSurfaces[j].StartId == rv)
                {
                    v = wallSurfaces[j].StartVertex;
                    verWall.Add(wallSurfaces[j]);
                    v22 = wallSurfaces[j].EndVertex;
                }
                else if (wallSurfaces[j].EndId == rv)
                {
                    v = wallSurfaces[j].EndVertex;
                    verWall.Add(wallSurfaces[j]);
                    v21 = wallSurfaces[j].StartVertex;
                }
            }
            if (verWall.Count == 2 && MyMathf.PointInLineSegment((Vector2)v21.Data, (Vector2)v22.Data, (Vector2)v.Data) && verWall[0].Width == verWall[1].Width && verWall[0].Height == verWall[1].Height)
            {
                Wall w3 = new Wall
                {
                    Id = GUIDUtility.GUID,
                    StartId = v21.Id,
                    StartVertex = v21,
                    EndId = v22.Id,
                    EndVertex = v22,
                    Width = verWall[0].Width,
                    Height = verWall[0].Height,
                };
                List<Wall> tmpWalls = walls.FindAll(w => w.WallFaceId == verWall[0].Id);
                tmpWalls.AddRange(walls.FindAll(w => w.WallFaceId == verWall[1].Id));
                for (int j = 0, m = tmpWalls.Count; j < m; j++)
                {
                    tmpWalls[j].WallFaceId = w3.Id;
                }

                // The merged surface takes the first surface's slot and the second is dropped. A
                // later vertex where the merged surface meets the next straight surface can
                // therefore merge again.
                wallSurfaces[wallSurfaces.IndexOf(verWall[0])] = w3;
                wallSurfaces.Remove(verWall[1]);
            }
        }
        return wallSurfaces;
    }

    /// <summary>
    /// Deletes the plan's objects, clears wallList and planUp, and stores an undo step with
    /// CreateFormPlan as the inverse.
    /// </summary>
    public void ExecuteDelete(HousePlan plan)
    {
        DeleteFormPlan(plan);
        wallList.Clear();
        this.planUp = null;
        Step<HousePlan> step = new Step<HousePlan>(plan, DeleteFormPlan, CreateFormPlan, false);
        HousePlanHelper.UndoRedo.AddStep(step);
    }


    /// <summary>
    /// 将线添加进去,合并交点
    /// </summary>
    public List<Vector2> AddWall(MyVector2<Vector2> wall)
    {
        // For plans at version 1.2 or later, an empty wallList is first seeded with every live
        // wall, so the new segment is split against the existing walls too.
        if (wallList.Count == 0 && HousePlanHelper.Version >= 1.2f)
        {
            WallListUpdate();
        }
        List<Vector2> target = new List<Vector2>();
        // LineManage splits the existing segments, appends the new one whole, and returns the
        // meeting points.
        target = LineManage(ref wall, ref wallList, ref allVertexList);

        if (target.Count > 0)
        {
            // The new wall's own ends are not split points.
            if (target.Contains(wall.x))
            {
                target.Remove(wall.x);
            }

            if (target.Contains(wall.y))
            {
                target.Remove(wall.y);
            }

            // Points closer than 0.1 to an earlier one are dropped, with the counters stepping
            // back after each removal. Example: (3,0), (3.05,0) and (7,0) keep (3,0) and (7,0).
            for (int i = 0, m = target.Count; i < m; i++)
            {
                for (int j = i + 1; j < m; j++)
                {
                    if (Vector2.Distance(target[i], target[j]) < 0.1f)
                    {
                        target.RemoveAt(j);
                        m--;
                        j--;
                    }
                }
            }
        }

        if (target.Count > 0)
        {
            // The split below relies on target being ordered along the new wall after
            // MyMathf.Sort. Example: wall (0,0)-(10,0) with points (3,0) and (7,0) gives d1 = 3
            // and d2 = 7, so (0,0)-(3,0) and (7,0)-(10,0) are added here and (3,0)-(7,0) below.
            MyMathf.Sort (target);

            float d1 = Vector2.Distance(wall.x, target[0]);
            float d2 = Vector2.Distance(wall.x, target[target.Count - 1]);
            // When wall.x is nearer the last point, the list runs the other way, so wall.y is
            // joined to the first point instead.
            if (d1 <= d2)
            {
                wallList.Add(new MyVector2<Vector2>(wall.x, target[0]));
                wallList.Add(new MyVector2<Vector2>(target[target.Count - 1], wall.y));
            }
            else
            {
                wallList.Add(new MyVector2<Vector2>(wall.y, target[0]));
                wallList.Add(new MyVector2<Vector2>(target[target.Count - 1], wall.x));
            }

            // Consecutive split points are joined, and each point is added to allVertexList once.
            for (int i = 0, m = target.Count; i < m; i++)
            {
                int next = i + 1;
                if (next < m)
                {
                    wallList.Add(new MyVector2<Vector2>(target[i], target[next]));
                }
                if (!allVertexList.Contains(target[i]))
                {
                    allVertexList.Add(target[i]);
                }
            }

            // The whole new wall appended by LineManage is removed in whichever orientation it is
            // stored, leaving only its pieces.
            if (wallList.Contains(wall))
            {
                wallList.Remove(wall);
            }
            else
            {
                wallList.Remove(new MyVector2<Vector2>(wall.y, wall.x));
            }
        }

        // Drops zero-length pieces and duplicates, for example a piece that already existed
        // between two split points.
        DeleteSameWall(ref wallList);

        // Returns the split points without the new wall's own ends.
        return target;
    }

    /// <summary>
    /// 新墙与已有墙的交点(含一端落在另一条墙上的T形连接，共线重叠时的各个端点)：已有墙在交点处断开，
    /// 交点加入顶点列表，新墙整条加入墙列表，由AddWall按返回的交点拆分
    /// </summary>
    private List<Vector2> LineManage(ref MyVector2<Vector2> wall, ref List<MyVector2<Vector2>> walls, ref List<Vector2> vertices)
    {
        // count is fixed at the start, so only the walls present then are tested and pieces
        // appended during the loop are not re-examined.
        List<Vector2> points = new List<Vector2>();
        for (int i = 0, count = walls.Count; i < count; i++)
        {
            MyVector2<Vector2> other = walls[i];
            List<Vector2> touches = new List<Vector2>();
            // A result other than GlobalValue.initVec2 is taken as the crossing point. Otherwise,
            // T-joints and collinear overlaps are found as ends of either segment lying strictly
            // inside the other.
            Vector2 point = MyMathf.LineSegmentCrossPoint(wall.x, wall.y, other.x, other.y);
            if (point != GlobalValue.initVec2)
            {
                touches.Add(point);
            }
            else
            {
                foreach (Vector2 end in new[] { wall.x, wall.y })
                {
                    if (InsideSegment(other, end))
                        touches.Add(end);
                }
                foreach (Vector2 end in new[] { other.x, other.y })
                {
                    if (InsideSegment(wall, end))
                        touches.Add(end);
                }
            }
            // 已有墙从起点开始依次断开
            touches.Sort((a, b) => Vector2.Distance(other.x, a).CompareTo(Vector2.Distance(other.x, b)));
            // Pieces from the existing wall's x end to each interior touch are appended to walls,
            // and walls[i] keeps the remainder. Example: (0,0)-(10,0) touched at (4,0) and (6,0)
            // appends (0,0)-(4,0) and (4,0)-(6,0) and leaves walls[i] = (6,0)-(10,0).
            Vector2 start = other.x;
            foreach (Vector2 touch in touches)
            {
                if (!points.Contains(touch))
                {
                    points.Add(touch);
                }
                // Touches at the existing wall's own ends are still reported and stored as
                // vertices, but they do not split it.
                if (InsideSegment(other, touch))
                {
                    walls.Add(new MyVector2<Vector2>(start, touch));
                    start = touch;
                }
                if (!vertices.Contains(touch))
                {
                    vertices.Add(touch);
                }
            }
            walls[i] = new MyVector2<Vector2>(start, other.y);
        }
        // The new segment goes in whole; AddWall replaces it with its pieces.
        walls.Add(wall);
        return points;
    }

    /// <summary>
    /// 点在线段上且不是线段的端点
    /// </summary>
    private static bool InsideSegment(MyVector2<Vector2> segment, Vector2 point)
    {
        // Endpoints are excluded with Vector2's != before MyMathf.PointInLineSegment is asked.
        return point != segment.x && point != segment.y && MyMathf.PointInLineSegment(segment.x, segment.y, point);
    }

    /// <summary>
    /// Appends the endpoints of every live wall to wallList and then removes duplicates, so
    /// repeated calls do not leave the same segment twice.
    /// </summary>
    public void WallListUpdate()
    {
        if (HousePlanHelper.Plan == null)
            return;
        for (int j = 0, m = HousePlanHelper.Plan.Walls.Count; j < m; j++)
        {
            Wall wall = HousePlanHelper.Plan.Walls[j];

            MyVector2<Vector2> newWall = new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId));
            wallList.Add(newWall);
        }
        DeleteSameWall(ref wallList);
    }

    /// <summary>
    /// Merges rooms by redrawing. Walls of the given rooms that are not in walls are kept as
    /// segments, the rooms are deleted, the kept segments go through AddWall, and Generate rebuilds
    /// rooms from them. A wall listed in walls is left out of the redraw.
    /// </summary>
    public void MergeRooms(List<Room> rooms, List<Wall> walls)
    {
        wallList.Clear();
        List<MyVector2<Vector2>> normalWalls = new List<MyVector2<Vector2>>();
        foreach (var room in rooms)
        {
            foreach (var wall in room.Walls)
            {
                if (!walls.Contains(wall))
                {
                    normalWalls.Add(new MyVector2<Vector2>((Vector2)wall.StartVertex.Data, (Vector2)wall.EndVertex.Data));
                }
            }
        }
        foreach (var room in rooms)
        {
            RoomManager.Instance.ExecuteDelete(room);
        }

        foreach (var item in normalWalls)
        {
            // With wallList empty, the first AddWall may seed it from the live plan (see AddWall).
            AddWall(item);
        }

        DataGenerator.Instance.Generate();
        GlobalValue._2DParent.GetComponent<LineDraw>().DrawDone();
    }

    /// <summary>
    /// 将靠近墙体的点击位置吸附到墙体上
    /// </summary>
    /// <param name="Pos">点击位置</param>
    public void ClickPosCheck(ref Vector2 Pos)
    {
        float x = Pos.x, z = Pos.y;//这是你所要投影点的坐标

        // 对房间做处理
        for (int i = 0, max = HousePlanHelper.Plan.Walls.Count; i < max; i++)
        {
            // Each wall within 0.3 pulls the point onto its line. Vertical walls fix x, horizontal
            // walls fix y, steep walls (|slope| > 1) solve x from y, and shallow walls solve y
            // from x; a later wall in range overrides an earlier one. Example: wall (0,0)-(2,4),
            // slope 2, click (1.1, 2) gives x = (2 − 0)·2/4 + 0 = 1.
            float a1_x = HousePlanHelper.Plan.Walls[i].StartVertex.Data.X;
            float a1_y = HousePlanHelper.Plan.Walls[i].StartVertex.Data.Y;
            float a2_x = HousePlanHelper.Plan.Walls[i].EndVertex.Data.X;
            float a2_y = HousePlanHelper.Plan.Walls[i].EndVertex.Data.Y;
            if (MyMathf.PointToSegDist(x, z, a1_x, a1_y, a2_x, a2_y) < 0.3f)
            {
                if (a2_x - a1_x == 0)
                {
                    Pos.x = a1_x;
                    continue;
                }
                else if (a2_y - a1_y == 0)
                {
                    Pos.y = a1_y;
                    continue;
                }
                else if (Mathf.Abs((a2_y - a1_y) / (a2_x - a1_x)) > 1)
                {
                    x = (z - a1_y) * (a2_x - a1_x) / (a2_y - a1_y) + a1_x;
                    Pos.x = x;
                }
                else if (Mathf.Abs((a2_y - a1_y) / (a2_x - a1_x)) <= 1)
                {
                    z = (x - a1_x) * (a2_y - a1_y) / (a2_x - a1_x) + a1_y;
                    Pos.y = z;
                }
            }
        }
    }

    /// <summary>
    /// Segments returned by AfterMove are taken out of wallList and re-added through AddWall, so
    /// they split, and are split by, what they cross; Generate then rebuilds the plan. Nothing is
    /// regenerated when AfterMove returns no segment.
    /// </summary>
    public void MoveUpdate()
    {
        moveWallList = DataController.Instance.AfterMove();

        if (wallList.Count == 0)
        {
            WallListUpdate();
        }

        foreach (var item in moveWallList)
        {
            wallList.Remove(item);
        }

        if (moveWallList.Count > 0)
        {
            foreach (var item in moveWallList)
            {
                AddWall(item);
            }

            Generate();
        }
    }

    /// <summary>
    /// Removes zero-length segments (both coordinates equal under Mathf.Approximately) and later
    /// duplicates in either orientation, keeping the first. i and j step back after each RemoveAt,
    /// so the shifted element is checked.
    /// </summary>
    public static void DeleteSameWall(ref List<MyVector2<Vector2>> wallList)
    {
        for (int i = 0; i < wallList.Count; i++)
        {

            if (Mathf.Approximately(wallList[i].x.x, wallList[i].y.x) && Mathf.Approximately(wallList[i].x.y, wallList[i].y.y))
            {
                wallList.RemoveAt(i);
                i--;
                continue;
            }

            for (int j = i + 1; j < wallList.Count; j++)
            {
                if ((wallList[i].x == wallList[j].x && wallList[i].y == wallList[j].y)
                 || (wallList[i].x == wallList[j].y && wallList[i].y == wallList[j].x))
                {
                    wallList.RemoveAt(j);
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Merges points closer than 0.01 on both axes into the earlier one and rewrites every wallList
    /// endpoint equal to the dropped point. Example: (1, 1) and (1.005, 1) keep (1, 1). j is not
    /// advanced after a removal because the next point has moved into slot j.
    /// </summary>
    public void DeleteSameVertex(List<Vector2> points)
    {
        for (int i = 0; i < points.Count - 1; i++)
        {
            int j = i + 1;
            while (j < points.Count)
            {
                if (Math.Abs(points[i].x - points[j].x) < 0.01)
                {
                    if (Math.Abs(points[i].y - points[j].y) < 0.01)
                    {
                        for (int k = 0; k < wallList.Count; k++)
                        {
                            if (wallList[k].x == points[j])
                            {
                                wallList[k] = new MyVector2<Vector2>(points[i], wallList[k].y);
                            }
                            if (wallList[k].y == points[j])
                            {
                                wallList[k] = new MyVector2<Vector2>(wallList[k].x, points[i]);
                            }
                        }
                        points.RemoveAt(j);
                        continue;
                    }
                }
                j++;
            }
        }
    }

    /// <summary>
    /// Joins collinear pieces at pass-through points. If exactly one other segment touches a
    /// segment's x end and MyMathf.Slope returns equal values, the segment is extended to that
    /// segment's far end and the other is removed; the second loop does the same for the y end.
    /// Example: (2,0)-(5,0) and (0,0)-(2,0) become (0,0)-(5,0). Ends where two or more others meet
    /// stay as junctions.
    /// </summary>
    private void DeleteSameVertex()
    {
        List<MyVector2<Vector2>> tempList = new List<MyVector2<Vector2>>();
        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                if (wallList[i].x == wallList[j].x || wallList[i].x == wallList[j].y)
                {
                    tempList.Add(wallList[j]);
                }
            }
            if (tempList.Count == 1)
            {
                if (MyMathf.Slope(wallList[i]) == MyMathf.Slope(tempList[0]))
                {
                    if (tempList[0].x == wallList[i].x)
                    {
                        wallList[i] = new MyVector2<Vector2>(tempList[0].y, wallList[i].y);
                    }
                    else if (tempList[0].y == wallList[i].x)
                    {
                        wallList[i] = new MyVector2<Vector2>(tempList[0].x, wallList[i].y);
                    }
                    wallList.Remove(tempList[0]);
                }
            }
            tempList.Clear();
        }

        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                if (wallList[i].y == wallList[j].x || wallList[i].y == wallList[j].y)
                {
                    tempList.Add(wallList[j]);
                }
            }
            if (tempList.Count == 1)
            {
                if (MyMathf.Slope(wallList[i]) == MyMathf.Slope(tempList[0]))
                {
                    if (tempList[0].x == wallList[i].y)
                    {
                        wallList[i] = new MyVector2<Vector2>(wallList[i].x, tempList[0].y);
                    }
                    else if (tempList[0].y == wallList[i].y)
                    {
                        wallList[i] = new MyVector2<Vector2>(wallList[i].x, tempList[0].x);
                    }
                    wallList.Remove(tempList[0]);
                }
            }
            tempList.Clear();
        }
    }

    /// <summary>
    /// Also empties wallList, ending the current drawing set, then refills allVertexList from the
    /// live plan.
    /// </summary>
    public void UpdateAllVertexList()
    {
        wallList.Clear();
        allVertexList.Clear();
        for (int i = 0, m = HousePlanHelper.Plan.Vertexs.Count; i < m; i++)
        {
            allVertexList.Add((Vector2)HousePlanHelper.Plan.Vertexs[i].Data);
        }
    }

    /// <summary>
    /// Frames the layout camera on the plan: the bounding box comes from MyMathf.ExtremePoint, and
    /// the centre is raised to half the floor height. Example: min (0,0) and max (10,6) give size
    /// (10,6) and centre (5, FloorHeight/2, 3). Skipped when the plan has no vertices.
    /// </summary>
    public void SetPlanCenter()
    {
        Vector2[] tmpVertex = new Vector2[HousePlanHelper.Plan.Vertexs.Count];
        if (tmpVertex.Length > 0)
        {
            for (int i = 0; i < tmpVertex.Length; i++)
                tmpVertex[i] = (Vector2)HousePlanHelper.Plan.Vertexs[i].Data;
            Vector2 min, max;
            MyMathf.ExtremePoint(tmpVertex, out min, out max);
            Vector2 size = new Vector2(max.x - min.x, max.y - min.y);

            Vector2 midp = new Vector2((max.x + min.x) * 0.5f, (max.y + min.y) * 0.5f);
            Vector3 midpVec = new Vector3(midp.x, HousePlanHelper.FloorHeight / 2, midp.y);

            (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).FixPosition(midpVec, size);
        }
    }

    public void UpdateStructuralPartMid()
    {
        allStructuralMid.Clear();
        for (int i = 0, m = HousePlanHelper.Plan.StructuralParts.Count; i < m; i++)
        {
            allStructuralMid.Add(new Vector2(HousePlanHelper.Plan.StructuralParts[i].Position.X, HousePlanHelper.Plan.StructuralParts[i].Position.Z));
        }
    }

    /// <summary>
    /// Refresh order: vertex set, then DataController data, then vertex positions, which also
    /// empties wallList.
    /// </summary>
    public void DrawDone()
    {
        VertexManager.Instance.DrawDownVertexSet();
        DataController.Instance.UpdateData();
        UpdateAllVertexList();
    }

    /// <summary>
    /// Outer boundaries of all rooms. Room outlines are scaled by 10 into Clipper integer points,
    /// unioned with non-zero fill, merged where they share points, and mapped back to their
    /// original positions. start and end are then inserted into the boundary edge they lie on.
    /// </summary>
    public List<List<Vector2>> BuildBound(Vector2 start, Vector2 end)
    {
        clipper = new ClipperLib.Clipper(0);

        // ints maps each scaled point back to the first original position that produced it. Points
        // in the union with no entry, such as new crossings made by Clipper, are left out of the
        // bound.
        Dictionary<ClipperLib.IntPoint, Vector2> ints = new Dictionary<ClipperLib.IntPoint, Vector2>();
        List<List<ClipperLib.IntPoint>> subj = new List<List<ClipperLib.IntPoint>>();
        foreach (var item in HousePlanHelper.Plan.Rooms)
        {
            List<ClipperLib.IntPoint> r = new List<ClipperLib.IntPoint>();
            foreach (var vertexId in item.VertexIds)
            {
                Vector2 point = HousePlanHelper.Plan.GetVertexData(vertexId);
                // Scaling by 10 makes one integer step 0.1 units, so two positions within that
                // step can share a key.
                ClipperLib.IntPoint tmp = new ClipperLib.IntPoint(point.x * 10, point.y * 10);
                r.Add(tmp);
                if (!ints.ContainsKey(tmp))
                {
                    ints.Add(tmp, point);
                }
            }
            subj.Add(r);
        }

        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        clipper.AddPaths(subj, ClipperLib.PolyType.ptSubject, true);
        clipper.Execute(ClipperLib.ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        solution = CombinePolygon(solution);

        List<List<Vector2>> bounds = new List<List<Vector2>>();
        foreach (var item in solution)
        {
            List<Vector2> bound = new List<Vector2>();
            foreach (var intPoint in item)
            {
                if (ints.ContainsKey(intPoint))
                {
                    bound.Add(ints[intPoint]);
                }
            }

            // 给室内外边界增加广用布线的起止点
            for (int i = 0; i < bound.Count; i++)
            {
                int next = (i + 1) % bound.Count;
                // start is inserted only into the first edge containing it, and only if its
                // squared distance to both ends of that edge exceeds 0.1 (about 0.32 units), so a
                // point next to a corner is not added beside it. The loop below treats end the
                // same way.
                if (MyMathf.PointInLineSegment(bound[i], bound[next], start) && Vector2.SqrMagnitude(bound[i] - start) > 0.1f && Vector2.SqrMagnitude(bound[next] - start) > 0.1f)
                {
                    bound.Insert(next, start);
                    break;
                }
            }
            for (int i = 0; i < bound.Count; i++)
            {
                int next = (i + 1) % bound.Count;
                if (MyMathf.PointInLineSegment(bound[i], bound[next], end) && Vector2.SqrMagnitude(bound[i] - end) > 0.1f && Vector2.SqrMagnitude(bound[next] - end) > 0.1f)
                {
                    bound.Insert(next, end);
                    break;
                }
            }
            bounds.Add(bound);
        }

        return bounds;
    }
    /// <summary>
    /// 将有公共点的多边形合并
    /// </summary>
    private List<List<ClipperLib.IntPoint>> CombinePolygon(List<List<ClipperLib.IntPoint>> solution)
    {
        // Splices polygons that share a point into one list; a single polygon is returned
        // unchanged.
        if (solution.Count == 1)
        {
            return solution;
        }

        List<ClipperLib.IntPoint> points = new List<ClipperLib.IntPoint>();
        List<ClipperLib.IntPoint> shares = new List<ClipperLib.IntPoint>();
        // shares lists each occurrence of a point after its first, so a point used by three
        // polygons appears twice.
        for (int i = 0; i < solution.Count; i++)
        {
            for (int j = 0; j < solution[i].Count; j++)
            {
                ClipperLib.IntPoint p = solution[i][j];
                if (points.Contains(p))
                {
                    shares.Add(p);
                }
                else
                {
                    points.Add(p);
                }
            }
        }

        while (shares.Count > 0)
        {
            ClipperLib.IntPoint share = shares[0];
            int num = -1;
            int share2 = -1;
            for (int i = 0; i < solution.Count; i++)
            {
                if (solution[i].Contains(share))
                {
                    if (num == -1)
                    {
                        num = i;
                    }
                    else
                    {
                        share2 = i;
                        break;
                    }
                }
            }
            // The first two polygons containing the share are joined: num's points before the
            // share, then all of share2 starting at the share, then num from the share on.
            // Example: A = [a, s, b] and B = [s, c, d] give [a, s, c, d, s, b]. Removing num first
            // shifts share2 down by one, hence share2 − 1.
            if (num != -1 && share2 != -1)
            {
                int index = solution[num].IndexOf(share);
                int index2 = solution[share2].IndexOf(share);
                List<ClipperLib.IntPoint> newList = new List<ClipperLib.IntPoint>();
                for (int i = 0; i < index; i++)
                {
                    newList.Add(solution[num][i]);
                }
                for (int i = 0; i < solution[share2].Count; i++)
                {
                    int idx = (index2 + i) % solution[share2].Count;
                    newList.Add(solution[share2][idx]);
                }
                for (int i = index; i < solution[num].Count; i++)
                {
                    newList.Add(solution[num][i]);
                }
                solution.RemoveAt(num);
                solution.RemoveAt(share2 - 1);
                solution.Add(newList);
            }
            shares.RemoveAt(0);
        }

        return solution;
    }

    /// <summary>
    /// Builds one room from an open path. The graph's first and last vertices are located on a
    /// boundary (squared distance below 0.1), the boundary ring becomes a cycle graph, and each
    /// boundary path between them closes the open path into a polygon. The polygon with the
    /// smallest MyMathf.Ploygon_Area is returned; null when no boundary holds both ends.
    /// </summary>
    public GraphHelper.RingCallBack BuildHouse(Graph graph, List<List<Vector2>> bounds)
    {
        Vector2 start = (Vector2)graph.GetVertex(0).Data;
        Vector2 end = (Vector2)graph.GetVertex(graph.GetNumOfVertex() - 1).Data;
        foreach (var bound in bounds)
        {
            Vector2 p1 = Vector2.zero;
            Vector2 p2 = Vector2.zero;
            foreach (var item in bound)
            {
                if (Vector2.SqrMagnitude(item - start) < 0.1f)
                {
                    p1 = item;
                }
                else if (Vector2.SqrMagnitude(item - end) < 0.1f)
                {
                    p2 = item;
                }
            }
            // A match at the origin counts as not found, because p1 and p2 start as Vector2.zero.
            if (p1 != Vector2.zero && p2 != Vector2.zero)
            {
                List<Vector2> tmps = new List<Vector2>();
                for (int i = 0, m = graph.GetNumOfVertex(); i < m; i++)
                {
                    tmps.Add((Vector2)graph.GetVertex(i).Data);
                }

                int p1i = bound.IndexOf(p1);
                int p2i = bound.IndexOf(p2);
                Graph g = new Graph();
                foreach (var v in bound)
                {
                    g.AddVertex(new Vertex(GUIDUtility.GUID, v));
                }
                for (int i = 0, m = bound.Count; i < m; i++)
                {
                    int next = (i + 1) % m;
                    g.AddEdge(g.GetVertex(i), g.GetVertex(next), 1);
                }

                List<List<int>> paths = GraphHelper.GetAllPath(g, p1i, p2i);

                List<List<Vector2>> lvp = new List<List<Vector2>>();
                for (int i = 0; i < paths.Count; i++)
                {
                    lvp.Add(new List<Vector2>(tmps));
                }
                if (paths != null && paths.Count > 0)
                {
                    for (int i = 0; i < paths.Count; i++)
                    {
                        List<int> path = paths[i];
                        if (path.Count > 2)
                        {
                            // Insert(0) puts the path's interior points in reverse before the
                            // graph points. The ring thus runs from the point beside p2 back to
                            // the point beside p1, joins start, follows the graph to end, and
                            // closes back beside p2.
                            for (int j = 1, m = path.Count - 1; j < m; j++)
                            {
                                lvp[i].Insert(0, bound[path[j]]);
                            }
                        }
                    }
                }
                // The chosen path's interior points are then inserted into tmps the same way.
                float min = float.MaxValue;
                int index = 0;
                for (int i = 0; i < lvp.Count; i++)
                {
                    float dst = MyMathf.Ploygon_Area(lvp[i].ToArray());
                    if (min > dst)
                    {
                        min = dst;
                        index = i;
                    }
                }
                for (int i = 1, m = paths[index].Count - 1; i < m; i++)
                {
                    tmps.Insert(0, bound[paths[index][i]]);
                }

                // The result carries one fresh id and the ring under key 0, the shape GetRings
                // also returns.
                string[] ids = new string[] { GUIDUtility.GUID };
                Dictionary<int, Vector2[]> houseDic = new Dictionary<int, Vector2[]>();
                houseDic.Add(0, tmps.ToArray());

                return new GraphHelper.RingCallBack(ids, houseDic);
            }
        }
        return null;
    }

    /// <summary>
    /// Scans all live room pairs for a vertex of one lying strictly inside the other; on the first
    /// hit the view is closed, that room is selected and true is returned. Rooms with no vertex
    /// positions are deleted and the index steps back, which relies on DeleteRoom removing them
    /// from Plan.Rooms.
    /// </summary>
    public bool PolygonInPolygon()
    {
        for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
        {
            List<Vector2> poly1 = RoomPoints(HousePlanHelper.Plan.Rooms[i]);
            if (poly1.Count == 0)
            {
                RoomManager.Instance.DeleteRoom(HousePlanHelper.Plan.Rooms[i]);
                i--;
                continue;
            }

            for (int j = 0; j < HousePlanHelper.Plan.Rooms.Count; j++)
            {
                if (j == i)
                {
                    continue;
                }
                List<Vector2> poly2 = RoomPoints(HousePlanHelper.Plan.Rooms[j]);
                if (poly2.Count == 0)
                {
                    RoomManager.Instance.DeleteRoom(HousePlanHelper.Plan.Rooms[j]);
                    j--;
                    continue;
                }

                for (int k = 0, maxP = poly1.Count; k < maxP; k++)
                {
                    if (PtInPolygon(poly1[k], poly2))
                    {

                        ViewHelper.Close();
                        DataController.Instance.GetSelect(HousePlanHelper.Plan.Rooms[i].Id, "Rooms").Select();
                        return true;
                    }

                }
            }

        }
        return false;
    }

    /// <summary>
    /// 当前房间是否和其他房间交错
    /// </summary>
    /// <param name="room">当前房间</param>
    public bool PolygonInPolygon(Room room)
    {
        // PtInPolygon treats boundary points as outside, so wall midpoints are tested as well.
        // Example: a square (0,0)-(2,2) and a triangle (0,0), (2,0), (0,2) share all triangle
        // corners on the square's edges, but the hypotenuse midpoint (1,1) lies inside the square
        // and reports the overlap.
        List<Vector2> poly1 = RoomPoints(room);
        List<Vector2> walls = WallMidPoints(room);

        for (int j = 0, m = HousePlanHelper.Plan.Rooms.Count; j < m; j++)
        {
            if (HousePlanHelper.Plan.Rooms[j].Id != room.Id)
            {
                List<Vector2> poly2 = RoomPoints(HousePlanHelper.Plan.Rooms[j]);


                for (int k = 0, maxP = poly1.Count; k < maxP; k++)
                {
                    if (PtInPolygon(poly1[k], poly2))
                    {
                        return true;
                    }
                }

                for (int k = 0, maxP = walls.Count; k < maxP; k++)
                {
                    if (PtInPolygon(walls[k], poly2))
                    {
                        return true;
                    }
                }

                for (int k = 0, maxP = poly2.Count; k < maxP; k++)
                {
                    if (PtInPolygon(poly2[k], poly1))
                    {
                        return true;
                    }
                }

            }
        }
        return false;
    }
    /// <summary>
    /// 获取给定房间各顶点坐标
    /// </summary>
    public List<Vector2> RoomPoints(Room room)
    {
        // Positions in vertex-id order, or an empty list for a null room or null VertexIds.
        List<Vector2> vecList = new List<Vector2>();
        if (room == null || room.VertexIds == null)
        {
            return vecList;
        }
        foreach (var item in room.VertexIds)
        {
            vecList.Add(HousePlanHelper.Plan.GetVertexData(item));
        }
        return vecList;
    }
    /// <summary>
    /// 获取给定房间各个墙体中心点
    /// </summary>
    private List<Vector2> WallMidPoints(Room room)
    {
        // Midpoint of each wall's two ends; empty for a null room.
        List<Vector2> wallPoint = new List<Vector2>();
        if (room == null)
        {
            return wallPoint;
        }
        foreach (var item in room.Walls)
        {
            wallPoint.Add(new Vector2((item.StartVertex.Data.X + item.EndVertex.Data.X) * 0.5f, (item.StartVertex.Data.Y + item.EndVertex.Data.Y) * 0.5f));
        }
        return wallPoint;
    }
    /// <summary>
    /// 判断点是否在多变行内
    /// </summary>
    /// <returns>点在多边形内返回true，否则false</returns>
    public bool PtInPolygon(Vector2 p, List<Vector2> ptPolygon)
    {
        // Ray casting to the right. Points within 0.01 of any edge return false at once, so
        // boundary points count as outside, and the half-open test (min ≤ y < max) counts a vertex
        // shared by two edges once. Example: square (0,0), (2,0), (2,2), (0,2) with p = (1,1):
        // only edge (2,0)-(2,2) crosses, at x = 2 > 1, giving one crossing, so the point is
        // inside.
        int nCross = 0;
        for (int i = 0, len = ptPolygon.Count; i < len; i++)
        {
            Vector2 p1 = ptPolygon[i];
            Vector2 p2 = ptPolygon[(i + 1) % len];
            //点在多边形的边上
            if (MyMathf.PointToLineSegment(p1, p2, p) < 0.01f)
                return false;
            // 求解 y=p.y 与 p1p2 的交点
            if (p1.y == p2.y)	// p1p2 与 y=p0.y平行
                continue;
            if (p.y < Math.Min(p1.y, p2.y))	// 交点在p1p2延长线上
                continue;
            if (p.y >= Math.Max(p1.y, p2.y))	// 交点在p1p2延长线上
                continue;
            // 求交点的 X 坐标 
            double x = (double)(p.y - p1.y) * (double)(p2.x - p1.x) / (p2.y - p1.y) + p1.x;

            // 只统计p1p2与p向右射线的交点
            if (x > p.x)
            {
                nCross++;
            }
        }
        // 单边交点为偶数，点在多边形之外 
        return (nCross % 2 == 1);
    }
}
