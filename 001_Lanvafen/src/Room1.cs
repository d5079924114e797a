/*
 * Models one room of a floor plan in a Unity scene: its outline, floor, ceiling, wall faces,
 * lights and the furnishing plan attached to it. A constructor stores the outline, resolves the
 * room type through DataManager, creates the room's GameObject under the house's Rooms node,
 * builds the floor, and creates a DecoratePlan last because that plan receives the finished room.
 * Walls are then added one by one through RoomSides after ClearList. Each added wall also gets an
 * inner face, found by shifting the wall and its two neighbours inward by half their widths and
 * intersecting the shifted lines. GetRoomMaxArea passes those inner faces to a shared
 * PolygonWithRect to find the largest rectangle, kept as an Area; TextureItem re-creates a
 * textured item and clears paving when it is replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using WELDAREX.Extand;

namespace XM {
/// <summary>
/// Most geometry here tests points against roomvectors and center, so both must be set before walls
/// are added through RoomSides.
/// </summary>
public class Room {
    public enum RoomType {
        KeTing,
        ChanTing,
        ZhuWo,
        CiWo,
        ShuFang,
        ChuFang,
        WeiShenJian,
        YanTai,
    }
    
    public Map_Node[] roomnodes;
    /// <summary>
    /// Outline used by every inside-polygon test in this class; the node constructor moves plan y
    /// into z and sets y to 0.
    /// </summary>
    public Vector3[]  roomvectors;
    
    public string   roomname;
    public float    roomarea;
    /// <summary>
    /// Bounding size of the outline from Common.GetSize, with y overwritten by the house height in
    /// RenewRoomData.
    /// </summary>
    public Vector3  roomsize;
    public Vector3  center;
    /// <summary>
    /// Set by OneKeyDecorate from a 2D size: x stays x, the size's y goes to z, and y takes the
    /// house height.
    /// </summary>
    public Vector3  samplesize;

    //-----add in 2017/10/25
    public DecoratePlan decorateplan;
    public Floor mfloor;
    public Ceiling mceiling;
    public RoomType roomtype;
    public GameObject room;
    /// <summary>
    /// Index i of this array is matched to enum value i by GetRoomType, so the order and the count
    /// of 8 must stay equal to RoomType.
    /// </summary>
    private string[] roomtypes = { "客厅", "餐厅", "主卧", "次卧", "书房", "厨房", "卫生间", "阳台" };
    public bool Isfirst;
    /// <summary>
    /// Set true by PreRenew before walls are rebuilt, and false again by OneKeyDecorate.
    /// </summary>
    public bool isrenew;
    public bool isdelete;
    public DrawBoundBox db;
    /// <summary>
    /// Cached result of GetRoomMaxArea; oldmaxrectarea keeps the previous one captured by PreRenew.
    /// </summary>
    public Area maxrectarea;
    public Area oldmaxrectarea;

    //===============================add in 2017/12/4========================
    public List<string> WallIds = new List<string>();
    /// <summary>
    /// Sides, WallIds and InSides are appended in step by RoomSides, so index i refers to the same
    /// wall in all three; WallFaces skips walls without a face and does not line up with them.
    /// </summary>
    public List<Map_Side> Sides = new List<Map_Side>();
    public List<Map_Side> InSides = new List<Map_Side>();
    //================================add in 2017/12/6==========================
    public List<WallFace> WallFaces = new List<WallFace>();

    //================================add in 2018/1/3=========================
    public Action<string> RefreshProbe;
    /// <summary>
    /// Only the three-argument constructor sets this; rooms built by the other constructors leave
    /// it null.
    /// </summary>
    public RoomsManager roommanager;
    //===================================add in 2018/8/30（测试效果使用) 此房间里的灯==========
    public List<GameObject> Filllights = new List<GameObject>();
    public static List<int> Filter = new List<int>();
    public Room() {
    }

    /// <summary>
    /// Builds the outline from plan nodes and takes the room id from DataManager by looking up the
    /// centre of that outline.
    /// </summary>
    public Room(Map_Node[] sidenodes, bool read) {
        roomnodes = sidenodes;
        roomvectors = new Vector3[sidenodes.Length];
        for (int i = 0; i < sidenodes.Length; i++){
            roomvectors[i] = sidenodes[i].vertex;
            // Swap order matters: z must read y before y is cleared, so plan point (3,5,0) becomes
            // (3,0,5).
            roomvectors[i].z = roomvectors[i].y;
            roomvectors[i].y = 0;
        }
        roomname = (string)DataManager.GetData("GetRoomId", Common.GetCenter(roomvectors));
        InitRoom(roomvectors, roomname);
    }

    public Room(Vector3[] vectors, string _id) {
        InitRoom(vectors, _id);
    }

    public Room(Vector3[] vectors, string _id,RoomsManager _roommanager) {
        roommanager = _roommanager;
        InitRoom(vectors, _id);
    }

    /// <summary>
    /// Shared setup for all constructors; roomname must be set first because GetRoomType and the
    /// GameObject name both read it.
    /// </summary>
    private void InitRoom(Vector3[] vectors, string _id) {
        roomname = _id;

        roomtype = GetRoomType();

        roomnodes = new Map_Node[vectors.Length];
        //设置房间顶点数据
        RenewRoomData(vectors);

        room = new GameObject(roomname);

        // Parent is an extension from WELDAREX.Extand; the path joins the house node name with its
        // Rooms child.
        room.Parent(HouseType.House + "/Rooms");
        room.transform.position = Vector3.zero;
        room.transform.localPosition = Vector3.zero;

        // On a fresh room mfloor is still null, so a floor is always created here from the
        // outline.
        if (mfloor == null || mfloor.mfloor == null) {
            mfloor = new Floor(roomvectors, roomname);
        }

        Isfirst = true;
        // Created last because DecoratePlan is handed this room with its GameObject, floor and
        // type already in place.
        decorateplan = new DecoratePlan(this);
    }

    /// <summary>
    /// Compares DataManager's name for this room with each label in roomtypes and casts the first
    /// matching index to RoomType. If nothing matches, flag stays 0 and the room becomes KeTing; a
    /// name equal to roomtypes[6] gives WeiShenJian.
    /// </summary>
    public RoomType GetRoomType() {
        int flag = 0;
        for (int i = 0; i < roomtypes.Length; i++) {
            if (roomtypes[i] == DataManager.FindRoom(roomname).Name) {
                flag = i;
                break;
            }
        }
        // Besides returning the type, the result is written into the roomtype field.
        roomtype = (RoomType)flag;
        return roomtype;
    }
    //更新墙体时 设置对应房间顶点数据
    public void RenewRoomData(Vector3[] vectors) {
        // Only the outline, size and centre are refreshed; the floor and ceiling keep their old
        // shape until RenewFloor and RenewCeiling are called.
        roomvectors = vectors;
        roomsize = Common.GetSize(roomvectors);
        roomsize.y = HouseType.Height;
        center = Common.GetCenter(roomvectors);
    }

    /// <summary>
    /// Tears down floor, ceiling, the room GameObject, the wall object behind each wall face and
    /// the fill lights, in that order.
    /// </summary>
    public void Destroy() {
        if (mfloor != null) {
            mfloor.Destroy();
            mfloor = null;
        }

        if (mceiling != null) {
            mceiling.Destroy();
            mceiling = null;
        }

        GameObject.Destroy(room);

        foreach (WallFace wf in WallFaces) {
            wf.ownwall.Destroy();
        }

        foreach (GameObject go in Filllights) {
            GameObject.Destroy(go);
        }

        // After this, RoomDecorate, OneKeyDecorate, ClearDecorate and DecorateRotate dereference a
        // null plan and throw.
        decorateplan = null;
    }

    /// <summary>
    /// Resets the plan's angle to 0 before reading the room's items, so a new layout does not
    /// inherit the rotation of the previous one.
    /// </summary>
    public void RoomDecorate(string roomid)
    {
        decorateplan.decorateangle = 0;
        decorateplan.ReadConfig(DataManager.GetRoomItems(roomid));
    }

    /// <summary>
    /// Clears the old lights and items, records the target size, and then lays out again from the
    /// room's data.
    /// </summary>
    public void OneKeyDecorate(string roomid,Vector2 roomsize) {
        //clear
        isrenew = false;
        decorateplan.AKeyDecorate = true;
        ClearDecorate();
        // Example: roomsize (4,3) gives samplesize (4, HouseType.Height, 3).
        samplesize = new Vector3(roomsize.x, HouseType.Height, roomsize.y);
        RoomDecorate(roomid);

    }

    /// <summary>
    /// Lights are cleared through LightManager by room name, so it must match the name used when
    /// the lights were added.
    /// </summary>
    public void ClearDecorate() {
        //清除灯光
        ISingleton<LightManager>.Instance.ClearRoomLight(roomname);

        decorateplan.DeleteItems();
    }

    //更新所有摆设旋转角度归0，用于一键入住时的旋转
    public void DecorateRotate() {
        if (decorateplan.AKeyDecorate)//如果是一键入住的话切换回角度智能布局
        {
            decorateplan.AKeyDecorate = false;
        }
        // AKeyDecorate is cleared before rotating, so the rotation runs in normal mode rather than
        // one-key mode.
        decorateplan.DecorateRotate();

    }

    /// <summary>
    /// 重新生成天花板
    /// </summary>
    /// <param name="vectors"></param>
    internal void RenewCeiling(Vector3[] vectors) {
        //-------add in 2017/11/13
        DecoratePlan.changplan = false;
        //-----end in 
        if (mceiling == null || mceiling.mceiling == null) {
            // DecoratePlan.changplan is static and shared by all rooms. It is false while the
            // ceiling is rebuilt and is always left true afterwards, whatever it was before. A
            // missing ceiling or ceiling GameObject is created new; otherwise the existing one is
            // re-initialised.
            mceiling = new Ceiling(vectors, roomname);
        } else {
            mceiling.CeilingInit(vectors, roomname);
        }
        DecoratePlan.changplan = true;
    }

    /// <summary>
    /// 重新生成地面
    /// </summary>
    /// <param name="vectors"></param>
    internal void RenewFloor(Vector3[] vectors) {
        // Relies on mfloor set by InitRoom; after Destroy it is null and this call throws.
        mfloor.FloorInit(vectors, roomname);
    }
    //======================add in 2017/12/4=============================
    /// <summary>
    /// 清空房间墙面数据
    /// </summary>
    internal void ClearList() {
        // Must run before a fresh round of RoomSides calls, otherwise walls are appended twice to
        // every list.
        Sides.Clear();
        InSides.Clear();
        WallIds.Clear();
        WallFaces.Clear();
    }
    //房间墙面
    internal void RoomSides(Map_Side side) {

        // Adds one wall to the room. It tags the house wall with this room's id, stores the wall's
        // inner face in the wall's inside field, and records the wall face when there is one. The
        // wall found by id must be a WinDoorWall, because the as-cast yields null for any other
        // type and the next call throws.
        Sides.Add(side);
        WallIds.Add(side.wpm.id);
        //-------------------------------add in 2018/3/14
        WALL w = ISingleton<PlansManager>.Instance.curplan.housetype.FindWall(side.wpm.id);
        (w as House.Wall.WinDoorWall).SetRoomid(roomname);
        //------------------------------end 2018/3/14
        w.inside = GetInnerSide4(side);
        // InSides gathers the inner faces that GetRoomMaxArea later feeds to PolygonWithRect.
        InSides.Add(w.inside);
        WallFace wf = w.b_face;
        if (wf != null) {
            WallFaces.Add(wf);
        }
    }

    private Map_Side GetInnerSide(Map_Side side) {
        Map_Side ms = new Map_Side(side.wpm);
        ms.mapnode1.belongtos = side.mapnode1.belongtos;
        ms.mapnode2.belongtos = side.mapnode2.belongtos;
        
        Vector3 temp = Vector3.zero;
        //-------------------------------------------上下墙面---------
        if (ms.sideangle > 0 && ms.sideangle < 180) {
            Map_Side next1 = GetNextSide(side, ms, 1);
            
            if (IsCorner(ms.vertex1, ms.vertex2, next1.GetNext(ms.vertex1))) {
                ms.vertex1 += new Vector3(0, next1.wpm.width * 0.5f, 0);
            } else {
                ms.vertex1 -= new Vector3(0, next1.wpm.width * 0.5f, 0);
            }
            Map_Side next2 = GetNextSide(side, ms, 2);
            if (IsCorner(ms.vertex2, ms.vertex1, next2.GetNext(ms.vertex2))) {
                ms.vertex2 -= new Vector3(0, next2.wpm.width * 0.5f, 0);
            } else {
                ms.vertex2 += new Vector3(0, next2.wpm.width * 0.5f, 0);
            }
            temp = new Vector3(ms.wpm.width * 0.5f, 0, 0);
        } else {//-------------------左右墙面----------
            Map_Side next1 = GetNextSide(side, ms, 1);
            if (IsCorner(ms.vertex1, ms.vertex2, next1.GetNext(ms.vertex1))) {
                ms.vertex1 += new Vector3(next1.wpm.width * 0.5f, 0, 0);
            } else {
                ms.vertex1 -= new Vector3(next1.wpm.width * 0.5f, 0, 0);
            }

            Map_Side next2 = GetNextSide(side, ms, 2);
            if (IsCorner(ms.vertex2, ms.vertex1, next2.GetNext(ms.vertex2))) {
                ms.vertex2 -= new Vector3(next2.wpm.width * 0.5f, 0, 0);
            } else {
                ms.vertex2 += new Vector3(next2.wpm.width * 0.5f, 0, 0);

            }
            temp = new Vector3(0, ms.wpm.width * 0.5f, 0);
        }


        if (Vector3.Distance(center, ms.wpm.position + temp.XYZ(1)) < Vector3.Distance(center, ms.wpm.position)) {
            ms.wpm.position += temp.XYZ(1);
            ms.vertex1 += temp;
            ms.vertex2 += temp; ;
        } else {
            ms.wpm.position -= temp.XYZ(1);
            ms.vertex1 -= temp;
            ms.vertex2 -= temp; ;
        }
        
        ms.mapnode1.vertex = ms.vertex1;
        ms.mapnode2.vertex = ms.vertex2;

        ms.wpm.length = Vector3.Distance(ms.vertex1, ms.vertex2);
        ms.sidelength = ms.wpm.length;

        return ms;
    }

    private Map_Side GetInnerSide1(Map_Side _side) {
        Map_Side ms = new Map_Side(_side.wpm);
        ms.mapnode1.belongtos = _side.mapnode1.belongtos;
        ms.mapnode2.belongtos = _side.mapnode2.belongtos;

        Vector3 temp = Vector3.zero;
        Vector3 v1 = Vector3.zero, v2 = Vector3.zero, v3 = Vector3.zero;
        Debug.Log(ms.sideangle);
        //-------------------------------------------上下墙面---------
        if(ms.sideangle == 90) {
            Map_Side next1 = GetNextSide(_side, ms, 1);

            decorateplan.GetCornerParam(ms, next1, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                 ms.vertex1 += new Vector3(0, next1.wpm.width * 0.5f, 0);
            } else {
                 ms.vertex1 -= new Vector3(0, next1.wpm.width * 0.5f, 0);
            }
            Map_Side next2 = GetNextSide(_side, ms, 2);
            decorateplan.GetCornerParam(ms, next2, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                ms.vertex2 -= new Vector3(0, next2.wpm.width * 0.5f, 0);
            } else {
                ms.vertex2 += new Vector3(0, next2.wpm.width * 0.5f, 0);
            }

            temp = new Vector3(ms.wpm.width * 0.5f, 0, 0);
        } else if (ms.sideangle == 0) {//-------------------左右墙面----------
            Map_Side next1 = GetNextSide(_side, ms, 1);
            decorateplan.GetCornerParam(ms, next1, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                ms.vertex1 += new Vector3(next1.wpm.width * 0.5f, 0, 0);
            } else {
                ms.vertex1 -= new Vector3(next1.wpm.width * 0.5f, 0, 0);
            }

            Map_Side next2 = GetNextSide(_side, ms, 2);
            decorateplan.GetCornerParam(ms, next2, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                ms.vertex2 -= new Vector3(next2.wpm.width * 0.5f, 0, 0);
            } else {
                ms.vertex2 += new Vector3(next2.wpm.width * 0.5f, 0, 0);
            }
            temp = new Vector3(0, ms.wpm.width * 0.5f, 0);
        } else {
            Map_Side next1 = GetNextSide(_side, ms, 1);
            decorateplan.GetCornerParam(ms, next1, ref v1, ref v2, ref v3);
            if (IsCorner(v1, v2, v3)) {
                Debug.Log("iscorner");
            } else {
                Debug.Log("isno");
            }
        }
        SetSidePos(ms, temp);

        ms.mapnode1.vertex = ms.vertex1;
        ms.mapnode2.vertex = ms.vertex2;

        ms.wpm.length = Vector3.Distance(ms.vertex1, ms.vertex2);
        ms.sidelength = ms.wpm.length;
        return ms;
    }

    private Map_Side GetInnerSide2(Map_Side _side) {
        Map_Side ms = new Map_Side(_side.wpm);
        ms.mapnode1.belongtos = _side.mapnode1.belongtos;
        ms.mapnode2.belongtos = _side.mapnode2.belongtos;
        Vector3 temp = Vector3.zero;
        Vector3 v1 = Vector3.zero, v2 = Vector3.zero, v3 = Vector3.zero;

        //-------------------------------------------上下墙面---------
        if (ms.sideangle > 0 && ms.sideangle < 180) {
            Map_Side next1 = GetNextSide(_side, ms, 1);
            decorateplan.GetCornerParam(ms, next1, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                if (ms.vertex1.y > ms.vertex2.y) {
                    ms.vertex1 += new Vector3(0, next1.wpm.width * 0.5f, 0);
                } 
                if (ms.vertex1.y < ms.vertex2.y) {
                    ms.vertex1 -= new Vector3(0, next1.wpm.width * 0.5f, 0);
                }
            } else {
                if (ms.vertex1.y > ms.vertex2.y) {
                    ms.vertex1 -= new Vector3(0, next1.wpm.width * 0.5f, 0);
                }
                if (ms.vertex1.y < ms.vertex2.y) {
                    ms.vertex1 += new Vector3(0, next1.wpm.width * 0.5f, 0);
                }
            }
            Map_Side next2 = GetNextSide(_side, ms, 2);
            decorateplan.GetCornerParam(ms, next2, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                if (ms.vertex1.y > ms.vertex2.y) {
                    ms.vertex2 -= new Vector3(0, next2.wpm.width * 0.5f, 0);
                } 
                if (ms.vertex1.y < ms.vertex2.y) {
                    ms.vertex2 += new Vector3(0, next2.wpm.width * 0.5f, 0);
                }
            } else {
                if (ms.vertex1.y > ms.vertex2.y) {
                    ms.vertex2 += new Vector3(0, next2.wpm.width * 0.5f, 0);
                }
                if (ms.vertex1.y < ms.vertex2.y) {
                    ms.vertex2 -= new Vector3(0, next2.wpm.width * 0.5f, 0);
                }
            }

            temp = new Vector3(ms.wpm.width * 0.5f, 0, 0);
        } else {//-------------------左右墙面----------
            Map_Side next1 = GetNextSide(_side, ms, 1);
            decorateplan.GetCornerParam(ms, next1, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                if (ms.vertex1.x > ms.vertex2.x) {
                    ms.vertex1 -= new Vector3(next1.wpm.width * 0.5f, 0, 0);
                }
                if (ms.vertex1.x < ms.vertex2.x) {
                    ms.vertex1 += new Vector3(next1.wpm.width * 0.5f, 0, 0);
                }
            } else {
                Debug.Log(next1.wpm.id + ",,," + _side.wpm.id);
                if (ms.vertex1.x > ms.vertex2.x) {
                    ms.vertex1 -= new Vector3(next1.wpm.width * 0.5f, 0, 0);
                }
                if (ms.vertex1.x < ms.vertex2.x) {
                    ms.vertex1 += new Vector3(next1.wpm.width * 0.5f, 0, 0);
                }
            }

            Map_Side next2 = GetNextSide(_side, ms, 2);
            decorateplan.GetCornerParam(ms, next2, ref v1, ref v2, ref v3);

            if (IsCorner(v1, v2, v3)) {
                if (ms.vertex1.x > ms.vertex2.x) {
                    ms.vertex2 += new Vector3(next2.wpm.width * 0.5f, 0, 0);
                }
                if (ms.vertex1.x < ms.vertex2.x) {
                    ms.vertex2 -= new Vector3(next2.wpm.width * 0.5f, 0, 0);
                }
            } else {
                if (ms.vertex1.x > ms.vertex2.x) {
                    ms.vertex2 -= new Vector3(next2.wpm.width * 0.5f, 0, 0);
                }
                if (ms.vertex1.x < ms.vertex2.x) {
                    ms.vertex2 += new Vector3(next2.wpm.width * 0.5f, 0, 0);
                }
            }
            temp = new Vector3(0, ms.wpm.width * 0.5f, 0);
        }


        SetSidePos(ms, temp);

        ms.mapnode1.vertex = ms.vertex1;
        ms.mapnode2.vertex = ms.vertex2;

        ms.wpm.length = Vector3.Distance(ms.vertex1, ms.vertex2);
        ms.sidelength = ms.wpm.length;

        return ms;
    }
        
    //获得内墙面Map_Side
    private Map_Side GetInnerSide3(Map_Side _side) {
        //重新产生墙
        Map_Side ms = new Map_Side(_side.wpm);
        ms.mapnode1.belongtos = _side.mapnode1.belongtos;
        ms.mapnode2.belongtos = _side.mapnode2.belongtos;

        //获得相关墙坐标
        Map_Side next = GetNextSide(_side, ms, 1);

        Vector3 p_side_v1 = ms.mapnode1.vertex;
        Vector3 n_side_v1 = next.GetNextNode(_side.mapnode1).vertex;
        float n_w = next.wpm.width * 0.5f;

        Map_Side next1 = GetNextSide(_side, ms, 2);

        Vector3 p_side_v2 = ms.mapnode2.vertex;
        Vector3 n_side_v2 = next1.GetNextNode(_side.mapnode2).vertex;
        float n_w1 = next1.wpm.width * 0.5f;

        float p_w = ms.wpm.width * 0.5f;

        //计算新墙坐标，偏移方向朝向房间内部
        Vector3 v11 = (n_side_v1 - p_side_v1).normalized * p_w + (p_side_v2 - p_side_v1).normalized * n_w;
        if (!Common.IsInsidePolygon((v11 + p_side_v1).XYZ(1), roomvectors)) {
            v11 *= -1;
        }
        v11 += p_side_v1;

        Vector3 v22 = (n_side_v2 - p_side_v2).normalized * p_w + (p_side_v1 - p_side_v2).normalized * n_w1;
        if (!Common.IsInsidePolygon((v22 + p_side_v2).XYZ(1), roomvectors)) {
            v22 *= -1;
        }
        v22 += p_side_v2;

        if (_side.sideangle != 0 && _side.sideangle != 90) {
            CommonTest.TestGameobject(v11.XYZ(1));
            CommonTest.TestGameobject(p_side_v1.XYZ(1));
        }

        ms.wpm.position = ((v11 + v22) * 0.5f).XYZ(1);
        ms.vertex1 = v11;
        ms.vertex2 = v22;

        ms.mapnode1.vertex = ms.vertex1;
        ms.mapnode2.vertex = ms.vertex2;

        ms.wpm.length = Vector3.Distance(ms.vertex1, ms.vertex2);
        ms.sidelength = ms.wpm.length;


        return ms;
    }

    /// <summary>
    /// Builds a copy of the side lying on the room-facing surface of the wall. Each end is moved to
    /// where the wall's inner line meets the inner line of the neighbouring wall at that end. The
    /// copy gets the original nodes' belongtos lists so that GetNextSide can find the neighbours
    /// through it.
    /// </summary>
    private Map_Side GetInnerSide4(Map_Side _side) {
        //重新产生墙
        Map_Side ms = new Map_Side(_side.wpm);
        ms.mapnode1.belongtos = _side.mapnode1.belongtos;
        ms.mapnode2.belongtos = _side.mapnode2.belongtos;

        //获得相关墙坐标
        Map_Side next = GetNextSide(_side, ms, 1);

        // GetNextSide returns null when no other wall of this room meets that end; GetInsideNode
        // then dereferences it, so every end of a room wall must meet another wall of the same
        // room.
        Vector3 v1 = GetInsideNode(_side, _side.mapnode1, next);
        
        Map_Side next1 = GetNextSide(_side, ms, 2);

        Vector3 v2 = GetInsideNode(_side, _side.mapnode2, next1);

        //=====================
        //计算新墙坐标
        ms.wpm.position = ((v1 + v2) * 0.5f);
        // The wall position keeps the midpoint exactly as GetInsideNode returned it, while both
        // vertices are passed through XYZ(2).
        ms.vertex1 = v1.XYZ(2);
        ms.vertex2 = v2.XYZ(2);

        ms.mapnode1.vertex = ms.vertex1;
        ms.mapnode2.vertex = ms.vertex2;

        // Length is recomputed from the moved ends, so the inner face is shorter than the wall at
        // outer corners.
        ms.wpm.length = Vector3.Distance(ms.vertex1, ms.vertex2);
        ms.sidelength = ms.wpm.length;
        if (roomname == "68q7ii9e")
        {
            ms.DrawSide();
        }
        return ms;
    }

    /// <summary>
    /// 获得墙节点处的内墙交点
    /// </summary>
    /// <param name="_side">墙面</param>
    /// <param name="node">墙节点</param>
    /// <param name="ms">与该节点相连的相邻墙</param>
    /// <returns></returns>
    private Vector3 GetInsideNode(Map_Side _side,Map_Node node,Map_Side ms) {
        // Shifts the neighbour wall's line by its half width and this wall's line by its own half
        // width, each toward the room interior, then intersects the two lines. Example in plan
        // units: side (0,0)-(4,0) and neighbour (0,0)-(0,4), both 0.2 thick, in a room over the
        // square; the lines move to y=0.1 and x=0.1 and meet at (0.1,0.1).
        Vector3 v1 = node.vertex.XYZ(1);//墙节点
        Vector3 v3 = ms.GetNextNode(node).vertex.XYZ(1);//相邻墙的另一个节点
        float n_w = ms.wpm.width * 0.5f;//相邻墙的半厚度
        Vector3 _v1 = _side.vertex1.XYZ(1);//墙顶点1
        Vector3 _v2 = _side.vertex2.XYZ(1);//墙顶点2
        float p_w = _side.wpm.width * 0.5f;//墙半厚度
        VectorTranslation(ref v1, ref v3, n_w);
        VectorTranslation(ref _v1, ref _v2, p_w);
        Vector3 v = Vector3.zero;
        // When GetIntersection returns 0, the shifted node point v1 is used instead of an
        // intersection.
        int _flag  = ExMath.GetIntersection(v1, v3, _v1, _v2, ref v);
        if(_flag == 0) {
            v = v1;
        }
        return v;        
    }
    //将线段向房间内部平移
    private void VectorTranslation(ref Vector3 v1,ref Vector3 v2, float w) {
        // Picks one of the two perpendiculars by probing a point w away from the segment's
        // midpoint against roomvectors. Then it moves both ends by w along that direction.
        Vector3 center = (v2 + v1) * 0.5f;
        float pi2 = (float)(Math.PI * 0.5f);

        Vector3 V1 = (v2 - v1).normalized;
        // Rotate is given π/2, so the first candidate is the direction turned a quarter turn; if
        // its probe falls outside the room, the opposite quarter turn is used.
        Vector3 V2 = V1.Rotate(pi2).normalized;
        if (!Common.IsInsidePolygon(V2 * w + center,roomvectors)) {
            V2 = V1.Rotate(-pi2).normalized;
        }

        // Both ends are changed in place through ref, which is how GetInsideNode gets its shifted
        // lines.
        ExMath.VectorTranslation(ref v1, ref v2, V2, w);
    }

    private Vector3 GetInsideNode(Vector3 v1, Vector3 v2, float w1) {
        float pi2 = (float)(Math.PI * 0.5f);

        Vector3 V1 = (v2 - v1).normalized;
        Vector3 V2 = V1.Rotate(pi2).normalized * w1;

        Vector3 center = (v2 + v1) * 0.5f;

        if (!Common.IsInsidePolygon(V2 + center, roomvectors)) {
            V2 = V1.Rotate(-pi2).normalized * w1;
        }


        return V2;
    }

    /// <summary>
    /// 设置墙坐标 墙的朝向 内部
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="v1"></param>
    private void SetSidePos(Map_Side ms,Vector3 v1) {
        Vector3 v = (ms.vertex1 + ms.vertex2) / 2;
        v = v.XYZ(1);
        if (ms.sideangle > 0.1f && ms.sideangle < 180) {
            v.x += 0.1f;

            if (Common.IsInsidePolygon(v, roomvectors)) {
                v1 *= 1;
            } else {
                v1 *= -1;
            }
        } else {
            v.z += 0.1f;
            if (Common.IsInsidePolygon(v, roomvectors)) {
                v1 *= 1;
            } else {
                v1 *= -1;
            }
        }

        ms.wpm.position += v1.XYZ(1);

        ms.vertex1 += v1;
        ms.vertex2 += v1;
    }

    /// <summary>
    /// 获得指定墙的指端点相关墙线
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="end">1表示顶点1，2表示定点2</param>
    /// <returns></returns>
    private Map_Side GetNextSide(Map_Side side,Map_Side ms,int end) {
        // Walks the sides that share the chosen end node and returns the first one other than side
        // that DataManager lists as a wall of this room. It returns null when none qualifies or
        // when end is neither 1 nor 2.
        if (end == 1) {
            foreach (Map_Side tms in ms.mapnode1.belongtos) {
                if (tms != side) {
                    if(DataManager.FindRoomWall(roomname,tms.wpm.id) != null)
                    return tms;
                }
            }
        } else if(end == 2) {
            foreach (Map_Side tms in ms.mapnode2.belongtos) {
                if (tms != side) {
                    if (DataManager.FindRoomWall(roomname, tms.wpm.id) != null)
                        return tms;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Probes 0.2 units from v1 along the sum of the unit vectors toward v2 and toward other, and
    /// reports whether that point lies inside the room.
    /// </summary>
    private bool IsCorner(Vector3 v1, Vector3 v2, Vector3 other) {
        Vector3 v3 = other.XYZ(1);
        v3 -= v1.XYZ(1);
        // Example: v1 (0,0), v2 (4,0), other (0,4) give direction (1,1) and probe (0.2,0.2), which
        // lies inside a room covering that square, so the result is true.
        v3 = v3.normalized + (v2.XYZ(1) - v1.XYZ(1)).normalized;
        return Common.IsInsidePolygon(v3 * 0.2f + v1.XYZ(1), roomvectors);
    }

    /// <summary>
    /// Linear scan of WallIds; the result is only current after the walls have been added through
    /// RoomSides.
    /// </summary>
    internal bool IsWallofRoom(string wallid) {
        foreach (string wid in WallIds) {
            if (wid == wallid) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first face whose wallid matches, or null; walls without a face never match.
    /// </summary>
    internal WallFace FindFace(string wallid) {
        foreach (WallFace wf in WallFaces) {
            if (wf.wallid == wallid) {
                return wf;
            }
        }
        return null;
    }

    /// <summary>
    /// Transform.Find searches the room GameObject's direct children, or follows a path separated
    /// by '/'.
    /// </summary>
    internal Transform FindChild(string name) {
        return room.transform.Find(name);
    }

    /// <summary>
    /// Vector3.zero is returned both for a different name and for a room centred at the origin, so
    /// callers cannot tell these two cases apart.
    /// </summary>
    internal Vector3 GetRoomCenter(string name) {
        if(roomname == name) {
            return center;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Recomputes only when nothing is cached or renew is true; otherwise later wall changes are
    /// not seen. InSides must already be filled by RoomSides.
    /// </summary>
    internal Area GetRoomMaxArea(bool renew)
    {
        if (maxrectarea == null || renew) {
            //大矩形算法得到的
            ISingleton<PolygonWithRect>.Instance.Init(InSides);

            // PolygonWithRect is a single shared instance, so its state belongs to whichever room
            // called Init last; the result is cloned out before the next room can overwrite it.
            ISingleton<PolygonWithRect>.Instance.GetMaxRect();
            ISingleton<PolygonWithRect>.Instance.A._size.y = HouseType.Height; 
            if(maxrectarea == null) {
                maxrectarea = new Area();
            }
            // MemberwiseClone copies fields shallowly, so the clone shares its V3A array reference
            // with the singleton's Area.
            maxrectarea = ISingleton<PolygonWithRect>.Instance.A.Clone();
        }
        return maxrectarea ;
        
    }

    /// <summary>
    /// Computes the rectangle on first use, then draws it on the room object only when corner
    /// points exist.
    /// </summary>
    internal void DrawRoomArea() {
        if(maxrectarea == null) {
            GetRoomMaxArea(false);
        }
        if (maxrectarea.V3A != null)
        {
            // DrawLines.offset is static, so this raise by 3 units also applies to other DrawLines
            // drawings that read it.
            DrawLines.offset = new Vector3(0, 3, 0);
            maxrectarea.DrawRect(room.transform.gameObject);
        }
    }

    internal void DrawLine() {
        foreach (Map_Side ms in Sides) {
            ms.DrawSide();
        }
    }

    /// <summary>
    /// Called before walls are rebuilt. It keeps the current rectangle as oldmaxrectarea, or a 3 by
    /// 3 Area at the origin if none exists yet. The old object stays intact because
    /// GetRoomMaxArea(true) assigns a new clone rather than editing it.
    /// </summary>
    internal void PreRenew() {
        isrenew = true;
        if (maxrectarea == null) {
            oldmaxrectarea = new Area(Vector3.zero, 3, 3);
        }else {
            oldmaxrectarea = maxrectarea;
        }
    }

    internal void Printfwallid() {
        foreach(string id in WallIds) {
            Debug.Log(id + ",");
        }
    }

    /// <summary>
    /// hitpoint must use the same axis layout as roomvectors, or the polygon test compares the
    /// wrong coordinates.
    /// </summary>
    internal bool IsOutSide(Vector3 hitpoint) {
        return !Common.IsInsidePolygon(hitpoint, roomvectors);
    }
}
}

/// <summary>
/// Axis-aligned rectangle on the ground plane with y as height. V3A holds its four corners, going
/// around the rectangle.
/// </summary>
public class Area {
    public Vector3 _center;
    public Vector3 _size;
    public Vector3[] V3A;
    public float _width;
    public float _height;
    public float _area;
    public Area() { }
    /// <summary>
    /// Takes the centre in plan form and moves y into z. Example: centre (2,3,0), width 4, height 2
    /// give _center (2,0,3), _area 8 and corners (0,0,2), (4,0,2), (4,0,4), (0,0,4).
    /// </summary>
    public Area(Vector3 center, float width, float height) {
        _center = center;
        _center.z = center.y;
        _center.y = 0;

        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    /// <summary>
    /// Same as the other constructor but keeps the centre as given; the int only selects this
    /// overload.
    /// </summary>
    public Area(Vector3 center, float width, float height,int t) {
        _center = center;
        _size = new Vector3(width, 0, height);
        _width = width;
        _height = height;
        _area = width * height;
        GetVectors();
    }

    /// <summary>
    /// Shallow copy: the clone and the source share one V3A array.
    /// </summary>
    public Area Clone() {
        return MemberwiseClone() as Area;
    }

    /// <summary>
    /// Corners are offset by half of _size around _center, so any y in _size also offsets every
    /// corner's height.
    /// </summary>
    private void GetVectors() {
        V3A = new Vector3[4];

        Vector3 v3 = _size * 0.5f;
        V3A[0] = new Vector3(-v3.x, v3.y, -v3.z) + _center;
        V3A[1] = new Vector3(v3.x, v3.y,-v3.z) + _center;
        V3A[2] = new Vector3(v3.x, v3.y, v3.z) + _center;
        V3A[3] = new Vector3(-v3.x, v3.y, v3.z) + _center;

    }
    //绘制矩形区域
    public void DrawRect(GameObject attch) {
        // A null target draws nothing. An existing DrawLines is destroyed immediately, so the
        // AddComponent in the private overload does not stack a second one.
        if (attch != null) {
            if (attch.GetComponent<DrawLines>()) {
                GameObject.DestroyImmediate(attch.GetComponent<DrawLines>());
            }
            DrawRect(V3A, attch);
        }
    }
    public void DrawRect(GameObject attch,int i) {
        // Unity's overloaded null check is used, so a missing or destroyed component is replaced.
        DrawLines d = attch.GetComponent<DrawLines>();
        if (d == null) d = attch.AddComponent<DrawLines>();
        d.RectPoints(V3A);
    }
    /// <summary>
    /// Always adds a new component and sets its type to 0, unlike the reuse-or-add overload above.
    /// </summary>
    private void DrawRect(Vector3[] v3s, GameObject attch) {
        DrawLines d = attch.AddComponent<DrawLines>();
        d.type = 0;
        d.RectPoints(v3s);
    }
}


/// <summary>
/// 模型类，材质接口，测试用
/// </summary>
public class TextureItem : DecorateItem,ITexture
{
    public TextureItem() { }

    #region 旧的替换方法
    /// <summary>
    /// 根据贴图修改内容，获取数据后会有一个bk的物体，这个bk就是墙//，需要删除旧的item
    /// </summary>
    /// <param name="olditem">旧的materialitem</param>
    public override void Replace(DecorateItem olditem)
    {
        // Detaches the old item from its plan first, then gives this item a new id in both
        // Decodata and itemid before building its object.
        if(olditem!=null) {
            olditem.decorateplan.RemoveAItem(olditem, true);
        }

        Decodata.id = Common.SetID();
        itemid = Decodata.id;
		
		// A "local" path means no real asset; the default goods entry found by that name supplies
		// both the goods id and the bundle path, mirrored into Decodata.
		if (itempath == "local") {
			//设置地面材质默认值
			itemgoodsid = DefaultDecorateData.GetDefaultGoodsItem("毛胚").Id.ToString(); 
			Decodata.itemgoodsid = itemgoodsid;
			itempath = DefaultDecorateData.GetDefaultGoodsItem ("毛胚").Bundle;
			Decodata.itempath = itempath;
		}

        CreateItem(itempath, true);
        // For layers other than 100, 102 and 104 the paving of the target is removed. It is keyed
        // by the parent's name when the created object is the "bk" child, else by the object's own
        // name, so itemgameobj must already exist when CreateItem returns.
        if (itemlayer != 100 && itemlayer != 102
             && itemlayer != 104) {
            HousePlanHelper.DeletePavingArea(itemgameobj.name == "bk" ? itemgameobj.transform.parent.name : itemgameobj.name);
        }
    }

    /// <summary>
    /// The base version does nothing; derived items override it to apply a texture.
    /// </summary>
    public virtual void SetTexture(Vector3 size,GameObject hitob)
    {

    }

    /// <summary>
    /// Runs as a coroutine, waiting one frame at a time until itemgameobj exists, then removes the
    /// paving under the same naming rule as Replace.
    /// </summary>
    private IEnumerator DeletePinhua() {
        while (itemgameobj == null) {
            yield return null;
        }
        HousePlanHelper.DeletePavingArea(itemgameobj.name == "bk" ? itemgameobj.transform.parent.name : itemgameobj.name);
    }
    #endregion

}
