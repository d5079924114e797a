/*
 * Places a furniture piece. InitItem attaches the FurnitureItem before SetJiaJuPos, because the
 * KeepInside step handed to Common.Coroutine reads baseitem. The position is the horizontal part
 * of CaculateRealPos plus any stored height. Rotation re-places the piece, refreshes the object
 * manager when one exists, keeps it inside and saves.
 */
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 家具
/// </summary>
internal class JiajuItem : DecorateItem, IBoundsArea, ITransable
{
    public Area area { get; set; }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_jiaju;
        MeshMaterial();

        itemangle = angle;
        baseitem = itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize, this);
        SetJiaJuPos(write, pos);
        itempos = pos;
    }

    public override void DecorateRotate()
    {
        base.DecorateRotate();
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90);
        itemgameobj.transform.position = CaculateRealPos(relativepos);
        if (GameobjectManager.Instance) { GameobjectManager.Instance.UpdataObj(); }
        KeepInside();
        SaveParam();
    }

    private void SetJiaJuPos(bool write, Vector3 pos)
    {
        itemgameobj.transform.position = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // Stored height is added only for loaded items (write false). New placements stay at
        // ground height, and layer 18 items are raised by 0.01.
        if (!write) { itemgameobj.transform.position += new Vector3(0, pos.y, 0); }
        if (itemlayer == 18) { itemgameobj.transform.position += new Vector3(0, 0.01f, 0); }
        Common.Coroutine(KeepInside);
    }

    private void KeepInside()
    {
        Vector3 pos = (baseitem as FurnitureItem).objinside.IsInside1();
        itemgameobj.transform.position = pos;
    }

    public void InitBounds(Vector3 pos)
    {
        // The area spans the collider's x and z extent around the given point.
        Vector3 bd = itemgameobj.GetComponent<Collider>().bounds.size;
        Vector3 ov = pos;
        area = new Area(ov, bd.x, bd.z, 0);
    }

}
