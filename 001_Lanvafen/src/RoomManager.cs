/*
 * Keeps a registry of room controllers for each house plan and builds, deletes and modifies the
 * rooms of the active plan. Creating a room from a template or an outline registers its vertices
 * and a closed ring of walls, builds a matching wall-surface record for each wall, adds default
 * decoration entries, and then goes through ExecuteAdd. ExecuteAdd adds the room to the plan,
 * creates its walls and scene object, and records an undo step. DeleteRoom removes every outline
 * wall that no other room shares and collects the doorways, goods and lights that depended on
 * those walls in deleteDeptend, which ExecuteDelete reads right afterwards. Lookups use
 * HousePlanHelper.PlanInfo.Id as the outer key, so the inner dictionary for that plan must exist
 * before rooms are registered or enumerated.
 */
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomManager : Singleton<RoomManager> {

    /// <summary>
    /// key:HousePlanId  value:RoomsDictionary(key:roomId  value:RoomController)
    /// </summary>
	public Dictionary<string, Dictionary<string, RoomController>> rooms ;

    public Transform roomNamtTemplate;

    /// <summary>
    /// Loaded once in Init; each room gets its own copy in InstantiateRoom, so changing one room's
    /// material leaves the others alone.
    /// </summary>
    private Material roomMat;

    /// <summary>
    /// Parsed from the ExampleRoom text asset on the first template-based CreateRoom call and
    /// cached after that.
    /// </summary>
    private MyRooms tamplateRooms;

    /// <summary>
    /// Reset and refilled by every DeleteRoom call; ExecuteDelete copies it straight after
    /// DeleteRoom, before another deletion can overwrite it.
    /// </summary>
    private DeleteDepend deleteDeptend;
    public DeleteDepend DeleteDeptend
    {
        get
        {
            return deleteDeptend;
        }
    }

    /// <summary>
    /// Creates only the outer rooms dictionary, loads the room material and finds the room-name
    /// template under the UI root.
    /// </summary>
    protected override void Init()
    {
        roomMat = Resources.Load<Material>("Line/Materials/roommask");
        rooms = new Dictionary<string, Dictionary<string, RoomController>>();
        deleteDeptend = new DeleteDepend();
        roomNamtTemplate = Singleton<UIManager>.Instance.uiRoot.Find("Template/RoomName");
    }

    #region  只做 渲染 等操作
    /// <summary>
    /// Only affects rooms registered under the current plan id.
    /// </summary>
    public void RenderEnable(bool enable)
    {

        //房间显示开关 
        foreach (var item in rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.Obj.GetComponent<MeshRenderer>().enabled = enable;
        }
    }

    public void FloorRenderEnable(bool enable)
    {

    }
    #endregion

    //获取墙面属于哪个房间
    public string GetRoom(string wallId)
    {
        // Asks each controller in turn and returns the first non-empty room id; returns
        // string.Empty when no room claims the wall.
        foreach (var item in rooms[HousePlanHelper.PlanInfo.Id])
        {
            string roomId = item.Value.IsRoomWall(wallId);
            if (roomId != string.Empty)
            {
                return roomId;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取样板 创建房间
    /// </summary>
    public void CreateRoom(string id, Vector2 position, int hosueType)
    {
        if (tamplateRooms == null)
        {
            TextAsset asset = Resources.Load<TextAsset>("Line/ExampleRoom");
            tamplateRooms = MJLitJson.JsonMapper.ToObject<MyRooms>(asset.text);
        }
        if (tamplateRooms != null)
        {
            // hosueType must match a template id in the asset, because the indexer's result is
            // dereferenced directly.
            var roomData = tamplateRooms[hosueType].data;
            Vertex[] vertexs = new Vertex[roomData.Length];
            for (int i = 0; i < vertexs.Length; i++)
            {
                // These ids are replaced with fresh GUIDs in CreateEmptyRoom.
                vertexs[i] = new Vertex(GUIDUtility.GUID, roomData[i]);
            }
            // A zero midpoint makes the offset equal to position, so the template's origin lands
            // on position.
            CreateEmptyRoom(id, position, Vector2.zero, vertexs);
        }
    }
    /// <summary>
    /// 创建空房子
    /// </summary>
    public void CreateEmptyRoom(string id, Vector2 position, Vector2 houseMidVert, Vertex[] vertexs)
    {
        // Moves the vertices in the caller's array in place, by position - houseMidVert; e.g.
        // midpoint (2,3) and position (5,5) move a vertex at (2,3) to (5,5).
        for (int i = 0; i < vertexs.Length; i++)
        {
            vertexs[i].Data = vertexs[i].Data + (position - houseMidVert);
        }

        List<string> vertexIds = new List<string>();
        for (int i = 0, toI = vertexs.Length; i < toI; i++)
        {
            // vertexIds keeps the vertex order, and that order becomes the room's outline.
            vertexIds.Add(GUIDUtility.GUID);
            vertexs[i].Id = vertexIds[i];
            Singleton<VertexManager>.Instance.CreateVertex(vertexs[i]);
        }

        List<Wall> walls = new List<Wall>();
        for (int i = 0, toI = vertexs.Length; i < toI; i++)
        {
            // Wrapping back to index 0 closes the polygon; with four vertices the walls are 0-1,
            // 1-2, 2-3 and 3-0.
            int nextIndex = (i + 1) % toI;
            Wall Wall = new Wall()
            {
                Id = GUIDUtility.GUID,
                StartId = vertexs[i].Id,
                StartVertex = vertexs[i],
                EndId = vertexs[nextIndex].Id,
                EndVertex = vertexs[nextIndex],
                Width = 0.24f,
                Height = HousePlanHelper.FloorHeight
            };
            walls.Add(Wall);
            Singleton<WallManager>.Instance.CreateWall(Wall);
        }

        //创建默认的全屋 面 内墙面
        List<Wall> wallSurfaces = new List<Wall>();
        foreach (var wall in walls)
        {
            // Copies the wall's geometry under a new id, and WallFaceId links the wall to this
            // surface. The surface is only instantiated later, when ExecuteAdd reaches
            // CreateRoom(Room).
            Wall surWall = new Wall()
            {
                Id = GUIDUtility.GUID,
                StartId = wall.StartId,
                StartVertex = wall.StartVertex,
                EndId = wall.EndId,
                EndVertex = wall.EndVertex,
                Width = wall.Width,
                Height = wall.Height
            };
            wall.WallFaceId = surWall.Id;
            wallSurfaces.Add(surWall);

            //墙面默认装饰
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(id, surWall.Id, "未命名", "QM");
        }

        // MidVert keeps the caller's midpoint and not the translated position.
        Room room = new Room()
        {
            Id = id,
            VertexIds = vertexIds,
            Walls = walls,
            WallSurfaces = wallSurfaces,
            Name = "未命名",
            MidVert = houseMidVert
        };
        // Runs on both lists before the room is registered.
        DataManager.SortSides(room.Walls, room.WallSurfaces);
        ExecuteAdd(room);

        //房间默认装饰
        Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(room.Id, room.Id, room.Name, "DM");
        Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(room.Id, room.Id, "天花板", "DD");
        Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(room.Id, room.Id, "灯饰", "DD");
        Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(room.Id, room.Id, "踢脚线", "TJ");
        Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(room.Id, room.Id, "顶角线", "DJ");
    }

    /// <summary>
    /// 房间创建 有房间墙体数据 不实例化房间有墙体
    /// </summary>
    public void CreateRoom(Room room)
    {
        // Returns early if the plan already holds this id, so a second call cannot register
        // duplicate walls or throw in InstantiateRoom. The order after that is: plan entry, walls,
        // surfaces with their decoration entries, scene object, operation record.
        Room targetRoom = HousePlanHelper.Plan.Rooms.Find(m => m.Id == room.Id);
        if (targetRoom != null)
        {
            return;
        }
        HousePlanHelper.AddRoom(room);
        foreach (var wall in room.Walls)
        {
            Singleton<WallManager>.Instance.CreateWall(wall);
        }
        foreach (var wallSurface in room.WallSurfaces)
        {
            Singleton<WallManager>.Instance.InstantiateWallSurfaces(wallSurface);
            // Unlike CreateEmptyRoom, these entries get an empty room id and take the room's name
            // as their name.
            Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(string.Empty, wallSurface.Id, room.Name, "QM");
        }
        InstantiateRoom(room);
        Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Create));
    }

    /// <summary>
    /// 为房间 创建 房间墙面
    /// </summary>
    /// <param name="room"></param>
    public void CreateRoomWallFaces(Room room)
    {
        // Replaces any existing surface list and overwrites each wall's WallFaceId with a newly
        // generated surface id.
        room.WallSurfaces = new List<Wall>();
        foreach (Wall wall in room.Walls)
        {
            Wall wallSruface = new Wall()
            {
                Id = GUIDUtility.GUID,
                StartId = wall.StartId,
                StartVertex = wall.StartVertex,
                EndId = wall.EndId,
                EndVertex = wall.EndVertex,
                Width = wall.Width,
                Height = wall.Height
            };
            wall.WallFaceId = wallSruface.Id;
            room.WallSurfaces.Add(wallSruface);
        }
    }
    //删除房间 所在线段 相同的顶点
    static void DeleteSameVertex(ref List<MyVector2<Vector2>> wallList)
    {
        List<MyVector2<Vector2>> tempRawInfo = new List<MyVector2<Vector2>>();
        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i != j)
                {
                    if (wallList[i].x == wallList[j].x || wallList[i].x == wallList[j].y)
                    {
                        tempRawInfo.Add(wallList[j]);
                    }
                }
            }

            if (tempRawInfo.Count == 1)
            {
                if (MyMathf.Slope(wallList[i]) == MyMathf.Slope(tempRawInfo[0]))
                {
                    if (tempRawInfo[0].x == wallList[i].x)
                    {
                        wallList[i] = new MyVector2<Vector2>(tempRawInfo[0].y, wallList[i].y);
                    }
                    else if (tempRawInfo[0].y == wallList[i].x)
                    {
                        wallList[i] = new MyVector2<Vector2>(tempRawInfo[0].x, wallList[i].y);
                    }
                    wallList.Remove(tempRawInfo[0]);
                }
            }

            tempRawInfo.Clear();
        }

        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < wallList.Count; j++)
            {
                if (i != j)
                {
                    if (wallList[i].y == wallList[j].x || wallList[i].y == wallList[j].y)
                    {
                        tempRawInfo.Add(wallList[j]);
                    }
                }
            }

            if (tempRawInfo.Count == 1)
            {
                if (MyMathf.Slope(wallList[i]) == MyMathf.Slope(tempRawInfo[0]))
                {
                    if (tempRawInfo[0].x == wallList[i].y)
                    {
                        wallList[i] = new MyVector2<Vector2>(wallList[i].x, tempRawInfo[0].y);
                    }
                    else if (tempRawInfo[0].y == wallList[i].y)
                    {
                        wallList[i] = new MyVector2<Vector2>(wallList[i].x, tempRawInfo[0].x);
                    }
                    wallList.Remove(tempRawInfo[0]);
                }
            }

            tempRawInfo.Clear();
        }
    }

    /// <summary>
    /// 实例化 房间
    /// </summary>
    /// <param name="room"></param>
    public void InstantiateRoom(Room room) {
        if (room == null)
        {
            return;
        }
        // Naming the object after the room id lets DeleteRoom find it later under RoomsParent.
        GameObject obj = new GameObject(room.Id, typeof(MeshFilter), typeof(MeshRenderer), typeof(RoomView));
        obj.transform.parent = Singleton<DataController>.Instance.RoomsParent;
        obj.GetComponent<MeshRenderer>().material = new Material(roomMat);
        // Dictionary.Add throws if this room id is already registered for the current plan.
        rooms[HousePlanHelper.PlanInfo.Id].Add(room.Id, new RoomController(room, obj));
        EventDispatcher.TriggerEvent<string, string>(MyEventType.CreateRoom, HousePlanHelper.Plan.Id, room.Id);
    }

    /// <summary>
    /// 房间删除
    /// </summary>
    public void DeleteRoom(Room room)
    {
        if (room == null)
        {
            return;
        }
        // Paving, structural parts and the delete record are handled first, while the room is
        // still in the plan.
        HousePlanHelper.DeleteRoomPavingArea(room.Id);
        Singleton<StructuralPartManager>.Instance.DeleteStructuralParts(room.Id);
        Singleton<OperationHandler>.Instance.AddHandleDic(room.Id, new OperationHandler.Param(room, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Delete));
        deleteDeptend.Clear();
        for (int i = 0, toI = room.VertexIds.Count; i < toI; i++)
        {
            // Looks up each outline edge by a pair of consecutive vertex ids, wrapping the last to
            // the first; edges that have no wall are skipped.
            Wall wall = HousePlanHelper.Plan.GetWall(room.VertexIds[i], room.VertexIds[(i + 1) % toI]);
            if (wall == null)
            {
                continue;
            }
            int count = 0;
            // Looks for another room whose vertices include both ends of the wall, and stops the
            // outer loop at the first match by setting j to toJ. If two rooms share edge a-b,
            // deleting one room keeps wall a-b.
            for (int j = 0, toJ = HousePlanHelper.Plan.Rooms.Count; j < toJ; j++)
            {
                var pairRoom = HousePlanHelper.Plan.Rooms[j];
                if (pairRoom.Id == room.Id)
                {
                    continue;
                }
                for (int k = 0; k < pairRoom.VertexIds.Count; k++)
                {
                    if (pairRoom.VertexIds.Contains(wall.StartId) && pairRoom.VertexIds.Contains(wall.EndId))
                    {
                        count++; j = toJ;break;
                    }
                }
            }
            if (count == 0)
            {
                // The dependents are gathered before DeleteWall, while the wall and its surface
                // can still be found.
                Singleton<WallManager>.Instance.GetDeleteDepend(wall.Id, wall.WallFaceId, ref deleteDeptend.doorways, ref deleteDeptend.goods, ref deleteDeptend.lights);
                Singleton<WallManager>.Instance.DeleteWall(wall);
            }
        }
        HousePlanHelper.RemoveRoom(room);

        // No DeleteRoom event is raised while DataGenerator.loadBool is set.
        if (!Singleton<DataGenerator>.Instance.loadBool)
        {
            EventDispatcher.TriggerEvent(MyEventType.DeleteRoom, room.Id);
        }
        //删除房间物体
        if (Singleton<DataController>.Instance.RoomsParent.Find(room.Id) != null)
        {
            GameObject _go = Singleton<DataController>.Instance.RoomsParent.Find(room.Id).gameObject;
            if (_go != null)
            {
                GameObject.Destroy(_go);
            }
        }
        // Removing an id that isn't present does nothing, but the current plan's inner dictionary
        // must exist.
        rooms[HousePlanHelper.PlanInfo.Id].Remove(room.Id);
        // The plan centre and area are recalculated once the room is gone.
        Singleton<DataGenerator>.Instance.SetPlanCenter();
        Singleton<DataController>.Instance.UpdateArea();
    }

    /// <summary>
    /// 房间修改
    /// </summary>
    public void Modify(Room room)
    {
        // The room id must already be registered for the current plan. The plan is marked changed
        // even when room is null.
        if (room != null)
        {
            rooms[HousePlanHelper.PlanInfo.Id][room.Id].Modity(room);
        }
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// 房间 的创建
    /// </summary>
    public void ExecuteAdd(Room room)
    {

        // Creates the room straight away. The step stores a re-create action, which also calls
        // DrawDone, and a delete action.
        CreateRoom(room);
        Step<Room> step = new Step<Room>(room, r =>
        {
            CreateRoom(r);
            Singleton<DataGenerator>.Instance.DrawDone();
        }, r =>
        {
            DeleteRoom(r);
        });
        HousePlanHelper.UndoRedo.AddStep(step);
        HousePlanHelper.Plan.Changed = true;
    }

    //房间的删除
    public void ExecuteDelete(Room room)
    {
        // Clears the menu's selected room before the room goes away.
        DecorateMenuModel.curSelectRoomId = null;
        DeleteRoom(room);
        RoomEx roomEx = new RoomEx()
        {
            model = room
        };
        // Gathers the room's own decorations, then the wall dependents that DeleteRoom has just
        // put in deleteDeptend, into roomEx's own lists, and removes all of them from the plan.
        GetDecorateDepend(room, ref roomEx.deleteDepend.goods, ref roomEx.deleteDepend.lights);
        roomEx.deleteDepend.doorways.AddRange(deleteDeptend.doorways);
        roomEx.deleteDepend.goods.AddRange(deleteDeptend.goods);
        roomEx.deleteDepend.lights.AddRange(deleteDeptend.lights);
        roomEx.deleteDepend.RemoveFromPlan();
        // The actions use roomEx, which they capture; it is the same object as r.
        Step<RoomEx> step = new Step<RoomEx>(roomEx, r =>
        {
            DeleteRoom(r.model);
            roomEx.deleteDepend.RemoveFromPlan();
        }, r =>
        {
            CreateRoom(r.model);
            roomEx.deleteDepend.AddToPlan();
            Singleton<DataGenerator>.Instance.DrawDone();
        });
        HousePlanHelper.UndoRedo.AddStep(step);

        HousePlanHelper.Plan.Changed = true;
    }

    //修改
    public void ExecuteModify(Room source, Room expect)
    {
        // The step receives both room states and uses Modify as its apply action; the operation
        // record uses expect.
        HousePlanHelper.UndoRedo.AddStep(new Step<Room>(source, expect, Modify, true));
        Singleton<OperationHandler>.Instance.AddHandleDic(expect.Id, new OperationHandler.Param(expect, OperationHandler.HouseStruct.Room, OperationHandler.Operation.Modify));
        HousePlanHelper.Plan.Changed = true;
    }

    /// <summary>
    /// 获得房间内墙体
    /// </summary>
    /// <param name="room"></param>
    public List<Vector2> GetRoomInner(Room room)
    {
        // Uses the point at index 1 of each wall controller's vertex array, one point per wall in
        // room.Walls order; every wall must be registered for the current plan.
        Vector2 vector;
        List<Vector2> roomInner = new List<Vector2>();
        foreach (Wall item in room.Walls)
        {
            vector = Helper.Vec3ToVec2(Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][item.Id].wallVertArray[1]);
            roomInner.Add(vector);
        }
        return roomInner;
    }

    /// <summary>
    /// 获得房间外墙体
    /// </summary>
    /// <param name="room"></param>
    public List<Vector2> GetRoomOut(Room room)
    {
        Vector2 vector;
        List<Vector2> roomOut = new List<Vector2>();
        foreach (Wall item in room.Walls)
        {
            // GetRoomOut reads index 5 of the same array.
            vector = Helper.Vec3ToVec2(Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][item.Id].wallVertArray[5]);
            roomOut.Add(vector);
        }
        return roomOut;
    }

    /// <summary>
    /// Appends to the caller's lists instead of replacing them. A light is added when its Id equals
    /// the Id of any entry in goods, including entries the caller passed in.
    /// </summary>
    public void GetDecorateDepend(Room room, ref List<Goods> goods, ref List<Lighting> lights)
    {
        for (int i = HousePlanHelper.Plan.DecorateList.Count - 1; i >= 0; i--)
        {
            var _goods = HousePlanHelper.Plan.DecorateList[i];
            if (_goods.RoomId == room.Id)
            {
                goods.Add(_goods);
            }
        }
        for (int i = HousePlanHelper.Plan.Lights.Count - 1; i >= 0; i--)
        {
            var light = HousePlanHelper.Plan.Lights[i];
            for (int j = 0; j < goods.Count; j++)
            {
                if (light.Id == goods[j].Id)
                {
                    lights.Add(light);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Holds the parsed template asset. The indexer does a linear search on id and returns null
    /// when nothing matches.
    /// </summary>
    private class MyRooms
    {
        public room[] Room;

        public room this[int roomid] {
            get {
                for (int i = 0, toI = Room.Length; i < toI; i++)
                {
                    if (Room[i].id == roomid)
                    {
                        return Room[i];
                    }
                }
                return null;
            }
        }

        public class room
        {
            public int id;

            public IVector2[] data;
        }
    }

    /// <summary>
    /// Pairs a deleted room with its own DeleteDepend, so the undo step keeps its dependents apart
    /// from the shared deleteDeptend that later deletions refill.
    /// </summary>
    public class RoomEx
    {
        public Room model;

        public DeleteDepend deleteDepend;

        public RoomEx()
        {
            deleteDepend = new DeleteDepend();
        }
    }
}
