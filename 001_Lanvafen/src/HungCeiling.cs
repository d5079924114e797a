/*
 * Works like the floor tile item, applied to the room ceiling. InitItem puts the material and
 * tiling on room.mceiling and then keeps the renderer's material instance. RenewDecorate and
 * CopyItem re-tile against the room size, and CopyItem only acts in copy mode.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 吊顶类
/// </summary>
internal class HungCeiling : TextureItem, IReplaceable
{
    public HungCeiling()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);

        itemtype = ItemType.it_hungceiling;
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        // Highlighting stays off while the ceiling material and tiling change.
        Common.SwitchHightLight(false);
        this.decorateplan.room.mceiling.SetMaterial(this.itemmat); 
        this.decorateplan.room.mceiling.SetFloorTexture(this.itemtex, this.itemsize.Mul(this.itemscale), this.decorateplan.room.roomsize);
        Common.SwitchHightLight(true);

        // This keeps the instance actually on the ceiling renderer, so later edits reach it.
        itemmat = decorateplan.room.mceiling.mceiling.GetComponent<Renderer>().material;
    }

    public override void DeleteItem()
    {
        // Unlike the floor version, this also checks that itemgameobj exists before looking for
        // the component.
        if (itemgameobj && itemgameobj.GetComponent<BaseItemComponent>() && !decorateplan.AKeyDecorate && !decorateplan.room.isdelete)
        {
            itemgameobj.GetComponent<BaseItemComponent>().SetParam(ObjBehaviour.Remove, 0);
        }
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        decorateplan.room.mceiling.SetFloorTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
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
        this.decorateplan.room.mceiling.SetFloorTexture(this.itemtex, this.itemsize.Mul(this.itemscale), this.decorateplan.room.roomsize);
        this.itempos = decorateItem.itempos;
        // The copied offset is animated onto the ceiling through a coroutine.
        Common.Coroutine(this.itemgameobj.GetComponent<BaseItemComponent>().MaterialTrans(new Vector2(this.itempos.x, this.itempos.y)));
    }
}
