/*
 * DecoData carries one decoration item's stored values, and CreateItem fills it.
 * DecorateBase.InitData copies those values into DecorateBase's public fields and keeps the whole
 * struct in Decodata. FittingsItem derives from DecorateBase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public struct DecoData
{
    public Vector3 itemsize;
    public Vector3 itemscale;
    public Vector3 itemangle;
    public Vector3 relativepos;

    public string itempath;
    public string itemgoodsid;
    public string itemframe;
    public string itemwf;
    public string itemroomname;
    public string id;
    public int itemlayer;
    public int itemobjtype;
    public string styleid;
    public string modelconfig;
    public int sortid;
    public string fittingslist;

    /// <summary>
    /// DecoData is a struct, so this must be called on the stored variable or field itself; called
    /// on a copy, such as a value returned from a property, the filled values are lost. attchname
    /// goes to itemframe and pos goes to relativepos.
    /// </summary>
    internal void CreateItem(string goodid, int layer, int objtype, string path, string _itemname, string attchname, string wf, string roomname, 
        Vector3 size, Vector3 scale, Vector3 pos, Vector3 angle,string _styleid,string _modelconfig,int _sortid,string _fittingslist)
    {
        // An empty or "default" name gets a new id from Common.SetID; a null name fails both tests
        // and becomes a null id.
        if (_itemname == string.Empty || _itemname=="default")
        {
            id = Common.SetID();
        }
        else
        {
            id = _itemname;
        }

        itemgoodsid = goodid;

        itemlayer = layer;
        itemobjtype = objtype;

        itempath = path;

        itemsize = size;
        itemscale = scale;
        itemangle = angle;
        relativepos = pos;

        itemframe = attchname;
        itemwf = wf;

        itemroomname = roomname;

        styleid = _styleid;
        modelconfig = _modelconfig;
        sortid = _sortid;
        fittingslist = _fittingslist;
    }
}

/// <summary>
/// 装修物品的基类,所有装饰物品的基础信息.
/// 主要的物品类型：SurfaceItem、FreeItem、GrounditemGroup、WallItem
/// </summary>
public class DecorateBase
{
    /// <summary>
    /// 这个模型的包围盒大小
    /// </summary>
    public Vector3 itemsize;

    /// <summary>
    /// 原有模型缩放比例
    /// </summary>
    public Vector3 itemscale;

    public Vector3 itemangle;

    /// <summary>
    /// 保存模型的相对位置的。default全部为、WallItem、GrounditemGroup取墙面中点位置、
    /// CeildecorItem取模型底面坐标
    /// </summary>
    public Vector3 relativepos;

    /// <summary>
    /// 物品路径
    /// </summary>
    public string itempath;
    public string itemgoodsid;

    /// <summary>
    ///放置的层级
    /// </summary>
    public int itemlayer;
    public int itemobjtype;

    /// <summary>
    /// 所归属平面名称
    /// </summary>
    public string itemframe;

    public string itemwf;

    /// <summary>
    /// 所属房间的id（注意修改，区别：RoomItemID）
    /// </summary>
    public string itemroomname;

    /// <summary>
    /// 这个被装饰物品的id
    /// </summary>
    public string itemid;

    public string styleid;//风格id

    public string modelconfig;

    /// <summary>
    /// InitData replaces this with a copy of the given struct. sortid and fittingslist are kept
    /// only here, because InitData copies no field for them.
    /// </summary>
    public DecoData Decodata = new DecoData();

    public DecorateBase()
    { }

    internal void InitData(DecoData data)
    {
        Decodata = data;

        itemid = data.id;
        itemgoodsid = data.itemgoodsid;
        itemlayer = data.itemlayer;
        itemobjtype = data.itemobjtype;
        itempath = data.itempath;
        itemsize = data.itemsize;
        itemscale = data.itemscale;
        itemangle = data.itemangle;
        relativepos = data.relativepos;
        itemframe = data.itemframe;
        itemwf = data.itemwf;
        itemroomname = data.itemroomname;
        styleid = data.styleid;
        modelconfig = data.modelconfig;
    }

   
}
