/*
 * A floor tile item that puts its material on the room floor, tiling the texture by item size
 * times scale against the room size. After applying, InitItem re-reads the floor renderer's
 * material, so RenewDecorate and CopyItem work on the instance actually in use. In copy mode,
 * CopyItem takes the material, scale and offset from the item held by GameobjectManager.Furniture.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 地板类
/// </summary>
internal class FloortileItem : TextureItem, IReplaceable
{
    public FloortileItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);

        itemtype = ItemType.it_floortile;
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        var floor = this.decorateplan.room.mfloor;

        // The floor material and tiling are set inside the callback run with highlighting switched
        // off.
        GameobjectManager.SwitchHightLight(false, () =>
        {
            floor.SetMaterial(itemmat);
            floor.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
            return null;
        });

        // Renderer.material returns the renderer's own instance, so later changes through itemmat
        // reach the floor.
        itemmat = decorateplan.room.mfloor.mfloor.GetComponent<Renderer>().material;
    }

    public override void DeleteItem()
    {
        // The removal notice is sent only when the component exists, outside one-key decorating,
        // and while the room is not being deleted.
        if (itemgameobj.GetComponent<BaseItemComponent>() && !decorateplan.AKeyDecorate && !decorateplan.room.isdelete)
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        decorateplan.room.mfloor.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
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
        this.decorateplan.room.mfloor.SetFloorTexture(this.itemtex, this.itemsize.Mul(this.itemscale), this.decorateplan.room.roomsize);
        this.itempos = decorateItem.itempos;
        // The offset from the copied item is applied through a coroutine on the floor's component.
        Common.Coroutine(this.itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(this.itempos.x, this.itempos.y)));
    }

    /// <summary>
    /// 初始化默认公共区域地板
    /// </summary>
    private void CreateDefault()
    {
        // itemobj becomes a Material here, which the cast in InitItem expects.
        Material material = Resources.Load<Material>(Global.defaultmaterial);
        this.itemobj = material;
        this.itemsize = Global.defaultsize;
    }
}
