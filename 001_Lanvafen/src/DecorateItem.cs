/*
 * Represents one decoration in a room plan, either a material applied to an existing house surface
 * or a loaded model placed in the room, and handles loading, placement, lighting, fittings,
 * replacement and removal. CreateItem reuses a hidden object when Recoverable is set; otherwise it
 * loads the resource asynchronously and, in the callback, picks an InitItem overload, registers
 * the item with the plan and runs CopyItem. Positions are kept as coordinates relative to the
 * room's maximum rectangle, measured in half-sizes, and CaculateRealPos turns them into world
 * positions. itemgameobj, decorateplan, relativepos and fittingslist are shared state read and
 * written by most methods, so callers must let the load finish before relying on itemgameobj.
 */
using SItem = Lanvafen.MelvoVio.Models.GoodsItem;
using UnityEngine;
using System.Collections.Generic;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System;
using ItemTypeEnum = ElementDataReduction.ElementType;     //  道具   

/// <summary>
/// Members that are read here but not declared in this class, such as itemid, itemlayer, itemsize,
/// itemscale, relativepos and Decodata, are inherited from DecorateBase.
/// </summary>
public class DecorateItem : DecorateBase
{
    public DecoratePlan decorateplan;           //  方案信息
    public UnityEngine.Object itemobj;
    public GameObject itemgameobj;              //  物体对象
    public Material itemmat;                    //  软装的材质              
    public Texture itemtex;                     //  硬装的贴图
    public Vector3 itempos;                     //  实际坐标
    public Vector3 itemdir;                     //  物体方向
    public LightItem itemlight;                 //  添加物灯光                
    public ItemType itemtype;
    public BaseItemComponent baseitem;
    public float decorateangle = 0;                 // 道具贴图角度
    /// <summary>
    /// IsLight looks for a direct child with any of these three names, and a match marks the model
    /// as a light source.
    /// </summary>
    private string[] lightpointnames = new string[] { "linghtpoint", "lightpoint", "lightpoint " };
    /// <summary>
    /// When set, CreateItem reactivates the existing itemgameobj instead of loading the resource
    /// again.
    /// </summary>
    internal bool Recoverable; //可恢复状态，在释放道具时开启可恢复状态，点放置时执行恢复
    /// <summary>
    /// A semicolon-separated list of comma-separated entries; after CreateFittings runs, the third
    /// field (index 2) of an entry holds the created fitting's item id, which RemoveAItem and
    /// GetOldFitting read back.
    /// </summary>
    public string fittingslist;

    /// <summary>
    /// 复制物体
    /// </summary>
    public virtual void CopyItem()
    {
        // Copies only while copy mode is on; the source is whatever item
        // GameobjectManager.Furniture currently holds.
        if (!GameobjectManager.CopyProcess.IsCopyModel) return;

        // Texture items get no scale, light or material copy.
        if (!(this is TextureItem))
        {
            DecorateItem sourceitem = GameobjectManager.Furniture.decitem;
            itemscale = sourceitem.itemscale;
            itemangle = sourceitem.itemangle;
            // SetParam runs after scale and angle are copied, so the component receives the
            // source's values.
            itemgameobj.GetComponent<FurnitureItem>().SetParam(itemsize, this);
            if (sourceitem.itemlight != null)
            {
                // The copied light gets this item's id so it can later be removed under the new
                // item.
                itemlight.lightid = itemid;
                itemlight.CopyLightToCom(sourceitem.itemlight.lighting);
            }
            MaterialControl.CopyMaterials(itemgameobj, sourceitem.itemid, itemid);
        }
    }

