/*
 * Keeps the scene rooms of one house model in step with the plan data. RoomsManager builds Room
 * objects from plan outlines, refreshes their data, wall sides and decoration plans, and finds
 * rooms by id, point, wall or face name. Rooms must be added with CreateRoom before CreateRooms or
 * UpdateRoom reach them, because updates look each room up by id and use it directly. Each
 * decoration-plan refresh goes through ReflectionProbeManager, which keeps one realtime reflection
 * probe per room, named after the room, and re-renders it when asked. Parquer overlays a second
 * tiled material on a mesh and feeds a shader tile repeat counts, stretched edge segments and edge
 * angles; HomeItem holds a house type, a room and a plan.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;
/// <summary>
/// 房间数据管理查询器
/// </summary>
public class RoomsManager
{
	/// <summary>
	/// 所有房间
	/// </summary>
    public List<Room> Rooms;
    /// <summary>
    /// 所属的模型
    /// </summary>
    public HouseType housetype;
    public GameObject HouseFlag;
    /// <summary>
    /// Id of the current room, set by ChoiceRoom; an empty id never overwrites it.
    /// </summary>
    public string curroom;
    /// <summary>
    /// Holds one reflection probe per room; it is created only by the HouseType constructor.
    /// </summary>
    public ReflectionProbeManager probesmanager;

    /// <summary>
    /// 创建房间管理器
    /// </summary>
    public RoomsManager()
    {
		  
    }


    /// <summary>
    /// Only this constructor creates the room list and the probe manager; with the parameterless
    /// one, Rooms and probesmanager stay null and most methods here would throw.
    /// </summary>
    public RoomsManager(HouseType _housetype)
    {
        this.housetype = _housetype;
        Rooms = new List<Room>();
        // The probe manager gets this instance back so it can look up rooms by name when it
        // refreshes probes.
        probesmanager = new ReflectionProbeManager(this);
    }

    /// <summary>
    /// 另存方案，设置所有房间的方案名称
    /// </summary>
    /// <param name="name"></param>
    public void SaveAs(string name)
    {
        // Overwrites the plan name on every room's decorate plan; an empty Rooms list changes
        // nothing.
        foreach (Room room in Rooms)
        {
            room.decorateplan.planname = name;
        }
    }

    /// <summary>
    /// 创建一个房间
    /// </summary>
    /// <param name="roomid"></param>
    public void CreateRoom(string roomid)
    {
        // The plan outline is fetched before the Room is built; the id is stored as roomname,
        // which every later lookup matches against.
        Vector3[] roomvector = GetRoomVectors(roomid);
        Rooms.Add(new Room(roomvector, roomid, this));
    }

    /// <summary>
    /// 创建所有房间
    /// </summary>
    public void CreateRooms()
    {
        // Plan rooms are matched to scene rooms by id, so each one must already have a Room from
        // CreateRoom.
        foreach (Lanvafen.MelvoVio.Models.Room mroom in DataManager.CurPlan.Rooms)
        {
            UpdateRoomData(mroom);
        }
		// An empty id makes UpdateDecoratePlan walk every room and recompute areas and probes,
		// plus version data when DataManager.Version is 1.
		UpdateDecoratePlan (string.Empty);
    }
    /// <summary>
    /// 更新一个房间
    /// </summary>
    /// <param name="roomid"></param>
    public void UpdateRoom(string roomid, int t = 0)
    {
        // With a single string argument, C# overload resolution picks the private
        // UpdateRoom(string), which needs no default argument, so this is not a recursive call.
        UpdateRoom(roomid);
        // After this room's own update, every other room rebuilds its side list from the current
        // plan data.
        UpdateSidesofRooms(roomid);
    }
    private void UpdateRoom(string roomid)
    {
        // Plan data is fetched by id through DataManager; UpdateRoomData ignores a null result,
        // but UpdateDecoratePlan still runs for the id.
        UpdateRoomData((Lanvafen.MelvoVio.Models.Room)DataManager.GetData("FindRoom", roomid));
        UpdateDecoratePlan(roomid);        
    }
    /// <summary>
    /// 更新房间数据
    /// </summary>
    /// <param name="roomid"></param>
    private void UpdateRoomData(Lanvafen.MelvoVio.Models.Room mroom)
    {
        if (mroom == null)
            return;
        // The scene room must already exist. A room with no items in DataManager is flagged as
        // first-time, so a freshly drawn room with zero items gets Isfirst = true.
        Room room = FindRoom(mroom.Id);
        // 是否是新的房间
        if (DataManager.GetRoomItems(mroom.Id).Count == 0)
            room.Isfirst = true;
        else
            room.Isfirst = false;
        room.GetRoomType();
        // Floor data and ceiling are both rebuilt from the room's current plan outline, looked up
        // by roomname.
        room.RenewRoomData(GetRoomVectors(room.roomname));
        room.RenewCeiling(GetRoomVectors(room.roomname));
		// Each data update resets the plan name to the house id, replacing any name set by SaveAs.
		room.decorateplan.planname = housetype.houseid;
		// The side list is rebuilt last, from the plan room's wall surfaces.
		UpdateSidesofRoom (mroom, room);
    }
    /// <summary>
    /// 更新紧邻的房间
    /// </summary>
    /// <param name="roomid"></param>
    private void UpdateSidesofRooms(string roomid)
    {
        // Skips the room that was just updated, because it already rebuilt its sides in
        // UpdateRoomData.
        foreach (Room r in Rooms)
        {
            if (r.roomname != roomid)
                UpdateSidesofRoom((Lanvafen.MelvoVio.Models.Room)DataManager.GetData("FindRoom", r.roomname), r);
        }
    }
    private void UpdateSidesofRoom(Lanvafen.MelvoVio.Models.Room mroom, Room room)
    {

        // The old side list is cleared first so that repeated updates do not add the same sides
        // again.
        room.ClearList();
        // Every wall surface is compared with every map side by id, and each match is passed to
        // the room, so the cost grows with walls times sides.
        foreach (Lanvafen.MelvoVio.Models.Wall wall in mroom.WallSurfaces)
        {
            foreach (Map_Side mside in housetype.mapsides)
            {
				if (mside.wpm.id == wall.Id)
					room.RoomSides (mside);
            }
        }
    }
    /// <summary>
    /// 更新房间方案
    /// </summary>
    /// <param name="roomid"></param>
    public void UpdateDecoratePlan(string roomid)
    {
        // A non-empty id refreshes one room; an empty id refreshes all of them.
        if (roomid != string.Empty)
        {
            // Unknown ids are ignored.
            Room r = FindRoom(roomid);
            if (r != null)
			{
				// Only the single-room path calls PreRenew before recomputing the area.
				r.PreRenew ();
                r.GetRoomMaxArea(true);
                // Creates the room's probe, or moves, resizes and re-renders it if a probe with
                // that name already exists.
                probesmanager.CreadeProbe(r);
            }
        }
        else
        {
            foreach (Room r in Rooms)
            {

                r.GetRoomMaxArea(true);
                probesmanager.CreadeProbe(r);
                // The extra version 1 update runs only on the all-rooms path.
                if (DataManager.Version == 1)
                    r.decorateplan.UpdateVersionData();
            }
        }
    }

    public void RemoveRooms()
    {
        // DeleteRoom removes each room from Rooms, so the loop walks a copy of the list; the second
        // loop then destroys whatever is still in the list.
        foreach (Room r in Rooms.ToList())
        {
            DeleteRoom(r);
        }
        for (int i = 0; i < Rooms.Count; i++)
        {
            Rooms[i].Destroy();
        }
        Rooms.Clear();
    }

    /// <summary>
    /// 删除指定房间
    /// </summary>
    /// <param name="roomid"></param>
    public void DeleteRoom(string roomid)
    {
        // Removes the probe, then the list entry, then the scene objects; an unknown id does
        // nothing.
        Room room = FindRoom(roomid);
        if (room != null)
        {
            probesmanager.DeleteProbe(roomid);
            Rooms.Remove(room);
            room.Destroy();
            room = null;
        }
    }

    public void DeleteRoom(Room room)
    {
        // isdelete is true only while ClearDecorate runs and is reset before the room is removed
        // and destroyed by id.
        room.isdelete = true;
        room.ClearDecorate();
        room.isdelete = false;
        DeleteRoom(room.roomname);
        probesmanager.DeleteProbe(room.roomname);
    }

    /// <summary>
    /// 清除房间
    /// </summary>
    private void ClearRooms()
    {
        // Destroys every room and empties the list without touching probes, unlike RemoveRooms.
        foreach (Room r in Rooms)
        {
            r.Destroy();
        }
        Rooms.Clear();
    }

    public void ChoiceRoom(string lassid, string curid)
    {
        // An empty curid leaves curroom unchanged.
        if (curid != string.Empty)
        {
            curroom = curid;
        }
    }

    /// <summary>
    /// 查找房间
    /// </summary>
    /// <param name="roomid"></param>
    /// <returns></returns>
    public Room FindRoom(string roomid)
    {
        // Returns the first room whose roomname equals the id, or null if there is none.
        return Rooms.Find(
            delegate(Room room)
            {
                return room.roomname == roomid;
            }
            );
    }

    /// <summary>
    /// 查找点在那个房间内
    /// </summary>
    /// <returns>The room by point.</returns>
    public Room FindRoomByPoint(Vector3 point)
    {
        // Tests the point against each room outline in list order and returns the first hit, so
        // where outlines overlap the earlier room wins; returns null if the point is in none.
        foreach (Room item in Rooms)
        {
            if (Common.IsInsidePolygon(point, item.roomvectors))
            { 
                return item;
            }
        }
        return null;
    }
    /// <summary>
    ///  寻找墙面属于某个房间
    /// </summary>
    /// <returns>The room of wall.</returns>
    /// <param name="wallid">Wallid.</param>
    public Room FindRoomOfWall(string wallid)
    {
        foreach (Room item in Rooms)
        {
            // The first room that claims the wall is returned; null if none does.
            if (item.IsWallofRoom(wallid))
                return item;
        }
        return null;
    }

    private List<Map_Node> GetMinPathBFS(Graph<Map_Node> graph, Map_Node orinode, Map_Node decnode, int nside)
    {
        // Clears visited on every graph node so flags left by an earlier search do not block this
        // one.
        foreach (var item in graph.items)
        {
            item.data.visited = false;
        }
        List<Map_Node> result = new List<Map_Node>();
        List<Map_Node> queue = new List<Map_Node>();
        if (!orinode.visited)
        {
            queue.Add(orinode);
            while (queue.Count != 0)
            {
                // The List is used first in, first out: the head is taken off and marked visited.
                Map_Node node = queue[0];
                queue.Remove(node);
                node.visited = true;
                if (node == decnode)
                {
                    // Follows front pointers back to the origin, so the list runs from decnode to
                    // orinode; a path A to B to C yields [C, B, A].
                    while (node != orinode)
                    {
                        result.Add(node);
                        node = node.front;
                    }
                    result.Add(orinode);
                    return result;
                }
                else
                {
					Map_Side[] sides = node.belongtos.ToArray();
                    for (int i = 0; i < sides.Length; i++)
                    {
                        // The side whose id is nside is never crossed; each unvisited neighbour
                        // records this node as its parent in front.
                        if (sides[i].sideid != nside)
                        {
                            Map_Node _node = sides[i].GetNextNode(node);
                            if (!_node.visited)
                            {
                                _node.front = node;
                                queue.Add(_node);
                            }
                        }
                    }
                }
            }
        }
        // Reached only when decnode is never dequeued, which returns an empty list.
        return result;
    }

    /// <summary>
    /// 最小房间是否存在
    /// </summary>
    /// <param name="_newroom"></param>
    /// <returns></returns>
    private bool IsContain(Map_Node[] _newroom)
    {
        bool result = false;
        foreach (Room room in Rooms)
        {
            Map_Node[] roomnodes = room.roomnodes;
            // A room counts as already present when it has the same node count and each new node
            // appears among its nodes, in any order; new {A, B, C} matches an existing {C, A, B}.
            if (roomnodes.Length == _newroom.Length)
            {
                List<Map_Node> currminroom = new List<Map_Node>();
                currminroom.AddRange(roomnodes);
                List<Map_Node> newminroom = new List<Map_Node>();
                newminroom.AddRange(_newroom);
                if (IsContain(currminroom, newminroom))
                    return true;
            }
        }
        return result;
    }
    private bool IsContain(List<Map_Node> curroom, List<Map_Node> newroom)
    {
        // Fails on the first new node that curroom lacks; an empty newroom returns true.
        foreach (Map_Node item in newroom)
        {
            if (!curroom.Contains(item))
                return false;
        }
        return true;
    }

    private List<int> GetMinPath(Map_Node map_Node, Map_Node orinode, int nside)
    {
		// Depth-first: it first looks for a side leading straight to orinode, other than the side
		// it arrived through.
		Map_Side[] sides = map_Node.belongtos.ToArray();
        for (int i = 0; i < sides.Length; i++)
        {
            if (sides[i].sideid != nside && sides[i].GetNextNode(map_Node) == orinode)
            {
                List<int> tj = new List<int>();
                tj.Add(sides[i].sideid);
                return tj;
            }
        }
        // Otherwise it recurses into each neighbour and passes along the side just taken as the
        // one not to cross back; only that one side is excluded, not earlier nodes.
        for (int i = 0; i < sides.Length; i++)
        {
            if (sides[i].sideid != nside)
            {
                List<int> tj = GetMinPath(sides[i].GetNextNode(map_Node), orinode, sides[i].sideid);
                if (tj != null)
                {
                    // Side ids are appended as the recursion unwinds, so the list starts with the
                    // side that reaches orinode. Going from map_Node to B by side 1 and then from
                    // B to orinode by side 2 gives [2, 1].
                    tj.Add(sides[i].sideid);
                    return tj;
                }
            }
        }
        // null means no neighbour led back to orinode.
        return null;
    }

    /// <summary>
    /// 模型指定房间的点
    /// </summary>
    /// <returns>The room nodes.</returns>
    /// <param name="id">Identifier.</param>
    public Vector3[] GetRoomVectors(string id)
    {
		// The plan outline is 2D; its y becomes world z and the height is set to 0, which puts the
		// outline on the floor plane, so (3, 4) becomes (3, 0, 4).
		Vector2[] _vecs = HousePlanHelper.GetRoomMeshV (id);
		Vector3[] vecs = new Vector3[_vecs.Length];
		for (int i = 0; i < vecs.Length; i++) {
			vecs [i].x = _vecs [i].x;
			vecs [i].z = _vecs [i].y;
			vecs [i].y = 0;
		}
		return vecs;
    }

    private Vector3 GetCenter(WALL[] _walls)
    {
        // Collects each wall's position and lets Common.GetCenter reduce them to a single point.
        Vector3[] _vecs = new Vector3[_walls.Length];
        for (int i = 0; i < _walls.Length; i++)
        {
            _vecs[i] = _walls[i].wallposition;
        }
        return Common.GetCenter(_vecs);
    }

    internal WallFace FindFace(string name)
    {
        // Asks each room in turn and returns the first face found, or null.
        foreach (Room item in Rooms)
        {
            WallFace wf = item.FindFace(name);
            if (wf != null)
                return wf;
        }
        return null;
    }
}

/// <summary>
/// 房间内的物品
/// </summary>
public class HomeItem : IHome
{
    /// <summary>
    /// 所属房间信息
    /// </summary>
    HouseType housetype;
    /// <summary>
    /// 所属的房间
    /// </summary>
    Room room;
    /// <summary>
    /// 所属的方案
    /// </summary>
    DecoratePlan decorteplan;
    /// <summary>
    /// The constructor sets none of the three references.
    /// </summary>
    public HomeItem()
    {
    }
}
internal class Parquer
{
    public Parquer()
    {

    }
    /// <summary>
    /// Fraction of the mesh's x and z extent that one tile covers, computed by TransVec2UV.
    /// </summary>
    Vector2 tesizeuv;//瓷砖砖平铺的个数
    /// <summary>
    /// One entry per UV point: the segment from that point to the next, stretched by sidewidth at
    /// both ends.
    /// </summary>
    Vector4[] SidesArray;  // 复合多边形边数组
    /// <summary>
    /// One value per edge of the mesh vertices, each 0, 90, 180 or 270, from GetAngleArray.
    /// </summary>
    float[] anglesarray;  // 复合多边形角度
    Material ma;
    public void StartParquer(GameObject _ob, Texture boundary)
    {
        // The object passed in replaces the one found by name at construction.
        ob = _ob;
        ma = Resources.Load<Material>(@"Materials/Parquer");
        ma.SetTexture("_MainTex", boundary);
        // The existing material stays at index 0 and the parquer material goes to index 1, which
        // matches materialindex and the index RemoveParquer removes.
        Material[] _materials = new Material[] {
            ob.GetComponent<Renderer>().material,  ma
        };
        ob.GetComponent<Renderer>().materials = _materials;
        Vector3[] vecs = ob.GetComponent<MeshFilter>().mesh.vertices;
        // tesize is in centimetres; dividing by 100 gives metres, e.g. 250 becomes 2.5. The
        // point's x and z are passed on, matching the x and z used for the mesh bounds.
        Vector3 tilepoint = new Vector3(tesize.x / 100, 0, tesize.y / 100) + ob.transform.position;
        // With tesize 250 by 250 and a mesh spanning 0 to 5 in x and z on an object at the origin,
        // tilepoint.x is 2.5 and tesizeuv becomes (0.5, 0.5).
        tesizeuv = TransVec2UV(vecs, new Vector2(tilepoint.x, tilepoint.z));
        SidesArray = GetSideArrayFromUV(ob);
        anglesarray = GetAngleArray(ob, vecs);
        // Shader parameters are set last, once the arrays they use are filled.
        SetShaderParm(ob);
    }
    /// <summary>
    /// 设置瓷砖参数
    /// </summary>
    void SetShaderParm(GameObject ob)
    {
        // Writes to the renderer material at materialindex, the one StartParquer added.
        Material parquermaterial = ob.GetComponent<MeshRenderer>().materials[materialindex];
        parquermaterial.SetFloat("_Width", sidewidth);
        parquermaterial.SetInt("_ArrayCount", SidesArray.Length);
        parquermaterial.SetFloatArray("_anglesarray", anglesarray);
        parquermaterial.SetVectorArray("_sidesarray", SidesArray);
        SetScale(parquermaterial);

    }
    /// <summary>
    /// 设置指定的瓷砖
    /// </summary>
    void SetScale(Material parquermaterial)
    {
        parquermaterial.SetVector("_Scale", scale);
        // The repeat count is the scaled span divided by one tile's fraction: with the default
        // scale (0.1, 0.1, 0.9, 0.9) and tesizeuv (0.5, 0.5) it gives 0.8 / 0.5 = 1.6 on each
        // axis; z and w are fixed at 2.
        Vector4 vector4 = new Vector4((scale.z - scale.x) / tesizeuv.x, (scale.w - scale.y) / tesizeuv.y, 2, 2); 
        parquermaterial.SetVector("_RepeatCount", vector4);
    }
    /// <summary>
    /// 用转换后的顶点坐标即网格的UV坐标得到边界离散数组
    /// </summary>
    /// <returns>The side array from U.</returns>
    /// <param name="ob">Ob.</param>
    Vector4[] GetSideArrayFromUV(GameObject ob)
    {
        // The UVs are read in stored order and treated as a closed outline whose last point joins
        // the first.
        Vector2[] uv = ob.GetComponent<MeshFilter>().mesh.uv;
        Vector4[] Sides = new Vector4[uv.Length];
        for (int i = 0; i < uv.Length; i++)
        {
            int thenext = i + 1;
            int themore = thenext + 1;
            if (themore == uv.Length)
                themore = 0;
            // Past the last point, the next index wraps to 0.
            if (thenext == uv.Length)
            {
                thenext = 0;
                themore = 1;
            }
            Vector2 auvs = Vector2.zero;
            // Each axis gets -1, 0 or 1 from the direction between this point and the next. Scaled
            // by sidewidth, it moves the start back and the end forward, so (0,0) to (1,0) with
            // sidewidth 0.03 becomes (-0.03, 0, 1.03, 0).
            if (uv[i].x < uv[thenext].x)
            {
                auvs.x = -1;
            }
            else if (uv[i].x > uv[thenext].x)
            {
                auvs.x = 1;
            }
            if (uv[i].y < uv[thenext].y)
            {
                auvs.y = -1;
            }
            else if (uv[i].y > uv[thenext].y)
            {
                auvs.y = 1;
            }
            auvs = auvs * sidewidth;
            Sides[i] = new Vector4(uv[i].x, uv[i].y, uv[thenext].x, uv[thenext].y) +
                        new Vector4(auvs.x, auvs.y, -auvs.x, -auvs.y);

        }
        return Sides;
    }
    /// <summary>
    /// 离散的边角度
    /// </summary>
    /// <returns>The angle array.</returns>
    /// <param name="ob">Ob.</param>
    float[] GetAngleArray(GameObject ob, Vector3[] vers)
    {
        // One angle per edge, running from each vertex to the next and wrapping at the end.
        float[] allvec = new float[vers.Length];
        for (int i = 0; i < vers.Length; i++)
        {
            int index1 = i + 1;
            if (index1 == vers.Length)
                index1 = 0;
            Vector3 dd = vers[index1] - vers[i];
            Vector3 point = (vers[index1] + vers[i]) / 2;
            // Vector3.Angle returns 0 to 180 degrees against the x axis, so 0 or 180 means the
            // edge runs along x; any other angle takes the first branch.
            float angle = Vector3.Angle(dd, Vector3.right);
            if (angle < 180 && angle > 0)
            {
                // Tests a point 0.1 past the edge midpoint in x: inside gives 90, outside gives
                // 270.
                point.x += 0.1f;
                if (IsInsidePolygon(point, vers))//左边
                {
                    allvec[i] = 90;
                }
                else
                {
                    allvec[i] = 270;
                }
            }
            else
            {
                // For edges along x the test point moves 0.1 in z instead: inside gives 0, outside
                // gives 180.
                point.z += 0.1f;
                if (IsInsidePolygon(point, vers))//上面
                {
                    allvec[i] = 0;
                }
                else
                {
                    allvec[i] = 180;
                }
            }
        }
        return allvec;
    }
    /// <summary>
    /// 射线法，判断点与多边形的位置关系，用于遮罩
    /// </summary>
    /// <returns><c>true</c> if this instance is inside polygon the specified point polygonvectors; otherwise, <c>false</c>.</returns>
    /// <param name="point">Point.</param>
    /// <param name="polygonvectors">Polygonvectors.</param>
    public bool IsInsidePolygon(Vector3 point, Vector3[] polygonvectors)
    {
        // Ray casting in the x-z plane: it counts edges that cross the line z = point.z to the
        // left of the point, and an odd count means inside.
        int nPoint = polygonvectors.Length;
        int i, j = nPoint - 1;
        bool bInside = false;
        for (i = 0; i < nPoint; j = i++)
        {
            // The half-open z test counts a vertex on the line for only one of its two edges and
            // skips edges parallel to x, so the division below never has a zero denominator.
            if (((polygonvectors[i].z < point.z) && (point.z <= polygonvectors[j].z)) ||
                ((polygonvectors[j].z < point.z) && (point.z <= polygonvectors[i].z)))
            {
                float x = polygonvectors[i].x + (point.z - polygonvectors[i].z) / (polygonvectors[j].z - polygonvectors[i].z)
                        * (polygonvectors[j].x - polygonvectors[i].x);
                // A point within 0.000002 of the crossing lies on the edge and counts as inside.
                if (Mathf.Abs(x - point.x) < 0.000002f)
                {
                    return true;
                }
                if (x < point.x)
                {
                    bInside = (bInside == false);
                }
            }
        }
        return bInside;
    }
    public void RemoveParquer()
    {
        // Removes the material at index 1, the one StartParquer added, so the renderer must still
        // have it.
        List<Material> ll = ob.GetComponent<Renderer>().materials.ToList();
        ll.RemoveAt(1);
        ob.GetComponent<Renderer>().materials = ll.ToArray();
    }

    /// <summary>
    /// 找出离散点中最大距离的属性
    /// </summary>
    /// <returns>The size vector2.</returns>
    /// <param name="vectors">Vectors.</param>
    /// <param name="v">V.</param>
    Vector2 TransVec2UV(Vector3[] vectors, Vector2 v)
    {
        // The vertices' x and z form the 2D bounds.
        Vector2[] minmaxs = GetMinMaxXY(vectors);
        float fx = minmaxs[1].x - minmaxs[0].x;
        float fy = minmaxs[1].y - minmaxs[0].y;
        // As a side effect, the bounds' size is stored in areasize.
        areasize = new Vector2(fx, fy);
        Vector2 uv = Vector2.zero;
        // Normalises v into the bounds, so an x of 2.5 in bounds 0 to 5 gives 0.5.
        uv.x = (v.x - minmaxs[0].x) / (fx);
        uv.y = (v.y - minmaxs[0].y) / (fy);
        return uv;
    }
    /// <summary>
    /// 返回离散点最大最小的值
    /// </summary>
    /// <returns>The minmax xy.</returns>
    /// <param name="vectors">Vectors.</param>
    Vector2[] GetMinMaxXY(Vector3[] vectors)
    {
        Vector2[] result = new Vector2[2];
        // Min is seeded from vertex 0 and max from vertex 1 before the loop scans all vertices, so
        // at least two vertices are needed.
        result[0] = new Vector2(vectors[0].x, vectors[0].z);
        result[1] = new Vector2(vectors[1].x, vectors[1].z);
        for (int i = 0; i < vectors.Length; i++)
        {
            result[0].x = vectors[i].x < result[0].x ? vectors[i].x : result[0].x;
            result[0].y = vectors[i].z < result[0].y ? vectors[i].z : result[0].y;
            result[1].x = vectors[i].x > result[1].x ? vectors[i].x : result[1].x;
            result[1].y = vectors[i].z > result[1].y ? vectors[i].z : result[1].y;
        }
        return result;
    }
    /// <summary>
    /// Field initialisers run at construction, so creating a Parquer looks up an object named Quad;
    /// StartParquer replaces it.
    /// </summary>
    GameObject ob = GameObject.Find(@"Quad");
    /// <summary>
    /// Tiled area as fractions of the bounds: x and y are the left and bottom edges adjusted in
    /// OnGUI, z and w the right and top.
    /// </summary>
    Vector4 scale = new Vector4(0.1f, 0.1f, 0.9f, 0.9f);
    int materialindex = 1;
    /// <summary>
    /// Tile size in centimetres, divided by 100 in StartParquer.
    /// </summary>
    Vector2 tesize = new Vector2(250, 250);
    Vector2 areasize = new Vector2(5, 5);
    /// <summary>
    /// Padding added to both ends of each side segment, in UV units.
    /// </summary>
    float sidewidth = 0.03f;
    public void OnGUI()
    {
        GUI.BeginGroup(new Rect(50, 50, 200, 500));
        if (GUI.Button(new Rect(50, 10, 50, 50), @"+"))
        {
            // The "+" button lowers the left edge by 0.1, which widens the tiled area; it stops at
            // 0.
            scale.x -= 0.1f;
            if (scale.x <= 0)
                scale.x = 0;
            
        }
        if (GUI.Button(new Rect(110, 10, 50, 50), @"-"))
        {
            // The "-" button raises the left edge by 0.1; it stops at 1.
            scale.x += 0.1f;
            if (scale.x >= 1)
                scale.x = 1;
        }
        GUI.Label(new Rect(10, 15, 30, 40), @"左侧缩放");
        if (GUI.Button(new Rect(50, 70, 50, 50), @"+"))
        {
            // The same pair of buttons does this for the bottom edge.
            scale.y -= 0.1f;
            if (scale.y <= 0)
                scale.y = 0;
        }
        if (GUI.Button(new Rect(110, 70, 50, 50), @"-"))
        {
            scale.y += 0.1f;
            if (scale.y >= 1)
                scale.y = 1;
        }
        GUI.Label(new Rect(10, 75, 30, 40), @"下侧缩放");
        GUI.EndGroup();
        // GUI.changed is set when a button was pressed during this pass, so the new scale is
        // pushed to the shader only after a change.
        if (GUI.changed)
            SetScale(ob.GetComponent<MeshRenderer>().materials[materialindex]);
    }
}
public class ReflectionProbeManager
{
    RoomsManager roomsmanager;
    /// <summary>
    /// Probes are matched to rooms by GameObject name, which is the room's roomname.
    /// </summary>
    List<ReflectionProbe> Probes=new List<ReflectionProbe>();

    public ReflectionProbeManager()
    {

    }

    public ReflectionProbeManager(RoomsManager rm)
    {
        roomsmanager = rm;
    }
    public void CreadeProbe(Room room)
    {
        // An existing probe for the room is only refreshed, so repeated calls do not create a
        // second one.
        if (FindProbe(room.roomname))
        {
            RefreshProbe(room.roomname);
            return;
        }
        // The probe object is named after the room; FindProbe and RefreshProbe rely on that name.
        GameObject probe = new GameObject(room.roomname);
        probe.Parent(HouseType.House + "/Probes");
        // Placed at the room centre, raised by half the house height.
        probe.transform.position = room.center + new Vector3(0, HouseType.Height * 0.5f, 0);
        ReflectionProbe reflection = probe.AddComponent<ReflectionProbe>();
        // The box is 0.1 larger than the room on each axis and is used with the box projection set
        // below.
        reflection.size = room.roomsize + Vector3.one * 0.1f;
        reflection.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
        // Realtime mode with scripted refresh means the probe renders only when RenderProbe is
        // called, which happens in RefreshProbe and not here.
        reflection.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting;
        reflection.timeSlicingMode = UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        reflection.intensity = 1;
        reflection.cullingMask = -285213217;
        reflection.boxProjection = true;
        Probes.Add(reflection);
        // Gives the room a callback for refreshing probes by name.
        room.RefreshProbe = RefreshProbe;
    }
    public void DeleteProbe(string name)
    {
        ReflectionProbe reflection = FindProbe(name);
        // Unity's bool conversion treats null and destroyed probes as false, so an unknown name
        // does nothing.
        if (reflection)
        {
            Probes.Remove(reflection);
            GameObject.Destroy(reflection.gameObject);
        }
    }
    /// <summary>
    /// 刷新单个反射球
    /// </summary>
    /// <param name="name"></param>
    public void RefreshProbe(string name)
    {
        // An empty name refreshes every probe.
        if (name == string.Empty)
        {
            foreach (var probe in Probes)
            {
                RefreshProbe(probe);
            }
        }
        else
        {
            ReflectionProbe reflection = FindProbe(name);
            RefreshProbe(reflection);
        }
    }
    private void RefreshProbe(ReflectionProbe probe)
    {
        // Finds the room by the probe's object name.
        Room room = roomsmanager.FindRoom(probe.transform.name);
        probe.transform.position = room.center + new Vector3(0, HouseType.Height * 0.5f, 0);
        // When the house object sits at z 1000 or beyond, the probe is shifted by 1000 in z as
        // well.
        if (roomsmanager.housetype.HouseObj.transform.position.z >= 1000)
        {
            probe.transform.position += new Vector3(0, 0, 1000);
        }
        probe.size = room.roomsize + Vector3.one * 0.1f;
        // Re-renders the probe now that its position and size are updated.
        probe.RenderProbe();
    }
    private ReflectionProbe FindProbe(string name)
    {
        // Returns the first probe whose name equals the given name, or null.
        return Probes.Find(ob => ob.name == name);
    }
}
