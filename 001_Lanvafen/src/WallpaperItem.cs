/*
 * Wallpaper item for wall faces. Given a hit name, InitItem sets the material and texture on the
 * face attached to itemgameobj, and SetWallMaterial records its face type, wall name and normal.
 * Given an empty hit name, it papers every WallFace in the room instead. Attach objects under
 * WallsSurfaces are redirected to the same-named wall under the house's Walls node. In copy mode,
 * CopyItem copies material, scale and offset.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 壁纸类
/// </summary>
internal class WallpaperItem : TextureItem, IReplaceable
{
    public WallpaperItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);

        itemtype = ItemType.it_wallpaper;

        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        // An empty hit name means the whole room.
        if (hitobname != string.Empty)
        {
            Common.SwitchHightLight(false);
            // The material is set before the texture, and SetWallMaterial also fills itemwf,
            // itemframe and itemdir.
            this.SetWallMaterial(itemsize.Mul(itemscale), itemgameobj);
            this.SetWallTexture_N(itemsize.Mul(itemscale), angle, itemgameobj, write);
            Common.SwitchHightLight(true);
        }
        else
        {
            foreach (WallFace face in decorateplan.room.WallFaces)
            {
                // The whole-room path uses itemsize without itemscale.
                face.SetMaterial(this.itemsize, this.itemmat);
                face.SetWallpater(this.itemsize, this.itemtex);
            }
        }
    }

    public override void DeleteItem()
    {
        // The removal notice goes to the wall object that owns the attached face, not to
        // itemgameobj.
        GameObject wallObj = GetAttchedWallface(itemgameobj).ownwall.wall;
        if (wallObj && wallObj.GetComponent<BaseItemComponent>() && !decorateplan.AKeyDecorate && !decorateplan.room.isdelete)
        {
            wallObj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        SetWallTexture_N(itemsize.Mul(itemscale), Vector3.zero, itemgameobj, false);
    }

    public override void CopyItem()
    {
        if (!GameobjectManager.CopyProcess.IsCopyModel)
        {
            return;
        }

        DecorateItem decorateItem = GameobjectManager.Furniture.decitem;
        this.itemmat.CopyPropertiesFromMaterial(decorateItem.itemmat);
        this.itemtex = this.itemmat.mainTexture;
        this.itemscale = decorateItem.itemscale;
        this.SetWallMaterial(itemsize.Mul(this.itemscale), itemgameobj);
        this.SetWallTexture_N(itemsize.Mul(this.itemscale), Vector3.zero, itemgameobj, false);
        this.itempos = decorateItem.itempos;
        // The component that animates the offset is on the wall found by the parent's name.
        GameObject attchob = this.FindWall(this.itemgameobj.transform.parent.name, 0);
        Common.Coroutine(attchob.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(this.itempos.x, this.itempos.y)));
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        string attachObfather = attchob.transform.parent.name;
        if (attachObfather == "WallsSurfaces")
        {
            // Surface objects are swapped for the real wall of the same name before the base
            // check.
            attchob = Common.CurPlan.housetype.HouseObj.transform.Find("Walls/" + attchob.name).gameObject;
        }

        return base.PreBuild(attchob, layer);
    }

    public override void SetTexture(Vector3 size, GameObject hitob)
    {
        SetWallTexture_N(size, Vector3.zero, hitob, false);
    }

    public override void InitItemData(Lanvafen.MelvoVio.Models.GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(goods, attchob, layer, replace);

        string attachObfather = attchob.transform.parent.name;
        if (attachObfather == "WallsSurfaces")
        {
            attchob = Common.CurPlan.housetype.HouseObj.transform.Find("Walls/" + attchob.name).gameObject;
            // For surfaces the frame is the wall name. Otherwise it is the attach object's parent
            // name.
            itemframe = attchob.name;
        }
        else
        {
            itemframe = attachObfather;
        }

        // bk is a placeholder face type; SetWallMaterial overwrites it when InitItem runs with a
        // hit name.
        itemwf = "bk";
    }

    public void SetWallTexture_N(Vector3 size, Vector3 angle, GameObject hitob, bool write)
    {
        WallFace face = GetAttchedWallface(hitob);

        // angle and write are not used, and only the texture is applied.
        face.SetWallpater(size, itemtex);
    }

    public void SetWallMaterial(Vector3 size, GameObject hitob)
    {
        WallFace face = GetAttchedWallface(hitob);

        // These record which wall and face the paper belongs to.
        itemwf = face.facetype.ToString();
        itemframe = face.ownwall.wall.name;
        itemdir = face.Normal;
        face.SetMaterial(size, itemmat);
    }
}