    /// <summary>
    /// 点击快捷方式的添加物
    /// </summary>
    /// <param name="itempath"></param>
    /// <param name="write"></param>
    public void CreateItem(string itempath, bool write)
    {
        //判断是否使用可恢复状态，若下次放置资源与当前的相同，则从可回收状态生成
        if (Recoverable)
        {
            // Reuses the hidden object and registers it with the plan again without a reload, then
            // clears the flag so the next call loads normally.
            itemgameobj.SetActive(true);
            decorateplan.AddItem(this, write);
            Recoverable = false;
        }
        else
        {
            // The plan name is empty when there is no plan; the callback returns false on both
            // paths, and a failed load only increments the plan's error count and stops.
            DataManager.LoadResByDecoData(itempath, decorateplan == null ? string.Empty : decorateplan.planname, Decodata, (obj, path) =>
            {
                if (obj == null)
                {
                    decorateplan.errorcound++;
                    Debug.Log("error:资源加载失败，请重试！");
                    return false;
                }
             
                // relativepos is replaced by the value NewPickedObj.Destroy returns, before the
                // InitItem call below reads it.
                relativepos = DecorateManager.NewPickedObj.Destroy(relativepos);
                itemobj = obj;
                // ITexture items use the material overload with no position; every other item uses
                // the model overload with relativepos.
                if (this is ITexture)
                {
                    InitItem(itemframe, itemangle, write); 
                }
                else
                {
                     InitItem(itemframe, itemangle, write, relativepos); 
                }
                // Without a plan the item is neither registered nor reported as loaded, but
                // CopyItem still runs.
                if (decorateplan != null)
                {
                    decorateplan.AddItem(this, write); 
                    //当道具物体被创建完毕时，执行此方法
                    decorateplan.LoadFinished(this); 
                }
                // Runs last so the object, its scale and its light already exist when settings are
                // copied from the source.
                CopyItem();
                return false;
            });
        }
    }

    /// <summary>
    /// 软装和贴图初始化模型
    /// </summary>
    /// <param name="hitob"></param>
    /// <param name="angle"></param>
    /// <param name="write"></param>
    public virtual void InitItem(string hitobname, Vector3 angle, bool write)
    {
        // The check is on the exact runtime type, so only a Material continues; anything else
        // returns with itemmat unchanged.
        if (itemobj.GetType() == typeof(Material))
        {
            itemmat = itemobj as Material;
        }
        else return;
        // With an empty surface name the material is stored but applied to nothing.
        if (hitobname == string.Empty) return;

        // Sets itemgameobj to the target surface, but only if it is still null.
        FindItemgameobj(hitobname);

        if (itemgameobj)
        {
			//硬装赋值
			itempos = relativepos;
            // GetItemComponent maps the hit name to a wall face id first, then passes the size and
            // this item to the surface's component.
            GetItemComponent(hitobname).SetParam(itemsize, this);

            // Door box layers (100 and above) keep the raw hit name as the frame; other layers use
            // the found object's name.
            if (itemlayer >= 100) itemframe = hitobname;
            else itemframe = itemgameobj.name;

            HousePlanHelper.LoadPavingArea(hitobname);
        }
    }

    /// <summary>
    /// Model overload: itemobj must already be a GameObject, since the cast throws for any other
    /// type.
    /// </summary>
    public virtual void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        itemgameobj = (GameObject)itemobj;
        itemgameobj.name = itemid;
        itemgameobj.layer = 8;
        // The model is parented under the room's object, or left at the scene root when there is
        // no plan.
        itemgameobj.transform.parent = decorateplan == null ? null : decorateplan.room.room.transform;
        itemframe = hitobname;
        itemangle = angle;
        relativepos = pos;
        fittingslist = Decodata.fittingslist;
        // Reads the size from the model config before anything uses itemsize.
        ConfigPro();

        // Only models with a light point child get a LightItem, and it is registered with
        // LightManager under the room name only when a plan exists.
        if (IsLight())
        {
            itemlight = new LightItem(this, write);
            if (decorateplan != null)
                ISingleton<LightManager>.Instance.AddRoomLightitem(decorateplan.room.roomname, itemlight);
        }

        if (itemgameobj.transform.childCount > 0)
        {
            // Only the first child's name is checked: "a_b_c_SS" splits into four parts ending in
            // SS and gets ModelScaleTool, while "a_b_SS" has three parts and does not.
            string[] types = itemgameobj.transform.GetChild(0).name.Split('_');
            //自适应的模型
            if (types.Length == 4 && types[3] == "SS")
            {
                itemgameobj.AddComponent<ModelScaleTool>();
            }
        }
        
