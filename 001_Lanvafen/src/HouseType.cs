/*
 * Builds a house's wall geometry from the wall records held by DataManager and keeps its doorways
 * in step with the rooms' decorate plans. HouseTypeConstruct runs a fixed order: ConfigToSides1
 * wraps each wall record in a Map_Side, GetNetMap3 merges endpoints that nearly coincide into
 * shared Map_Node vertices of a Graph, HouseParam sizes and places a floor object, and
 * WallFactory1 builds one WinDoorWall per side and closes it against its collinear neighbours. The
 * doorway methods map a data wall id to a wall face id, edit that wall, then ask the owning room
 * and each room of its closed walls to refresh. The static fields (Height, housetypecenter,
 * housetypesize, House) are shared by every instance and overwritten by the latest build.
 */
using House.Wall;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using Doorway = Lanvafen.MelvoVio.Models.Doorway;
using HousePlan = Lanvafen.MelvoVio.Models.HousePlan;
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;

public class HouseType
{
    public List<WALL> walls;
    public GameObject HouseObj;
    public string houseid;
    /// <summary>
    /// Overwritten in GetCenter with DataManager.GetHouseHeight() on every build, so 2.9 holds only
    /// until the first HouseParam.
    /// </summary>
    public static float Height = 2.9f;
    public static Vector3 housetypecenter;
    public static Vector3 housetypesize;
    public static string housename;
    public static string currenroomid;
    /// <summary>
    /// Scene path "Homes/&lt;plan id&gt;", set by InitHouse and SaveAs so other code can locate the
    /// current house object by name.
    /// </summary>
    public static string House = "111";
    public static bool readfile;
    /// <summary>
    /// Rebuilt from scratch in VerteiesClose1 on each construction.
    /// </summary>
    Graph<Map_Node> Graph;

    public List<Map_Side> mapsides = new List<Map_Side>();
    public GameObject vfloor;
    GameObject floor;
    GameObject ceiling;
    /// <summary>
    /// Set after a merge has removed nodes from mapvecteies, so the merge loop restarts from index
    /// 0 instead of skipping shifted entries.
    /// </summary>
    bool removed;
    public float storeyheight = 2.9f;

    /// <summary>
    /// Flat list of both endpoints of every side; merged nodes are removed from it as their
    /// replacement vertex is made.
    /// </summary>
    List<Map_Node> mapvecteies = new List<Map_Node>();

    public HouseType()
    {
        walls = new List<WALL>();
        // Captured from the static Floor and Ceiling holders at construction time.
        floor = Floor.floor;
        ceiling = Ceiling.ceiling;
    }
    #region 绘制房格 With Editer

    public void InitHouse(string planname)
    {
        // Reuses an object already under "Homes" with this name, otherwise instantiates the
        // "Perfab/House" prefab.
        HouseObj = GameObject.Find("Homes/" + planname)??UnityEngine.Object.Instantiate((GameObject)Resources.Load("Perfab/House"));
        HouseObj.transform.position += new Vector3(0, 0, 1000);
        HouseObj.name = planname;
        HouseObj.Parent("Homes");
        HouseObj.NewChild("Faces");
        houseid = planname;
        House = "Homes/" + planname;

    }

    public void HouseTypeConstruct(string name)
    {
        CreateHouse(name);
    }

    private void CreateHouse(string name)
    {
        // Order matters: sides must exist before their endpoints are merged, and merged vertices
        // plus SetParam must be done before walls are built from the sides.
        ConfigToSides1();
        GetNetMap3();
        HouseParam();
        WallFactory1();
    }

    private void HouseParam()
    {
        // GetCenter also sets Height, storeyheight and housetypesize as side effects, so the
        // scaling below depends on this call coming first.
        housetypecenter = GetCenter(mapsides.ToArray());
        if (!vfloor)
        {
            // Cloned from the scene's "Main/floor" only once per instance; later builds just
            // rescale and move the same clone.
            vfloor = UnityEngine.Object.Instantiate(GameObject.Find("Main/floor"));
            vfloor.name = "floor";
            vfloor.transform.parent = HouseObj.FindChild("Floor").transform;
        }

        // Width rounds up then adds half a unit, depth adds half before rounding: size x 7.2 gives
        // 8.5, size z 5.3 gives ceil(5.8) = 6, placed in the y scale.
        vfloor.transform.localScale = new Vector3(Mathf.CeilToInt(housetypesize.x) + 0.5f, Mathf.CeilToInt(housetypesize.z + 0.5f), 1);
        vfloor.transform.position = housetypecenter + new Vector3(0, -0.5f, 0);
    }

