/*
 * Keeps the decoration items of one room's plan in decorateitems and moves them between the scene,
 * the stored goods records and the command manager. Loading starts in ReadConfig, which turns each
 * stored Goods into a DecoData, picks an item class by resource type and layer in DecorateFactory,
 * and runs a create or replace command. LoadFinished counts each loaded item, and the
 * LoadsFinished coroutine waits until loaded plus failed items match the count. It then reads
 * group items and, when AKeyDecorate is set, adds default doors and windows. Edits go back to
 * storage through WriteConfig in "write" or "save" mode, and removals check the static changplan
 * flag to decide whether stored data is deleted too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;
using System.Linq;
using Random = UnityEngine.Random;

public class DecoratePlan
{

    /// <summary>
    /// Room whose items this plan holds; RefreshProbe is called on it after loads and removals, and
    /// its roomname is stamped onto new items.
    /// </summary>
    public Room room;
    /// <summary>
    /// Running sum of Global.DecorateTowardAngle steps from DecorateRotate, reset to 0 when it
    /// reaches exactly 360 or -360.
    /// </summary>
    public float decorateangle = 0f;
    /// <summary>
    /// When true, LoadsFinished adds default doors and windows to empty doorways and then clears
    /// this flag; while it is true, the write overload of DeleteAItem skips its duplicate check and
    /// DeleteItems keeps stored records.
    /// </summary>
    public bool AKeyDecorate = false;
    public string planname;
    /// <summary>
    /// Counts items that could not be built because their resource type resolved to null;
    /// LoadsFinished adds it to loadedcound to decide when a load is complete.
    /// </summary>
    public int errorcound;
    /// <summary>
    /// Created on first use by AKeyObscuredProc and reused for later calls.
    /// </summary>
    private AKeyDecorate ak;
    private int rotatetimes;

    //职责：方案物品的管理
    //装饰品，分为墙面装饰品，地面装饰品。
    //装饰物品在加载时，重新加载数据。加载完成后，从配置表调用函数重新刷新

    private int loadedcound;
    /// <summary>
    /// Path prefix of the house's wall objects; GetGoodsParam appends a wall id and "/doors" to it.
    /// </summary>
    public string housewalls;
    /// <summary>
    /// Path prefix of the plan's wall surface objects, used when a stored id resolves to a wall
    /// under the "Homes" root.
    /// </summary>
    public string housewallfaces;
    /// <summary>
    /// House root object; LoadDelayPro reads its z position to decide whether freshly loaded items
    /// must be shifted.
    /// </summary>
    public GameObject Houseobj;

    /*******读取方案*******/

    public List<DecorateItem> decorateitems = new List<DecorateItem>();
    /// <summary>
    /// Indexed by the integer value of a doorway's DoorType in UpdateDoorway1; values below 10 are
    /// treated as doors and 10 and above as windows, and index 0 is the fallback when no default
    /// good is found.
    /// </summary>
    private string[] doorwintype = new string[] { "单开门", "双开门", "移门", "门洞", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "普通窗", "落地窗", "飘窗", "窗洞" };
    public HomePlan curplan;

    /// <summary>
    /// Set by ReadConfig and cleared by LoadsFinished once every good is accounted for.
    /// </summary>
    public bool isread;

    /// <summary>
    /// Leaves room, planname and curplan unset; SetRoom only fills room, so planname-based lookups
    /// still need the other constructor.
    /// </summary>
    public DecoratePlan()
    {

    }

    /// <summary>
    /// The plan name comes from the room's house id and is the key for every later Common.GetPlan
    /// lookup and for the comparison with the current plan in LoadDelayPro.
    /// </summary>
    public DecoratePlan(Room _room)
    {
        room = _room;
        planname = room.roommanager.housetype.houseid;
        curplan = Common.GetPlan(planname);
        Houseobj = curplan.housetype.HouseObj;
        housewalls = HouseType.House + "/Walls/";
        housewallfaces = "PlanRoot/" + planname + "/WallsSurfaces/";
    }

    /// <summary>
    /// Builds an item from DecoData and runs it through the plan's command manager. A null type
    /// counts as an error and returns null without building anything, which is how a failed good
    /// still reaches the total LoadsFinished waits for. After the command runs, CreateFittings is
    /// started as a coroutine, so fittings appear later than the item itself.
    /// </summary>
    public Command DecorateItemGenerator1(DecoData data, Type type, bool write, bool replace)
    {
        if (type == null)
        {
            errorcound++;
            return null;
        }

        DecorateItem ditem = DecorateFactory(type, data.itemlayer);
        ditem.InitData(data);
        ditem.decorateplan = this;

        DecorateItem olditem = GetOldItem(ditem, replace);

        Command _commandbase;
        //替换件带入的参数，需要强制转换
        if (ditem is IReplaceable && olditem != null || replace)
        {
            // && binds tighter than ||, so replace alone forces a replace command even when no old
            // item was found; otherwise only an IReplaceable item with an existing old item is
            // replaced, and everything else is created.
            _commandbase = new ReplaceItem1Command(ObjBehaviour.Replace, ditem, olditem, null, write);
        }
        else
        {
            _commandbase = new CreateItemCommand(ObjBehaviour.Create, ditem, ditem.itemid, null, write);
        }

        Common.GetPlan(planname).commandmanager.ExeBehavious(_commandbase);

        Common.Coroutine(ditem.CreateFittings());

        return _commandbase;
    }

    /// <summary>
    /// Same flow as DecorateItemGenerator1 for an item that is already built, so it skips the
    /// factory and InitData and has no null-type error path.
    /// </summary>
    public Command DecorateItemGenerator2(DecorateItem ditem, bool write, bool replace)
    {
        ditem.decorateplan = this;
        DecorateItem olditem = GetOldItem(ditem, replace);

        Command _commandbase;
        //替换件带入的参数，需要强制转换
        if (ditem is IReplaceable && olditem != null || replace)
        {
            _commandbase = new ReplaceItem1Command(ObjBehaviour.Replace, ditem, olditem, null, write);
        }
        else
        {
            _commandbase = new CreateItemCommand(ObjBehaviour.Create, ditem, ditem.itemid, null, write);
        }

        Common.GetPlan(planname).commandmanager.ExeBehavious(_commandbase);

        Common.Coroutine(ditem.CreateFittings());

        return _commandbase;
    }

    /// <summary>
    /// Picks the item class from the resource type and layer. Texture2D and Material map layers 10,
    /// 12, 14, 100 or 102, and 104; any other type uses the switch, where layer 12 or 20 gives a
    /// WalldecorItem and 121 or 122 a DoorFittings. A layer matched by neither keeps the plain
    /// DecorateItem created first, and only a null type returns null. Example: a Material on layer
    /// 10 gives a FloortileItem, while a GameObject on layer 10 gives a JiajuItem.
    /// </summary>
    public static DecorateItem DecorateFactory(Type objtype, int layer)
    {
        DecorateItem di = new DecorateItem();

        if (objtype == null)
            return null;

        if (objtype == typeof(Texture2D) || objtype == typeof(Material))
        {
            if (layer == 10)
            {
                di = new FloortileItem();
            }
            else if (layer == 12)
            {
                di = new WallpaperItem();
            }
            else if (layer == 14)
            {
                di = new HungCeiling();
            }
            else if (layer == 100 || layer == 102)
            {
                di = new DoorHeadItem();
            }
            else if (layer == 104)
            {
                di = new SurfaceItem();
            }
        }
        else
        {
            switch (layer)
            {
                case 10:
                    di = new JiajuItem();
                    break;
                case 11:
                    di = new WinDoorItem();
                    break;
                case 12:
                case 20:
                    di = new WalldecorItem();
                    break;
                case 13:
                    di = new WinDoorItem();
                    break;
                case 14:
                    di = new CeildecorItem();
                    break;
                case 16:
                    di = new SkirtingItem();
                    break;
                case 17:
                    di = new SkirtingItem();
                    break;
                case 18:
                    di = new JiajuItem();
                    break;
                case 19:
                    di = new WindowsillStone();
                    break;

                case 22:
                    di = new GroupItem();
                    break;
                case 110:
                    di = new VirlightItem();
                    break;
                case 121:
                case 122:
                    di = new DoorFittings();
                    break;
                default:
                    break;
            }
        }

        return di;
    }

    /// <summary>
    /// Builds a GroupItem through the factory's layer 22 entry; it is not added to decorateitems
    /// here, which SaveGroupItem does.
    /// </summary>
    internal DecorateItem CreateGroupItem(bool write)
    {
        DecorateItem di = DecorateFactory(typeof(GameObject), 22);

        di.decorateplan = this;
        di.itemroomname = room.roomname;

        return di;
    }

    /// <summary>
    /// Adds the group without WriteConfig and stores it through DataManager.SaveGroupItem, which
    /// LoadsFinished later reads back with GetGroupItem by room name.
    /// </summary>
    internal void SaveGroupItem(GroupItem ditem)
    {
        AddItem(ditem, false);
        DataManager.SaveGroupItem(ditem);
    }

    /// <summary>
    /// IReplaceable items find their own predecessor; otherwise a replace request takes the decitem
    /// held by GameobjectManager.Furniture, and a plain create has no old item.
    /// </summary>
    private DecorateItem GetOldItem(DecorateItem ditem, bool replace)
    {
        if (ditem is IReplaceable)
        {
            return (ditem as IReplaceable).GetOldItem(ditem);
        }

        if (replace)
        {
            return GameobjectManager.Furniture.decitem;
        }

        return null;
    }

    /// <summary>
    /// A false write only adds the item to the in-memory list; a true write also stores it through
    /// WriteConfig in "write" mode.
    /// </summary>
    public void AddItem(DecorateItem ditem, bool write)
    {
        decorateitems.Add(ditem);

        if (write)
        {
            WriteConfig(ditem, "write");
        }
    }

    /// <summary>
    /// Snapshots the item into a Goods record; position and angle are stored as zero when the item
    /// has no game object yet. Members holds a single entry, Decodata.fittingslist, which
    /// GetItemData reads back as Members[0]. A type of "write" calls WriteAItem, "save" calls
    /// SaveAItem, and any other string builds the record without storing it.
    /// </summary>
    public void WriteConfig(DecorateItem ditem, string type)
    {
        Lanvafen.MelvoVio.Models.Goods goods = new Lanvafen.MelvoVio.Models.Goods()
        {
            Id = ditem.itemid,
            GoodsId = ditem.itemgoodsid,
            RoomId = ditem.itemroomname,
            AttachId = ditem.itemframe,
            Position = ditem.itemgameobj == null ? Vector3.zero : ditem.itempos,
            Angle = ditem.itemgameobj == null ? Vector3.zero : ditem.itemangle,
            Scale = ditem.itemscale,
            Size = ditem.itemsize,
            Path = ditem.itempath,
            Layer = ditem.itemlayer,
            ResType = ditem.itemobjtype,
            Param = ditem.itemwf,
            StyleId = ditem.Decodata.styleid,
            ModelConfig = ditem.Decodata.modelconfig,
            SortId = ditem.Decodata.sortid,
            Members = new List<string> { ditem.Decodata.fittingslist }
        };

        if (type == "write")
        {
            DataManager.WriteAItem(goods);
        }
        else if (type == "save")
        {
            DataManager.SaveAItem(goods);
        }
    }

    /// <summary>
    /// isread stays true until LoadsFinished completes. errorcound is reset here and again after a
    /// finished load.
    /// </summary>
    public void ReadConfig(List<Lanvafen.MelvoVio.Models.Goods> decoratelist)
    {
        // Both counters restart here because LoadsFinished compares their sum with this call's
        // list count.
        isread = true;

        loadedcound = 0;
        errorcound = 0;
        for (int i = 0; i < decoratelist.Count; i++)
        {
            //加载装饰物物件
            GetItemData(decoratelist[i]);
        }

        // The coroutine polls each frame until loadedcound, raised by LoadFinished, plus
        // errorcound equals the count. Example: with 5 goods and one unknown resource type,
        // errorcound is 1 and the load completes after 4 LoadFinished calls. An empty list
        // completes on the first check.
        Common.Coroutine(LoadsFinished(decoratelist.Count));
    }

    /// <summary>
    /// Waits for the load to settle, then finishes the room: group items are re-initialised against
    /// this plan, default doors are added if AKeyDecorate is set, and after one second the room's
    /// probe is refreshed.
    /// </summary>
    private IEnumerator LoadsFinished(int count)
    {
        // Polls once per frame; the loop ends only when the sum matches exactly.
        while (loadedcound + errorcound != count)
        {
            yield return null;
            Debug.Log(loadedcound + ",,," + errorcound + ",,," + count);
        }

        if (loadedcound + errorcound == count)
        {
            errorcound = 0;

            isread = false;

            //读取打组数据
            List<GroupItem> gitems = DataManager.GetGroupItem(room.roomname);
            // GetGroupItem may return null or contain null entries, so both are checked; each
            // group is bound to this plan before InitItem.
            if (gitems != null)
            {
                foreach (var vgitem in gitems)
                {
                    if (vgitem != null)
                    {
                        vgitem.decorateplan = this;
                        vgitem.InitItem(null, Vector3.zero, false, Vector3.zero);
                    }

                }
            }

            //为没有门的门洞添加默认门窗
            if (AKeyDecorate)
            {
                foreach (WallFace currentwall in room.WallFaces)
                {
                    // Casts each wall face's ownwall to WinDoorWall; a doorway whose doorwinbox
                    // has no child named "door" gets a default good through UpdateDoorway1 case 1.
                    foreach (House.Wall.DoorWay item in (currentwall.ownwall as House.Wall.WinDoorWall).doors)
                    {
                        if (!item.doorwinbox.FindChild("door"))
                            UpdateDoorway1(1, item);
                    }
                }

                // The flag is cleared before AKeyObscuredProc, so later deletions and DeleteItems
                // go back to normal record handling.
                AKeyDecorate = false;
                AKeyObscuredProc();
            }

            // The probe refresh waits one second after the group and default-door work.
            yield return new WaitForSeconds(1f);
            room.RefreshProbe(room.roomname);
        }else
        {
            Debug.Log("方案加载错误!");
        }
    }

    /// <summary>
    /// Each call adds one to the count LoadsFinished waits for, refreshes the room probe right away
    /// and schedules LoadDelayPro for the item.
    /// </summary>
    internal void LoadFinished(DecorateItem item)
    {
        loadedcound++;

        //新版加载方案时设置点光源
        room.RefreshProbe(room.roomname);

        Common.Coroutine(LoadDelayPro(item));

    }

    /// <summary>
    /// 加载延时设置
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    IEnumerator LoadDelayPro(DecorateItem item)
    {
        DecorateItem ditem = item;

        // Two frames pass before the position check.
        yield return null;
        yield return null;

        // Runs only when this plan is not Common.CurPlan or the house root sits at z 1000. Items
        // with itemtype 3 or more that are below z 500 are then pushed by the same 1000 along z,
        // and the 500 check stops an already shifted item from being moved twice.
        if (planname != Common.CurPlan.planid || Houseobj.transform.position.z == 1000f)
        {
            if ((int)item.itemtype >= 3)
            {
                if (ditem.itemgameobj.transform.position.z<500)
                {
                    ditem.itemgameobj.transform.position += new Vector3(0, 0, 1000f);

                }
            }
        }
    }

    /// <summary>
    /// Returns the first item with a matching itemid, or null.
    /// </summary>
    public DecorateItem FindAItem(string name)
    {
        return decorateitems.Find(m => m.itemid == name);
    }

    #region---------按框装修单品

    /// <summary>
    /// Places one default good in this room. LayerMaping(good.Id) chooses the layer, and 0 ends the
    /// call. Each layer finds its attach object its own way, and attstr.name is read below, so a
    /// call needs a layer handled here whose object was found. The item is built with write set and
    /// replace cleared.
    /// </summary>
    public void DefauleDecorate(Lanvafen.MelvoVio.Models.Goods good)
    {
        int layer = DecorateManager.LayerMaping(good.Id);

        if (layer == 0)
            return;

        string wf = string.Empty;
        string frame = good.AttachId;
        Vector3 pos = Vector3.zero, angle = Vector3.zero;
        GameObject attstr = null;

        if (layer == 10)
        {
            attstr = GameObject.Find(HouseType.House + "/Floor/floor_" + frame);
        }
        else if (layer == 11 || layer == 13)
        {
            attstr = GameObject.Find("doorbox_" + frame);
            // Doors and windows attach to the "doorbox_" object named by AttachId, and their
            // position is the box's position converted by InCaculateRealPos.
            pos = InCaculateRealPos(attstr.transform.position);
        }
        else if (layer == 12)
        {
            // A surface object from DataManager turns the item into layer 104, which
            // DecorateFactory maps to a SurfaceItem for texture and material goods. Otherwise the
            // matching room wall face supplies the parent object and the face type string; if
            // several faces share the id, the last one wins because the loop does not break.
            attstr = DataManager.GetSurfacesobj(frame);

            if (attstr == null)
            {
                foreach (var vf in room.WallFaces)
                {
                    if (vf.wallid == frame)
                    {
                        attstr = vf.faceobj.transform.parent.gameObject;
                        wf = vf.facetype.ToString();
                    }
                }
            }
            else
            {
                layer = 104;
            }

        }
        else if (layer == 16 || layer == 17)
        {
            // Layers 16 and 17 are skipped in YanTai, ChuFang and WeiShenJian rooms; elsewhere
            // they attach to the first wall face's wall with wf "TJ" for 16 and "DJ" for 17.
            if (
                (room.GetRoomType() == Room.RoomType.YanTai) ||
              (room.GetRoomType() == Room.RoomType.ChuFang) ||
                (room.GetRoomType() == Room.RoomType.WeiShenJian)
                )
                return;

            attstr = room.WallFaces[0].ownwall.wall;
            wf = layer == 16 ? "TJ" : "DJ";
        }
        else if (layer == 14)
        {

            attstr = GameObject.Find(HouseType.House + "/Ceiling/ceiling_" + frame);          
            // Ceiling items sit at room.maxrectarea._center, raised to HouseType.Height before
            // conversion.
            pos = room.maxrectarea._center;
            pos.y =HouseType.Height;
            pos = InCaculateRealPos(pos);
        }

        //暂处理
        if (good.ResType < 3)        
          pos = Vector3.zero;

        // Any good with ResType below 3 was given a zero position just above, whatever its layer.
        DecoData deco = new DecoData();
        // A null Scale falls back to Vector3.one; the two empty strings sit in the id and
        // fittings-list slots, the same argument order GetItemData fills with goods.Id and
        // Members[0].
        deco.CreateItem(good.GoodsId, layer, good.ResType, good.Path, string.Empty, attstr.name, wf, room.roomname, good.Size, 
            good.Scale ?? (IVector3)Vector3.one, pos, angle, good.StyleId, good.ModelConfig, good.SortId, string.Empty);
        DecorateItemGenerator1(deco, DecorateManager.GetGoodstype(good.ResType), true, false);
    }
    #endregion

    #region --------Load方案物品------------

    /// <summary>
    /// 加载现有装修的每一件物品
    /// </summary>
    /// <param name="goods"></param>
    private void GetItemData(Lanvafen.MelvoVio.Models.Goods goods)
    {
        string frame = goods.AttachId;
        string wf = string.Empty;

        int layer = goods.Layer;

        //兼容以前的配置表
        if (layer == 0)
        {
            // Layer 0 marks a record without a stored layer, so the layer and face suffix are
            // worked out from the attach id by GetGoodsParam.
            GetGoodsParam(ref frame, ref layer, ref wf);
        }
        else
        {
            // Stored layers 21 and 22 are read as 18 and 19; for non-texture types the factory
            // builds these as a JiajuItem and a WindowsillStone.
            if (layer == 21)/// 19 壁柜  移动碰撞层
            {
                layer = 18;
            }
            if (layer == 22)
            {
                layer = 19;
            }

            wf = goods.Param;
            ///获取门窗类型 ,
            string sortgunmenalias = ConfigHelper.GetAliasBySortId(goods.SortId);
            // The sort alias then overrides the layer: "MBS" becomes 121 and "CBS" 122, both built
            // as DoorFittings by the factory.
            if (!string.IsNullOrEmpty(sortgunmenalias))
            {
            
                if (sortgunmenalias == "MBS")//门扇五金 MBS == 门板          
                {
                    layer = 121;
                }
                if (sortgunmenalias == "CBS")//橱柜五金  橱柜板 == CBS
                {
                    layer = 122;
                }
            }
        }

        DecoData deco = new DecoData();
        // A null Members gives an empty fittings list, otherwise only its first entry is used;
        // stored positions and angles pass through unchanged.
        deco.CreateItem(goods.GoodsId, layer, goods.ResType, goods.Path, goods.Id, frame, wf, goods.RoomId, goods.Size, goods.Scale, goods.Position, goods.Angle, goods.StyleId, goods.ModelConfig, goods.SortId, goods.Members == null ? string.Empty : goods.Members[0]);
        // Loaded items are built with write and replace both off.
        DecorateItemGenerator1(deco, DecorateManager.GetGoodstype(goods.ResType), false, false);

    }
    /// <summary>
    /// 获取配置参数
    /// </summary>
    /// <param name="frame"></param>
    /// <param name="layer"></param>
    /// <param name="wf"></param>
    private void GetGoodsParam(ref string frame, ref int layer, ref string wf)
    {
        // Works on the ref values in place: frame ends as the attach object's id, wf as a face
        // suffix, and layer as the attach object's Unity layer unless wf forces 16 or 17. Example:
        // "w1,FR" gives wf "FR" and frame "w1" before the DataManager id lookup.
        GameObject attstr;
        if (frame.Contains("doorbox"))
        {
            // A "doorbox," id keeps the part after the first comma as the wall id, and the layer
            // comes from the first child under that wall's "doors" object; any other doorbox id is
            // a full object name whose own layer is used.
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                attstr = DataManager.FindWallface(frame).gameObject;
                if (attstr)
                {
                    layer = GameObject.Find(housewalls + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                attstr = GameObject.Find(frame);
                layer = attstr.layer;
            }
        }
        else
        {
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                // The last two characters are the suffix, and three are cut from the end so the
                // comma goes with them.
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }

            frame = DataManager.GetWallfaceId(frame);
            attstr = GameObject.Find(frame);

            // A wall found under the "Homes" root is swapped for its surface object under
            // housewallfaces before face handling.
            if (attstr.transform.parent.name == "Walls" && attstr.transform.root.name == "Homes")
            {
                attstr = GameObject.Find(housewallfaces + frame);
            }

            // A suffix other than TJ or DJ picks the lower-cased child of the surface, such as
            // "fr"; with no suffix the first matching room wall face supplies the object and its
            // face type.
            if (attstr.transform.parent.name == "WallsSurfaces" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attstr = attstr.FindChild(wf.ToLower());
            }
            else if (attstr.transform.parent.name == "WallsSurfaces" && wf == string.Empty)
            {
                foreach (var vf in room.WallFaces)
                {
                    if (vf.wallid == attstr.name)
                    {
                        attstr = vf.faceobj;
                        wf = vf.facetype.ToString();
                        break;
                    }
                }
            }

            if (attstr)
            {
                layer = attstr.layer;
            }

            // TJ and DJ override whatever layer the object had.
            if (wf == "TJ")
            {
                layer = 16;
            }
            else if (wf == "DJ")
            {
                layer = 17;
            }

        }
    }


    #endregion

    #region ----------修改围合方案-----------------

    /*修改围合方案*/
    public void SaveParam(DecorateItem deitem)
    {
        //家具和吊顶转换到相对位置，不包括多墙面。
        if (deitem.itemtype != ItemType.im_walldecor)
        {
            // Items with itemtype 3 or above that belong to this plan store a room-relative
            // position from InCaculateRealPos; wall decorations other than groups recompute their
            // position from the world position through SetPos. The record is then saved, not
            // written.
            if ((int)deitem.itemtype >= 3 && decorateitems.Contains(deitem))
            {
                deitem.itempos = InCaculateRealPos(deitem.itemgameobj.Pos());
            }
        }
        else
        {
            if (!(deitem is GroupItem))
            {
                (deitem as WalldecorItem).SetPos(deitem.itemgameobj.Pos());
            }
        }

        //把围合修改到服务器
        WriteConfig(deitem, "save");

    }
    #endregion

    /// <summary>
    /// 读取方案时更改
    /// </summary>
    public void UpdateDoorway1(int type, House.Wall.DoorWay doorway)
    {
        // Type 1 adds a default door or window for an empty doorway, type 2 does nothing in the
        // switch, and type 3 updates the existing door or window in the doorway. Except when case
        // 3 deletes an item and returns, every type, unknown ones included, then renews the first
        // skirting item found.
        switch (type)
        {
            case 1:
                //代表是建墙的清理操作
                //fill:1-门，2-窗

                if (doorway.doortype == House.Wall.DoorType.MDDoor || doorway.doortype == House.Wall.DoorType.CDWin)
                    break;
                // Doorways of type MDDoor or CDWin get no default. The door type's integer indexes
                // doorwintype, and index 0 is the fallback good.
                int _type = (int)doorway.doortype;
                Lanvafen.MelvoVio.Models.Goods goods = DefaultDecorateData.GetDefaultGood(doorwintype[_type]);
                if (goods == null)
                {
                    goods = DefaultDecorateData.GetDefaultGood(doorwintype[0]);
                }

                // Id "MD" for door types below 10 and "CK" for the rest; DefauleDecorate maps this
                // Id to the layer. AttachId is the part after the first underscore of the doorway
                // id, so for a door or window layer a doorway id "dw_7" makes DefauleDecorate look
                // for "doorbox_7".
                goods.Id = _type < 10 ? "MD" : "CK";
                goods.AttachId = doorway.doorwayid.Split('_')[1];
                DefauleDecorate(goods);

                break;
            case 2:
                //主要用于选中默认缺省门窗
                break;
            case 3:
                foreach (var item in decorateitems)
                {
                    // Matches door and window items whose object is parented to the doorway.
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        if (item.itemgameobj.transform.parent.name == doorway.doorwayid)
                        {
                            if (doorway.doortype == House.Wall.DoorType.MDDoor || doorway.doortype == House.Wall.DoorType.CDWin)
                            {
                                // Returning right after the deletion, which removes the item from
                                // decorateitems, keeps the foreach from continuing over the
                                // changed list; the skirting renewal below is skipped in this
                                // case.
                                DeleteAItem(item);
                                return;
                            }

                            // The door is turned 180 degrees when its toward flag disagrees with
                            // whether doorangle is nonzero, then updated from the doorway,
                            // assigned to this room and saved.
                            if ((item as WinDoorItem).toward != (doorway.doorangle == 0 ? false : true))
                                item.itemgameobj.GetComponent<DoorItem>().RotateDoor(180);

                            (item as WinDoorItem).UpdateDoor(doorway);
                            doorway.Roomid = room.roomname;

                            WriteConfig(item, "save");

                        }
                    }
                }
                break;
            default:
                break;
        }

        //还原地脚线
        for (int i = 0; i < decorateitems.Count; i++)
        {
            // Only the first skirting item is renewed because of the break.
            if (decorateitems[i].itemtype == ItemType.im_skirting)
            {
                decorateitems[i].RenewDecorate();
                break;
            }
        }
    }

    /// <summary>
    /// v 0 decorates wall face id in room roomid with the default "QM" good; v 1 deletes the item
    /// on the object named id under the house's Faces; other values do nothing.
    /// </summary>
    internal void DefauleSurface(string roomid, string id, int v = 0)
    {
        if (v == 0)
        {
            Lanvafen.MelvoVio.Models.Goods goods = DefaultDecorateData.GetDefaultGood("墙面", "QM", roomid, id);
            DefauleDecorate(goods);
        }
        else if (v == 1)
        {
            //把已经有的物品清理掉
            DeleteAItem(GameObject.Find(HouseType.House + "/Faces/").FindChild(id).GetComponent<BaseItemComponent>().decitem);
        }
    }

    /// <summary>
    /// Runs Func with changplan set, so any RemoveAItem inside it also deletes stored data.
    /// Afterwards changplan is false whatever it was before, and because the flag is static this
    /// affects every plan.
    /// </summary>
    internal void DeleteAItem(Action<object> Func)
    {
        changplan = true;
        Func(null);
        changplan = false;
    }

    /// <summary>
    /// This overload does not remove ditem itself. With write set and AKeyDecorate off, it removes,
    /// with its data, the first other item on the same frame and of the same type that is a door, a
    /// window, a wallpaper with the same dir or wf, itemtype 0 or a hung ceiling. The break after
    /// RemoveAItem also stops the foreach before it moves on over the changed list.
    /// </summary>
    public void DeleteAItem(DecorateItem ditem, bool write)
    {
        //有些操作不需要删除相应的td配置表
        //换色不需要删除td表

        if (write && !AKeyDecorate)
        {
            //同样的硬装位置，有两个同样的硬装，进行剔除
            foreach (var item in decorateitems)
            {
                if (item.itemframe == ditem.itemframe && item.itemtype == ditem.itemtype && item.itemid != ditem.itemid)
                {
                    if ((item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window) ||
                        ((item.itemtype == ItemType.it_wallpaper && (item.itemdir == ditem.itemdir || item.itemwf == ditem.itemwf))  ||
                        (item.itemtype == 0 || item.itemtype == ItemType.it_hungceiling)
                        ))
                    {
                        RemoveAItem(item, true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 删除物品
    /// </summary>
    public void DeleteAItem(DecorateItem ditem)
    {
        // Scene removal comes first, then list removal; stored data goes only when the static
        // changplan is true.
        ditem.DeleteItem();
        RemoveAItem(ditem);
    }

    public void RemoveAItem(DecorateItem ditem)
    {
        decorateitems.Remove(ditem);

        //删除单品出现了问题，数据删除时要判断，如果是加载切换过来的话，就不执行
        if (changplan)
        {
            // changplan is static, so this decision is shared by every DecoratePlan.
            RemoveAData(ditem);
        }

        ditem = null;
        room.RefreshProbe(room.roomname);
    }

    public void RemoveAItem(DecorateItem ditem, bool ischange)
    {
        decorateitems.Remove(ditem);
        // changplan is set to ischange for the removal and then flipped, so after the call it
        // holds the opposite of ischange; the write overload of DeleteAItem passes true and so
        // leaves it false.
        changplan = ischange;

        if (changplan)
        {
            RemoveAData(ditem);
        }

        changplan = !changplan;

        ditem = null;
        room.RefreshProbe(room.roomname);
    }

    /// <summary>
    /// 清空场景中的物品和数据
    /// </summary>
    public void DeleteItems()
    {
        // Walks backwards so items can leave the list during the loop; records are removed only
        // for items still listed after DeleteItem, and never while AKeyDecorate is set. The list
        // is cleared at the end regardless.
        for (int i = decorateitems.Count - 1; i >= 0; i--)
        {
            DecorateItem dei = decorateitems[i];
            dei.DeleteItem();

            if (!AKeyDecorate)
            {
                //添加判断，当拥有item时，才执行
                if (decorateitems.Contains(dei))
                    RemoveAData(dei);
            }

            dei = null;
        }

        decorateitems.Clear();

        // The probe refresh needs the plan to still be registered with a house object and
        // RefreshProbe to have a handler.
        if (ISingleton<PlansManager>.Instance.FindPlan(planname) != null)
        {
            if (ISingleton<PlansManager>.Instance.FindPlan(planname).housetype.HouseObj && room.RefreshProbe != null)
                room.RefreshProbe(room.roomname);
        }
    }

    public void ChangeItemRoom(DecorateItem item)//修改家具房间信息
    {
        // Moves an item into this room with no frame or face suffix and writes it as a new record.
        item.itemroomname = room.roomname;
        item.decorateplan = this;
        item.itemframe = string.Empty;
        item.itemwf = string.Empty;

        AddItem(item, true);

    }

    private void RemoveAData(DecorateItem ditem)
    {
        // Deletes the stored record by item id and removes the item's light when it has one.
        DataManager.DeleteAItem(ditem.itemid);

        if (ditem.itemlight != null)
            ditem.itemlight.DeleteLight();
    }

    #region --------默认装修添加缺省门窗----------

    /// <summary>
    /// 默认装修里面的缺省的所有门套线在顶层
    /// </summary>
    private void AKeyObscuredProc()
    {
        // One AKeyDecorate per plan, built for the room set at that time.
        if (ak == null)
            ak = new AKeyDecorate(room);
        ak.AKeyObscuredProc(0);
    }
    #endregion

    #region----------方案修改-------

    /*修改方案*/
    private void _TestModifyPlan()
    {
        // Keeps one item per frame among those with itemtype below 3 and removes the rest from the
        // list and from storage. For each such item it collects every such item on the same frame,
        // itself included, and spares the last one in list order (dii). Example: three items A, B
        // and C on one frame queue A and B three times over; List.Remove of an item already gone
        // does nothing, so repeats only repeat the DataManager call.
        string temp = string.Empty;
        DecorateItem dii = null;
        List<DecorateItem> ditemsday = new List<DecorateItem>();
        List<string> daydelname = new List<string>();

        foreach (var item in decorateitems)
        {
            if ((int)item.itemtype >= 3)
                continue;

            List<DecorateItem> ditems = new List<DecorateItem>();
            List<string> daynames = new List<string>();
            foreach (var _item in decorateitems)
            {
                if ((int)_item.itemtype < 3 && item.itemframe == _item.itemframe)
                {
                    daynames.Add(_item.itemid);
                    ditems.Add(_item);

                    temp = _item.itemid;
                    dii = _item;
                }
            }

            
            if (daynames.Count != 0)
            {
                if (ditems.Contains(dii))
                    ditems.Remove(dii);
                if (daynames.Contains(temp))
                    daynames.Remove(temp);

                if (item.itemframe == "floor_keqpe6cq")
                {
                    Debug.Log(daynames.Count + ",,,"+daynames[0]);
                    Debug.Log(ditems.Count + ",,,"+ditems[0].itemid);
                }

                //墙纸最顶部的被删除
                ditemsday.AddRange(ditems);
                daydelname.AddRange(daynames);
                ditems.Clear();
                daynames.Clear();
            }


        }

        foreach (var item in ditemsday)
        {
            if(item!=null)
            {
                decorateitems.Remove(item);
                DataManager.DeleteAItem(item.itemid);
            }

        }

        ditemsday.Clear();
    }

    private void _TestModifyPlan1()
    {
        // Same idea keyed by itemtype as well as frame, and an item already queued is not
        // collected again, so A, B and C queue A and B only once. Layer 11 and 13 items with an
        // empty frame are queued too, once per outer item.
        DecorateItem dii = null;
        List<DecorateItem> ditemsday = new List<DecorateItem>();

        foreach (var item in decorateitems)
        {
            List<DecorateItem> ditems = new List<DecorateItem>();
            foreach (var _item in decorateitems)
            {
                if ((int)item.itemtype < 3 && _item.itemtype == item.itemtype && item.itemframe == _item.itemframe && !ditemsday.Contains(_item))
                {
                    ditems.Add(_item);
                    dii = _item;
                }
                if (_item.itemlayer == 11 || _item.itemlayer == 13)
                {
                    if (string.IsNullOrEmpty(_item.itemframe))
                        ditemsday.Add(_item);
                }

            }

            if (ditems.Count != 0)
            {
                if (ditems.Contains(dii))
                    ditems.Remove(dii);

                ditemsday.AddRange(ditems);
                ditems.Clear();
            }

        }

        foreach (var item in ditemsday)
        {
            if (item != null)
            {
                decorateitems.Remove(item);
                DataManager.DeleteAItem(item.itemid);
            }
        }

        ditemsday.Clear();
    }
    #endregion


    #region -----墙面装修----------

    public void DecorateRotate()
    {
        // Example with a 90 step: 90, 180, 270, then 360 resets to 0; the reset happens only on an
        // exact match and after every item has rotated.
        decorateangle += Global.DecorateTowardAngle;

        foreach (var item in decorateitems)
        {
            item.DecorateRotate();

        }

        if (decorateangle == 360 || decorateangle == -360)
            decorateangle = 0;
    }

    /// <summary>
    /// Collects the wall itself plus the walls in closewallids. Doorways are gathered only if one
    /// of them is a WallDoor wall, keeping door types below 10 whose position lies on
    /// ownwall.mside; otherwise doors is an empty list, never null.
    /// </summary>
    public void GetDoors(House.Wall.WinDoorWall ownwall, out List<House.Wall.DoorWay> doors)
    {
        //根据当前墙体，获取所有墙体
        bool c_placed = false;
        List<House.Wall.WinDoorWall> currentwalls = new List<House.Wall.WinDoorWall>();

        //添加本WallFace的墙体
        currentwalls.Add(ownwall);

        //根据截断的分线，分成若干分墙体
        foreach (string item in ownwall.closewallids)
        {
            currentwalls.Add((House.Wall.WinDoorWall)Common.GetPlan(planname).housetype.FindWall(item));
        }

        //判断是否有门
        foreach (House.Wall.WinDoorWall item in currentwalls)
        {
            if (item.walltype == House.Wall.WinDoorType.WallDoor)
            {
                c_placed = true;
            }
        }

        doors = new List<House.Wall.DoorWay>();
        if (c_placed)
        {
            foreach (House.Wall.WinDoorWall item in currentwalls)
            {
                foreach (House.Wall.DoorWay item2 in item.doors)
                {
                    if ((int)item2.doortype < 10 && DecorateManager.IsBelongToWall(item2.doorpos, ownwall.mside))
                    {
                        doors.Add(item2);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 比例缩小
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector3 InCaculateRealPos(Vector3 position)
    {
        // With HousePlanHelper.Version above 1, the position is converted against
        // room.maxrectarea's center and size while y keeps its world value; at version 1 or below
        // the result is Vector3.one whatever the input.
        if (HousePlanHelper.Version > 1f)
        {
            float y = position.y;
            position = Common.InCaculateRealPos(position, room.maxrectarea._center, room.maxrectarea._size);
            position.y = y;
            return position;
        }

        //移动单品时候缩小位置
        return Vector3.one;
    }

    public Vector3 InCaculateRealWallPos(Vector3 v3, WallFace wf)
    {
        Vector3 temp = new Vector3();
        // When |Normal.x| after NumCorrection is 1 the offset is taken along z, when |Normal.z| is
        // 1 along x. The horizontal offset is divided by half the face width and y by the face
        // height. Example: facecenter.z 2, facesize (4,3,z) and v3 (0,1.5,3) give (0.5, 0.5, 0)
        // when facesize.z is nonzero. A face whose normal lies along neither axis keeps temp at
        // zero.
        if (Mathf.Abs(wf.Normal.x).NumCorrection() == 1)
        {
            temp = new Vector3(v3.z - wf.facecenter.z, v3.y, 0);
        }
        else if (Mathf.Abs(wf.Normal.z).NumCorrection() == 1)
        {
            temp = new Vector3(v3.x - wf.facecenter.x, v3.y, 0);
        }
        return new Vector3(temp.x / (wf.facesize.x * 0.5f), temp.y / wf.facesize.y, temp.z / (wf.facesize.z * 0.5f));
    }

    /// <summary>
    /// 计算距离
    /// </summary>
    /// <param name="ms1"></param>
    /// <param name="ms2"></param>
    public void GetCornerParam(Map_Side ms1, Map_Side ms2, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3)
    {

        // Finds the endpoints the two sides share within 0.1, trying the four pairings in order
        // with the first match winning. v1 becomes the shared corner taken from ms1, v2 ms1's far
        // end and v3 ms2's far end; with no shared corner the refs keep their incoming values.
        if (IsClosest(ms1.vertex1, ms2.vertex1))
        {
            v1 = ms1.vertex1;

            v2 = ms1.vertex2;

            v3 = ms2.vertex2;
        }
        else if (IsClosest(ms1.vertex2, ms2.vertex1))
        {
            v1 = ms1.vertex2;

            v2 = ms1.vertex1;

            v3 = ms2.vertex2;
        }
        else if (IsClosest(ms1.vertex1, ms2.vertex2))
        {
            v1 = ms1.vertex1;

            v2 = ms1.vertex2;

            v3 = ms2.vertex1;
        }
        else if (IsClosest(ms1.vertex2, ms2.vertex2))
        {
            v1 = ms1.vertex2;

            v2 = ms1.vertex1;

            v3 = ms2.vertex1;
        }
    }

    private bool IsClosest(Vector3 v1, Vector3 v2)
    {
        // Strictly less than 0.1, so points exactly 0.1 apart do not count.
        float type = 0.1f;
        float dis = Vector3.Distance(v1, v2);

        return dis < type;
    }

    #region------修改家具部份------
    /// <summary>
    /// Static, so every DecoratePlan shares it; RemoveAItem(DecorateItem) deletes stored data only
    /// while it is true. It starts true, and DeleteAItem(Action) and RemoveAItem(DecorateItem,
    /// bool) change it.
    /// </summary>
    public static bool changplan = true;

    public void LoadCustomItem(Type objtype, int layer, string attachid)
    {
        int _layer;
        string frame, path, wf;
        Vector3 pos, angle;
        GameObject attstr;

        // The room's records come from DataManager.GetData("GetRoomItems") and are cast to a Goods
        // list; each entry is parsed by the list overload of GetItemData.
        List<Lanvafen.MelvoVio.Models.Goods> decoratelist = (List<Lanvafen.MelvoVio.Models.Goods>)DataManager.GetData("GetRoomItems", room.roomname);
        for (int i = 0; i < decoratelist.Count; i++)
        {
            //加载装饰物物件
            GetItemData(decoratelist, i, out pos, out angle, out frame, out path, out wf, out _layer, out attstr);

            if (frame == attachid && _layer == layer)
            {

            }
        }
    }

    public void SaveAllItems()
    {
        Debug.Log(decorateitems.Count);

        // Each item's record is deleted and written again from the current item state, so the
        // stored records follow decorateitems; stored records of items not in the list are left as
        // they are.
        foreach (var item in decorateitems)
        {
            DataManager.DeleteAItem(item.itemid);
            WriteConfig(item, "write");
        }
    }




    #endregion

    public void UpdateVersionData()
    {
        //读取服务器上的方案物品
        List<Lanvafen.MelvoVio.Models.Goods> decoratelist = (List<Lanvafen.MelvoVio.Models.Goods>)DataManager.GetData("GetRoomItems", room.roomname);
        for (int i = 0; i < decoratelist.Count; i++)
        {

            // Stored positions are scaled by half the room size through Mul, offset by
            // room.center, converted with InCaculateRealPos and saved back under the same id.
            Vector3 pos = decoratelist[i].Position;
            pos = pos.Mul(room.roomsize * 0.5f);
            pos = room.center + pos;

            pos = InCaculateRealPos(pos);

            DataManager.SaveItem(decoratelist[i].Id, pos);
        }
    }

    //读取装修方案，加载每一件物品
    private void GetItemData(List<Lanvafen.MelvoVio.Models.Goods> decoratelist, int i, out Vector3 pos, out Vector3 angle, out string frame, out string path, out string wf, out int type, out GameObject attach)
    {
        // Fills the outputs for entry i; type starts at 0 and stays there when no attach object
        // supplies a layer. Unlike GetGoodsParam, it does not map the id through GetWallfaceId.
        pos = decoratelist[i].Position;
        angle = decoratelist[i].Angle;
        frame = decoratelist[i].AttachId;
        path = decoratelist[i].Path;
        type = 0;
        wf = string.Empty;

        // Like the single-good overload, only an id containing "doorbox," is treated as
        // comma-separated.
        if (frame.Contains("doorbox"))
        {
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                attach = DataManager.FindWallface(frame).gameObject;
                if (attach)
                {
                    type = GameObject.Find(HouseType.House+ "/Walls/" + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                attach = GameObject.Find(frame);
                type = attach.layer;
            }
        }
        else
        {
            //如果是墙面
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }

            attach = GameObject.Find(frame);

            // A wall on the "QM" layer is swapped for the wall of the same id under the current
            // plan's Walls root. A face suffix then picks the lower-cased child; with no suffix,
            // the matching room wall face's type names the child.
            if (attach.layer == LayerMask.NameToLayer("QM"))
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame);
            }

            if (attach.transform.parent.name == "Walls" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attach = attach.transform.Find(wf.ToLower()).gameObject;
            }
            else if (attach.transform.parent.name == "Walls" && wf == string.Empty)
            {
                foreach (var vf in room.WallFaces)
                {
                    if (vf.wallid == attach.name)
                    {
                        attach = attach.transform.Find(vf.facetype.ToString().ToLower()).gameObject;
                        break;
                    }
                }
            }

            if (attach)
            {
                type = attach.layer;
            }

            if (wf == "TJ")
            {
                type = 16;
            }
            else if (wf == "DJ")
            {
                type = 17;
            }
        }
    }

    /// <summary>
    /// Differs from the list overload only in how the face is chosen: a suffix uses a full path
    /// under the current plan, and no suffix takes the matching room wall face's faceobj.
    /// </summary>
    private void GetItemData(Lanvafen.MelvoVio.Models.Goods good, out Vector3 pos, out Vector3 angle, out string frame, out string path, out string wf, out int type, out GameObject attach)
    {
        pos = good.Position;
        angle = good.Angle;
        frame = good.AttachId;
        path = good.Path;
        type = 0;
        wf = string.Empty;

        if (frame.Contains("doorbox"))
        {
            if (frame.Contains("doorbox,"))
            {
                frame = frame.Split(',')[1];
                attach = DataManager.FindWallface(frame).gameObject;
                if (attach)
                {
                    type = GameObject.Find(HouseType.House+ "/Walls/" + frame + "/doors").transform.GetChild(0).gameObject.layer;
                }
            }
            else
            {
                attach = GameObject.Find(frame);
                type = attach.layer;
            }
        }
        else
        {
            if (frame.Contains(",FR") || frame.Contains(",BK") || frame.Contains(",TJ") || frame.Contains(",DJ"))
            {
                wf = frame.Substring(frame.Length - 2);
                frame = frame.Substring(0, frame.Length - 3);
            }

            attach = GameObject.Find(frame);

            if (attach.layer == LayerMask.NameToLayer("QM"))
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame);
            }

            if (attach.transform.parent.name == "Walls" && wf != string.Empty && wf != "TJ" && wf != "DJ")
            {
                attach = GameObject.Find("PlanRoot/" + ISingleton<PlansManager>.Instance.curplan.planid + "/Walls/" + frame + "/" + wf.ToLower());
            }
            else if (attach.transform.parent.name == "Walls" && wf == string.Empty)
            {
                foreach (var vf in room.WallFaces)
                {
                    if (vf.wallid == attach.name)
                    {
                        attach = vf.faceobj;
                        break;
                    }
                }
            }

            if (attach)
            {
                type = attach.layer;
            }

            if (wf == "TJ")
            {
                type = 16;
            }
            else if (wf == "DJ")
            {
                type = 17;
            }
        }
    }

    /// <summary>
    /// 切换房间时，转换roomname
    /// </summary>
    /// <param name="ro"></param>
    public void SetRoom(Room ro)
    {
        // Only room changes; planname, curplan and Houseobj keep the values set by the
        // constructor.
        room = ro;
    }

    public void Destroyob()
    {
        // Empties the list only; scene objects and stored records are not touched here.
        decorateitems.Clear();
    }

    private DecorateItem FindCurItem(DecorateItem ditem, bool write)
    {
        // With write set, returns the first other door or window sharing frame and type with
        // ditem; items of any other type, and a false write, give null.
        if (write)
        {
            foreach (var item in decorateitems)
            {
                if (item.itemframe == ditem.itemframe && item.itemtype == ditem.itemtype)
                {
                    if (item.itemtype == ItemType.im_door || item.itemtype == ItemType.im_window)
                    {
                        if (item.itemid == ditem.itemid)
                            continue;
                        return item;
                    }
                }
            }
        }

        return null;
    }

    //找到墙面或者地面上已有的装饰品
    private DecorateItem GetItem(Type type, string pram)
    {
        // Only a Texture2D type can match; any other type returns null without a match on the
        // items.
        foreach (var item in decorateitems)
        {
            if (type == typeof(Texture2D) && item.itemframe == pram)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 求2个向量之间的夹角
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    private float GetAngle(Vector3 v1, Vector3 v2)
    {
        // Gives the angle in degrees, negated when the cross product's y is positive. Example: v1
        // (1,0,0) and v2 (0,0,1) give 90 with cross y -1, while v2 (0,0,-1) gives -90. A
        // zero-length vector divides by zero and yields NaN.
        float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * 180 / Mathf.PI;
        if (Vector3.Cross(v1, v2).y > 0)
        {
            angle *= -1;
        }
        return angle;
    }

}
