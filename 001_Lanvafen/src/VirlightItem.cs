/*
 * Places a virtual light. It uses the furniture item type but ceiling-style positioning.
 * GetPosition casts onto the room's ceiling object when no ceiling frame is stored; otherwise it
 * uses the stored height or the storey height. PreBuild always refuses, and Show and Hide only
 * toggle the MeshRenderer.
 */
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 虚拟光源
/// </summary>
internal class VirlightItem : DecorateItem, IEnableHidden, ITransable
{
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_jiaju;
        itemgameobj.transform.position = GetPosition(false, pos);
        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
        // New placements go through ManualBePicked, while loaded lights have Hide handed to
        // Common.Coroutine.
        if (write) { Common.Coroutine(ManualBePicked()); }
        else { Common.Coroutine(Hide); }
    }

    public override void DecorateRotate()
    {
        base.DecorateRotate();
        itemgameobj.transform.position = CaculateRealPos(relativepos);
        itemgameobj.GetComponent<FurnitureItem>().RotateProc(Vector3.forward, 90);
        SaveParam();
    }

    public override void RenewDecorate()
    {
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
        // Renewal pins the light to the storey height and drops any stored height.
        pos.y = Common.CurPlan.housetype.storeyheight;
        itemgameobj.transform.position = pos;
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        return false;
    }

    private Vector3 GetPosition(bool write, Vector3 pos)
    {
        Vector3 resultpos = Vector3.zero;
        resultpos = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // A temporary BoxCollider on the room's "ceiling_" object serves one hit on layer 14 and
        // is removed right after.
        if (!itemframe.Contains("ceiling_"))
        {
            itemframe = "ceiling_" + decorateplan.room.roomname;
            GameObject ground = GameObject.Find(itemframe);
            ground.AddComponent<BoxCollider>();
            resultpos = PickerManager.RayHit(Camera.main, 1 << 14, 0).point;
            Object.DestroyImmediate(ground.transform.GetComponent<BoxCollider>());
        }
        else
        {
            if (pos.y == 0) resultpos += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);
            else resultpos += new Vector3(0, pos.y, 0);
        }
        return resultpos;
    }

    public void Show() { itemgameobj.GetComponent<MeshRenderer>().enabled = true; }

    public void Hide() { itemgameobj.GetComponent<MeshRenderer>().enabled = false; }
}