    /// <summary>
    /// Renames only; the walls and sides already built are left as they are.
    /// </summary>
    public void SaveAs(string planid)
    {
        HouseObj.name = planid;
        houseid = planid;
        House = "Homes/" + planid;
    }

    public void RemoveHouse()
    {

        if (HouseObj != null)
        {
            ClearHouse();
            UnityEngine.Object.Destroy(HouseObj);
            HouseObj = null;
        }
    }

    /// <summary>
    /// Destroys every wall and empties both lists but keeps HouseObj; does nothing when HouseObj is
    /// null.
    /// </summary>
    public void ClearHouse()
    {
        if (HouseObj != null)
        {
            for (int i = 0; i < walls.Count; i++)
            {
                walls[i].Destroy();
                walls[i] = null;
            }
            walls.Clear();
            mapsides.Clear();
        }
    }
    public void PreDestroy()
    {
        // changplan is held false only while the house is removed, and is set true afterwards
        // whatever it was before.
        DecoratePlan.changplan = false;
        RemoveHouse();
        DecoratePlan.changplan = true;
    }
    public void UIInit()
    {

    }
    public void OnReturn()
    {
    }
    #endregion


    public void ConfigToSides1()
    {
        mapsides.Clear();
        // The count comes back as an object and is cast to int; each index is then fetched with
        // GetRemoteWallData, and the list is cleared first so rebuilds do not duplicate sides.
        int wallcount =(int)DataManager.GetData("GetWallCount", null);
        for (int i = 0; i < wallcount; i++)
        {
            WallParameter _wall = DataManager.GetRemoteWallData(i);
            Map_Side mapside = new Map_Side(_wall);
            mapsides.Add(mapside);
        }
    }


    public void WallFactory1()
    {
        walls.Clear();
        foreach (Map_Side mapside in mapsides)
        {
            WinDoorWall _wall = new WinDoorWall(mapside);
            _wall.CreateWall();
            // Each wall is closed against the sides CloseSide finds for it at that moment.
            _wall.CloseWall(CloseSide(mapside));
            walls.Add(_wall);
        }
    }
    /// <summary>
    /// Returns the other sides with the same orientation that lie on the same line (offset under
    /// 0.1 across it) and whose centres are closer than half their summed lengths, i.e. touching or
    /// overlapping. Lengths 4 and 2 give inter = 3: centres 2.5 apart with dz 0.02 qualify, 3.5
    /// apart do not.
    /// </summary>
    List<Map_Side> CloseSide(Map_Side _side)
    {
        List<Map_Side> sides = new List<Map_Side>();
        for (int i = 0; i < mapsides.Count; i++)
        {
            Map_Side per_Node = mapsides[i];
            if (per_Node.wpm.id != _side.wpm.id && _side.sideori == per_Node.sideori)
            {
                Vector3 dis = per_Node.wpm.position - _side.wpm.position;
                var inter = (per_Node.sidelength + _side.sidelength) * 0.5f;
                // For sides with sideori true the cross-line offset is taken in z, otherwise in x.
                if (_side.sideori)
                {
                    if (Mathf.Abs(dis.z) < 0.1f && dis.magnitude < inter)
                    {
                        sides.Add(per_Node);
                    }
                }
                else
                {
                    if (Mathf.Abs(dis.x) < 0.1f && dis.magnitude < inter)
                    {
                        sides.Add(per_Node);
                    }
                }
            }
        }
        return sides;
    }
    /// <summary>
    /// Returns the first wall with this id, or null when none matches.
    /// </summary>
    public WALL FindWall(string _id)
    {
        return this.walls.Find((WALL wall) =>
        {
            return wall.wpm.id == _id;
        });
    }
 

