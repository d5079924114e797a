/*
 * Places a ceiling decoration. InitItem builds the object through the base class, puts it on layer
 * 14 and positions it, then attaches the FurnitureItem that KeepInside and rotation later use.
 * GetPosition keeps the horizontal part of CaculateRealPos and takes the height from a raycast
 * against the room's ceiling object or from the stored height. DecorateRotate re-places, keeps the
 * item inside and saves, in that order.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 天花
/// </summary>
internal class CeildecorItem : DecorateItem, ITransable
{
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_ceiling;
        MeshMaterial();

        itemangle = angle;
        itemgameobj.layer = 14;
        if (itemlight != null) itemlight.IsPrimary();
        itemgameobj.transform.position = GetPosition(write, pos);
        itempos = pos;
        baseitem = itemgameobj.AddComponent<FurnitureItem>();
        baseitem.SetParam(itemsize, this);
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        // True only when the base check passes and the view is not overlook, top or bottom.
        if (base.PreBuild(attchob, layer) && (Main.CurState == ViewState.VOverlook || Main.CurState == ViewState.VTopView || Main.CurState == ViewState.VBottomView) || !base.PreBuild(attchob, layer))
        { return false; }
        return true;
    }
    private Vector3 GetPosition(bool write, Vector3 pos)
    {
        Vector3 resultpos = Vector3.zero;
        // Mul by (1,0,1) drops the height, so only the horizontal spot is kept.
        resultpos = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // A frame without the "ceiling_" prefix means no ceiling frame is set yet. A temporary
        // collider on the room's ceiling object serves one raycast limited to layer 14, and the
        // hit point becomes the whole position.
        if (!itemframe.Contains("ceiling_"))
        {
            itemframe = "ceiling_" + decorateplan.room.roomname;
            GameObject ground = GameObject.Find(itemframe);
            ground.AddComponent<BoxCollider>();
            resultpos = PickerManager.RayHit(Camera.main, 1 << 14, 0).point;
            Object.DestroyImmediate(ground.transform.GetComponent<BoxCollider>());
            Debug.Log(itemframe);
        }
        else
        {
            // A zero stored height means the storey height.
            if (pos.y == 0) resultpos += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);
            else resultpos += new Vector3(0, pos.y, 0);
        }
        return resultpos;
    }
    private void KeepInside()
    {
        Vector3 pos = (baseitem as FurnitureItem).objinside.IsInside1();
        itemgameobj.transform.position = pos;
    }

    public override void DecorateRotate()
    {
        base.DecorateRotate();
        itemgameobj.transform.position = GetPosition(false, relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90);
        KeepInside();
        SaveParam();
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
        // Renewal pins the decoration to the storey height.
        pos.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = pos;
    }
}