        //拾取对象
        if (Global.OperationScheme == 1)
        {
            // Under operation scheme 1 the new object is picked as soon as it is set up.
            PickObject();
        }
    }

    /// <summary>
    /// IReplaceable items are removed from the plan; others remove the old item's component,
    /// inherit its angle and scale, and load this item in its place.
    /// </summary>
    public virtual void Replace(DecorateItem olditem)
    {
        if (this is IReplaceable)
        {
            decorateplan.RemoveAItem(this, true);
        }
        else
        {
            olditem.itemgameobj.GetComponent<BaseItemComponent>().Remove();
            itemangle = olditem.itemangle;
            itemscale = olditem.itemscale;
            CreateItem(itempath, true);
            // CreateItem may finish in a later callback, so ManualBePicked waits each frame until
            // itemgameobj exists before picking it.
            Common.Coroutine(ManualBePicked());
        }
    }

    /// <summary>
    /// 获取旧道具
    /// </summary>
    /// <returns></returns>
    public virtual DecorateItem GetOldItem(DecorateItem ditem)
    {
        // Layer 16 returns the first skirting in the plan and layer 17 the first shade horn; the
        // loop stops at the first item of that type even when it has no FurnitureItem, leaving the
        // result null.
        DecorateItem olditem = null;
        if (itemlayer == 16)
        {
            foreach (DecorateItem decotiem in decorateplan.decorateitems)
            {
                if (decotiem.itemtype == ItemType.im_skirting)
                {
                    if (decotiem.itemgameobj.GetComponent<FurnitureItem>())
                        olditem = decotiem.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    break;
                }
            }
        }
        else if (itemlayer == 17)
        {
            foreach (DecorateItem decotiem in decorateplan.decorateitems)
            {
                if (decotiem.itemtype == ItemType.im_shadehorn)
                {
                    if (decotiem.itemgameobj.GetComponent<FurnitureItem>())
                        olditem = decotiem.itemgameobj.GetComponent<FurnitureItem>().decitem;
                    break;
                }
            }
        }
        else if (GetItemComponent(itemframe))
        {
            // GetItemComponent can also assign itemgameobj through FindItemgameobj while it
            // resolves the frame.
            olditem = GetItemComponent(itemframe).decitem;
        }
        return olditem;
    }

    /// <summary>
    /// 更新贴图
    /// </summary>
    public virtual void RenewDecorate()
    {
        // Refreshes the room's probe first, then moves non-texture items back to the world
        // position computed from itempos.
        decorateplan.room.RefreshProbe(itemroomname);

		if (!(this is TextureItem))
		{
			ResetPos();
		}
    }

    //删除物体
    public virtual void DeleteItem()
    {
        // TextureItem objects are left in place; the material overload of InitItem points
        // itemgameobj at an existing house surface rather than a loaded model.
        if (itemgameobj && !(this is TextureItem))
        {
            UnityEngine.Object.DestroyImmediate(itemgameobj);
            // Cleared so later truthiness checks see that the object is gone.
            itemgameobj = null;
        }
        //删除光源
        if(itemlight!=null) ISingleton<LightManager>.Instance.RemoveAlight(itemroomname, itemlight.lightid);
    }

    //存储数据  
    public virtual void SaveParam()
    {
        decorateplan.SaveParam(this);
    }

    public virtual void DecorateRotate()
    {
        // The sum wraps only when it lands exactly on 360 or -360: with a 90 step it goes 90, 180,
        // 270, then 360 becomes 0.
        decorateangle += Global.DecorateTowardAngle;
        if (decorateangle == 360 || decorateangle == -360)
        {
            decorateangle = 0;
        }
    }

    //图片使用前初始     
    public virtual bool PreBuild(GameObject attchob, int layer)
    {
        // Returns true when the attach object is not on the required layer.
        if (attchob.layer != layer)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds fresh DecoData from the goods record: the id comes from goods.Id, the frame is
    /// attchob.name, the scale is Vector3.one and the angle is zero.
    /// </summary>
    public virtual void InitItemData(SItem goods, GameObject attchob, int layer, bool replace)
    {
        DecoData dd = new DecoData();
        //门窗赋值
        if (goods.ResType > 3)
        {
            // Resource types above 3 compute their fittings list before the data is built, so it
            // is stored in DecoData.
            fittingslist = DecorateManager.FittingProc(goods);
        }
        dd.CreateItem(goods.Id.ToString(), layer, goods.ResType, goods.Bundle, string.Empty, attchob.name, itemwf, itemroomname, goods.Size, Vector3.one, relativepos, Vector3.zero, goods.StyleId, goods.ModelConfig, goods.SortId, fittingslist);
        InitData(dd);
    }

   
    /// <summary>
    /// Waits each frame until the model exists; fittings are created only when the data lists some
    /// and the plan is not being read.
    /// </summary>
    public IEnumerator CreateFittings()
    {
        while (itemgameobj == null) {
            yield return null;
        }
        if (!string.IsNullOrEmpty(Decodata.fittingslist) && !decorateplan.isread)
        {
            string[] datas = Decodata.fittingslist.Split(';');
            foreach (string item in datas)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    //获取配件道具
                    DecorateItem _fittingItem = decorateplan.curplan.decoratemanager.CreateFitting(decorateplan.room, itemgameobj.transform.parent.gameObject, item);
                    // Appends the new id to the entry, so a two-field entry "a,b" becomes "a,b,id"
                    // with the id at index 2; Replace changes every occurrence, so a repeated
                    // entry gets the ids of every pass.
                    fittingslist = fittingslist.Replace(item, item + "," + _fittingItem.itemid);
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame and never ends if itemgameobj is never set.
    /// </summary>
    public IEnumerator ManualBePicked() {

        while (!itemgameobj) {

            yield return null;
        }
        InputManager.Instance.PickObject(itemgameobj); 

    }

    //初始化物体属性
    private void ConfigPro()
    {
        // Config axes are reordered to this item's layout: for WinDoorItem a size (1,2,3) becomes
        // (3,1,2), and for other items it becomes (1,3,2); without a config, itemsize keeps its
        // existing value.
        ModelConfig config = Decodata.modelconfig == null ? null : DataManager.GetConfig(Decodata.modelconfig);
        if (config != null)
        {
            itemsize = config.Size;
			//门窗的长宽高不一致
            if (this is WinDoorItem)
            {
                float x = itemsize.x;
                itemsize.x = itemsize.z;
                itemsize.z = itemsize.y;
                itemsize.y = x;
            }
            else
            {
                float y = itemsize.y;
                itemsize.y = itemsize.z;
                itemsize.z = y;
            }
        }
    }

    /// <summary>
    /// Only ITransable items can be picked.
    /// </summary>
    public void PickObject()
    {
        if (this is ITransable)
        {
            InputManager.Instance.PickObject(itemgameobj);
        }
    }

    //模型材质
    public void MeshMaterial()
    {
        // isroot is true when the whole hierarchy has exactly one Renderer, and it is passed to
        // DataReduction.
        bool isroot = false;

        if (itemgameobj.GetComponentsInChildren<Renderer>().Length.Equals(1))
            isroot = true; 

        //合并模型
        if (itemtype != ItemType.im_door && itemtype != ItemType.im_window &&
            itemtype != ItemType.im_skirting && itemtype != ItemType.im_shadehorn)
        {
            // Doors, windows, skirtings and shade horns keep their separate meshes; other items
            // are combined, and bounds are recalculated when the root ends up with a MeshFilter.
            CombineMeshes.Combine(itemgameobj);
            if (itemgameobj.GetComponent<MeshFilter>())
                itemgameobj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
        }
        if(!String.IsNullOrEmpty(modelconfig))
        {
            ModelConfig mc = StorageHelper.Read<ModelConfig>(modelconfig, true);
            if(!String.IsNullOrEmpty(mc.InteractionElementType))
            {
                // Data reduction runs only when the config's interaction type equals the name of
                // ElementType.Other.
                if (mc.InteractionElementType.Equals(ItemTypeEnum.Other.ToString()))
                    ElementDataReduction.DataReduction(mc,itemgameobj, false, isroot);
            }
        }
    
        //抛光顶棚不产生阴影
        if (IsLight() && itemtype == ItemType.im_ceiling)
        {
            foreach (MeshRenderer renderer in itemgameobj.GetComponentsInChildren<MeshRenderer>())
            {
                // Light-emitting ceilings cast no shadows from any child mesh.
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    //加载材质
    public void InitMaterial()
    {
        // Reads the plan name, so decorateplan must be set.
        MaterialControl.InitMaterials(itemgameobj, itemid, itempath, decorateplan.planname, modelconfig, Decodata.styleid, itemobjtype);
    }

    //执行配置行为
    public void ExeBehaviour(ObjBehaviour behavType)
    {
        // Wallpaper runs the behaviour on the wall object found by housewalls plus frame; other
        // items use their own component, and nothing happens if it is missing.
        if (itemtype == ItemType.it_wallpaper)
        {
            FindWall(itemframe, 0).GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
        else if (itemgameobj.GetComponent<BaseItemComponent>())
        {
            itemgameobj.GetComponent<BaseItemComponent>().ExeBehaviour(behavType);
        }
    }



    internal void DetachGroup()
    {
        // RemoveAItem does not read its argument.
        RemoveAItem(string.Empty);
    }

    public void RemoveAItem(string p)
    {
        // Removes this item first, then each fitting whose entry has more than two comma fields,
        // looked up by the id at index 2; entries without an id are skipped.
        decorateplan.RemoveAItem(this);
        if (!string.IsNullOrEmpty(fittingslist))
        {
            string[] fittings = fittingslist.Split(';');
            if (fittings.Length > 0)
            {
                foreach (string item in fittings)
                {
                    string[] str = item.Split(',');
                    if (str.Length > 2)
                    {
                        string id = item.Split(',')[2];
                        decorateplan.RemoveAItem(decorateplan.FindAItem(id));
                    }
                }
            }
        }
    }

    //重置贴图位置
    public void ResetPos()
    {
        // itempos is a relative position, turned into world space by CaculateRealPos.
        itemgameobj.transform.position = CaculateRealPos(itempos);
    }

    /// <summary>
    /// 物品复制
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // Shallow copy: the clone shares itemgameobj, decorateplan, itemlight and every other
        // reference with the original.
        return this.MemberwiseClone();
    }

    //获取物体挂载的BehaviourSystem类
    public BaseItemComponent GetItemComponent(string hitobname)
    {
        // Empty names return null; otherwise the name is mapped to a wall face id and itemgameobj
        // is resolved if still null.
        if (string.IsNullOrEmpty(hitobname))
            return null;

        hitobname = DataManager.GetWallfaceId(hitobname);

        FindItemgameobj(hitobname);

        if (!itemgameobj)
            return null;

        // Layer 12 items not on a door box report the component of the wall found by housewalls
        // plus id, not their own object's component.
        if (itemlayer == 12 && !hitobname.Contains("doorbox"))
        {
            return FindWall(hitobname, 0).GetComponent<BaseItemComponent>();

        }
        else
        {
            if (itemgameobj.GetComponent<BaseItemComponent>())
                return itemgameobj.GetComponent<BaseItemComponent>();
        }
        return null;
    }

	//找到物体对象
	private void FindItemgameobj(string hitobname)
	{
		// Searches only while itemgameobj is null, so once it is set, later calls with other names
		// keep the first object.
		if (itemgameobj == null)
		{
			if (hitobname.Contains("doorbox"))
			{
				// For a name such as "doorbox_7" the id is "7", and the box is looked up at
				// <planid>/DoorwayBoxs/7/box under PlanRoot.
				string id = hitobname.Split('_')[1];
                Transform box = GameObject.Find("PlanRoot/").transform;
				box = box.Find(decorateplan.curplan.planid + "/DoorwayBoxs/" + id + "/box");
				if (!box)
					return;

				// Layer 102 takes the box's Top child and layer 100 its Buttom child; other layers
				// take the "door" child of the matching object under Walls.
				if (itemlayer == 102)
				{
					itemgameobj = box.Find("Top").gameObject;
				}
				else if (itemlayer == 100)
				{
					itemgameobj = box.Find("Buttom").gameObject;
				}
				else
				{
					itemgameobj = FindPlanObj(string.Empty, "wall").FindInChildren(hitobname);
					if (itemgameobj)
					{
						itemgameobj = itemgameobj.FindChild("door");
					}
					else
					{
						return;
					}
				}
			}
			else if (itemlayer == 12)
			{
				// Layer 12 takes the wall face, then its child named by itemwf in lower case;
				// layer 14 uses a scene-wide find; others search the house object's children.
				itemgameobj = FindWall(hitobname, 1);
				if (itemgameobj)
				{
					itemgameobj = itemgameobj.Child(itemwf.ToLower());
				}
			}
			else if (itemlayer == 14)
			{
				itemgameobj = GameObject.Find(hitobname);
			}
			else
			{
				itemgameobj = decorateplan.curplan.housetype.HouseObj.FindInChildren(hitobname);
			}
		}
	}

    /// <summary>
    /// Hits named "fr" or "bk" use the face of their parent wall; a wall hit with an empty itemwf
    /// picks whichever face is nearer the room centre; otherwise a default WallFace is returned.
    /// </summary>
    public WallFace GetAttchedWallface(GameObject hitob)
    {
        WallFace wf = new WallFace();
        if (hitob.name == "fr" || hitob.name == "bk")
        {
            wf = decorateplan.room.roommanager.FindFace(hitob.transform.parent.name);
        }
        else if (hitob.transform.parent.name == "Walls")
        {
            if (itemwf == string.Empty)
            {
                WALL w = GameObject.Find(decorateplan.housewalls + itemframe).GetComponent<WallItem>().wall;
                // If f_face is 3 from the centre and b_face is 1, b_face is chosen; on a tie
                // f_face is chosen.
                if (Vector3.Distance(w.f_face.facecenter, decorateplan.room.center) >
                    Vector3.Distance(w.b_face.facecenter, decorateplan.room.center))
                {
                    wf = w.b_face;
                }
                else wf = w.f_face;
            }
            else
            {
                foreach (WallFace tempwf in decorateplan.room.WallFaces)
                {
                    // Enum.Parse throws when itemwf is not a WallFaceType name.
                    if (tempwf.wallid == itemframe &&
                        tempwf.facetype == (WallFaceType)Enum.Parse(typeof(WallFaceType), itemwf))
                    {
                        wf = tempwf;
                        break;
                    }
                }
            }
        }
        return wf;
    }
    /// <summary>
    /// Returns Vector3.one when the frame object is not in the scene; when itemgameobj is null, the
    /// previous itemdir is returned unchanged.
    /// </summary>
    public Vector3 GetForward()
    {
        GameObject wallface = GameObject.Find(itemframe);
        if (!wallface) return Vector3.one;
        // A frame under Walls is swapped for the room's face object of that wall, so the normal
        // comes from the room side.
        if (FindPlanObj(itemframe, "wall"))
        {
            wallface = DataManager.FindWallface(itemframe).gameObject;
            foreach (WallFace wf in decorateplan.room.WallFaces)
            {
                if (wf.wallid == wallface.name)
                {
                    wallface = wf.faceobj;
                    break;
                }
            }
        }

        if (itemgameobj != null)
        {

            // The direction is the first vertex normal of the first child mesh; a "door" object
            // overrides it with up, and a frame on layer DD overrides everything with down.
            if (wallface.GetComponentInChildren<MeshFilter>().mesh.normals.Length > 0)
            {
                itemdir = wallface.GetComponentInChildren<MeshFilter>().mesh.normals[0];
            }
            if (itemgameobj.name == "door")
                itemdir = Vector3.up;

            if (wallface.layer == LayerMask.NameToLayer("DD"))
                itemdir = Vector3.down;
        }
        return itemdir;

    }

    public float GetAngle(Vector3 v1, Vector3 v2)
    {
        // The unsigned angle comes from acos of the normalised dot product and is negated when the
        // cross product's y is positive: GetAngle(right, forward) is 90 and GetAngle(forward,
        // right) is -90; a zero-length vector gives NaN.
        float angle = Mathf.Acos(Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude)) * Mathf.Rad2Deg;
        if (Vector3.Cross(v1, v2).y > 0)
        {
            angle *= -1;
        }
        return angle;
    }

    /// <summary>
    /// Requires itemgameobj; only direct children are checked.
    /// </summary>
    public bool IsLight()
    {
        foreach (string name in lightpointnames)
        {
            if (itemgameobj.transform.Find(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Type 0 finds the object by housewalls plus wallid; any other type goes through
    /// DataManager.FindWallface.
    /// </summary>
    public GameObject FindWall(string wallid, int type)
    {
        if (type == 0)
        {
            return GameObject.Find(decorateplan.housewalls + wallid);
        }
        else
        {
            return DataManager.FindWallface(wallid).gameObject;
        }
    }

    /// <summary>
    /// Unknown types return null.
    /// </summary>
    public GameObject FindPlanObj(string name, string type)
    {
        if (type == "wall")
        {
            return decorateplan.Houseobj.FindChild("Walls/" + name);
        }
        else if (type == "doorbox")
        {
            return decorateplan.Houseobj.FindChild("Walls").FindInChildren(name);
        }
        return null;
    }

    //计算位置
    public Vector3 CaculateRealPos(Vector3 relative)
    {
        // Relative coordinates are in half-sizes of the max rectangle: with angle 0, sizeA
        // (4,2,6), centre at the origin and an item away from the sides, relative (0.5,0,1) maps
        // to (1,0,3).
        Vector3 pos = relative;
        float A = decorateangle * Mathf.Deg2Rad;
        pos = pos.Rotate(A);

        Vector3 sizeA=Vector3.zero;
        Vector3 sizeB=Vector3.zero;

        sizeA = decorateplan.room.maxrectarea._size;
        sizeB = sizeA;
        // One-key decorate maps from the sample room size, and a renewed room maps from its old
        // max rectangle. Both map onto the current max rectangle. Other item types keep sizeB
        // equal to sizeA, so the side factor is 1.
        if (decorateplan.AKeyDecorate)
        {
            sizeA = decorateplan.room.samplesize;
            sizeB = decorateplan.room.maxrectarea._size;
        }
        else if (decorateplan.room.isrenew)
        {
            sizeA = decorateplan.room.oldmaxrectarea._size;
            sizeB = decorateplan.room.maxrectarea._size;
        }
        else if (itemtype == ItemType.im_jiaju || itemtype == ItemType.im_ceiling || itemtype == ItemType.im_walldecor)
        {     
            // Furniture, ceilings and wall decor compare sizeA with its rotated absolute extents,
            // so side factors follow the item's rotation.
            sizeB =ExVector.Abs(sizeA.Rotate(A));
        }  

        pos = KeepToTheSide(relative, pos, sizeA, sizeB, A);

        // In these modes relativepos is rewritten into the new rectangle's frame, so later calls
        // do not map it again, and the scale uses sizeB.
        if (decorateplan.AKeyDecorate || decorateplan.room.isrenew)
        {
            relativepos = pos;
            pos = pos.Mul(sizeB * 0.5f);
        }
        else
            pos = pos.Mul(sizeA * 0.5f);

        pos = decorateplan.room.maxrectarea._center + pos;

        return pos;
    }

    //靠边靠角放置
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 sizeA, Vector3 sizeB, float A)
    {
        // siderelative is the position of the item's outer edge, used to tell whether the item
        // sits against a side.
        Vector3 siderelative = SideRelative(relative, sizeA);

        pos = KeepToTheSide(relative, pos, siderelative, sizeA, sizeB);

        //全改为斜着放置
        pos = pos.Rotate(A);

        return pos;
    }
    //靠边靠角放置
    private Vector3 KeepToTheSide(Vector3 relative, Vector3 pos, Vector3 siderelative, Vector3 sizeA, Vector3 sizeB)
    {
        Vector3 sizefactor = Vector3.one;
        Vector3 keep = Vector3.zero;
        // An edge at or beyond 0.85 half-sizes from the centre counts as against that side.
        float side = 0.85f;

        if (siderelative.x >= side || siderelative.x <= -side)
        {
            // The side factor makes the item keep its absolute gap to the wall: relative.x 0.9,
            // sizeA.x 4 and sizeB.x 8 give a factor of 2, keep 1 and x 0.95, which times 4 is 3.8,
            // still 0.2 from the wall just as 1.8 was 0.2 from 2.
            sizefactor.x = sizeB.x / sizeA.x;
            keep += (sizefactor.x - 1) * Vector3.right;
        }
        if (siderelative.z >= side || siderelative.z <= -side)
        {
            sizefactor.z = sizeB.z / sizeA.z;
            keep += (sizefactor.z - 1) * Vector3.forward;
        }
        // The offset points towards the nearer wall; zero counts as positive.
        if (relative.x < 0)
            keep.x *= -1;
        if (relative.z < 0)
            keep.z *= -1;

        //在原有关系上保持道具边靠边,角靠角左右,只做最大矩形缩放
        pos = (relative + keep).Mul(new Vector3(1 / sizefactor.x, 1, 1 / sizefactor.z));

        return pos;
    }

    //合理位置
    private Vector3 KeepToInside(Vector3 pos)
    {
        // Pulls pos back so the collider's half-width stays inside the rectangle: a half-size of
        // 2, pos.x 1.8 and a width of 1 give an overshoot of 0.3 and x 1.5.
        Bounds bound = itemgameobj.GetComponent<Collider>().bounds;
        Vector3 sizecollider = decorateplan.room.maxrectarea._size * 0.5f;

        float anglelimit = Mathf.Abs(pos.x) + bound.size.x * 0.5f;
        float Xlimit = anglelimit - sizecollider.x;
        if (Xlimit > 0)
            pos.x += pos.x > 0 ? -Xlimit : Xlimit;

        anglelimit = Mathf.Abs(pos.z) + bound.size.z * 0.5f;
        float Zlimit = anglelimit - sizecollider.z;
        if (Zlimit > 0)
            pos.z += pos.z > 0 ? -Zlimit : Zlimit;

        return pos;
    }


    //计算侧置比例
    private Vector3 SideRelative(Vector3 relative, Vector3 sizeA)
    {
        // Item half-size over room half-size, pushed outward from relative: a collider 0.8 wide in
        // a room 4 wide adds 0.2, so relative.x 0.7 becomes 0.9, which counts as against the side.
        Vector3 item = itemgameobj.GetComponent<Collider>().bounds.size * 0.5f;
        Vector3 siderelative = new Vector3(item.x / (sizeA.x * 0.5f), item.y / (sizeA.y * 0.5f), item.z / (sizeA.z * 0.5f));

        if (relative.x < 0)
            siderelative.x = relative.x - siderelative.x;
        else
            siderelative.x = relative.x + siderelative.x;

        if (relative.z < 0)
            siderelative.z = relative.z - siderelative.z;
        else
            siderelative.z = relative.z + siderelative.z;

        return siderelative;
    }

    internal string GetOldFitting()
    {
        Debug.Log("flist: "+ fittingslist);
        if (string.IsNullOrEmpty(fittingslist))
            return null;
        // Only the first entry is checked, and its id exists only after CreateFittings has
        // appended one.
        string first = fittingslist.Split(';')[0];
        if (first.Split(',').Length > 2)
        {
            return  first.Split(',')[2];
        }
        return null;
    }
}