    #region doorway , windowway 
    internal void CreateDoorWay(Doorway doorway)
    {
        string doorboxid = "doorbox_" + doorway.Id;
        // The doorway stores a data wall id; GetWallfaceId maps it to the face id that walls are
        // keyed by.
        WinDoorWall wall = (WinDoorWall)walls.Find(w => w.wpm.id == DataManager.GetWallfaceId(doorway.WallId));
        wall.CreateDoorway(doorway);
        DoorWay doorway1 = wall.FindDoorway(doorboxid);
        // The owning room gets code 1 with the new doorway; delete passes 2 and change passes 3,
        // while the rooms of the closed neighbour walls are always sent 0 with null.
        Common.CurPlan.roomsmanager.FindRoomOfWall(wall.wpm.id).decorateplan.UpdateDoorway1(1, doorway1);

        foreach (var item in wall.closewallids)
        {
            Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(item);
            if (!string.IsNullOrEmpty(item) && room != null)
            {
                room.decorateplan.UpdateDoorway1(0, null);
            }
        }
    }
    internal void DeleteDoorWay(Doorway doorway)
    {
        string doorboxid = "doorbox_" + doorway.Id;
        var walid = DataManager.GetWallfaceId(doorway.WallId);
        WinDoorWall wall = (WinDoorWall)walls.Find(w => w.wpm.id == walid);
        // Looked up before RemoveDoorWay so the removed doorway can still be handed to the room.
        DoorWay doorway1 = wall.FindDoorway(doorboxid);
        wall.RemoveDoorWay(doorway.Id);
      
        Common.CurPlan.roomsmanager.FindRoomOfWall(walid).decorateplan.UpdateDoorway1(2, doorway1);

        foreach (var item in wall.closewallids)
        {
            Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(item);
            if (!string.IsNullOrEmpty(item) && room != null)
            {
                room.decorateplan.UpdateDoorway1(0, null);
            }
        }
    }
    internal void ChangeDoorWay(Doorway doorway)
    {
        string doorboxid = "doorbox_" + doorway.Id;
        var walid = DataManager.GetWallfaceId(doorway.WallId);
        // The wall is found from the door box object's WallItem parent, so it reflects where the
        // door currently sits rather than the wall id in the data.
        WinDoorWall wall = (WinDoorWall)GameObject.Find(doorboxid).transform.GetComponentInParent<WallItem>().wall;

        DoorWay doorwayback = wall.FindDoorway(doorboxid);
        // When the wall changed, WallId is set to the old wall for the delete and to the new face
        // id for the create, then restored to the caller's value.
        if (doorwayback.wallid!=walid)   //门所在墙体发生改变
        {
            string f= doorway.WallId;
            doorway.WallId = doorwayback.wallid;
            DeleteDoorWay(doorway);
            doorway.WallId = walid;
            CreateDoorWay(doorway);
            doorway.WallId = f;
            return;
        }
        else
        { 
            DoorWay doorway1 = wall.ChangeDoorWay(doorway);
            Common.CurPlan.roomsmanager.FindRoomOfWall(wall.wpm.id).decorateplan.UpdateDoorway1(3, doorway1);
            foreach (var item in wall.closewallids)
            {
                Room room = Common.CurPlan.roomsmanager.FindRoomOfWall(item);
                if (!string.IsNullOrEmpty(item) && room != null)
                {
                    room.decorateplan.UpdateDoorway1(0, null);
                }
            }
        }
    }

    internal void OnUpdateDoorWay(string doorid,string wallid,string roomid)
    {

        wallid = DataManager.GetWallfaceId(wallid);
        doorid = "doorbox_" + doorid;
        // Returns quietly when the door box is not in the scene.
        if (GameObject.Find(doorid) == null)
            return;

        // The door box is expected two levels below the object carrying WallItem.
        WinDoorWall wall = (WinDoorWall)GameObject.Find(doorid).transform.parent.parent.GetComponent<WallItem>().wall;
        DoorWay doorway =wall.FindDoorway(doorid);

   

        // Only acts when the door is on a wall other than the requested one.
        if (wall.wpm.id != wallid)
        {
            Transform wallTransform = wall.wall.transform.Find("doors/" + doorid);
            Transform windoor = wallTransform.Find("door");
            if (windoor)
            {
                //移除门组件
                WinDoorItem windordecorateitem = (WinDoorItem)windoor.GetComponent<DoorItem>().decitem;
                // The door item is removed from its current plan and then reassigned to the room
                // given by roomid.
                windordecorateitem.decorateplan.RemoveAItem(windordecorateitem,true);

                //数据修改 
                Common.CurPlan.roomsmanager.FindRoom(roomid).decorateplan.ChangeItemRoom(windordecorateitem);

                // Unparents the door model before the old doorway is removed, then it is
                // reparented under the box of the same name on the new wall.
                wallTransform.DetachChildren();
                wall.RemoveDoorWay(doorway.doorwayid);
                wall = (WinDoorWall)walls.Find(w => w.wpm.id == wallid);
                wall.CreateDoorway(doorway);

                windoor.parent = wall.wall.transform.Find("doors/" + doorid);
                windordecorateitem.wall = wall;
                windordecorateitem.doorway = wall.FindDoorway(doorway.doorwayid);
                // The moved door is reset to a zero opening angle, toward false and a -90 x
                // rotation before the item is saved.
                windordecorateitem.doorway.doorangle = 0;
                windordecorateitem.toward = false;
                windordecorateitem.itemframe = doorway.doorwayid;
                windoor.transform.localEulerAngles = new Vector3(-90, 0, 0);
                windoor.GetComponent<DoorItem>().decitem = windordecorateitem;
                windordecorateitem.decorateplan.WriteConfig(windordecorateitem,"save");
            }
        }
    }

