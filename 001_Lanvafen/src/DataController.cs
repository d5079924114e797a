/*
 * Keeps the scene nodes of the active floor plan and drives interactive editing of its geometry:
 * dragging a vertex, a right-angle corner, a wall edge or a whole room. A Prepare method appends
 * the vertices to move to moveParms and oriPos, at matching indices, and gathers the affected
 * walls and rooms into moveWalls and moveRooms. A move method then writes positions through
 * VertexMove(MoveParm), refreshes those walls and rooms and rebuilds wall joints in
 * AdjustWallMesh, and a Drag...Action records an undo step. MoveInfoClear empties that state and
 * rebuilds vertex2wall, which maps each vertex id to its walls, flagged true where the vertex is
 * the start.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The instance comes from Singleton&lt;DataController&gt;. Init creates the collections, and
/// CheckInit has to run before the parent transforms or the move methods are used, since they read
/// the nodes it locates.
/// </summary>
public class DataController : Singleton<DataController>
{
    /// <summary>
    /// Static switch. When true, NewDataParent does not create the UI room-name node and
    /// SetDataParent does not look it up, so nameParent keeps whatever value it already had.
    /// </summary>
    public static bool executeEditor = false;
    #region private field
    /// <summary>
    /// Parent transforms, one for each kind of plan object. Except for floorParent, SetDataParent
    /// reassigns them from the children of HousePlanHelper.PlanRoot whenever CheckInit switches
    /// plan.
    /// </summary>
    Transform wallsParent;
    Transform wallsSurfacesParent;
    Transform vertexsParent;
    Transform roomsParent;
    Transform floorParent;
    Transform doorwayParent;
    Transform doorboxParent;
    Transform areasParent;
    Transform areaSidesParent;
    Transform areaVertexsParent;
    Transform structuralPartParent;
    /// <summary>
    /// UI RectTransform under uiBack/RoomName, named after the plan id; the CurPlanId setter
    /// renames it.
    /// </summary>
    Transform nameParent;

    /// <summary>
    /// Filled by CheckVertexOrAngleMove. Index 0 is the dragged corner, index 1 the neighbour whose
    /// x differs from the corner's, and index 2 the other neighbour; AngleMove depends on that
    /// order.
    /// </summary>
    List<Vertex> angleMove;
    /// <summary>
    /// One MoveParm per vertex being dragged. PrepareVertexMove appends it in the same call as the
    /// oriPos entry, so index i of both lists refers to the same vertex.
    /// </summary>
    List<MoveParm> moveParms;
    /// <summary>
    /// Endpoint pairs of the walls touching the prepared vertices. PrepareVertexMoveSelf refuses a
    /// drag when more than three distinct pairs remain, and VertexMove(string, Vector2) only tests
    /// nearness to edges while fewer than three are held.
    /// </summary>
    List<MyVector2<Vector2>> moveWays;

    /// <summary>
    /// 顶点系
    /// </summary>
    public Dictionary<string, Dictionary<Wall, bool>> vertex2wall;

    /// <summary>
    /// 墙面系
    /// </summary>
    public Dictionary<string, Dictionary<Wall, bool>> wallSurfaces;

    /// <summary>
    /// 进行墙特殊处理
    /// </summary>
    public static List<WallController> outWall;

    /// <summary>
    /// 移动的墙线(改变长度)
    /// </summary>
    List<WallController> moveWalls;

    /// <summary>
    /// 移动的房间
    /// </summary>
    List<RoomController> moveRooms;

    /// <summary>
    /// Positions of the prepared vertices at preparation time. EdgeMove and HouseMove add the whole
    /// drag offset to these on each call, so offsets are measured from the drag start rather than
    /// accumulated.
    /// </summary>
    List<Vector2> oriPos;
    /// <summary>
    /// Static, so it is shared across the class. Init sets 0.5, and RectMoveAlignCheck recomputes
    /// it from wall widths only when it is exactly 0.
    /// </summary>
    public static float alignRange; //墙体对齐的有效范围
    /// <summary>
    /// Line of the dragged wall, set by PrepareEdgeMove only when crossMove becomes true.
    /// </summary>
    Line2D edgeLine; //边移动时所在直线
    /// <summary>
    /// Set by PrepareEdgeMove: true when the dragged wall is in at least one room's wallArray.
    /// EdgeMove then places the edge's ends on the cross lines held in edgeMoveCross.
    /// </summary>
    bool crossMove = false; //Room.cs调用

    /// <summary>
    /// Starts empty, so a first CheckInit call with the default empty id does nothing.
    /// </summary>
    string curPlanId = string.Empty;
    /// <summary>
    /// Cross lines that VerticalLine2D builds from edgeLine through the dragged wall's start and
    /// end, fixed in PrepareEdgeMove.
    /// </summary>
    Line2D[] edgeMoveCross = new Line2D[2]; //边移动时的交叉线
    /// <summary>
    /// Written by Line2D.Intersection in EdgeMove. Each entry is the point where the shifted edge
    /// meets one cross line, and these two points become the new endpoints.
    /// </summary>
    Vector2[] offsetValue = new Vector2[2]; //边移动时的偏移值
    #endregion




    /// <summary>
    /// alignRange is static, so each Init call resets it to 0.5 for the whole class.
    /// </summary>
    protected override void Init()
    {
        angleMove = new List<Vertex>();
        moveParms = new List<MoveParm>();
        vertex2wall = new Dictionary<string, Dictionary<Wall, bool>>();
        wallSurfaces = new Dictionary<string, Dictionary<Wall, bool>>();
        outWall = new List<WallController>();
        moveWalls = new List<WallController>();
        moveRooms = new List<RoomController>();
        oriPos = new List<Vector2>();
        moveWays = new List<MyVector2<Vector2>>();
        alignRange = 0.5f;
    }

    /// <summary>
    /// Finds a vertex, wall, room, doorway, paving area or structural part of the current plan by
    /// its dictionary key. parent selects which manager is searched. The result is null when parent
    /// is any other string or when no key matches.
    /// </summary>
    public ISelect GetSelect(string name, string parent)
    {
        ISelect s = null;
        switch (parent)
        {
            case "Vertexs":
                // Each inner break leaves only the foreach, and the break after the loop leaves
                // the switch. Scanning gives the same result as a key lookup, because dictionary
                // keys are unique.
                foreach (var v in Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id])
                {
                    if (v.Key == name)
                    {
                        s = v.Value;
                        break;
                    }
                }
                break;
            case "Walls":
                foreach (var w in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
                {
                    if (w.Key == name)
                    {
                        s = w.Value;
                        break;
                    }
                }
                break;
            case "Rooms":
                foreach (var r in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
                {
                    if (r.Key == name)
                    {
                        s = r.Value;
                        break;
                    }
                }
                break;
            case "Doorways":
                foreach (var d in Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id])
                {
                    if (d.Key == name)
                    {
                        s = d.Value;
                        break;
                    }
                }
                break;
            case "Areas":
                foreach (var a in Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id])
                {
                    if (a.Key == name)
                    {
                        s = a.Value;
                        break;
                    }
                }
                break;
            case "StructuralPart":
                foreach (var a in Singleton<StructuralPartManager>.Instance.parts[HousePlanHelper.PlanInfo.Id])
                {
                    if (a.Key == name)
                    {
                        s = a.Value;
                        break;
                    }
                }
                break;
        }
        return s;
    }


    #region public field
    /// <summary>
    /// Unlike CheckInit, which writes curPlanId directly, the setter also renames the UI name node,
    /// so nameParent must already be set.
    /// </summary>
    public string CurPlanId
    {
        get { return curPlanId; }
        set
        {
            curPlanId = value;
            nameParent.name = value;
        }
    }
    public Transform WallsParent { get { return wallsParent; } }
    public Transform WallSurfacesParent { get { return wallsSurfacesParent; } }
    public Transform StructuralPartParent
    {
        get { return structuralPartParent; }
        set { structuralPartParent = value; }
    }
    public Transform AreasParent
    {
        get { return areasParent; }
        set { areasParent = value; }
    }
    public Transform AreaVertexsParent
    {
        get { return areaVertexsParent; }
        set { areaVertexsParent = value; }
    }
    public Transform AreaSidesParent
    {
        get { return areaSidesParent; }
        set { areaSidesParent = value; }
    }
    public Transform VertexsParent { get { return vertexsParent; } }
    public Transform RoomsParent
    {
        get { return roomsParent; }
        set { roomsParent = value; }
    }
    /// <summary>
    /// Found lazily under GlobalValue.JZ. CheckInit clears floorParent, so the first read after a
    /// plan switch looks the node up again. Unity's null check also triggers a new lookup after the
    /// node has been destroyed.
    /// </summary>
    public Transform FloorParent
    {
        get
        {
            if (!floorParent)
            {
                floorParent = GlobalValue.JZ.Find("Floor").transform;
            }
            return floorParent;
        }
    }
    public Transform DoorwayParent { get { return doorwayParent; } }
    public Transform DoorboxParent { get { return doorboxParent; } }
    public Transform NameParent { get { return nameParent; } }
    #endregion

    /// <summary>
    /// Switches the controller to planId and does nothing when that id is already current. An
    /// existing plan root under GlobalValue.PlanRoot is reused; otherwise NewDataParent builds one.
    /// SetDataParent must follow that step because it reads the root's children. MoveInfoClear then
    /// drops any drag state from the previous plan and rebuilds vertex2wall.
    /// </summary>
    public void CheckInit(string planId = "")
    {
        if (curPlanId != planId)
        {
            curPlanId = planId;
            Transform plan = GlobalValue.PlanRoot.Find(curPlanId);
            if (!plan)
            {
                NewDataParent(curPlanId);
            }
            else
            {
                HousePlanHelper.PlanRoot = plan;
            }
            SetDataParent();
            MoveInfoClear();
            // Both floor references are cleared together, so no reference to the previous plan's
            // floor survives the switch.
            GlobalValue.JZ = null;
            floorParent = null;
        }
    }

    //当前平面与选择的平面不一致时，重新生成新的数据根节点
    private void NewDataParent(string planId)
    {
        // Builds the node tree that SetDataParent expects. The plan root holds Vertexs, Walls,
        // WallsSurfaces, Rooms, Doorways, DoorwayBoxs, StructuralPart and PavingAreas, and
        // PavingAreas holds Areas, Sides and Vertexs. These names must match the Find calls
        // exactly. AddPlan receives curPlanId, which CheckInit has just set equal to planId.
        ManagerHelper.AddPlan(curPlanId);
        GameObject planRoot = new GameObject(planId);
        planRoot.transform.parent = GlobalValue.PlanRoot;
        HousePlanHelper.PlanRoot = planRoot.transform;
        GameObject wallRoot = new GameObject("Vertexs");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("Walls");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("WallsSurfaces");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        // Rooms is the only node created with a component, RoomView.
        wallRoot = new GameObject("Rooms", typeof(RoomView));
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("Doorways");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("DoorwayBoxs");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("StructuralPart");
        wallRoot.transform.parent = HousePlanHelper.PlanRoot;
        // planRoot is reused for the PavingAreas node, so the next three nodes become children of
        // PavingAreas rather than of the plan root.
        planRoot = new GameObject("PavingAreas");
        planRoot.transform.parent = HousePlanHelper.PlanRoot;
        wallRoot = new GameObject("Areas");
        wallRoot.transform.parent = planRoot.transform;
        wallRoot = new GameObject("Sides");
        wallRoot.transform.parent = planRoot.transform;
        wallRoot = new GameObject("Vertexs");
        wallRoot.transform.parent = planRoot.transform;
        if (!executeEditor)
        {
            // The UI node is named HousePlanHelper.PlanInfo.Id, and SetDataParent and
            // SelectPlanChangeRoomName find it by that name. Anchors of 0..1 with zero offsets
            // stretch it over its parent.
            wallRoot = new GameObject(HousePlanHelper.PlanInfo.Id, typeof(RectTransform));
            wallRoot.layer = GlobalValue.layerToUI;
            // Passing false keeps the RectTransform's local layout instead of preserving its world
            // position under the UI parent.
            wallRoot.transform.SetParent(Singleton<UIManager>.Instance.uiBack.Find("RoomName"), false);
            RectTransform r = wallRoot.transform as RectTransform;
            r.anchorMin = Vector2.zero;
            r.anchorMax = Vector2.one;
            r.offsetMin = Vector2.zero;
            r.offsetMax = Vector2.zero;
        }

    }
    //找到划分到每个家具部分的父节点
    private void SetDataParent()
    {
        // Each Find returns null when the named child is missing, which leaves that field null.
        // The PavingAreas lookups chain a second Find, so that node must exist.
        vertexsParent = HousePlanHelper.PlanRoot.Find("Vertexs");
        wallsParent = HousePlanHelper.PlanRoot.Find("Walls");
        wallsSurfacesParent = HousePlanHelper.PlanRoot.Find("WallsSurfaces");
        roomsParent = HousePlanHelper.PlanRoot.Find("Rooms");
        doorwayParent = HousePlanHelper.PlanRoot.Find("Doorways");
        doorboxParent = HousePlanHelper.PlanRoot.Find("DoorwayBoxs");
        areasParent = HousePlanHelper.PlanRoot.Find("PavingAreas").Find("Areas");
        areaVertexsParent = HousePlanHelper.PlanRoot.Find("PavingAreas").Find("Vertexs");
        areaSidesParent = HousePlanHelper.PlanRoot.Find("PavingAreas").Find("Sides");
        structuralPartParent = HousePlanHelper.PlanRoot.Find("StructuralPart");
        if (!executeEditor)
        {
            nameParent = Singleton<UIManager>.Instance.uiBack.Find("RoomName/" + HousePlanHelper.PlanInfo.Id);
        }
    }

    /// <summary>
    /// Switches room cameras to the 2D layout or to the 3D view, but only while the easing camera
    /// is inactive. It then shows the UI name node of planid and hides the name nodes of every
    /// other plan.
    /// </summary>
    public void SelectPlanChangeRoomName(string planid)
    {
        if (!CameraControl.Instance.easingCamera.gameObject.activeSelf)
        {
            Dictionary<string, RoomController> rooms = Singleton<RoomManager>.Instance.rooms[planid];
            if (CameraControl.Instance.CurrentView == CameraView.LayoutView)
            {
                foreach (var item in rooms)
                {
                    item.Value.Set2DCamera();
                }
            }
            else
            {
                foreach (var item in rooms)
                {
                    item.Value.Set3DCamera();
                }
            }
        }
        // This local shadows the nameParent field and refers to the RoomName container, which
        // holds one child per plan.
        Transform nameParent = Singleton<UIManager>.Instance.uiBack.Find("RoomName");
        foreach (Transform item in nameParent)   //循环所有楼层，将不需要显示名字的屏蔽
        {
            if (item.name == planid)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Empties the children of the wall, surface, vertex, room, doorway, doorbox and
    /// structural-part nodes. The paving-area and floor nodes are left alone.
    /// </summary>
    public void DestroyObj()
    {
        DestroyChildren(wallsParent);
        DestroyChildren(wallsSurfacesParent);
        DestroyChildren(vertexsParent);
        DestroyChildren(roomsParent);
        DestroyChildren(doorwayParent);
        DestroyChildren(doorboxParent);
        DestroyChildren(structuralPartParent);
    }
    //删除指定的子节点
    public void DestroyChildren(Transform parent)
    {
        // A null or destroyed parent is ignored; an inactive parent is activated first.
        if (!parent)
        {
            return;
        }
        if (!parent.gameObject.activeSelf)
        {
            parent.gameObject.SetActive(true);
        }
        parent.position = Vector3.zero;    //从VR编辑模式返回Normal模式，parent.position会改变
        // GameObject.Destroy takes effect at the end of the frame. childCount and the child
        // indices therefore stay stable while this loop runs, and every child is reached.
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Switches between 2D and 3D display. Child 0 of each wall, the vertex objects and the doorway
    /// objects are shown only in 2D, and floor meshes only in 3D. Wall colour and room rendering
    /// follow the same switch.
    /// </summary>
    public void SelectView(bool is2D)
    {
        // Looks up Homes/<plan id>/Floor through GameObject.Find, so an object named Homes must
        // exist in the scene.
        Transform floorRoot = GameObject.Find("Homes").transform.Find(HousePlanHelper.PlanInfo.Id).transform.Find("Floor");
        if (is2D)
        {
            //将3dmodel 和2dmodel切换
            foreach (Transform item in wallsParent) //墙body
            {
                item.GetChild(0).gameObject.SetActive(is2D);
            }
            Singleton<WallManager>.Instance.ChagneWallColor(GlobalValue.normal2DWallColor);
            if (floorRoot != null)
            {
                foreach (Transform item in floorRoot)
                {
                    item.GetComponent<MeshRenderer>().enabled = false;
                }
            }
            Singleton<RoomManager>.Instance.RenderEnable(true);
        }
        else
        {
            foreach (Transform item in wallsParent)
            {
                item.GetChild(0).gameObject.SetActive(is2D);
            }
            Singleton<WallManager>.Instance.ChagneWallColor(GlobalValue.normal3DWallColor);
            if (floorRoot != null)
            {
                foreach (Transform item in floorRoot)
                {
                    item.GetComponent<MeshRenderer>().enabled = true;
                }
            }
            Singleton<RoomManager>.Instance.RenderEnable(false);
        }
        ActiveObj(vertexsParent, is2D);
        ActiveObj(doorwayParent, is2D);
    }

    /// <summary>
    /// Sets every direct child of parent active or inactive; a null parent does nothing.
    /// </summary>
    private void ActiveObj(Transform parent, bool active)
    {
        if (parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(active);
            }
        }
    }

    /// <summary>
    /// 更新房间和墙体的碰撞器
    /// </summary>
    public void UpdateCollider(Transform parent)
    {
        // Rebuilds the MeshColliders of every direct child so they match the current mesh.
        // Children whose names start with an underscore are skipped.
        if (!parent)
        {
            return;
        }
        foreach (Transform item in parent)
        {
            if (item.name.StartsWith("_"))//名字前缀是 '_' 的子物体保持碰撞器不改变
            {
                continue;
            }
            // GetComponents returns an empty array rather than null when there are no colliders,
            // so the length test is the one that matters.
            Collider[] collider = item.GetComponents<MeshCollider>();
            if (collider != null && collider.Length > 0)
            {
                for (int i = 0; i < collider.Length; i++)
                {
                    GameObject.Destroy(collider[i]);
                }
            }
            // In Unity, a newly added MeshCollider takes the mesh of the object's MeshFilter, so
            // the new collider reflects the mesh as it is now. The old colliders are removed at
            // the end of the frame.
            item.gameObject.AddComponent<MeshCollider>();
        }

    }

    /// <summary>
    /// 更改楼层高度
    /// </summary>
    /// <param name="height"></param>
    public void UpdateFloorHeight(float height)
    {
        // Walls and doorways get the new height first. Then every room of the current plan is
        // queued with OperationHandler as a Modify operation, keyed by room id.
        SetFloorHeightController.UpdateWallHeight(height);
        SetFloorHeightController.UpdateDoorWay(height);


        //更改之后，关于墙的数据全部修改
        foreach (var room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            Singleton<OperationHandler>.Instance.AddHandleDic(room.Key,
                new OperationHandler.Param(room.Value.Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
        }
    }

    #region 移动数据交互

    /// <summary>
    /// 移动点位置
    /// </summary>
    /// <param name="vertexMoves"></param>
    public void MoveVertexAction(List<Vertex> vertexMoves)
    {
        //其他家具点位移动
        for (int i = 0, count1 = HousePlanHelper.Plan.Vertexs.Count; i < count1; i++)
        {
            // Undo and redo apply a vertex list through this method. Each entry's Data is copied
            // onto the plan vertex with the same id. Then every vertex object, wall and room mesh
            // of the plan is refreshed and the joints are rebuilt, because any part of the plan
            // may have changed.
            for (int j = 0, count2 = vertexMoves.Count; j < count2; j++)
            {
                if (vertexMoves[j].Id == HousePlanHelper.Plan.Vertexs[i].Id)
                {//找到
                    HousePlanHelper.Plan.Vertexs[i].Data = vertexMoves[j].Data;
                }
            }
        }

        // All vertex objects are repositioned, not only the ones in vertexMoves.
        foreach (var v in Singleton<VertexManager>.Instance.vertexs[HousePlanHelper.PlanInfo.Id])
        {
            v.Value.UpdatePosition();
        }
        //墙线跟随移动
        foreach (var w in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            w.Value.VertexUpdate();
        }

        //卧室点位跟随移动
        foreach (var r in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            r.Value.UpdateMesh();
        }

        // Joints are rebuilt last, after the walls have taken the new vertex positions.
        AdjustWallMesh();
    }

    /// <summary>
    /// 点拖拽 预生成数据
    /// </summary>
    public void DragVertexAction(List<Vertex> form)
    {
        // Called when a vertex drag ends. form holds the positions returned by the Prepare call,
        // and to reads the same ids' current positions. Both go into an undo step, with
        // MoveVertexAction as the callback that applies a list.
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                string id = moveRooms[i].Model.Id;
                // Each affected room's paving area is notified with a zero offset, and the room is
                // queued as modified.
                Singleton<PavingAreaManager>.Instance.MoveChange(id, default(Vector2));
                Singleton<OperationHandler>.Instance.AddHandleDic(id,
                      new OperationHandler.Param(moveRooms[i].Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
            }
        }
        List<Vertex> to = new List<Vertex>();
        foreach (var item in form)
        {
            to.Add(new Vertex()
            {
                Id = item.Id,
                Data = HousePlanHelper.Plan.GetVertexData(item.Id)
            });
        }
        // form and to hold separate Vertex objects, so the step keeps both the before state and
        // the after state.
        Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    public void DragWallAction(List<Vertex> form, Vector2 offset)
    {
        // Applies the final edge move once more with the snapped offset. The wall therefore ends
        // aligned with a nearby parallel wall before the after state is read.
        EdgeMove(EdgeMoveAlignCheck(offset));

        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                string id = moveRooms[i].Model.Id;
                Singleton<PavingAreaManager>.Instance.MoveChange(id, default(Vector2));
                Singleton<OperationHandler>.Instance.AddHandleDic(id,
                    new OperationHandler.Param(moveRooms[i].Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
            }
        }
        List<Vertex> to = new List<Vertex>();
        foreach (var item in form)
        {
            to.Add(new Vertex()
            {
                Id = item.Id,
                Data = HousePlanHelper.Plan.GetVertexData(item.Id)
            });
        }
        Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
        HousePlanHelper.UndoRedo.AddStep(step);
    }

    public void DragRoomAction(List<Vertex> form, Vector2 offset)
    {
        // The offset is snapped first, so HouseMove and the paving-area shift use the same value.
        offset = RectMoveAlignCheck(offset);

        HouseMove(offset);
        // Matches HouseMove, which moves nothing unless exactly one room is prepared.
        if (moveRooms.Count == 1)
        {
            string id = moveRooms[0].Model.Id;
            Singleton<PavingAreaManager>.Instance.MoveChange(id, offset);
            Singleton<OperationHandler>.Instance.AddHandleDic(id,
                new OperationHandler.Param(moveRooms[0].Model, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
        }
        List<Vertex> to = new List<Vertex>();
        foreach (var item in form)
        {
            to.Add(new Vertex()
            {
                Id = item.Id,
                Data = HousePlanHelper.Plan.GetVertexData(item.Id)
            });
        }
        Step<List<Vertex>> step = new Step<List<Vertex>>(form, to, MoveVertexAction);
        HousePlanHelper.UndoRedo.AddStep(step);
    }



    /// <summary>
    /// 拖拽墙线时，检查房间是否有效
    /// </summary>
    public bool EffectiveDrag()
    {
        // Returns true as soon as PolygonInPolygon returns true for the plan model of any moved
        // room. Returns false when no room is being moved or when no room gives true.
        if (moveRooms.Count > 0)
        {
            Room findRoom;
            foreach (var room in moveRooms)    //对所有涉及的房间检查墙线之间是否有相交线段
            {
                findRoom = HousePlanHelper.Plan.Rooms.Find(w => w.Id == room.Model.Id);
                if (Singleton<DataGenerator>.Instance.PolygonInPolygon(findRoom))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 直接移动点位置 
    /// </summary>
    /// <param name="position">点的目的位置</param>
    public void VertexMove(string id, Vector2 position)
    {
        //预先判断移动是否有效     
        //如果目标点存在，则不移动（要不然会导致闭合的房间破坏闭合状态）
        for (int i = 0; i < moveRooms.Count; i++)
        {
            // For each affected room, the polygon is rebuilt with the dragged vertex at position.
            // The whole move is dropped, with nothing changed, if any test fails: the new point
            // equals another vertex; an angle at the dragged vertex or at either neighbour falls
            // outside the allowed range; the point comes within 0.36 of a non-adjacent edge; or
            // two edges cross.
            Vector2[] vertexArray = new Vector2[moveRooms[i].Model.VertexIds.Count];
            // If id is not in this room, n stays 0 and the tests run around vertex 0 of the
            // unchanged polygon.
            int n = 0;
            for (int j = 0; j < vertexArray.Length; j++)
            {
                string vertexId = moveRooms[i].Model.VertexIds[j];
                if (vertexId != id)
                {
                    vertexArray[j] = HousePlanHelper.Plan.GetVertexData(vertexId);
                }
                else
                {
                    vertexArray[j] = position;
                    n = j;
                }
            }
            // Exact equality is used: a vertex dropped onto another vertex of the same room is
            // refused.
            for (int j = 0; j < vertexArray.Length; j++)
            {
                if (j == n)
                    continue;
                if (vertexArray[n] == vertexArray[j])
                {
                    return;
                }
            }

            //限制折角度数：p1.x < p2.x ? p1p3.slope < p2p3.slope : p1p3.slope > p2p3.slope
            Vector2[] compare = new Vector2[]
            {
                vertexArray[(n - 2 + vertexArray.Length) % vertexArray.Length],
                vertexArray[(n - 1 + vertexArray.Length) % vertexArray.Length],
                vertexArray[n],
                vertexArray[(n + 1) % vertexArray.Length],
                vertexArray[(n + 2) % vertexArray.Length]
            };
            // compare holds vertices n-2 through n+2, wrapping around. For j = 0, 1, 2 the loop
            // measures the angle at vertex n-1, n and n+1 from its two neighbours. Example: a
            // result of -350 becomes 350, which is above 345 and stops the move; so does 10.
            for (int j = 0; j < 3; j++)
            {
                float angle = MyMathf.GetDegree_360(compare[j + 1], compare[j], compare[j + 2] - compare[j + 1]); //计算顶点的角度

                if (angle < 0)
                    angle = -angle;
                //一定角度以下不能移动，并提示
                if (angle < 15f || angle > 345f) return;
            }

            //移动分析：移动点不能与其他线段相交，也不能靠近其他线段过近
            for (int n1 = 0; n1 < vertexArray.Length; n1++)
            {
                // Wraps the last edge back to vertex 0: with 4 vertices, n1 = 3 gives n2 = 0.
                int n2 = (n1 + 1) % vertexArray.Length;
                // Edges that have the new position as an endpoint are skipped. The test applies
                // only while moveWays holds fewer than three wall pairs.
                if (moveWays.Count < 3 && vertexArray[n1] != position && vertexArray[n2] != position && MyMathf.PointToLineSegment(vertexArray[n1], vertexArray[n2], position) < 0.36f)
                {
                    return;
                }
                // Edge n1 is tested against every edge from its successor up to the last edge,
                // whose end wraps to vertex 0.
                for (int m = n2; m < vertexArray.Length; m++)
                {
                    if (MyMathf.LineSegmentIsCross(vertexArray[n1], vertexArray[(n1 + 1) % vertexArray.Length],
                        vertexArray[m], vertexArray[(m + 1) % vertexArray.Length]))
                    {
                        return;
                    }
                }
            }
        }


        // Every prepared MoveParm receives the same position, so all vertex ids prepared for this
        // drag move together.
        for (int i = 0; i < moveParms.Count; i++)
        {
            moveParms[i].movePosition = position;
            VertexMove(moveParms[i]);
        }

        // The model was updated in the step above, so walls and rooms refreshed here read the new
        // positions.
        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                //更改model和显示长度，并重新生成碰撞器
                moveWalls[i].VertexUpdate();
            }
        }
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                moveRooms[i].UpdateMesh();
            }
        }
        AdjustWallMesh();    //调整墙体（墙体交叉处有重叠）
    }

    /// <summary>
    /// 判断是否靠近吸附线
    /// </summary>
    /// <param name="moveWay"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    private bool NearVector(MyVector2<Vector2> moveWay, Vector2 position, int axle)
    {
        // Reports whether position lies within 0.35 of either stored point, in x for axle 1 or in
        // y for axle 2; any other axle returns false. Example: axle 1, stored x values 2.0 and
        // 5.0, position.x 2.3. Then |2.0 - 2.3| = 0.3 < 0.35, so the result is true.
        const float rang = 0.35f;
        if (axle == 1)    //靠近同一条竖线
        {
            if (Mathf.Abs(moveWay.x.x - position.x) < rang || Mathf.Abs(moveWay.y.x - position.x) < rang)
            {
                return true;
            }
        }
        if (axle == 2)   //靠近同一条横线
        {
            if (Mathf.Abs(moveWay.x.y - position.y) < rang || Mathf.Abs(moveWay.y.y - position.y) < rang)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 返回2个参数中共同的一个 
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <returns></returns>
    private MyVector2<Vector2> MoveWay(MyVector2<Vector2> A, MyVector2<Vector2> B)
    {
        // Compares the members of A and B by exact equality and returns the two members left after
        // removing the match. The pairings tried are x = x, x = y and y = y. Any other case,
        // including A.y equal to B.x alone, returns the default pair.
        if (A.x == B.x)
        {
            return new MyVector2<Vector2>(A.y, B.y);
        }
        else if (A.x == B.y)
        {
            return new MyVector2<Vector2>(A.y, B.x);
        }
        else if (A.y == B.y)
        {
            return new MyVector2<Vector2>(A.x, B.x);
        }
        else
        {
            return default(MyVector2<Vector2>);
        }
    }

    /// <summary>
    /// 预处理，相关对象寻找
    /// </summary>
    /// <param name="id"></param>
    public List<Vertex> PrepareVertexMoveSelf(string id)
    {
        // Prepares a single-vertex drag. An empty result means the drag is refused. That happens
        // when another vertex id sits at exactly the same position, or when the vertex joins more
        // than three distinct walls after duplicates are removed; in the second case all drag
        // state is cleared as well.
        Vector2 tempVec2 = HousePlanHelper.Plan.GetVertexData(id);
        List<string> tempVert = new List<string>();
        List<Vertex> to = new List<Vertex>();
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)
        {
            Vertex tempVertex = HousePlanHelper.Plan.Vertexs[i];
            // The stored coordinates are compared exactly, so a vertex 0.001 away counts as a
            // separate position.
            if (tempVertex.Data == tempVec2)
            {
                if (!tempVert.Contains(tempVertex.Id))
                {
                    tempVert.Add(tempVertex.Id); //找到所有拥有共点的ID
                }
            }
        }

        // Past this check the list holds only id itself, or nothing, so at most one vertex is
        // prepared.
        if (tempVert.Count > 1)
        {
            return to;
        }

        for (int i = 0; i < tempVert.Count; i++)
        {
            PrepareVertexMove(tempVert[i]);
            to.Add(new Vertex()
            {
                Id = tempVert[i],
                Data = HousePlanHelper.Plan.GetVertexData(tempVert[i])
            });
        }
        // Passed by ref so DeleteSameWall can replace the list; the count check that follows sees
        // the deduplicated pairs.
        DataGenerator.DeleteSameWall(ref moveWays);
        if (moveWays.Count > 3)
        {
            to.Clear();
            MoveInfoClear();
            return to;
        }
        return to;
    }

    /// <summary>
    /// 预处理，相关对象寻找
    /// </summary>
    /// <param name="id"></param>
    public List<Vertex> PrepareVertexMove(string id)
    {
        //R 要移动的点
        moveParms.Add(new MoveParm(id, Vector2.zero, vertexsParent.Find(id).gameObject, vertex2wall[id]));

        //变化的墙线  
        if (HousePlanHelper.Plan.Walls != null && HousePlanHelper.Plan.Walls.Count > 0)
        {
            // Appends to the shared drag state without clearing it. It adds: a MoveParm bound to
            // the vertex's scene object and its vertex2wall entry; each wall that has this vertex
            // as an endpoint, with its endpoint pair in moveWays; the first room containing the
            // vertex; and the vertex's current position in oriPos. Repeated calls accumulate until
            // MoveInfoClear. The returned list holds this vertex's current position for undo.
            Wall temp;
            MyVector2<Vector2> moveWay;
            for (int i = 0, length = HousePlanHelper.Plan.Walls.Count; i < length; i++)
            {
                temp = HousePlanHelper.Plan.Walls[i];
                // A wall in the model that has no scene controller is deleted. i and length step
                // back so that the wall moving into slot i after the removal is still visited.
                if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(temp.Id))
                {
                    Singleton<WallManager>.Instance.DeleteWall(temp);
                    --i;
                    --length;
                    continue;
                }
                WallController tempController = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][temp.Id];
                // Only walls not yet in moveWalls add a pair to moveWays, so a wall shared by two
                // prepared vertices is counted once.
                if (temp.StartId == id || temp.EndId == id)
                {
                    if (!moveWalls.Contains(tempController))
                    {
                        moveWalls.Add(tempController);
                        moveWay = new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(temp.StartId), HousePlanHelper.Plan.GetVertexData(temp.EndId));
                        moveWays.Add(moveWay);
                    }
                }
            }
        }

        //关联的房间 
        if (HousePlanHelper.Plan.Rooms != null && HousePlanHelper.Plan.Rooms.Count > 0)
        {
            for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
            {
                Room roomModel = HousePlanHelper.Plan.Rooms[i];
                for (int j = 0; j < roomModel.VertexIds.Count; j++)
                {
                    if (id == roomModel.VertexIds[j])
                    {
                        if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomModel.Id))
                        {
                            RoomController roomController = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomModel.Id];
                            if (roomController != null && !moveRooms.Contains(roomController))
                            {
                                moveRooms.Add(roomController);
                                // Setting i past the end also stops the outer loop, so at most one
                                // room is added per call. If the first room holding the vertex is
                                // already in moveRooms, the search continues with later rooms.
                                i = HousePlanHelper.Plan.Rooms.Count; //避免访问多余的Room
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Added in the same call as the MoveParm, which keeps oriPos and moveParms index-aligned.
        oriPos.Add(HousePlanHelper.Plan.GetVertexData(id));

        List<Vertex> to = new List<Vertex>();
        to.Add(new Vertex()
        {
            Id = id,
            Data = HousePlanHelper.Plan.GetVertexData(id)
        });

        return to;
    }
    /// <summary>
    /// Membership test with a 0.03 tolerance: 1.02 counts as present in {1.00}, but 1.04 does not.
    /// </summary>
    private bool ListContains(List<float> map, float v)
    {
        foreach (float item in map)
        {
            if (Mathf.Abs(item - v) < 0.03f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first index whose value lies within 0.03 of v, or -1 if there is none.
    /// </summary>
    private int ListIndexOf(List<float> map, float v)
    {
        for (int i = 0, count = map.Count; i < count; i++)
        {
            if (Mathf.Abs(map[i] - v) < 0.03f)
            {

                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Moves a right-angle corner prepared by CheckVertexOrAngleMove and PrepareAngleMove.
    /// moveParms[0] is the corner, and [1] and [2] are its neighbours in angleMove order. The
    /// neighbours are moved so that both corner walls keep their axis. Each axis of the new
    /// position is held inside a range taken from the surrounding vertices of the first moved room.
    /// </summary>
    public void AngleMove(Vector2 position)
    {
        bool x_equality = false;
        bool y_equality = false;
        // Only the first moved room is considered, so moveRooms must not be empty.
        Room findRoom = HousePlanHelper.Plan.Rooms.Find(m => m.Id == moveRooms[0].Model.Id);
        List<string> ids = findRoom.VertexIds;
        string currentPointId = moveParms[0].id;
        Vector2 currentPoint = Vector2.zero;
        // Only the index holding the corner does any work. Its bounds come from the corner itself
        // and from two vertices on each side of it.
        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] == currentPointId)
            {
                int prev_max_index = (i - 2 + ids.Count) % ids.Count;
                Vector2 prev = HousePlanHelper.Plan.GetVertexData(ids[prev_max_index]);

                int prev_min_index = (i - 1 + ids.Count) % ids.Count;
                Vector2 prev_min = HousePlanHelper.Plan.GetVertexData(ids[prev_min_index]);

                currentPoint = HousePlanHelper.Plan.GetVertexData(ids[i]);
                int next_min_index = (i + 1) % ids.Count;
                Vector2 next_min = HousePlanHelper.Plan.GetVertexData(ids[next_min_index]);

                int next_max_index = (i + 2) % ids.Count;
                Vector2 next = HousePlanHelper.Plan.GetVertexData(ids[next_max_index]);

                Vector2[] vec2 = new Vector2[] { prev, prev_min, currentPoint, next_min, next };


                // Distinct x values of the five points, merged within 0.03 and sorted ascending; y
                // is handled the same way below.
                List<float> xCoor = new List<float>();
                for (int j = 0; j < vec2.Length; j++)
                {
                    if (!ListContains(xCoor, vec2[j].x))
                    {
                        xCoor.Add(vec2[j].x);
                    }
                }
                xCoor.Sort();

                List<float> yCoor = new List<float>();
                for (int j = 0; j < vec2.Length; j++)
                {
                    if (!ListContains(yCoor, vec2[j].y))
                    {
                        yCoor.Add(vec2[j].y);
                    }
                }
                yCoor.Sort();
                // Bounding box of the five points.
                Vector2 min = new Vector2(xCoor[0], yCoor[0]);
                Vector2 max = new Vector2(xCoor[xCoor.Count - 1], yCoor[yCoor.Count - 1]);


                //判断是否有缩边 是否需要缩边
                if (currentPoint.x - min.x > 0.03f && max.x - currentPoint.x > 0.03f
                    && currentPoint.y - min.y > 0.03f && max.y - currentPoint.y > 0.03f)
                {
                    // When the corner lies strictly inside the box on both axes, the allowed range
                    // is the box shrunk by 0.36 on each side.
                    min = min + new Vector2(0.36f, 0.36f);
                    max = max - new Vector2(0.36f, 0.36f);
                }
                else
                {
                    // Otherwise each axis is limited by the nearest distinct coordinates below and
                    // above the corner, kept 0.36 away from them. An axis is open (±10000) where
                    // no such coordinate exists. Example: x values [0, 3, 5] with the corner at 3
                    // give 0.36..4.64; with the corner at 5 they give 3.36..10000.
                    int xIndex = ListIndexOf(xCoor, currentPoint.x);
                    if (xIndex - 1 < 0)
                    {
                        min.x = -10000;
                    }
                    else
                    {
                        min.x = xCoor[xIndex - 1] + 0.36f;   //可移动的最小范围
                    }
                    if (xIndex + 1 >= xCoor.Count)
                    {
                        max.x = 10000;
                    }
                    else
                    {
                        max.x = xCoor[xIndex + 1] - 0.36f;   //可移动的最大范围
                    }
                    int yIndex = ListIndexOf(yCoor, currentPoint.y);
                    if (yIndex - 1 < 0)
                    {
                        min.y = -10000;
                    }
                    else
                    {
                        min.y = yCoor[yIndex - 1] + 0.36f;
                    }
                    if (yIndex + 1 >= yCoor.Count)
                    {
                        max.y = 10000;
                    }
                    else
                    {
                        max.y = yCoor[yIndex + 1] - 0.36f;
                    }
                }

                // A coordinate outside its range freezes that axis: x_equality keeps the corner's
                // current x, and y_equality keeps its current y.
                if (position.x < min.x || position.x > max.x)
                {
                    x_equality = true;
                }
                if (position.y < min.y || position.y > max.y)
                {
                    y_equality = true;
                }
            }
        }


        // Both axes are out of range, so this call moves nothing.
        if (x_equality && y_equality)
        {
            return;
        }
        else if (x_equality)
        {
            position = new Vector2(currentPoint.x, position.y);
        }
        else if (y_equality)
        {
            position = new Vector2(position.x, currentPoint.y);
        }

        //选择x或者y位移为0,eg:用x位移为0了
        moveParms[0].movePosition = position;
        // Neighbour [1] keeps its x and takes the new y; neighbour [2] keeps its y and takes the
        // new x. Example: corner (0,0), [1] at (4,0), [2] at (0,3), new position (0.5,0.2). Then
        // [1] goes to (4,0.2) and [2] goes to (0.5,3).
        moveParms[1].movePosition = new Vector2(angleMove[1].Data.X, position.y);
        moveParms[2].movePosition = new Vector2(position.x, angleMove[2].Data.Y);

        // With x frozen, [2] would receive its own position, so only [1] and the corner move; a
        // frozen y is the mirror case. In every branch the neighbours are placed before the
        // corner.
        if (x_equality)
        {
            VertexMove(moveParms[1]);
            VertexMove(moveParms[0]);
        }
        else if (y_equality)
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
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                moveRooms[i].UpdateMesh();
            }
        }
        AdjustWallMesh();    //调整墙体（墙体交叉处有重叠）
    }

    /// <summary>
    /// First applies the same shared-position refusal as PrepareVertexMoveSelf, for the corner in
    /// angleMove[0]. It then clears moveParms and oriPos, but not moveWalls or moveRooms. Finally
    /// it prepares the three angleMove vertices in order, so moveParms indices 0..2 match
    /// angleMove.
    /// </summary>
    public List<Vertex> PrepareAngleMove()
    {
        Vector2 tempVec2 = HousePlanHelper.Plan.GetVertexData(angleMove[0].Id);
        List<string> tempVert = new List<string>();
        List<Vertex> to = new List<Vertex>();
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)
        {
            Vertex tempVertex = HousePlanHelper.Plan.Vertexs[i];
            if (tempVertex.Data == tempVec2)
            {
                if (!tempVert.Contains(tempVertex.Id))
                {
                    tempVert.Add(tempVertex.Id); //找到所有拥有共点的ID 
                }
            }
        }

        if (tempVert.Count > 1)
        {
            return to;
        }

        // Clearing here keeps moveParms[0..2] aligned with angleMove even if another Prepare call
        // ran earlier.
        moveParms.Clear();
        oriPos.Clear();

        for (int i = 0; i < angleMove.Count; i++)
        {
            PrepareVertexMove(angleMove[i].Id);
            to.Add(new Vertex()
            {
                Id = angleMove[i].Id,
                Data = HousePlanHelper.Plan.GetVertexData(angleMove[i].Id)
            });
        }
        return to;
    }

    /// <summary>
    /// 检查是不是垂直
    /// </summary>
    /// <returns></returns>
    public bool CheckVertexOrAngleMove(string vertexid)
    {
        // Decides whether a vertex drag can be handled as a corner move. It returns true only when
        // the vertex belongs to exactly one room under roomsParent and, of the walls meeting
        // there, one is flanked on both ends by walls at angle 0 (mod 180) and one by walls at 90.
        // On true, angleMove holds the corner and its two neighbours.
        RoomController theRoom = null;
        int num = 0;
        //看当前选中的点是不是在一个子集中
        foreach (Transform s in roomsParent)
        {
            // Only children of roomsParent that have a controller in RoomManager are counted. num
            // counts rooms, because each room breaks out after its first hit.
            if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(s.name))
            {
                RoomController room = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][s.name];
                for (int i = 0; i < room.Model.VertexIds.Count; i++)
                {
                    if (vertexid == room.Model.VertexIds[i])
                    {
                        num++;
                        theRoom = room;
                        break;
                    }
                }
            }

        }

        if (num != 1)
        {
            return false;
        }


        // angleMove is cleared only after the one-room test passes; an earlier false return leaves
        // its previous contents.
        angleMove.Clear();


        angleMove.Add(HousePlanHelper.Plan.GetVertex(vertexid));

        List<WallController> wallList = new List<WallController>();

        // Collects the far endpoint of each room wall that starts or ends at the vertex, in
        // wallArray order, together with the walls themselves.
        for (int i = 0; i < theRoom.wallArray.Length; i++)
        {
            if (theRoom.wallArray[i].Model.StartId == vertexid)
            {
                angleMove.Add(HousePlanHelper.Plan.GetVertex(theRoom.wallArray[i].Model.EndId));
                wallList.Add(theRoom.wallArray[i]);
            }
            else if (theRoom.wallArray[i].Model.EndId == vertexid)
            {
                angleMove.Add(HousePlanHelper.Plan.GetVertex(theRoom.wallArray[i].Model.StartId));
                wallList.Add(theRoom.wallArray[i]);
            }

        }

        bool y = false;
        bool x = false;

        // For each corner wall, preController ends up as the last other wall touching its start
        // position, and nextController as the last touching its end position. If either is
        // missing, the method returns false.
        for (int i = 0; i < wallList.Count; i++)
        {
            //找到与当前点相连的线
            WallController preController = null;
            WallController nextController = null;
            for (int j = 0; j < theRoom.wallArray.Length; j++)
            {
                if (theRoom.wallArray[j] != wallList[i])
                {
                    if (theRoom.wallArray[j].StartData == wallList[i].StartData || theRoom.wallArray[j].EndData == wallList[i].StartData)
                    {
                        preController = theRoom.wallArray[j];
                    }
                    if (theRoom.wallArray[j].StartData == wallList[i].EndData || theRoom.wallArray[j].EndData == wallList[i].EndData)
                    {
                        nextController = theRoom.wallArray[j];
                    }
                }

            }
            if (preController == null || nextController == null)
            {
                return false;
            }
            // The flanking walls must agree in Angle mod 180 within 0.03. Then x is set when that
            // angle is 0, and y when it is 90.
            if (Mathf.Abs(preController.Model.Angle % 180 - nextController.Model.Angle % 180) < 0.03f)
            {
                if (Mathf.Abs(preController.Model.Angle % 180) < 0.03f)
                {
                    x = true;
                }
                if (Mathf.Abs(preController.Model.Angle % 180 - 90) < 0.03f)
                {
                    y = true;
                }
            }
        }


        //当前当前垂直角度 0 或者与上下两条线垂直
        if (y && x)
        {
            // Orders the neighbours so that [1] does not share the corner's x, within 0.03.
            // Example: corner (0,0) with neighbours (0,3) then (4,0). Since (0,3) shares x, the
            // two are swapped to (4,0), (0,3).
            Vector2 tv = (Vector2)angleMove[0].Data;
            if (Mathf.Abs(((Vector2)angleMove[1].Data).x - tv.x) < 0.03f)
            {
                Vertex tempv = angleMove[1];
                angleMove[1] = angleMove[2];
                angleMove[2] = tempv;
            }
            return true;
        }

        // On this false path the list is emptied, so PrepareAngleMove cannot act on it.
        angleMove.Clear();

        return false;
    }

    #region Edge Adjust Length
    /// <summary>
    /// Prepares every id in turn and returns their current positions in ids order. An entry is
    /// skipped when Contains on toA already reports it.
    /// </summary>
    public List<Vertex> PrepareEdgeAdjustLength(string[] ids)
    {
        List<Vertex> toA = new List<Vertex>();
        List<Vertex> toB = new List<Vertex>();
        for (int i = 0; i < ids.Length; i++)
        {
            toB = PrepareVertexMove(ids[i]);
            foreach (var item in toB)
            {
                if (!toA.Contains(item))
                {
                    toA.Add(item);
                }
            }
        }
        return toA;
    }

    /// <summary>
    /// movePos[i] is written to moveParms[i], so movePos follows the preparation order and must not
    /// be longer than moveParms. After walls and rooms refresh, doorways on the moved walls are
    /// refitted.
    /// </summary>
    public void EdgeAdjustLength(Vector2[] movePos)
    {
        for (int i = 0; i < movePos.Length; i++)
        {
            moveParms[i].movePosition = movePos[i];
            VertexMove(moveParms[i]);
        }

        if (moveWalls != null && moveWalls.Count > 0)
        {
            for (int i = 0; i < moveWalls.Count; i++)
            {
                moveWalls[i].VertexUpdate();
            }
        }
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                moveRooms[i].UpdateMesh();
            }
        }
        EdgeMoveChangeDoorway();
    }
    #endregion



    /// <summary>
    /// For each vertex in v, looks two walls away for a vertex whose wall is parallel to wall. If
    /// offset[i] runs along that wall, the found vertex is moved by offset[i] and its walls and
    /// room are refreshed. One undo step covers all the moved vertices. v and offset need matching
    /// lengths.
    /// </summary>
    public void FollowLength(List<Vertex> v, List<UnityEngine.Vector2> offset, Lanvafen.MelvoVio.Models.Wall wall)
    {
        Vertex move;
        List<Vertex> to = new List<Vertex>();
        // temp1 is overwritten by GetAngleMoveVertex only when a vertex is found, and CheckAngle
        // then tests against that wall.
        Wall temp1 = wall;
        for (int i = 0; i < v.Count; i++)
        {
            // Example: wall AB is lengthened at B, B is joined by BC, and C is joined by CD, which
            // is parallel to AB. The vertex returned is C and temp1 becomes CD, so C follows B.
            move = GetAngleMoveVertex(v[i].Id, wall, ref temp1);
            if (move != null)
            {
                if (!CheckAngle(offset[i], temp1, move))
                {
                    continue;
                }
                to.Add(new Vertex(move.Id, move.Data));
                // The MoveParm is built on the spot, outside moveParms. Its target is the vertex's
                // current position plus offset[i].
                VertexMove(new MoveParm(move.Id, (Vector2)move.Data + offset[i], vertexsParent.Find(move.Id).gameObject, vertex2wall[move.Id]));

                foreach (var w in vertex2wall[move.Id].Keys)
                {
                    Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id][w.Id].VertexUpdate();
                }
                // Only the first room containing the vertex is refreshed.
                Room movedRoom = HousePlanHelper.Plan.Rooms.Find(r => r.VertexIds.Contains(move.Id));
                if (movedRoom != null && Singleton<RoomManager>.Instance.rooms[HousePlanHelper.Plan.Id].ContainsKey(movedRoom.Id))
                {
                    Singleton<RoomManager>.Instance.rooms[HousePlanHelper.Plan.Id][movedRoom.Id].UpdateMesh();
                }
            }
        }

        // to is filled before each move, and to2 is read from the plan afterwards; together they
        // give the before and after states for undo.
        if (to.Count > 0)
        {
            List<Vertex> to2 = new List<Vertex>();
            foreach (var item in to)
            {
                to2.Add(new Vertex()
                {
                    Id = item.Id,
                    Data = HousePlanHelper.Plan.GetVertexData(item.Id)
                });
            }
            Step<List<Vertex>> step = new Step<List<Vertex>>(to, to2, MoveVertexAction);
            HousePlanHelper.UndoRedo.AddStep(step);
        }

    }

    /// <summary>
    /// Limits the proposed endpoints of a dragged wall inside its room. tempStart is put back to
    /// the wall's current start when the previous wall, stretched to tempStart, would pass within
    /// 0.5 of another room vertex and closer than it is now. tempEnd is checked the same way
    /// against the next wall.
    /// </summary>
    internal void CheckWallMove(Wall model, ref Vector2 tempStart, ref Vector2 tempEnd)
    {
        Room tempRoom = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(model));
        //找开始点的上一条边是否为同一条线
        if (tempRoom != null)
        {
            Wall prev = tempRoom.Walls.Find(w => w.EndId == model.StartId);
            if (prev != null)
            {
                foreach (var item in tempRoom.VertexIds)
                {
                    if (item != prev.StartId && item != prev.EndId)
                    {
                        Vertex vertex = HousePlanHelper.Plan.GetVertex(item);
                        // Distance from a room vertex to the previous wall as it would be after
                        // the move; the vertices of that wall are skipped. Example: 0.3 after
                        // versus 0.8 now gives A < 0.5 and A < 0.8, so the start is reset.
                        float A = MyMathf.PointToLineSegment(prev.StartVertex.Data, tempStart, vertex.Data);
                        if (A < 0.5f)
                        {
                            if (A < MyMathf.PointToLineSegment(prev.StartVertex.Data, prev.EndVertex.Data, vertex.Data))
                            {
                                tempStart = model.StartVertex.Data;
                                break;
                            }
                        }
                    }
                }

            }
            Wall next = tempRoom.Walls.Find(w => w.StartId == model.EndId);
            if (next != null)
            {
                foreach (var item in tempRoom.VertexIds)
                {
                    if (item != next.StartId && item != next.EndId)
                    {
                        Vertex vertex = HousePlanHelper.Plan.GetVertex(item);
                        float A = MyMathf.PointToLineSegment(next.EndVertex.Data, tempEnd, vertex.Data);

                        if (A < 0.5f)
                        {
                            if (A < MyMathf.PointToLineSegment(next.StartVertex.Data, next.EndVertex.Data, vertex.Data))
                            {
                                tempEnd = model.EndVertex.Data;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starting at vertexid, steps over one other wall to its far end t, then to a wall at t other
    /// than that one. If that wall matches wall's angle (mod 180) within 1, it is returned through
    /// rWall together with vertex t. Otherwise, or when vertexid is missing from vertex2wall, the
    /// result is null. Each further wall at vertexid overwrites temp and t, so the last one
    /// decides.
    /// </summary>
    public Vertex GetAngleMoveVertex(string vertexid, Wall wall, ref Wall rWall)
    {
        string t = vertexid;
        Wall temp = wall;
        bool flag = false;
        if (!vertex2wall.ContainsKey(vertexid))
        {
            return null;
        }
        foreach (var item in vertex2wall[vertexid].Keys)
        {
            if (item != wall)
            {
                temp = item;
                t = item.StartId == vertexid ? item.EndId : item.StartId;
                foreach (var k in vertex2wall[t].Keys)
                {
                    if (k != temp)
                    {
                        temp = k;
                        flag = true;
                        break;
                    }

                }
            }

        }
        if (flag)
        {
            if (Mathf.Abs(temp.Angle % 180 - wall.Angle % 180) < 1f)
            {
                rWall = temp;
                return HousePlanHelper.Plan.GetVertex(t);
            }

        }
        return null;
    }

    /// <summary>
    /// Returns true when PointInLineSegment places the shifted point on the segment from move to
    /// the wall's far end, or places move on the segment from the far end to the shifted point;
    /// that is, when the offset runs along the wall in either direction.
    /// </summary>
    public bool CheckAngle(Vector2 ver, Wall wall, Vertex move)
    {
        // wall 是当前移动的墙
        Vector2 moveV2 = (Vector2)move.Data;
        // This is a reference comparison: move must be the same Vertex object the wall holds as
        // StartVertex for the start to count.
        Vector2 other = (Vector2)(wall.StartVertex == move ? wall.EndVertex.Data : wall.StartVertex.Data);
        Vector3 moveV3 = ver + (Vector2)move.Data;
        if (MyMathf.PointInLineSegment(moveV2, other, moveV3) || MyMathf.PointInLineSegment(other, moveV3, moveV2))
        {
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Refits every doorway whose WallId matches a moved wall.
    /// </summary>
    public void EdgeMoveChangeDoorway()
    {
        foreach (var wall in moveWalls)
        {
            DoorwayController find;
            List<Doorway> dw = HousePlanHelper.Plan.Doorways.FindAll(d => d.WallId == wall.Model.Id);
            foreach (var item in dw)
            {
                find = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][item.Id];
                find.FitDoorwayLength();
            }
        }
    }

    /// <summary>
    /// 边移动 
    /// </summary>
    /// <param name="offsetPosition"></param>
    public void EdgeMove(Vector2 offsetPosition)
    {
        // Has two modes, chosen in PrepareEdgeMove. For a wall in a room, the edge's ends are
        // placed on the cross lines through its old endpoints, and each room is checked before
        // anything moves. Otherwise each prepared vertex is simply shifted by the offset from its
        // start position. Both paths end by refreshing walls, rooms and joints.
        if (crossMove)   //边移动时，房间涉及的墙线大于1
        {
            // For an axis-parallel edge, only the sideways part of the offset is kept; other
            // directions keep the whole offset. Example: a vertical edge (0,0)-(0,4) with offset
            // (1.5,0.7) keeps (1.5,0). With cross lines y = 0 and y = 4, the new ends are (1.5,0)
            // and (1.5,4).
            Vector2 direction = edgeLine.GetDirection();
            if (direction == new Vector2(0, 1) || direction == new Vector2(0, -1))
            {
                offsetPosition = new Vector2(offsetPosition.x, 0);
            }
            else if (direction == new Vector2(1, 0) || direction == new Vector2(-1, 0))
            {
                offsetPosition = new Vector2(0, offsetPosition.y);
            }
            Line2D currentEdge = new Line2D(edgeLine.A + offsetPosition, edgeLine.B + offsetPosition);
            currentEdge.Intersection(edgeMoveCross[0], ref offsetValue[0]);
            currentEdge.Intersection(edgeMoveCross[1], ref offsetValue[1]);

            // Only entries sitting on one of the two original endpoints are kept. Any other vertex
            // prepared with the edge is dropped from oriPos and moveParms so that it stays where it
            // is.
            for (int i = 0; i < oriPos.Count; i++)
            {
                // Index 0 always matches itself and so receives offsetValue[0]; any entry at the
                // other original endpoint receives offsetValue[1].
                if (oriPos[i] == oriPos[0])
                {
                    moveParms[i].movePosition = offsetValue[0];
                }
                else if (oriPos[i] == oriPos[1])
                {
                    moveParms[i].movePosition = offsetValue[1];
                }
                else
                {
                    oriPos.RemoveAt(i);
                    moveParms.RemoveAt(i);
                    --i;
                    continue;
                }

                // Each room holding this vertex is rebuilt with the vertex at its new position and
                // then checked. Any failure returns before a single vertex is moved in this call.
                if (moveRooms != null && moveRooms.Count > 0)
                {
                    for (int j = 0; j < moveRooms.Count; j++)
                    {
                        if (!moveRooms[j].Model.VertexIds.Contains(moveParms[i].id))
                        {
                            continue;
                        }
                        Vector2[] vertexArray = new Vector2[moveRooms[j].Model.VertexIds.Count];
                        for (int n = 0; n < vertexArray.Length; n++)
                        {
                            string tmpId = moveRooms[j].Model.VertexIds[n];
                            if (tmpId != moveParms[i].id)
                            {
                                vertexArray[n] = HousePlanHelper.Plan.GetVertexData(tmpId);
                            }
                            else
                            {
                                vertexArray[n] = moveParms[i].movePosition;
                            }
                        }
                        //移动分析：移动点不能与其他线段相交，也不能靠近其他线段过近
                        for (int n1 = 0; n1 < vertexArray.Length; n1++)
                        {
                            int n2 = (n1 + 1) % vertexArray.Length;
                            // Edges touching the moved vertex are skipped. For the other edges,
                            // Vertex2Line chooses the test. Result 1 checks the moved vertex
                            // against the edge; result 2 checks the edge's first vertex against
                            // the new edge between offsetValue[0] and offsetValue[1]. Both use a
                            // 0.3 limit.
                            if (moveRooms[j].Model.VertexIds[n1] != moveParms[i].id && moveRooms[j].Model.VertexIds[n2] != moveParms[i].id)
                            {
                                int temp = Vertex2Line(vertexArray[n1], vertexArray[n2]);
                                if (temp != 0)
                                {
                                    if (temp == 1 && MyMathf.PointToLineSegment(vertexArray[n1], vertexArray[n2], moveParms[i].movePosition) < 0.3f)
                                    {
                                        return;
                                    }
                                    if (temp == 2 && MyMathf.PointToLineSegment(offsetValue[0], offsetValue[1], vertexArray[n1]) < 0.3f)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Same crossing test as in VertexMove(string, Vector2): every later
                            // edge is checked, with the last one wrapping to vertex 0.
                            for (int m = n2; m < vertexArray.Length; m++)
                            {
                                if (MyMathf.LineSegmentIsCross(vertexArray[n1], vertexArray[(n1 + 1) % vertexArray.Length],
                                    vertexArray[m], vertexArray[(m + 1) % vertexArray.Length]))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }


            // Reached only when every room check has passed.
            for (int i = 0; i < oriPos.Count; i++)
            {
                VertexMove(moveParms[i]);
            }
        }
        else  //边移动时，房间涉及的墙线数只有1
        {
            // Each vertex is placed at its start position plus the offset. UpdateVertexSafe is
            // tried first; when it returns false, the method returns at once and vertices already
            // moved in this call stay where they are.
            for (int i = 0; i < oriPos.Count; i++)
            {
                moveParms[i].movePosition = oriPos[i] + offsetPosition;

                if (!HousePlanHelper.UpdateVertexSafe(moveParms[i].id, moveParms[i].movePosition))
                {
                    return;
                }
                VertexMove(moveParms[i]);
            }


            // Every prepared vertex is then written once more with the same positions.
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
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                moveRooms[i].UpdateMesh();
            }
        }
        AdjustWallMesh();    //调整墙体（墙体交叉处有重叠）
    }

    /// <summary>
    /// 边移动时，判断位移量时，两个点在一条线上
    /// </summary>
    /// <returns></returns>
    private int Vertex2Line(Vector2 a, Vector2 b)
    {
        // Used by EdgeMove to choose a check for edge a-b of a room. If a-b has the same slope as
        // the original dragged edge (within 0.05), the new endpoints moveParms[0] and [1] are
        // compared with a-b's extent using a 0.1 margin. Otherwise the result is 0 when exactly
        // one new endpoint lies on a-b, and 1 when not. At least two vertices must be prepared. A
        // matching slope that is neither vertical nor horizontal gives 1.
        if (Mathf.Abs(MyMathf.Slope(new MyVector2<Vector2>(a, b)) - MyMathf.Slope(new MyVector2<Vector2>(oriPos[0], oriPos[1]))) < 0.05f)
        {
            float aXLarge, aXMini, aYLarge, aYMini;
            if (a.x - b.x > 0) { aXLarge = a.x; aXMini = b.x; }
            else { aXLarge = b.x; aXMini = a.x; }
            if (a.y - b.y > 0) { aYLarge = a.y; aYMini = b.y; }
            else { aYLarge = b.y; aYMini = a.y; }
            float oneX = moveParms[0].movePosition.x;
            float oneY = moveParms[0].movePosition.y;
            float twoX = moveParms[1].movePosition.x;
            float twoY = moveParms[1].movePosition.y;

            float distance = 0.1f;
            // Vertical a-b, so the coordinates along it are y values. Both new endpoints at ends
            // of a-b, or either one inside it by more than 0.1, gives 1. Example: a-b runs from y
            // 0 to 4 and one endpoint is at y 1. Since 1 - 0 > 0.1 and 4 - 1 > 0.1, the result is
            // 1.
            if (aXLarge == aXMini)   //ab线段是竖线
            {
                if (Mathf.Abs(aYMini - oneY) < distance || Mathf.Abs(aYLarge - oneY) < distance)
                {
                    if (Mathf.Abs(aYMini - twoY) < distance || Mathf.Abs(aYLarge - twoY) < distance)   //一端点重合
                    {
                        return 1;
                    }
                }
                if (oneY - aYMini > distance && aYLarge - oneY > distance || (twoY - aYMini > distance && aYLarge - twoY > distance))  //一个点覆盖位置
                {
                    return 1;
                }
                // If the two new endpoints lie on opposite sides of one end of a-b, by more than
                // 0.1 each, the result is 2; anything else gives 0.
                if (aYMini - oneY > distance && twoY - aYMini > distance || aYLarge - oneY > distance && twoY - aYLarge > distance ||         //其中一条移动，两个点从两边扩张或伸缩
                    aYMini - twoY > distance && oneY - aYMini > distance || aYLarge - twoY > distance && oneY - aYLarge > distance)
                {
                    return 2;
                }
                return 0;
            }
            else if (aYMini == aYLarge)
            {
                // Horizontal a-b: the same three tests, applied to x.
                if (Mathf.Abs(aXMini - oneX) < distance || Mathf.Abs(aXLarge - oneX) < distance)
                {
                    if (Mathf.Abs(aXMini - twoX) < distance || Mathf.Abs(aXLarge - twoX) < distance)   //一端点重合
                    {
                        return 1;
                    }
                }
                if (oneX - aXMini > distance && aXLarge - oneX > distance || twoX - aXMini > distance && aXLarge - twoX > distance)  //一个点覆盖位置
                {
                    return 1;
                }
                if (aXMini - oneX > distance && twoX - aXMini > distance || aXLarge - oneX > distance && twoX - aXLarge > distance ||         //其中一条移动，两个点从两边扩张或伸缩
                    aXMini - twoX > distance && oneX - aXMini > distance || aXLarge - twoX > distance && oneX - aXLarge > distance)
                {
                    return 2;
                }
                return 0;
            }
        }
        else if (MyMathf.PointInLineSegment(a, b, moveParms[0].movePosition) != MyMathf.PointInLineSegment(a, b, moveParms[1].movePosition)) //非重合线，正确移动
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Snaps a wall drag. It takes the first pair made of a moved wall and another wall that are
    /// parallel, whose distance is above 0.005 but below the larger of alignRange and the sum of
    /// their half widths, and whose footprints overlap. For that pair, the offset is shifted by the
    /// distance toward the other wall. If no pair qualifies, pos is returned unchanged.
    /// </summary>
    private Vector2 EdgeMoveAlignCheck(Vector2 pos)
    {
        if (moveWalls != null && moveWalls.Count > 0)    //HouseMoveAlignCheck
        {
            List<WallController> wallList = new List<WallController>();
            foreach (var item1 in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
            {
                wallList.Add(item1.Value);
            }
            Line2D curMoveWallLine = null;
            Line2D staticWallLine = null;
            for (int i = 0; i < moveWalls.Count; i++)
            {
                curMoveWallLine = new Line2D(moveWalls[i].StartData, moveWalls[i].EndData);
                float tmpwidth1 = moveWalls[i].WallWidth * 0.5f;
                for (int j = 0; j < wallList.Count; j++)
                {
                    if (wallList[j].Model.Id == moveWalls[i].Model.Id)
                    {
                        continue;
                    }
                    staticWallLine = new Line2D(wallList[j].StartData, wallList[j].EndData);
                    float tmpwidth2 = wallList[j].WallWidth * 0.5f;
                    if (curMoveWallLine.IsParalell(staticWallLine))
                    {
                        float distance = curMoveWallLine.ParalellDistance(staticWallLine);
                        if (distance > 0.005)
                        {
                            if (distance < alignRange || distance < tmpwidth1 + tmpwidth2)
                            {
                                // Each footprint is a rectangle of length by width centred on
                                // MidVert2, with the sides swapped for vertical walls. Example: a
                                // moving vertical wall at x 3.3 and a static one at 3.0 are 0.3
                                // apart. The moving wall's A.x is larger, so pos.x drops by 0.3.
                                Rectangle recA = null, recB = null;
                                Vector2 direction = curMoveWallLine.GetDirection();
                                if (direction == new Vector2(0, 1) || direction == new Vector2(0, -1))
                                {
                                    recA = new Rectangle(moveWalls[i].WallWidth, moveWalls[i].GetWallLength(), moveWalls[i].MidVert2);
                                    recB = new Rectangle(wallList[j].WallWidth, wallList[j].GetWallLength(), wallList[j].MidVert2);
                                }
                                else
                                {
                                    recA = new Rectangle(moveWalls[i].GetWallLength(), moveWalls[i].WallWidth, moveWalls[i].MidVert2);
                                    recB = new Rectangle(wallList[j].GetWallLength(), wallList[j].WallWidth, wallList[j].MidVert2);
                                }
                                if (recA.intersection(recB))
                                {
                                    if (direction == new Vector2(0, 1) || direction == new Vector2(0, -1))
                                    {
                                        if (curMoveWallLine.A.x > staticWallLine.A.x)
                                        {
                                            return new Vector2(pos.x - distance, pos.y);
                                        }
                                        else
                                        {
                                            return new Vector2(pos.x + distance, pos.y);
                                        }
                                    }
                                    else
                                    {
                                        if (curMoveWallLine.A.y > staticWallLine.A.y)
                                        {
                                            return new Vector2(pos.x, pos.y - distance);
                                        }
                                        else
                                        {
                                            return new Vector2(pos.x, pos.y + distance);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Prepares a drag of the wall whose id is moveObj's name. Its two endpoints are prepared,
    /// along with those of other room walls that share both endpoints within 0.1. crossMove is set
    /// when the wall belongs to at least one room. An empty result means the drag is refused: a
    /// prepared vertex of a moved room has both room neighbours sharing its x or its y within 0.1.
    /// In that case all drag state is cleared.
    /// </summary>
    public List<Vertex> PrepareEdgeMove(GameObject moveObj)
    {
        List<Vertex> vertexMoves = new List<Vertex>();
        WallController moveWall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][moveObj.name];   //当前移动一条线
        MyVector2<Vector2> tempElement = new MyVector2<Vector2>();
        int countNum = 0; //共面条数
        RoomController tmpController = null;
        // countNum counts the rooms whose wallArray holds this controller.
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            tmpController = item.Value;
            for (int i = 0; i < tmpController.wallArray.Length; i++)
            {
                if (tmpController.wallArray[i] == moveWall)
                {
                    countNum++;
                    break;
                }
            }
        }
        List<string> tempVert = new List<string>();
        foreach (var a in HousePlanHelper.Plan.Walls)  //X 和 Y
        {
            if (a.Id == moveObj.name)
            {
                tempVert.Add(a.StartId);
                tempVert.Add(a.EndId);
                tempElement = new MyVector2<Vector2>(HousePlanHelper.Plan.GetVertexData(a.StartId), HousePlanHelper.Plan.GetVertexData(a.EndId));
                // GetWall also returns the wall itself, so more than one entry means other rooms
                // have a coincident wall. Their endpoint ids are prepared too, so all these walls
                // move together.
                List<Wall> l = GetWall(tempElement);
                if (l.Count > 1)
                {
                    for (int i = 0; i < l.Count; i++)
                    {
                        if (l[i] != a)
                        {
                            tempVert.Add(l[i].StartId);
                            tempVert.Add(l[i].EndId);
                        }
                    }
                }
                break;
            }
        }

        if (countNum != 0)   //0表示墙线是不相关房间外墙Done 1表示选中线墙线是相关房间共墙Done
        {
            crossMove = true;
            // The cross lines at both ends are fixed here, from the positions at drag start.
            edgeLine = new Line2D(moveWall.StartData, moveWall.EndData);
            edgeMoveCross[0] = edgeLine.VerticalLine2D(moveWall.StartData);
            edgeMoveCross[1] = edgeLine.VerticalLine2D(moveWall.EndData);
        }
        else   //非相关房间连线移动，不能改变线长度
        {
            crossMove = false;
        }

        for (int i = 0; i < tempVert.Count; i++) //获取共线-2，移动线-3，共点-4的所有Controller
        {
            PrepareVertexMove(tempVert[i]);
            vertexMoves.Add(new Vertex()
            {
                Id = tempVert[i],
                Data = HousePlanHelper.Plan.GetVertexData(tempVert[i])
            });
        }

        for (int i = 0; i < vertexMoves.Count; i++)
        {
            var room = moveRooms.Find(r => r.Model.VertexIds.Contains(vertexMoves[i].Id));
            if (room != null)
            {
                int index = room.Model.VertexIds.IndexOf(vertexMoves[i].Id);
                int count1 = room.Model.VertexIds.Count;
                // room.Vertex is read at the same index as VertexIds. Example: vertex (2,0) has
                // neighbours (0,0) and (4,0). Both y values match, so the drag is refused.
                if (Mathf.Abs(room.Vertex[(index + 1) % count1].x - vertexMoves[i].Data.X) < 0.1f &&
                    Mathf.Abs(room.Vertex[(index - 1 + count1) % count1].x - vertexMoves[i].Data.X) < 0.1f)
                {
                    vertexMoves.Clear();
                    MoveInfoClear();
                    return vertexMoves;
                }
                if (Mathf.Abs(room.Vertex[(index + 1) % count1].y - vertexMoves[i].Data.Y) < 0.1f &&
                    Mathf.Abs(room.Vertex[(index - 1 + count1) % count1].y - vertexMoves[i].Data.Y) < 0.1f)
                {
                    vertexMoves.Clear();
                    MoveInfoClear();
                    return vertexMoves;
                }
            }
        }
        return vertexMoves;
    }

    /// <summary>
    /// 房间移动
    /// </summary>
    /// <param name="offsetPosition"></param>
    public void HouseMove(Vector2 offsetPosition)
    {
        // Each prepared vertex is placed at its start position plus offsetPosition. Then walls,
        // the room mesh and joints are refreshed, and the room's structural parts follow with the
        // same offset.
        if (moveRooms.Count != 1)  //暂时只考虑一个房间的移动
        {
            return;
        }

        for (int i = 0; i < oriPos.Count; i++)
        {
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
        if (moveRooms != null && moveRooms.Count > 0)
        {
            for (int i = 0; i < moveRooms.Count; i++)
            {
                moveRooms[i].UpdateMesh();
            }
        }
        AdjustWallMesh();

        //房内家具移动
        Singleton<StructuralPartManager>.Instance.FollowRoomMove(moveRooms[0].Model.Id, offsetPosition);
    }

    /// <summary>
    /// Prepares each id, but the returned Data comes from vertexData rather than from the plan, so
    /// vertexData must hold at least as many entries as vertexId.
    /// </summary>
    public List<Vertex> PrepareRectMove(List<string> vertexId, Vector2[] vertexData)
    {
        List<Vertex> vertex = new List<Vertex>();
        for (int i = 0; i < vertexId.Count; i++)
        {
            PrepareVertexMove(vertexId[i]);
            vertex.Add(new Vertex()
            {
                Id = vertexId[i],
                Data = vertexData[i]
            });
        }

        return vertex;
    }

    /// <summary>
    /// 矩形移动时对齐
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private Vector2 RectMoveAlignCheck(Vector2 pos)
    {
        // Snaps a room drag to nearby parallel walls. ax and ay hold the correction chosen for
        // each axis, with float.MaxValue meaning none. Moved walls with slope below 0.01 feed ay,
        // and walls matching the vertical slope test feed ax, each as a signed distance toward the
        // plan wall. Other slopes use the gap measured along one axis.
        float ax = float.MaxValue;
        float ay = float.MaxValue;
        foreach (var item in HousePlanHelper.Plan.Walls)
        {
            Vector2 p1 = HousePlanHelper.Plan.GetVertexData(item.StartId);
            Vector2 p2 = HousePlanHelper.Plan.GetVertexData(item.EndId);
            Line2D wallLine = new Line2D(p1, p2);    //当前墙线
            MyVector2<Vector2> wallElement = new MyVector2<Vector2>(p1, p2);
            float slope = MyMathf.Slope(wallElement); //当前墙线斜率

            // The break stops the inner loop at the room wall whose id equals the plan wall's, so
            // room walls from that one onward are not compared with this plan wall.
            for (int i = 0; i < moveRooms[0].wallArray.Length; i++)
            {
                if (item.Id == moveRooms[0].wallArray[i].Model.Id)
                {
                    break;   //不是自己
                }
                Vector2 p3 = moveRooms[0].wallArray[i].StartData;
                Vector2 p4 = moveRooms[0].wallArray[i].EndData;
                MyVector2<Vector2> wallElementP = new MyVector2<Vector2>(p3, p4);
                Line2D wallLineP = new Line2D(p3, p4);
                float slopeP = MyMathf.Slope(wallElementP);
                if (Mathf.Abs(slope - slopeP) < 0.01)
                {

                    float distance = wallLine.ParalellDistance(wallLineP);
                    // Only an exactly zero alignRange is replaced. Example: widths 0.24 and 0.12
                    // give 0.12 + 0.06 + 0.02 = 0.2.
                    if (alignRange == 0)
                    {
                        alignRange = item.Width * 0.5f + moveRooms[0].wallArray[i].WallWidth * 0.5f + 0.02f;
                    }
                    // Lines closer than 0.001 already coincide and are not snapped.
                    if (distance < alignRange && distance > 0.001)
                    {
                        if (slopeP < 0.01)
                        {
                            // A candidate is kept only while ay still exceeds the distance. Its
                            // sign points toward the plan wall: +distance when p1 is above p3,
                            // -distance otherwise.
                            if (ay > distance)
                            {
                                if (p1.y > p3.y)
                                {
                                    ay = distance;
                                }
                                else
                                {
                                    ay = -distance;
                                }
                            }

                        }
                        else if (Mathf.Abs(slopeP - 999) < 0.01)
                        {
                            if (ax > distance)
                            {
                                if (p1.x > p3.x)
                                {
                                    ax = distance;
                                }
                                else
                                {
                                    ax = -distance;
                                }
                            }

                        }
                        else if (slopeP >= 1)
                        {
                            // x on the plan wall's line at p3's y. Example: p1 (0,0), p2 (2,4) and
                            // p3.y = 2 give tempx = 2 * 2 / 4 + 0 = 1, so ax = 1 - p3.x.
                            float tempx = (p3.y - p1.y) * (p2.x - p1.x) / (p2.y - p1.y) + p1.x;
                            if (ax > tempx - p3.x)
                            {
                                ax = tempx - p3.x;
                            }
                        }

                        else if (slopeP < 1)
                        {
                            // Mirror case: y on the plan wall's line at p3's x.
                            float tempy = (p3.x - p1.x) * (p2.y - p1.y) / (p2.x - p1.x) + p1.y;

                            if (ay > tempy - p3.y)
                            {
                                ay = tempy - p3.y;
                            }
                        }
                    }
                }
            }

        }

        // Each axis is shifted only if a candidate was found for it.
        if (ax != float.MaxValue)
        {
            pos = new Vector2(pos.x + ax, pos.y);
        }
        if (ay != float.MaxValue)
        {
            pos = new Vector2(pos.x, pos.y + ay);
        }

        return pos;
    }

    /// <summary>
    /// Ids of the other plan vertices within 0.1 of vertex; vertex itself is excluded by reference.
    /// </summary>
    private List<string> CheckShareVertex(Vertex vertex)
    {
        List<Vertex> fl = HousePlanHelper.Plan.Vertexs.FindAll(v => Vector2.Distance(v.Data, vertex.Data) < 0.1f);
        List<string> dl = new List<string>();
        foreach (var item in fl)
        {
            if (item != vertex)
            {
                dl.Add(item.Id);
            }
        }
        return dl;
    }

    /// <summary>
    /// 检查两条外墙是否属于同一条线
    /// </summary>
    /// <param name="i">外墙集合索引</param>
    /// <param name="j">外墙集合索引</param>
    public void CheckOutWall(int i, int j)
    {
        // Walls of different Height are left alone. For walls whose Angle_360 values are within 1,
        // the first pair of endpoints closer than 0.15 decides the AmendWall calls: 1 for a start
        // end, 2 for an end. Example: if i's end is near j's start, i gets AmendWall(2) and j gets
        // AmendWall(1).
        if (outWall[i].Model.Height != outWall[j].Model.Height)
        {
            return;
        }
        if (Mathf.Abs(outWall[i].Angle_360 - outWall[j].Angle_360) < 1f)
        {

            if (Vector2.Distance(outWall[i].StartData, outWall[j].StartData) < 0.15f)
            {
                outWall[i].AmendWall(1);
                outWall[j].AmendWall(1);
            }
            else if (Vector2.Distance(outWall[i].StartData, outWall[j].EndData) < 0.15f)
            {
                outWall[i].AmendWall(1);
                outWall[j].AmendWall(2);
            }
            else if (Vector2.Distance(outWall[i].EndData, outWall[j].StartData) < 0.15f)
            {
                outWall[i].AmendWall(2);
                outWall[j].AmendWall(1);
            }
            else if (Vector2.Distance(outWall[i].EndData, outWall[j].EndData) < 0.15f)
            {
                outWall[i].AmendWall(2);
                outWall[j].AmendWall(2);
            }
        }
    }

    /// <summary>
    /// 返回一条线相关联的所有墙线
    /// </summary>
    public static List<Wall> GetWall(MyVector2<Vector2> wall)
    {
        // Returns the walls in every room's Walls list whose endpoints match the pair within 0.1,
        // in either direction. The list can hold one match from each room.
        List<Wall> ll = new List<Wall>();
        for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
        {
            for (int j = 0; j < HousePlanHelper.Plan.Rooms[i].Walls.Count; j++) //和当前点直接连接的墙体
            {
                if (Vector2.Distance(wall.x, HousePlanHelper.Plan.Rooms[i].Walls[j].StartVertex.Data) < 0.1f &&
                     Vector2.Distance(wall.y, HousePlanHelper.Plan.Rooms[i].Walls[j].EndVertex.Data) < 0.1f ||
                     Vector2.Distance(wall.y, HousePlanHelper.Plan.Rooms[i].Walls[j].StartVertex.Data) < 0.1f &&
                    Vector2.Distance(wall.x, HousePlanHelper.Plan.Rooms[i].Walls[j].EndVertex.Data) < 0.1f)
                {
                    ll.Add(HousePlanHelper.Plan.Rooms[i].Walls[j]);
                }
            }
        }
        return ll;
    }

    public static List<Wall> GetWallsAndShareFace(MyVector2<Vector2> wall)
    {
        List<Wall> ll = new List<Wall>();
        for (int i = 0, count1 = HousePlanHelper.Plan.Rooms.Count; i < count1; i++)
        {
            for (int j = 0, count2 = HousePlanHelper.Plan.Rooms[i].Walls.Count; j < count2; j++) //和当前点直接连接的墙体
            {
                // Matching here is exact, unlike GetWall's 0.1 tolerance. The match and every wall
                // of the same room sharing its WallFaceId are added once each, and then the search
                // in that room stops.
                if ((wall.x == HousePlanHelper.Plan.Rooms[i].Walls[j].StartVertex.Data &&
                     wall.y == HousePlanHelper.Plan.Rooms[i].Walls[j].EndVertex.Data) ||
                     wall.y == HousePlanHelper.Plan.Rooms[i].Walls[j].StartVertex.Data &&
                    wall.x == HousePlanHelper.Plan.Rooms[i].Walls[j].EndVertex.Data)
                {
                    ll.Add(HousePlanHelper.Plan.Rooms[i].Walls[j]);
                    foreach (var item in HousePlanHelper.Plan.Rooms[i].Walls)
                    {
                        if (item.WallFaceId == HousePlanHelper.Plan.Rooms[i].Walls[j].WallFaceId && !ll.Contains(item))
                        {
                            ll.Add(item);
                        }
                    }
                    break;
                }
            }
        }
        return ll;
    }

    public static void CheckShareWallFace(Wall wall)
    {
        // When several walls of the owning room share wall's face id, the longest one keeps that
        // face, which is reshaped to its endpoints. Each other wall gets a new surface with a
        // fresh GUID and a default decoration, and then the room controller is refreshed. A wall
        // outside every room, or alone on its face, changes nothing.
        Room findRoom = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(wall));
        if (findRoom == null)
        {
            return;
        }
        List<Wall> ws = new List<Wall>();
        foreach (var item in findRoom.Walls)
        {
            if (item.WallFaceId == wall.WallFaceId)
            {
                ws.Add(item);
            }
        }
        if (ws.Count > 1)
        {
            // The parameter is reassigned, so the comparisons below refer to the longest wall.
            wall = CompareLength(ws);
            Wall fw;
            WallSurfacesController s = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
            Singleton<WallManager>.Instance.ChangeWallSurfaceV(s.Model, wall.StartVertex, wall.EndVertex);
            foreach (var item in ws)
            {
                if (item != wall)
                {
                    fw = new Wall()
                    {
                        Id = GUIDUtility.GUID,
                        StartId = item.StartId,
                        StartVertex = item.StartVertex,
                        EndId = item.EndId,
                        EndVertex = item.EndVertex,
                        Width = item.Width,
                        Height = item.Height
                    };
                    Singleton<WallManager>.Instance.InstantiateWallSurfaces(fw);
                    Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(string.Empty, fw.Id, findRoom.Name, "QM");
                    // The wall's face id is switched to the new surface, separating it from the
                    // longest wall's face.
                    item.WallFaceId = fw.Id;
                    findRoom.WallSurfaces.Add(fw);
                }
            }
            RoomController r = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][findRoom.Id];
            r.RoomControllerChange();
        }
    }

    /// <summary>
    /// Returns the longest wall; using &gt;= lets a later wall win a tie. Example: lengths 3, 5, 5
    /// pick the third wall. The list must not be empty.
    /// </summary>
    private static Wall CompareLength(List<Wall> walls)
    {
        Wall lw = walls[0];
        float longest = Vector2.Distance(walls[0].StartVertex.Data, walls[0].EndVertex.Data);
        {
            float c;
            for (int i = 1, count = walls.Count; i < count; i++)
            {
                c = Vector2.Distance(walls[i].StartVertex.Data, walls[i].EndVertex.Data);
                if (c >= longest)
                {
                    longest = c;
                    lw = walls[i];
                }
            }
        }
        return lw;
    }

    /// <summary>
    /// 墙线和房间数据改变后的操作
    /// </summary>
    public List<MyVector2<Vector2>> AfterMove()
    {
        // Returns the segments to snap against after a move. With moved rooms, these are all walls
        // of those rooms. Otherwise, with more than one moved wall, they are the moved walls,
        // except that walls shorter than 0.05 are deleted instead. A single moved wall with no
        // rooms yields an empty list.
        List<MyVector2<Vector2>> adsorbedWalls = new List<MyVector2<Vector2>>();  //每次移动后进行吸附时重新生成元素线段
        Vector2 s;
        Vector2 e;
        if (moveRooms.Count > 0)
        {

            foreach (var item in moveRooms)
            {
                foreach (var wall in item.wallArray)
                {
                    s = wall.StartData;
                    e = wall.EndData;
                    adsorbedWalls.Add(new MyVector2<Vector2>(s, e));
                }
            }

        }
        else if (moveWalls.Count > 1)
        {
            for (int i = 0, count = moveWalls.Count; i < count; i++)
            {    //1更改过长 2去掉短线条 //加入墙后面有模板
                s = moveWalls[i].StartData;
                e = moveWalls[i].EndData;
                if (Vector2.Distance(s, e) < 0.05f)
                {
                    moveWalls[i].Delete();
                    continue;
                }
                else
                {
                    adsorbedWalls.Add(new MyVector2<Vector2>(s, e));
                }
            }
        }
        return adsorbedWalls;
    }

    /// <summary>
    /// Gives each wall of the moved room the width of another plan wall with the same endpoints
    /// (within 0.1, in either direction), when that width differs; the first such wall found wins.
    /// moveRooms must hold at least one room.
    /// </summary>
    public void AftermoveWallWidth()
    {
        Wall tempWall;
        Vector2 w1;
        Vector2 w2;
        RoomController tmpRoom = moveRooms[0];   //这里可以基本确定是一个房间，这样有可能会存在问题
        // When the first wall of the moved room starts at (-1000,-1000) and
        // DataGenerator.moveChangeRoom names an existing room, that room is used instead.
        if (moveRooms[0].wallArray[0].StartData == new Vector2(-1000, -1000) && DataGenerator.moveChangeRoom != null && Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(DataGenerator.moveChangeRoom))
        {
            tmpRoom = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][DataGenerator.moveChangeRoom];
        }
        foreach (var wall in tmpRoom.wallArray)
        {
            tempWall = null;
            w1 = wall.StartData;
            w2 = wall.EndData;
            foreach (var item in HousePlanHelper.Plan.Walls)
            {
                if (item.Id != wall.Model.Id)
                {
                    if (Vector2.Distance(item.StartVertex.Data, w1) < 0.1f && Vector2.Distance(item.EndVertex.Data, w2) < 0.1f ||
                        Vector2.Distance(item.StartVertex.Data, w2) < 0.1f && Vector2.Distance(item.EndVertex.Data, w1) < 0.1f)
                    {
                        if (item.Width != wall.WallWidth)
                        {
                            tempWall = item;
                            break;
                        }
                    }
                }
            }
            if (tempWall != null)
            {
                wall.Thickness(tempWall.Width);
            }
        }
    }

    /// <summary>
    /// 点/线/房间操作完，数据重置
    /// </summary>
    public void MoveInfoClear()
    {
        // vertex2wall is rebuilt first, so the next Prepare call sees the plan's current walls.
        ResetEdgesMove();
        angleMove.Clear();
        moveParms.Clear();
        moveWalls.Clear();
        moveRooms.Clear();

        oriPos.Clear();
        moveWays.Clear();
        //房内家具
        Singleton<StructuralPartManager>.Instance.moveParts.Clear();
        // Structural parts keep their own drag lists, which are cleared here as well.
        Singleton<StructuralPartManager>.Instance.oriPosV3.Clear();

    }

    /// <summary>
    /// 更新数据
    /// </summary>
    public void UpdateData()
    {
        // Runs in this order: rebuild vertex2wall, merge nearly aligned coordinates, rebuild the
        // joints from the merged positions, then recompute room areas and refresh the tools view.
        ResetEdgesMove();
        AdjustVertex();
        AdjustWallMesh();
        UpdateRoomArea();
    }

    /// <summary>
    /// 更新墙面数据
    /// </summary>
    public void UpdateWallSurfacesData()
    {
        // Surfaces that have a controller take their new endpoints first. The wallSurfaces map,
        // which AdjustWallSurfacesMesh reads, is rebuilt after that.
        List<Wall> ws = HousePlanHelper.AllWallSurfaces();
        foreach (var item in ws)
        {
            if (Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(item.Id))
            {
                Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.Id].VertexUpdate();
            }
        }
        ResetWallSurfaces();
        AdjustWallSurfacesMesh();
    }
    /// <summary>
    /// 删除墙之外的线
    /// </summary>
    public void CheckAloneWall()
    {
        // Removes every wall that is not a room wall. If such a wall's midpoint lies inside a
        // room's outline, a structural part along it is first created in the first such room.
        List<Vector2> roomVertex;
        Vector2 startPos;
        Vector2 endPos;
        for (int i = 0, count = HousePlanHelper.Plan.Walls.Count; i < count; i++)
        {
            if (!HousePlanHelper.IsRoomWall(HousePlanHelper.Plan.Walls[i]))
            {
                foreach (var room in HousePlanHelper.Plan.Rooms)
                {
                    startPos = HousePlanHelper.Plan.Walls[i].StartVertex.Data;
                    endPos = HousePlanHelper.Plan.Walls[i].EndVertex.Data;
                    roomVertex = Singleton<RoomManager>.Instance.GetRoomOut(room);
                    if (Singleton<DataGenerator>.Instance.PtInPolygon((startPos + endPos) * 0.5f, roomVertex))
                    {
                        //生成一条线
                        Singleton<StructuralPartManager>.Instance.CreateAlongWall(HousePlanHelper.Plan.Walls[i], room.Id);
                        break;
                    }
                }
                // The wall is deleted whether or not a room contained it. i and count step back so
                // the wall that moves into slot i is still visited.
                Singleton<WallManager>.Instance.ExecuteDelete(HousePlanHelper.Plan.Walls[i]);
                --i;
                --count;
            }
        }
    }

    /// <summary>
    /// 交换点位置
    /// </summary>
    private void AdjustVertex()
    {
        // Snaps nearly matching coordinates. For each vertex not yet grouped, all vertices within
        // 0.015 of its x are grouped, and each one after the first found takes its x; y is handled
        // the same way in a separate pass. Example: x values 1.000, 1.010, 1.020. The first two
        // are grouped and 1.010 becomes 1.000; 1.020 is then 0.02 away and stays.
        List<Vertex> cnH = new List<Vertex>();
        List<Vertex> cnV = new List<Vertex>();
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)
        {
            if (!cnH.Contains(HousePlanHelper.Plan.Vertexs[i]))
            {
                var gl = HousePlanHelper.Plan.Vertexs.FindAll(v => Mathf.Abs(v.Data.X - HousePlanHelper.Plan.Vertexs[i].Data.X) < 0.015f);
                cnH.AddRange(gl);
                for (int k = 1; k < gl.Count; k++)
                {
                    gl[k].Data = new Lanvafen.MelvoVio.Models.IVector2(HousePlanHelper.Plan.Vertexs[i].Data.X, gl[k].Data.Y);
                }
            }
            if (!cnV.Contains(HousePlanHelper.Plan.Vertexs[i]))
            {
                var gl = HousePlanHelper.Plan.Vertexs.FindAll(v => Mathf.Abs(v.Data.Y - HousePlanHelper.Plan.Vertexs[i].Data.Y) < 0.015f);
                cnV.AddRange(gl);
                for (int k = 1; k < gl.Count; k++)
                {
                    gl[k].Data = new Lanvafen.MelvoVio.Models.IVector2(gl[k].Data.X, HousePlanHelper.Plan.Vertexs[i].Data.Y);
                }
            }
        }
        // Walls re-read their endpoints after the snap.
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].Values)
        {
            item.VertexUpdate();
        }
    }

    /// <summary>
    /// Rebuilds wall corner points at every vertex in vertex2wall. A vertex with one wall gets that
    /// end's own corners back. With several walls, they are sorted by the angle at which they leave
    /// the vertex, and each neighbouring pair has its facing offset lines intersected, with the
    /// point written into both walls. Walls of different heights get a separate three-point
    /// treatment. CheckWallVertArray runs on every wall at the end, unless an early return skipped
    /// it.
    /// </summary>
    public void AdjustWallMesh()
    {

        List<Vector2> temp = new List<Vector2>();
        Dictionary<int, float> map = new Dictionary<int, float>();
        List<bool> mapV = new List<bool>();
        List<WallController> wl = new List<WallController>();
        foreach (var item in vertex2wall)
        {
            WallController wall = null;
            if (item.Value.Count == 1)
            {    //只有单独墙线
                foreach (var v in item.Value)
                {
                    wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][v.Key.Id];
                    // True means the vertex is this wall's start, so corners 1 and 0 are reset;
                    // otherwise corners 3 and 2 are.
                    if (v.Value)
                    {
                        wall.UpdateWallVertArray(wall.Vert[1]);
                        wall.UpdateWallVertArray(wall.Vert[0]);
                    }
                    else
                    {
                        wall.UpdateWallVertArray(wall.Vert[3]);
                        wall.UpdateWallVertArray(wall.Vert[2]);
                    }
                }
                continue;
            }

            temp.Clear(); map.Clear(); wl.Clear(); mapV.Clear();
            foreach (var s in item.Value)
            {
                wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][s.Key.Id];
                Vector2 other = Vector2.zero;
                Vector2 direction = Vector2.zero;
                Vector2 b = Vector2.zero;
                // other is the wall end at this vertex and b is the far end, so direction points
                // away from the vertex.
                if (s.Value)
                {
                    other = wall.StartData;
                    b = wall.EndData;
                }
                else
                {
                    other = wall.EndData;
                    b = wall.StartData;
                }
                // If either end equals GlobalValue.initVec2, the whole method stops, skipping the
                // remaining vertices and the final pass.
                if (other == GlobalValue.initVec2 || b == GlobalValue.initVec2)
                {
                    return;
                }
                direction = b - other;
                temp.Add(direction);
                float d = 0f;
                // Angle from +x in degrees, in the range 0..360. acos gives 0..180, and directions
                // pointing downward are mirrored. Example: (0,1) gives 90, (0,-1) gives 360 - 90 =
                // 270, and (-1,0) gives 180.
                float angle = (Mathf.Acos(Vector2.Dot(temp[temp.Count - 1], Vector2.right) / temp[temp.Count - 1].magnitude) * Mathf.Rad2Deg);
                if (b.y >= other.y)
                {
                    d = angle;
                }
                else
                {
                    d = 360 - angle;
                }
                // The keys 0..n-1 serve as indices, so the sort below can swap values in place.
                map.Add(map.Count, d); //排序

                if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(s.Key.Id))
                {
                    return;
                }

                wl.Add(wall);
                mapV.Add(s.Value);
            }

            // Bubble sort by angle. wl and mapV are swapped together with map so that the three
            // lists stay aligned.
            for (int i = 0; i < map.Count; i++)
            {
                for (int j = map.Count - 1; j > i; j--)
                {
                    if (map[j] < map[j - 1])
                    {
                        float a = map[j];
                        map[j] = map[j - 1];
                        map[j - 1] = a;
                        WallController w = wl[j];
                        wl[j] = wl[j - 1];
                        wl[j - 1] = w;
                        bool b = mapV[j];
                        mapV[j] = mapV[j - 1];
                        mapV[j - 1] = b;
                    }
                }
            }
            // Each wall is paired with the next one by angle, and the last with the first.
            // Example: walls at 0, 90 and 180 degrees give the pairs (0,90), (90,180) and (180,0).
            for (int i = 0; i < map.Count; i++)
            {
                WallController minWall = wl[i];
                int nextIndex = (i + 1) % temp.Count;
                WallController maxWall = wl[nextIndex];
                // A wall of zero length ends the work at this vertex.
                if (minWall.StartData == minWall.EndData || maxWall.StartData == maxWall.EndData)
                {
                    break;
                }

                // Renderers hidden on an earlier pass are turned back on, including those of
                // children from index 2 upward.
                if (!minWall.Obj.GetComponent<MeshRenderer>().enabled)
                {
                    minWall.Obj.GetComponent<MeshRenderer>().enabled = true;
                    for (int j = minWall.Obj.transform.childCount, k = 2; k < j; k++)
                    {
                        minWall.Obj.transform.GetChild(k).GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                if (!maxWall.Obj.GetComponent<MeshRenderer>().enabled)
                {
                    maxWall.Obj.GetComponent<MeshRenderer>().enabled = true;
                    for (int j = maxWall.Obj.transform.childCount, k = 2; k < j; k++)
                    {
                        maxWall.Obj.transform.GetChild(k).GetComponent<MeshRenderer>().enabled = true;
                    }
                }


                Line2D minParallel = null;
                Line2D maxParallel = null;
                // Equal mid-point heights produce one shared corner. At a height of 0.01 or less,
                // both walls are hidden.
                if (minWall.MidVert3.y == maxWall.MidVert3.y)
                {
                    if (minWall.MidVert3.y <= 0.01)
                    {
                        minWall.Obj.GetComponent<MeshRenderer>().enabled = false;
                        int c = minWall.Obj.transform.childCount;
                        for (int j = 2; j < c; j++)
                        {
                            minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                        }
                        maxWall.Obj.GetComponent<MeshRenderer>().enabled = false;
                        c = maxWall.Obj.transform.childCount;
                        for (int j = 2; j < c; j++)
                        {
                            maxWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                        }

                    }

                    // min's left line and max's right line are the faces toward each other. If
                    // these lines are parallel or missing, both ends are reset instead.
                    minParallel = GetParallelLine(minWall, mapV[i], true);
                    maxParallel = GetParallelLine(maxWall, mapV[nextIndex], false);
                    if (minParallel != null && maxParallel != null && !minParallel.IsParalell(maxParallel))
                    {
                        Vector2 intersection = Vector2.zero;
                        minParallel.Intersection(maxParallel, ref intersection);
                        Vector3 v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        minWall.UpdateWallVertArray(v3temp);
                        maxWall.UpdateWallVertArray(v3temp);
                    }
                    else
                    {
                        // ResetPoint(true, false) is for a wall starting here, and (false, true)
                        // for one ending here.
                        if (mapV[i])
                        {
                            minWall.ResetPoint(true, false);
                        }
                        else
                        {
                            minWall.ResetPoint(false, true);
                        }
                        if (mapV[nextIndex])
                        {
                            maxWall.ResetPoint(true, false);
                        }
                        else
                        {
                            maxWall.ResetPoint(false, true);
                        }
                    }
                }
                else
                {
                    // Different heights: min is made the lower wall by swapping the walls and
                    // their mapV flags, and k records that swap.
                    ShortWallHelper(item.Key);
                    bool k = false;
                    if (minWall.MidVert3.y > maxWall.MidVert3.y)
                    {
                        WallController w = maxWall;
                        maxWall = minWall;
                        minWall = w;
                        bool b = mapV[i];
                        mapV[i] = mapV[nextIndex];
                        mapV[nextIndex] = b;
                        k = true;
                    }
                    //修改：偏移点已求得，求死点
                    minParallel = GetParallelLine(minWall, mapV[i], true);
                    Line2D minParallel2 = GetParallelLine(minWall, mapV[i], false);
                    Line2D maxParallel1 = GetParallelLine(maxWall, mapV[nextIndex], true);
                    Line2D maxParallel2 = GetParallelLine(maxWall, mapV[nextIndex], false);

                    // Centre lines of both walls. If they are parallel, the walls only have their
                    // ends reset.
                    Line2D minMid = new Line2D(Helper.Vec3ToVec2((minWall.Vert[0] + minWall.Vert[1]) / 2), Helper.Vec3ToVec2((minWall.Vert[2] + minWall.Vert[3]) / 2));
                    Line2D maxMid = new Line2D(Helper.Vec3ToVec2((maxWall.Vert[0] + maxWall.Vert[1]) / 2), Helper.Vec3ToVec2((maxWall.Vert[2] + maxWall.Vert[3]) / 2));
                    if (minMid != null && maxMid != null && !minMid.IsParalell(maxMid))  //两条线不共面
                    {
                        Vector2 intersection = Vector2.zero;
                        minParallel.Intersection(maxParallel2, ref intersection);
                        Vector3 v3temp;
                        // If the first intersection lies nearer minParallel.B, the offset lines of
                        // both walls are swapped and the intersection is recomputed, so the lower
                        // wall's corner comes from its other face.
                        if (Vector2.Distance(minParallel.A, intersection) > Vector2.Distance(minParallel.B, intersection))
                        {
                            Line2D t = minParallel;
                            minParallel = minParallel2;
                            minParallel2 = t;
                            t = maxParallel1;
                            maxParallel1 = maxParallel2;
                            maxParallel2 = t;

                            minParallel.Intersection(maxParallel2, ref intersection);
                        }
                        // The first point goes only into the lower wall. After mapV is restored,
                        // the point from min's second line and max's second line goes into both
                        // walls, and the point from min's second line and max's first line goes
                        // into the upper wall.
                        v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        minWall.UpdateWallVertArray(v3temp);
                        if (k)
                        {
                            bool v = mapV[i];
                            mapV[i] = mapV[nextIndex];
                            mapV[nextIndex] = v;
                        }
                        minParallel2.Intersection(maxParallel2, ref intersection);
                        v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        minWall.UpdateWallVertArray(v3temp);
                        maxWall.UpdateWallVertArray(v3temp);

                        minParallel2.Intersection(maxParallel1, ref intersection);
                        v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        maxWall.UpdateWallVertArray(v3temp);

                        // The lower wall stays visible only above a height of 0.01.
                        if (minWall.MidVert3.y > 0.01f)
                        {
                            if (!minWall.Obj.GetComponent<MeshRenderer>().enabled)
                            {
                                minWall.Obj.GetComponent<MeshRenderer>().enabled = true;
                                for (int c = minWall.Obj.transform.childCount, j = 2; j < c; j++)
                                {
                                    minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = true;
                                }
                            }

                        }
                        else
                        {
                            minWall.Obj.GetComponent<MeshRenderer>().enabled = false;
                            for (int c = minWall.Obj.transform.childCount, j = 2; j < c; j++)
                            {
                                minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                    }
                    else
                    {
                        if (minWall.MidVert3.y <= 0.01)
                        {
                            minWall.Obj.GetComponent<MeshRenderer>().enabled = false;
                            for (int j = minWall.Obj.transform.childCount, c = 2; c < j; c++)
                            {
                                minWall.Obj.transform.GetChild(c).GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                        if (mapV[i])
                        {
                            minWall.ResetPoint(true, false);
                        }
                        else
                        {
                            minWall.ResetPoint(false, true);
                        }
                        if (mapV[nextIndex])
                        {
                            maxWall.ResetPoint(true, false);
                        }
                        else
                        {
                            maxWall.ResetPoint(false, true);
                        }
                    }

                    // After one pair of different heights, the remaining pairs at this vertex are
                    // not processed.
                    break;
                }
            }

        }

        // Runs once, after every vertex has been handled.
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.CheckWallVertArray();
        }
    }

    /// <summary>
    /// 共点被删墙线补偿
    /// </summary>
    private void ShortWallHelper(string ver)
    {
        // Finds each other vertex id at exactly this position. For each wall there with more than
        // five children, child 2 is activated when the vertex is the wall's start, or child 4 when
        // it is the end.
        Vector2 pos = HousePlanHelper.Plan.GetVertexData(ver);
        List<Vertex> vl = HousePlanHelper.Plan.Vertexs.FindAll(v => v.Data.Equals((Lanvafen.MelvoVio.Models.IVector2)pos));
        WallController wc;
        foreach (var item in vl)
        {
            if (item.Id == ver)
            {
                continue;
            }
            foreach (var wall in vertex2wall[item.Id])
            {
                wc = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Key.Id];
                if (wc.Obj.transform.childCount > 5)
                {
                    if (wall.Value)
                    {
                        wc.Obj.transform.GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        wc.Obj.transform.GetChild(4).gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新房间及其依附区域
    /// </summary>
    public void UpdateRoomArea()
    {
        // Recomputes every room's area, then refreshes the tools view.
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.CalArea();
        }
        UpdateArea();
    }

    public void UpdateArea()
    {
        Singleton<UIManager>.Instance.Refresh(UIType.ToolsView);
    }

    /// <summary>
    /// Applies the joint algorithm of AdjustWallMesh to wall surfaces through the wallSurfaces map.
    /// Renderers are switched on all children from index 0, and early returns log a message. Where
    /// surfaces of different height meet at a vertex that shares its position with other vertices,
    /// the upper surface's corners are set differently and the case is queued for
    /// WallSurFacesMeshSupplement after the loop.
    /// </summary>
    public void AdjustWallSurfacesMesh()
    {
        List<Vector2> temp = new List<Vector2>();
        Dictionary<int, float> map = new Dictionary<int, float>();
        List<bool> mapV = new List<bool>();
        List<WallSurfacesController> wlO = new List<WallSurfacesController>();

        List<List<string>> compareResults = new List<List<string>>();
        List<string> maxWallIds = new List<string>();
        List<bool> changeRooms = new List<bool>();

        foreach (var item in wallSurfaces)
        {
            WallSurfacesController wall = null;
            if (item.Value.Count == 1)
            {    //只有单独墙线
                foreach (var v in item.Value)
                {
                    wall = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][v.Key.Id];
                    if (v.Value)
                    {
                        wall.UpdateWallVertArray(wall.Vert[1]);
                        wall.UpdateWallVertArray(wall.Vert[0]);
                    }
                    else
                    {
                        wall.UpdateWallVertArray(wall.Vert[3]);
                        wall.UpdateWallVertArray(wall.Vert[2]);
                    }
                }
                continue;
            }

            temp.Clear(); map.Clear(); wlO.Clear(); mapV.Clear();
            foreach (var s in item.Value)
            {
                wall = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][s.Key.Id];
                Vector2 other = Vector2.zero;
                Vector2 direction = Vector2.zero;
                Vector2 b = Vector2.zero;
                if (s.Value)
                {
                    other = wall.StartData;
                    b = wall.EndData;
                }
                else
                {
                    other = wall.EndData;
                    b = wall.StartData;
                }
                // As in AdjustWallMesh, one bad surface stops the whole pass, including the queued
                // supplements and the final check.
                if (other == GlobalValue.initVec2 || b == GlobalValue.initVec2)
                {
                    Debug.Log("error");
                    return;
                }
                direction = b - other;
                temp.Add(direction);
                float d = 0f;
                float angle = (Mathf.Acos(Vector2.Dot(temp[temp.Count - 1], Vector2.right) / temp[temp.Count - 1].magnitude) * Mathf.Rad2Deg);
                if (b.y >= other.y)
                {
                    d = angle;
                }
                else
                {
                    d = 360 - angle;
                }
                map.Add(map.Count, d); //排序

                if (!Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(s.Key.Id))
                {
                    Debug.Log("not find the line id = : " + s.Key.Id);
                    return;
                }
                wlO.Add(wall);
                mapV.Add(s.Value);
            }

            for (int i = 0; i < map.Count; i++)
            {
                for (int j = map.Count - 1; j > i; j--)
                {
                    if (map[j] < map[j - 1])
                    {
                        float a = map[j];
                        map[j] = map[j - 1];
                        map[j - 1] = a;
                        WallSurfacesController w = wlO[j];
                        wlO[j] = wlO[j - 1];
                        wlO[j - 1] = w;
                        bool b = mapV[j];
                        mapV[j] = mapV[j - 1];
                        mapV[j - 1] = b;
                    }
                }
            }
            for (int i = 0; i < map.Count; i++)
            {
                WallSurfacesController minWall = wlO[i];
                int nextIndex = (i + 1) % temp.Count;
                WallSurfacesController maxWall = wlO[nextIndex];


                // Child 0's renderer stands for the whole surface: when it is off, all children
                // are switched back on.
                if (!minWall.Obj.transform.GetChild(0).GetComponent<MeshRenderer>().enabled)
                {
                    for (int j = minWall.Obj.transform.childCount, k = 0; k < j; k++)
                    {
                        minWall.Obj.transform.GetChild(k).GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                if (!maxWall.Obj.transform.GetChild(0).GetComponent<MeshRenderer>().enabled)
                {
                    for (int j = minWall.Obj.transform.childCount, k = 0; k < j; k++)
                    {
                        maxWall.Obj.transform.GetChild(k).GetComponent<MeshRenderer>().enabled = true;
                    }
                }


                Line2D minParallel = null;
                Line2D maxParallel = null;
                // Equal heights: the shared corner is computed exactly as for walls.
                if (minWall.MidVert3.y == maxWall.MidVert3.y)
                {
                    if (minWall.MidVert3.y <= 0.01)
                    {
                        int c = minWall.Obj.transform.childCount;
                        for (int j = 0; j < c; j++)
                        {
                            minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                        }
                        c = maxWall.Obj.transform.childCount;
                        for (int j = 0; j < c; j++)
                        {
                            maxWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                        }

                    }

                    minParallel = GetParallelLine(minWall, mapV[i], true);
                    maxParallel = GetParallelLine(maxWall, mapV[nextIndex], false);
                    if (minParallel != null && maxParallel != null && !minParallel.IsParalell(maxParallel))
                    {
                        Vector2 intersection = Vector2.zero;
                        minParallel.Intersection(maxParallel, ref intersection);
                        Vector3 v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        minWall.UpdateWallVertArray(v3temp);
                        maxWall.UpdateWallVertArray(v3temp);
                    }
                    else
                    {
                        if (mapV[i])
                        {
                            minWall.ResetPoint(true, false);
                        }
                        else
                        {
                            minWall.ResetPoint(false, true);
                        }
                        if (mapV[nextIndex])
                        {
                            maxWall.ResetPoint(true, false);
                        }
                        else
                        {
                            maxWall.ResetPoint(false, true);
                        }
                    }
                }
                else
                {
                    // Different heights: the lower surface becomes min, as in AdjustWallMesh.
                    bool k = false;
                    if (minWall.MidVert3.y > maxWall.MidVert3.y)
                    {
                        WallSurfacesController w = maxWall;
                        maxWall = minWall;
                        minWall = w;
                        bool b = mapV[i];
                        mapV[i] = mapV[nextIndex];
                        mapV[nextIndex] = b;
                        k = true;
                    }
                    //修改：偏移点已求得，求死点
                    minParallel = GetParallelLine(minWall, mapV[i], true);
                    Line2D minParallel2 = GetParallelLine(minWall, mapV[i], false);
                    Line2D maxParallel1 = GetParallelLine(maxWall, mapV[nextIndex], true);
                    Line2D maxParallel2 = GetParallelLine(maxWall, mapV[nextIndex], false);

                    Line2D minMid = new Line2D(Helper.Vec3ToVec2((minWall.Vert[0] + minWall.Vert[1]) / 2), Helper.Vec3ToVec2((minWall.Vert[2] + minWall.Vert[3]) / 2));
                    Line2D maxMid = new Line2D(Helper.Vec3ToVec2((maxWall.Vert[0] + maxWall.Vert[1]) / 2), Helper.Vec3ToVec2((maxWall.Vert[2] + maxWall.Vert[3]) / 2));
                    if (minMid != null && maxMid != null && !minMid.IsParalell(maxMid))  //两条线不共面
                    {
                        Vector2 intersection = Vector2.zero;
                        minParallel.Intersection(maxParallel2, ref intersection);
                        Vector3 v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                        List<string> compareResult;
                        bool changeRoom;
                        // When the first intersection is nearer minParallel.B, the lines are
                        // swapped and min's end vertex is checked for coincident vertices, with
                        // changeRoom set to true. Otherwise min's start vertex is checked and
                        // changeRoom is false.
                        if (Vector2.Distance(minParallel.A, intersection) > Vector2.Distance(minParallel.B, intersection))
                        {
                            Line2D t = minParallel;
                            minParallel = minParallel2;
                            minParallel2 = t;
                            t = maxParallel1;
                            maxParallel1 = maxParallel2;
                            maxParallel2 = t;

                            minParallel.Intersection(maxParallel2, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            compareResult = CheckShareVertex(minWall.Model.EndVertex);
                            changeRoom = true;
                        }
                        else
                        {
                            compareResult = CheckShareVertex(minWall.Model.StartVertex);
                            changeRoom = false;
                        }
                        minWall.UpdateWallVertArray(v3temp);
                        // When coincident vertices exist, the upper surface takes three corners:
                        // one from min's centre line with max's first line, and one from min's
                        // chosen line with each of max's lines. The case is also recorded. Without
                        // coincident vertices, the corners are set as for walls.
                        if (compareResult.Count > 0)
                        {
                            compareResults.Add(compareResult);
                            maxWallIds.Add(maxWall.Model.Id);
                            changeRooms.Add(changeRoom);
                            minMid.Intersection(maxParallel1, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            maxWall.UpdateWallVertArray(v3temp);

                            minParallel.Intersection(maxParallel2, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            maxWall.UpdateWallVertArray(v3temp);

                            minParallel.Intersection(maxParallel1, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            maxWall.UpdateWallVertArray(v3temp);
                        }
                        else
                        {
                            minParallel2.Intersection(maxParallel2, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            minWall.UpdateWallVertArray(v3temp);
                            maxWall.UpdateWallVertArray(v3temp);

                            minParallel2.Intersection(maxParallel1, ref intersection);
                            v3temp = Helper.Vec2ToVec3(intersection, HousePlanHelper.FloorHeight);
                            maxWall.UpdateWallVertArray(v3temp);
                        }
                        if (k)
                        {
                            bool v = mapV[i];
                            mapV[i] = mapV[nextIndex];
                            mapV[nextIndex] = v;
                        }
                        if (minWall.MidVert3.y > 0.01f)
                        {
                            if (!minWall.Obj.transform.GetChild(0).GetComponent<MeshRenderer>().enabled)
                            {
                                for (int c = minWall.Obj.transform.childCount, j = 0; j < c; j++)
                                {
                                    minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = true;
                                }
                            }

                        }
                        else
                        {
                            for (int c = minWall.Obj.transform.childCount, j = 0; j < c; j++)
                            {
                                minWall.Obj.transform.GetChild(j).GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                    }
                    else
                    {
                        if (minWall.MidVert3.y <= 0.01)
                        {
                            for (int j = minWall.Obj.transform.childCount, c = 0; c < j; c++)
                            {
                                minWall.Obj.transform.GetChild(c).GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                        if (mapV[i])
                        {
                            minWall.ResetPoint(true, false);
                        }
                        else
                        {
                            minWall.ResetPoint(false, true);
                        }
                        if (mapV[nextIndex])
                        {
                            maxWall.ResetPoint(true, false);
                        }
                        else
                        {
                            maxWall.ResetPoint(false, true);
                        }
                    }

                    break;
                }
            }

        }

        // Supplements run only after every vertex has been processed, so they read the surfaces'
        // final corner arrays.
        for (int j = 0, length = compareResults.Count; j < length; j++)
        {
            WallSurFacesMeshSupplement(compareResults[j], maxWallIds[j], changeRooms[j]);
        }
        foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.CheckWallVertArray();
        }
    }
    /// <summary>
    /// 墙面更新补偿尚未移动顶点
    /// </summary>
    /// <param name="otherV">额外顶点Id</param>
    /// <param name="myline">自身线Id</param>
    /// <param name="start"></param>
    private void WallSurFacesMeshSupplement(List<string> otherV, string myline, bool start)
    {
        WallSurfacesController tempWs = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][myline];
        Wall forWall = tempWs.Model;   //当前需要补充的线
        int beteroom;   //自身非移动顶点应该使用的Vert下标

        Vector3 special;
        Vector3[] vertArray;

        // beteroom selects corner 1 of tempWs.wallVertArray when start is true, and corner 2
        // otherwise.
        if (start)
        {
            beteroom = 1;
        }
        else
        {
            beteroom = 2;
        }
        foreach (var item in otherV)
        {
            foreach (var w in vertex2wall[item].Keys)
            {
                if (Mathf.Abs(tempWs.Model.Angle - w.Angle) < 1)
                {
                    forWall = w;
                    break;
                }
            }
            // The search stops at the first vertex that yields a matching wall.
            if (forWall != tempWs.Model)
            {
                break;
            }
        }
        if (forWall != tempWs.Model)
        {
            // If the face is shared by more than one wall, the corners come from the wall's own
            // array; otherwise they come from the face's surface. A missing controller ends the
            // method.
            if (HousePlanHelper.Plan.Walls.FindAll(q => q.WallFaceId == forWall.WallFaceId).Count > 1)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].ContainsKey(forWall.Id))
                {
                    vertArray = Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id][forWall.Id].wallVertArray;  //碰触线
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.Plan.Id].ContainsKey(forWall.WallFaceId))
                {
                    vertArray = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.Plan.Id][forWall.WallFaceId].wallVertArray;
                }
                else
                {
                    return;
                }
            }

            // initVec3 marks that no corner has been chosen; the update runs only once it has been
            // replaced.
            special = GlobalValue.initVec3;

            if (MyMathf.PointCollineation(vertArray[1], vertArray[2], tempWs.wallVertArray[beteroom]))
            {
                Vector2 p1 = Helper.Vec3ToVec2(vertArray[1]);
                Vector2 p2 = Helper.Vec3ToVec2(vertArray[2]);
                Vector2 p3 = Helper.Vec3ToVec2(tempWs.wallVertArray[beteroom]);
                float dis1 = Vector2.Distance(p1, p3);
                float dis2 = Vector2.Distance(p2, p3);
                // Example: dis1 = 0.2 and dis2 = 1.5 select vertArray[1]. If both exceed 0.3,
                // nothing is chosen.
                if (dis1 < 0.3f && dis1 < dis2)
                {
                    special = vertArray[1];
                }
                else if (dis2 < 0.3f && dis1 > dis2)
                {
                    special = vertArray[2];
                }
            }
            else if (MyMathf.PointCollineation(vertArray[4], vertArray[5], tempWs.wallVertArray[beteroom]))
            {
                Vector2 p1 = Helper.Vec3ToVec2(vertArray[4]);
                Vector2 p2 = Helper.Vec3ToVec2(vertArray[5]);
                Vector2 p3 = Helper.Vec3ToVec2(tempWs.wallVertArray[beteroom]);
                float dis1 = Vector2.Distance(p1, p3);
                float dis2 = Vector2.Distance(p2, p3);
                if (dis1 < 0.3f && dis1 < dis2)
                {
                    special = vertArray[4];
                }
                else if (dis2 < 0.3f && dis1 > dis2)
                {
                    special = vertArray[5];
                }
            }
            if (special != GlobalValue.initVec3)
            {
                tempWs.UpdateWallVertArray(special);
            }
        }
    }


    /// <summary>
    /// 触发更新时的操作
    /// </summary>
    /// <param name="movePara"></param>
    private void VertexMove(MoveParm movePara)
    {
        // Writes one vertex. It is skipped when the scene object is missing or the vertex has no
        // walls. The id must be a key of vertex2wall, which ResetEdgesMove creates for every plan
        // vertex.
        if (!movePara.obj || vertex2wall[movePara.id].Count == 0)   //非删除墙的情况下，请勿调用
        {
            return;
        }
        // The model is updated through HousePlanHelper first, and the object's position follows.
        HousePlanHelper.UpdateVertex(movePara.id, new Lanvafen.MelvoVio.Models.IVector2(movePara.movePosition.x, movePara.movePosition.y));
        // Plan x and y map to world x and z, and the object keeps its height. Example: (2,3) puts
        // the object at (2, y, 3).
        movePara.obj.transform.position = new Vector3(movePara.movePosition.x, movePara.obj.transform.position.y, movePara.movePosition.y);
    }

    /// <summary>
    /// 重置变化后的顶点线关系
    /// </summary>
    private void ResetEdgesMove()
    {
        // Rebuilt from scratch each time. Each plan vertex gets an entry, which stays empty when
        // no wall uses it. Each wall is recorded under its start id with true and under its end id
        // with false; a wall whose start and end ids are equal is recorded once, with true.
        vertex2wall.Clear();
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)  //reset
        {
            vertex2wall.Add(HousePlanHelper.Plan.Vertexs[i].Id, new Dictionary<Wall, bool>());
            foreach (var item in HousePlanHelper.Plan.Walls)
            {
                if (HousePlanHelper.Plan.Vertexs[i].Id == item.StartId)
                {
                    vertex2wall[HousePlanHelper.Plan.Vertexs[i].Id].Add(item, true);
                }
                else if (HousePlanHelper.Plan.Vertexs[i].Id == item.EndId)
                {
                    vertex2wall[HousePlanHelper.Plan.Vertexs[i].Id].Add(item, false);
                }
            }
        }
    }

    private void ResetWallSurfaces()
    {
        // Same structure as vertex2wall, built from HousePlanHelper.AllWallSurfaces().
        wallSurfaces.Clear();
        List<Wall> data = HousePlanHelper.AllWallSurfaces();
        for (int i = 0; i < HousePlanHelper.Plan.Vertexs.Count; i++)  //reset
        {
            wallSurfaces.Add(HousePlanHelper.Plan.Vertexs[i].Id, new Dictionary<Wall, bool>());
            foreach (var item in data)
            {
                if (HousePlanHelper.Plan.Vertexs[i].Id == item.StartId)
                {
                    wallSurfaces[HousePlanHelper.Plan.Vertexs[i].Id].Add(item, true);
                }
                else if (HousePlanHelper.Plan.Vertexs[i].Id == item.EndId)
                {
                    wallSurfaces[HousePlanHelper.Plan.Vertexs[i].Id].Add(item, false);
                }
            }
        }
    }
    /// <summary>
    /// 获取当前墙中心轴心偏移线和自身线
    /// </summary>
    /// <param name="myline">自身墙线</param>
    /// <param name="direction">向量方向</param>
    /// <param name="isleft">是否取左轴偏移线</param>
    private Line2D GetParallelLine(WallController myline, bool direction, bool isleft)    //偏移线算法
    {
        // Returns one of the two lines through a wall's side corners, 1-3 or 0-2. When direction
        // is false, start and end are swapped so that start is the end at the shared vertex. When
        // the z part of the cross product is negative, the two lines are swapped. isleft therefore
        // selects the same side relative to the direction leaving the shared vertex, whichever end
        // that vertex is.
        Vector3[] vertexs = myline.Vert;

        Line2D left = new Line2D(Helper.Vec3ToVec2(vertexs[1]), Helper.Vec3ToVec2(vertexs[3]));
        Line2D right = new Line2D(Helper.Vec3ToVec2(vertexs[0]), Helper.Vec3ToVec2(vertexs[2]));

        Vector3 start = myline.StartData;
        Vector3 end = myline.EndData;
        if (!direction)
        {
            Vector3 t = start;
            start = end;
            end = t;
        }
        if (Vector3.Cross(Helper.Vec3Fix(vertexs[1]) - start, Helper.Vec3Fix(vertexs[1]) - end).z < 0)
        {
            Line2D t = left;
            left = right;
            right = t;
        }
        return isleft ? left : right;
    }

    /// <summary>
    /// 获取当前墙中心轴心偏移线和自身线
    /// </summary>
    /// <param name="myline">自身墙线</param>
    /// <param name="direction">向量方向</param>
    /// <param name="isleft">是否取左轴偏移线</param>
    private Line2D GetParallelLine(WallSurfacesController myline, bool direction, bool isleft)    //偏移线算法
    {
        // Identical to the WallController overload, except that corners and endpoints are read
        // from a WallSurfacesController.
        Vector3[] vertexs = myline.Vert;

        Line2D left = new Line2D(Helper.Vec3ToVec2(vertexs[1]), Helper.Vec3ToVec2(vertexs[3]));
        Line2D right = new Line2D(Helper.Vec3ToVec2(vertexs[0]), Helper.Vec3ToVec2(vertexs[2]));

        Vector3 start = myline.StartData;
        Vector3 end = myline.EndData;
        if (!direction)
        {
            Vector3 t = start;
            start = end;
            end = t;
        }
        if (Vector3.Cross(Helper.Vec3Fix(vertexs[1]) - start, Helper.Vec3Fix(vertexs[1]) - end).z < 0)
        {
            Line2D t = left;
            left = right;
            right = t;
        }
        return isleft ? left : right;
    }
}
