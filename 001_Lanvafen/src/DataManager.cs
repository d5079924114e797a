/*
 * Static gateway between the decoration code and the house plan data held by HousePlanHelper and
 * scene singletons. GetData maps string keys to the properties and lookups below, so callers can
 * ask for data by name. The other methods read and write walls, rooms, doors, lights, decoration
 * items and groups. They also load item assets from Unity Resources or from asset bundles, copy
 * decoration from a sample plan over two chained API requests, and format lengths for display.
 * UpdateSamplePlan reads cursamplename, which callers set beforehand.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataManager
{

    /// <summary>
    /// Each key casts objs[0] to the type its lookup expects, e.g. GetData("FindRoom", "r1") calls
    /// FindRoom("r1"). A missing argument throws IndexOutOfRangeException and a wrong type throws
    /// InvalidCastException. Unknown keys, and UpdateWallData after it runs, return null.
    /// </summary>
    public static object GetData(string type, params object[] objs)
    {
        switch (type)
        {
            case "CurPlan": return CurPlan;
            case "PlanInfo": return PlanInfo;
            case "Sunlight": return Sunlight;
            case "Version":return Version;
            case "GetRemoteWallData": return GetRemoteWallData((int)objs[0]);
            case "GetWallCount": return GetWallCount();
            case "GetRoomId": return GetRoomId((Vector3)objs[0]);
            case "FindRoom": return FindRoom((string)objs[0]);
            case "GetVector": return GetVector((string)objs[0]);
            case "GetRoomItems": return GetRoomItems((string)objs[0]);
            case "UpdateWallData": UpdateWallData(); break;
        }
        return null;
    }

    public static string cursamplename;

    public static HousePlan CurPlan
    {
        get { return HousePlanHelper.Plan; }
    }

    public static Lanvafen.MelvoVio.Models.HousePlanInfo PlanInfo
    {
        get { return HousePlanHelper.PlanInfo; }
    }

    public static SunLight Sunlight
    {
        get { return HousePlanHelper.SunLight; }
    }

    public static float Version
    {
        get { return HousePlanHelper.Version; }
    }

    private static HousePlan houseplan;

    private static Dictionary<string, int> bpz;

    /// <summary>
    /// i indexes AllWallSurfaces, so it must be below GetWallCount. Doorways are matched by mapping
    /// each door's WallId through GetWallfaceId and comparing the result with this wall's id, so a
    /// wall with no doors gets an empty list, not null.
    /// </summary>
    public static WallParameter GetRemoteWallData(int i)
    {
        List<Wall> walls = HousePlanHelper.AllWallSurfaces();

        WallParameter wp = new WallParameter();

        wp.id = walls[i].Id;
        wp.type = (WallType)walls[i].Type;
        wp.angle = walls[i].Angle;
        wp.position = walls[i].GetPos();
        wp.length = walls[i].GetLength();
        wp.width = walls[i].Width;
        wp.height = walls[i].Height;

        wp.doorways = new List<DoorFrame>();

        foreach (var door in HousePlanHelper.Plan.Doorways)
        {
            if (GetWallfaceId(door.WallId) == wp.id)
            {
                wp.doorways.Add(Doorway2Frame(door));
            }
        }

        return wp;
    }

    internal static void TriggerLightEvent(string id,int type)
    {
        EventDispatcher.TriggerEvent(MyEventType.ModifyLighting,id,type);
    }

    internal static Transform FindWallface(string name)
    {
        return Singleton<DataController>.Instance.WallSurfacesParent.Find(name);
    }

    public static float GetHouseHeight()
    {
        return HousePlanHelper.FloorHeight;
    }

    /// <summary>
    /// doorangle keeps AngleRotate modulo 2, so 3 becomes 1 and 2 becomes 0.
    /// </summary>
    public static DoorFrame Doorway2Frame(Doorway item)
    {
        DoorFrame df = new DoorFrame()
        {
            id = item.Id,
            doorpos = item.Position.ToV3(),
            doorwidth = item.Size.X,
            doorheight = item.Size.Y,
            sillheight = item.Distance,
            doortype = item.Type,
            doorangle = item.AngleRotate % 2,
            doormirror = item.Mirror
        };

        return df;
    }

    /// <summary>
    /// 墙面总数
    /// </summary>
    public static int GetWallCount()
    {
        int cnt = HousePlanHelper.AllWallSurfaces().Count;
        return cnt;
    }

    /// <summary>
    /// Reorders a closed loop of walls in place. It finds the wall whose position has the largest
    /// z, taking the first on ties. It reverses the list when the cross product of the next wall's
    /// position and that wall's position has a y not above 0. It then rotates the list so that wall
    /// comes first. Example: five walls with the top one at index 3; reversal moves it to 5-3-1 =
    /// 1, and moving GetRange(1,4) to the front makes it index 0. The list must not be empty, since
    /// the log line reads walls[0].
    /// </summary>
    internal static void SortSides(List<Wall> walls)
    {
        float zmax = -1000;
        int zindex = 0;

        Debug.Log(walls.Count+",,,"+walls[0].Id);

        for (int i = 0; i < walls.Count; i++)
        {
                Vector3 pt = walls[i].GetPos();

            if (pt.z > zmax)
            {
                zmax = pt.z;
                zindex = i;
            }
       }

        Vector3 nowpt = walls[zindex].GetPos();
        Vector3 nextpt = walls[(zindex + 1) % walls.Count].GetPos();
        Vector3 cross = Vector3.Cross(nextpt, nowpt);
        if (cross.y > 0)
        {
      
        }
        else
        {
            walls.Reverse();
            zindex = walls.Count - zindex - 1;
        }

        if (zindex != 0)
        {
            List<Wall> second = walls.GetRange(zindex, walls.Count - zindex);
            walls.RemoveRange(zindex, walls.Count - zindex);
            walls.InsertRange(0, second);
        }
    }

    /// <summary>
    /// Same ordering as the overload above, without the log line.
    /// </summary>
    internal static void SortSides(List<Wall> walls, List<Wall> wallface)
    {
        float zmax = -1000;
        int zindex = 0;

        for (int i = 0; i < walls.Count; i++)
        {
            Vector3 pt = walls[i].GetPos();

            if (pt.z > zmax)
            {
                zmax = pt.z;
                zindex = i;
            }
        }

        Vector3 nowpt = walls[zindex].GetPos();
        Vector3 nextpt = walls[(zindex + 1) % walls.Count].GetPos();
        Vector3 cross = Vector3.Cross(nextpt, nowpt);
        if (cross.y > 0)
        {

        }
        else
        {
            walls.Reverse();
            zindex = walls.Count - zindex - 1;
        }

        if (zindex != 0)
        {
            List<Wall> second = walls.GetRange(zindex, walls.Count - zindex);
            walls.RemoveRange(zindex, walls.Count - zindex);
            walls.InsertRange(0, second);
        }
    }

    /// <summary>
    /// Lays each room's 2D vertices on the XZ plane by moving y into z and zeroing y. It returns
    /// the first room whose vertex center from Common.GetCenter lies within 0.1 of center; an empty
    /// string means no match.
    /// </summary>
    internal static string GetRoomId(Vector3 center)
    {
        foreach (Room room in CurPlan.Rooms)
        {
            Vector3[] vecs = new Vector3[room.VertexIds.Count];

            for (int i = 0; i < vecs.Length; i++)
            {
                vecs[i] = CurPlan.GetVertexData(room.VertexIds[i]);

                vecs[i].z = vecs[i].y;
                vecs[i].y = 0;
            }

            if ((center - Common.GetCenter(vecs)).magnitude < 0.1f)
            {
                return room.Id;
            }
        }
        return string.Empty;
    }

    internal static Room FindRoom(string name)
    {
        foreach (Room room in CurPlan.Rooms)
        {
            if (room.Id == name)
                return room;
        }

        return null;
    }

    /// <summary>
    /// FindRoom returns null for an unknown roomid, so roomid must exist or the loop throws.
    /// </summary>
    internal static Wall FindRoomWall(string roomid, string wallid)
    {
        foreach (Wall wall in FindRoom(roomid).WallSurfaces)
        {
            if (wall.Id == wallid)
                return wall;
        }

        return null;
    }

    internal static Vector3 GetVector(string p)
    {
        return CurPlan.GetVertexData(p);
    }

    internal static List<Goods> GetRoomItems(string id)
    {
        return HousePlanHelper.DecorateList(id);
    }

    internal static void UpdateWallData()
    {
    }

    internal static void WriteALightItem(Lighting light)
    {
        HousePlanHelper.WriteLighting(light);
    }

    internal static void DeleteALightItem(Lighting light)
    {
        HousePlanHelper.DeleteLighting(light.Id);
    }

    internal static Lighting GetLightData(string id)
    {
        return HousePlanHelper.GetLighting(id);
    }

    internal static string GetRoomidOfDoor(string doorid)
    {
        return Singleton<DoorwayManager>.Instance.DoorwayGetRoomId(doorid);
    }

    internal static void WriteAItem(Goods item)
    {
        HousePlanHelper.AddDecorateItem(item);
    }

    internal static void SaveItem(string id,Vector3 pos)
    {
    }

    internal static void SaveAItem(Goods item)
    {
        HousePlanHelper.UpdateDecorateItem(item);
    }

    internal static void SaveGroupItem(GroupItem gitem)
    {
        DecorateItemsGroup ditem_group = new DecorateItemsGroup()
        {
            Id = gitem.itemid,
            RoomId = gitem.itemroomname,
            Position = (IVector3)gitem.itempos,
            Scale = (IVector3)gitem.itemscale,
            Angle = (IVector3)gitem.itemangle,
            Members = GetChildrenName(gitem.itemgameobj)
        };

        HousePlanHelper.SaveGroupitem(ditem_group);
    }

    /// <summary>
    /// Passes null through when the helper has no list; otherwise each stored group is converted
    /// field by field.
    /// </summary>
    internal static List<GroupItem> GetGroupItem(string roomid)
    {
        List<DecorateItemsGroup> list = HousePlanHelper.GetGroupItem(roomid);

        if (list == null)
            return null;

        List<GroupItem> gitems = new List<GroupItem>();

        foreach (DecorateItemsGroup item in list)
        {
            GroupItem gitem = new GroupItem()
            {
                itemid = item.Id,
                itemroomname = item.RoomId,
                itempos = (Vector3)item.Position,
                itemscale = (Vector3)item.Scale,
                itemangle = (Vector3)item.Angle,
                grouplist = item.Members
            };
            gitems.Add(gitem);
        }

        return gitems;
    }

    /// <summary>
    /// 获取天地面
    /// </summary>
    internal static List<Transform> GetSurfaces(string roomid)
    {
        List<Transform> surfaces = new List<Transform>();
        foreach (StructuralPart part in CurPlan.StructuralParts)
        {
            if (part.AttachId == roomid)
            {
                surfaces.Add(Singleton<DataController>.Instance
                    .StructuralPartParent.Find(part.Id));
            }
        }
        return surfaces;
    }

    /// <summary>
    /// Relies on Unity's Object-to-bool conversion, so a missing child yields null.
    /// </summary>
    internal static GameObject GetSurfacesobj(string id)
    {
        if (Singleton<DataController>.Instance.StructuralPartParent.Find(id))
        {
            return Singleton<DataController>.Instance.StructuralPartParent.Find(id).gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Only direct children are listed; their names become a group's Members in SaveGroupItem.
    /// </summary>
    private static List<string> GetChildrenName(GameObject itemgameobj)
    {
        List<string> list = new List<string>();
        foreach (Transform tran in itemgameobj.transform)
        {
            list.Add(tran.name);
        }

        return list;
    }

    internal static void DeleteAItem(string id)
    {
        HousePlanHelper.DeleteDecorateItem(id);
    }

    internal static Goods GetItem(string id)
    {
        return HousePlanHelper.GetDecorateItem(id);
    }

    /// <summary>
    /// True when a ModelConfig can be read under this key, false when the read gives null.
    /// </summary>
    internal static bool IsNew(string modelconfig)
    {
        if (StorageHelper.Read<ModelConfig>(modelconfig) == null)
            return false;

        return true;
    }

    /// <summary>
    /// isnew selects loading by path; otherwise loading goes through the item's DecoData, and the
    /// callback then receives Decodata.itempath rather than the loader's path. The callback's bool
    /// result is ignored, and each wrapper returns false.
    /// </summary>
    internal static void LoadResource(DecorateItem ditem,string planid,bool isnew, Func<UnityEngine.Object, string,bool> action)
    {
        if (isnew)
        {
            LoadResByPath(ditem.itempath,planid, (itemobj, path) =>
            {
                action(itemobj,path);
                return false;
            });
        }
        else
        {
            LoadResByDecoData(ditem.itempath, planid, ditem.Decodata, (itemobj, path) =>
            {
                action(itemobj, ditem.Decodata.itempath);
                return false;
            });
        }
    }

    internal static void LoadResByPath(string path,string planid, Func<UnityEngine.Object, string, bool> action)
    {
        // Contains matches "Re:" anywhere, but the first three characters are stripped, so the
        // prefix must lead the path: "Re:Models/Chair" loads "Models/Chair". This branch calls
        // back at once with the asset, which is not instantiated.
        if (path.Contains("Re:"))
        {
            action(Resources.Load(path.Substring(3,path.Length-3)), path);
        }
        else
        {
            // The literal "local" is swapped for DefaultDecorateData's default path before the
            // bundle load.
            if (path == "local")
            {
                path = DefaultDecorateData.GetDefaultPath("毛胚");
            }

            // Bundle paths are relative to the configured BundlePath; the callback runs whenever
            // the bundle manager delivers the asset.
            AssetBundleManager.LoadMainAsset(ConfigHelper.WebConfig.BundlePath + path,planid,(itemobj)=>
            {
                action(itemobj, path);
                return;
            });
        }
    }

    internal static void LoadResByDecoData(string path,string planId,DecoData decoData, Func<UnityEngine.Object, string, bool> action)
    {
        if (path.Contains("Re:"))
        {
            
            // Unlike LoadResByPath, this branch instantiates a scene copy before calling back.
            var mm = GameObject.Instantiate(Resources.Load<GameObject>(path.Substring(3)));
            action(mm, path);
        }
        else
        {
            MaterialControl.LoadAsset(planId, decoData, (itemobj) =>
             {
                 action(itemobj, decoData.itempath);
                 return;
             });
        }
    }

    internal static ModelConfig GetConfig(string modelConfig)
    {
        return StorageHelper.Read<ModelConfig>(modelConfig);
    }

    internal static Vector2 GetVertexData(string id)
    {
        return CurPlan.GetVertexData(id);
    }

    internal static void UpdateVersion()
    {
        HousePlanHelper.UpdateVersion();
    }

    internal static void ShowInfo(string info)
    {
        HTTPEvents.ErrorHandle(-1,info);
    }

    /// <summary>
    /// Does nothing unless cursamplename parses as an integer plan id. It fetches the plan info,
    /// then fetches the plan by info.Id; each step stops silently on a non-success status.
    /// </summary>
    internal static void UpdateSamplePlan()
    {
        int planid;
        if(int.TryParse(cursamplename,out planid))
        {
            Lanvafen.MelvoVio.APIHelper.GetDesignWorkPlanInfo(planid,(info,status)=> {
                if(status == HTTPStatus.Success)
                {
                    Lanvafen.MelvoVio.APIHelper.GetDesignWorkPlan(info.Id, (plan, s) => {
                        if(s == HTTPStatus.Success)
                        {
                            // With no room selected, the whole sample plan's decoration is copied;
                            // otherwise only the selected room's decoration is copied.
                            if(DecorateMenuModel.curSelectRoomId == null || DecorateMenuModel.curSelectRoomId == string.Empty)
                            {
                                HousePlanHelper.CopyPlanDecorate(plan);
                            }
                            else
                            {
                                // The selected id must name a room in the current plan, since Find
                                // returns null otherwise and reading Name then throws.
                                string roomname = HousePlanHelper.Plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId).Name;

                                // A room that still carries the default name cannot be matched by
                                // name, so the user is told and nothing is copied.
                                if (roomname == "未命名")
                                {
                                    HTTPEvents.ErrorHandle(-1, InfoStr.UnSetName_To_Decorate);
                                    return;
                                }
                                
                                string roomid = string.Empty;
                                // Rooms are paired by name, taking the first match; with no match,
                                // roomid stays empty and is still passed on.
                                var rr = plan.Rooms.Find(r => r.Name == roomname);
                                if (rr != null)
                                    roomid = rr.Id;

                                HousePlanHelper.CopyRoomDecorate(DecorateMenuModel.curSelectRoomId,roomid, plan);
                            }
                        }
                    });
                }
            });
        }
    }

    internal static int GetPlanTime()
    {
        return HousePlanHelper.SunLight.Time;
    }

    /// <summary>
    /// The doorway data is rotated first, so that SetDoorway applies the new state.
    /// </summary>
    internal static void RotateDoor(string doorwayid)
    {
        HousePlanHelper.RotateDoorway(doorwayid);
        HousePlanHelper.SetDoorway(doorwayid);
    }

    internal static string GetWallfaceId(string id)
    {
        return HousePlanHelper.GetWallFaceId(id);
    }

    /// <summary>
    /// For example, "1024,handle" calls GetAddOns(1024, "handle"). A non-numeric id makes int.Parse
    /// throw, and a string without a comma throws IndexOutOfRangeException.
    /// </summary>
    internal static GoodsItem GetFittingGoods(string item)
    {
        //goodid, fittingname
        return GlobalValue.GetAddOns(int.Parse(item.Split(',')[0]), item.Split(',')[1]);
    }

    /// <summary>
    /// Builds a BaseSide from each room wall, calling SetVec on it before adding it, then feeds the
    /// sides to the shared PolygonWithRect instance. Init must come before GetMaxRect, and A is
    /// read only after both have run.
    /// </summary>
    internal static Vector3 GetMaxAreaCenter(string roomid)
    {
        List<Wall> walls = HousePlanHelper.GetWallList(roomid);

        List<BaseSide> Sides = new List<BaseSide>();

        foreach (var wall in walls)
        {
            BaseSide bs = new BaseSide()
            {
                vertex1 = wall.StartVertex.Data.ToV3(),
                vertex2 = wall.EndVertex.Data.ToV3(),
                sidelength = wall.GetLength(),
                sideangle = wall.Angle
            };

            bs.SetVec();
            Sides.Add(bs);
        }

        ISingleton<PolygonWithRect>.Instance.Init(Sides);
        ISingleton<PolygonWithRect>.Instance.GetMaxRect();

        Vector3 center = ISingleton<PolygonWithRect>.Instance.A._center;
        return center;
    }

    internal static Vector3 GetItemPos(string itemid)
    {
        return Common.CurPlan.decoratemanager.FindAItem(itemid).itemgameobj.transform.position;
    }

    internal static GameObject GetChoicedObj()
    {
        return GameobjectManager.Curpickedobj;
    }

    /// <summary>
    /// True for a lit VirlightItem, or for a lit CeildecorItem whose light object has exactly one
    /// child; every other case, including an item with no light, is false.
    /// </summary>
    internal static bool IsLightOfMul(string itemid)
    {
        DecorateItem ditem = Common.CurPlan.decoratemanager.FindAItem(itemid);

        if(ditem.itemlight != null)
        {
            if (ditem is VirlightItem || (ditem is CeildecorItem && ditem.itemlight.mlight.transform.childCount == 1))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Truncates dis to whole thousandths, scales by Factor/1000 and appends the unit name: with a
    /// Factor of 1000, 1.23456 becomes 1234 and prints "1234" plus the unit. The int cast truncates
    /// toward zero, so -0.0009 gives 0.
    /// </summary>
    internal static string DigitalFormat(float dis)
    {
        int itemp = (int)(dis * 1000);

        string num = (itemp / (1000f / ConfigHelper.Unit.Factor)).ToString();
       
        return num+" "+ConfigHelper.Unit.Unit;
    }
}