    internal void ChangeWall(Lanvafen.MelvoVio.Models.Wall _wall)
    {
        WinDoorWall wall = (WinDoorWall)walls.Find(w => w.wpm.id == _wall.Id);
        // Every doorway in the current plan whose WallId equals this wall's id is passed through
        // ChangeDoorWay.
        foreach (var item in HousePlanHelper.Plan.Doorways)
        {
            if (item.WallId==_wall.Id)
            {
                ChangeDoorWay(item);
            }
        }
    }
    #endregion


    #region 创建点

    /// <summary>
    /// 把所有面的点给集合
    /// </summary>
    private void GetNetMap3()
    {
        VertexSideMap1();
        VerteiesClose1();
    }
    private void VertexSideMap1()
    {
        // Two entries per side, so the list holds twice as many nodes as mapsides.
        mapvecteies.Clear();
        for (int index = 0; index < mapsides.Count; index++)
        {
            mapvecteies.Add(mapsides[index].mapnode1);
            mapvecteies.Add(mapsides[index].mapnode2);
        }
    }
    /// <summary>
    /// For each node, gathers the others within the merge tolerance; if any, replaces the group
    /// with one averaged vertex attached to every side involved, removes the group and restarts at
    /// index 0. Nodes that merged with nothing are added as their own graph vertices, then each
    /// side recomputes its parameters.
    /// </summary>
    private void VerteiesClose1()
    {
        List<Map_Node> mapnodes = new List<Map_Node>();
        this.Graph = new Graph<Map_Node>(10);

        for (int i = 0; i < mapvecteies.Count; i++)
        {
            if (removed)
            {
                removed = false;
                // The loop header has already advanced i, so setting 0 here starts the next pass
                // at the first node.
                i = 0;
            }
            GetClosedNodes(mapnodes, i);


            if (mapnodes.Count > 0)
            {
                mapnodes.Add(mapvecteies[i]);
                //均值
                float x = 0;
                float y = 0;
                int xcount = 0;
                int ycount = 0;
                foreach (var item in mapnodes)
                {
                    // For sides with sideori true only y is averaged, taken from that side's other
                    // endpoint; for 90-degree sides only x is taken the same way; other sides add
                    // both coordinates of the node itself.
                    if (item.belongto.sideori)
                    {
                        y += item.member == 1 ? item.belongto.mapnode2.vertex.y : item.belongto.mapnode1.vertex.y;
                        ycount++;
                    }
                    else
                    {
                        if (item.belongto.wpm.angle == 90)
                        {
                            x += (item == item.belongto.mapnode1 ? item.belongto.mapnode2.vertex.x : item.belongto.mapnode1.vertex.x);
                            xcount++;
                        }
                        else
                        {
                            x += item.vertex.x;
                            y += item.vertex.y;
                            ycount++;
                            xcount++;
                        }

                    }
                }
                if (xcount != 0)
                {
                    x /= xcount;
                }
                else
                {
                    // With no x contributions the plain mean of all group nodes is used, and
                    // likewise for y below.
                    foreach (var item in mapnodes)
                    {
                        x += item.vertex.x;
                    }
                    x /= mapnodes.Count;
                }

                if (ycount != 0)
                {
                    y /= ycount;
                }
                else
                {
                    foreach (var item in mapnodes)
                    {
                        y += item.vertex.y;
                    }

                    y /= mapnodes.Count;
                }
                // Merged vertices lie in the x-y plane with z fixed at 0.
                Map_Node new_mapvertex = new Map_Node(new Vector3(x, y, 0));
                this.Graph.AddVertex(new_mapvertex);
                foreach (var item in mapnodes)
                {
                    new_mapvertex.AddBelongtos(item.belongto);
                    item.belongto.SetVectex(item.member, new_mapvertex);
                    //更改关系
                    mapvecteies.Remove(item);
                }

                removed = true;
            }
            mapnodes.Clear();
        }
        foreach (var item in mapvecteies)
        {
            this.Graph.AddVertex(item);
            item.AddBelongtos(item.belongto);

        }
        foreach (var item in mapsides)
        {
            item.SetParam();
        }
    }
    /// <summary>
    /// Compares squared distance, so the 0.05 tolerance means about 0.224 units: (1,0) and
    /// (1.1,0.05) give 0.0125 and are grouped.
    /// </summary>
    private void GetClosedNodes(List<Map_Node> tem, int i)
    {
        float ALLOWED_ERROR = 0.05f;

        for (int j = 0; j < mapvecteies.Count; j++)
        {
            var dis = Vector3.SqrMagnitude((mapvecteies[i].vertex - mapvecteies[j].vertex));
            if (i != j && dis < ALLOWED_ERROR)
            {
                tem.Add(mapvecteies[j]);
            }
        }
    }
    private void SidesCross()
    {
        for (int i = 0; i < mapvecteies.Count; i++)
        {
            Map_Node mapvertex=mapvecteies[i];
            // Picks mapnode1 of the owning side when member is 1, otherwise mapnode2.
            if (mapvecteies[i].member == 1)
            {
                mapvertex = mapvertex.belongto.mapnode1;
            }
            else
            {
                mapvertex = mapvertex.belongto.mapnode2;
            }
            for (int j = 0; j < mapsides.Count; j++)
            {
                Map_Side mapside=mapsides[j];
                //交叉在边线上 同时还要小于墙体长度
                if (mapvertex.belongto.sideori != mapside.sideori && Mathf.Abs(SideVertex(mapvertex, mapside)) < 0.1f && !SidePoint(mapvertex,mapside))
                {
                    //顶点在 墙线上
                    if (mapvertex.belongto.sideori)
                    {
                        // Snaps the one coordinate that puts the vertex exactly on the crossed
                        // side, then splits that side there and appends the new piece; only the
                        // first match per vertex is handled.
                        mapvertex.vertex.x = mapside.vertex1.x;
                    }
                    else
                    {
                        mapvertex.vertex.y = mapside.vertex1.y;

                    }
                    mapsides.Add(mapside.SideSplit(mapvertex.vertex));
                    break;
                }

            }
        }
    }
    private void GenerateMap()
    {

    }
    /// <summary>
    /// Perpendicular distance from the node to the side's line, |v|·sin(angle): node (1,1) against
    /// side (0,0)-(2,0) gives √2·sin45° = 1.
    /// </summary>
    static float SideVertex(Map_Node node, Map_Side side)
    {
        float dis = (node.vertex - side.vertex1).magnitude * Mathf.Sin(Vector3.Angle(node.vertex - side.vertex1, side.vertex2 - side.vertex1) * Mathf.Deg2Rad);
        return dis;
    }


    /// <summary>
    /// True when the node projects beyond either end of the side (both angles under 90 or both over
    /// 90), false when it falls between the ends. For side (0,0)-(2,0): node (1,1) gives 135° and
    /// 45°, so false; node (3,0) gives 0° and 0°, so true.
    /// </summary>
    static bool SidePoint(Map_Node node, Map_Side side)
    {
        return (Mathf.Abs(Vector3.Angle((node.vertex - side.vertex1), (side.vertex1 - side.vertex2))) > 90 && Mathf.Abs(Vector3.Angle(node.vertex - side.vertex2, side.vertex1 - side.vertex2)) > 90)
            || (Mathf.Abs(Vector3.Angle((node.vertex - side.vertex1), (side.vertex1 - side.vertex2))) < 90 && Mathf.Abs(Vector3.Angle(node.vertex - side.vertex2, side.vertex1 - side.vertex2)) < 90);
    }
    #endregion
    /// <summary>
    /// Waits until the end of the current frame before calling GrowWalls; it takes effect only when
    /// started as a coroutine.
    /// </summary>
    public IEnumerator GrowWall()
    {
        yield return new WaitForEndOfFrame();
        GrowWalls();
    }
    private void GrowWalls()
    {
    }
    Vector3 GetCenter(Map_Side[] _walls)
    {
        Vector3[] positions = new Vector3[_walls.Length];
        for (int i = 0; i < _walls.Length; i++)
        {
            positions[i] = _walls[i].wpm.position;
        }
        Height = DataManager.GetHouseHeight();
        storeyheight = DataManager.GetHouseHeight();
        // The footprint comes from the side centre positions; its y is then replaced by the house
        // height.
        housetypesize = positions.GetSize();
        housetypesize.y = Height;

        return Common.GetCenter(positions);
    }
}
