/*
 * Gathers several placed items into one group. InitItem looks up each member named in grouplist
 * and sizes a trigger box around their combined bounds. It then moves the group's pivot to one
 * face of that box, reparents the members under it and registers the group with the plan. The
 * group takes its type, and for wall pieces its wall face, from the first member. SaveParam
 * forwards to every member, so the group stores no data of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 多选物品集
/// </summary>
internal class GroupItem : DecorateItem, ITransable
{
    internal WallFace wf;
    internal bool islightgroup;
    internal List<string> grouplist = new List<string>();

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        itemgameobj = new GameObject(itemid) { layer = 22, tag = "Group" };
        itemgameobj.transform.parent = decorateplan.room.room.transform;
        itemgameobj.AddComponent<BoxCollider>().isTrigger = true;
        List<Transform> ts = new List<Transform>();
        foreach (string t in grouplist) { Transform child1 = decorateplan.room.FindChild(t); ts.Add(child1); }
        // With no members, the empty group object stays in the room but gets no FurnitureItem and
        // is not added to the plan.
        if (ts.Count == 0)
        {
            return;
        }
        itemtype = ts[0].GetComponent<BaseItemComponent>().decitem.itemtype;
        if (itemtype == ItemType.im_walldecor) { wf = (ts[0].GetComponent<BaseItemComponent>().decitem as WalldecorItem).wf; }
        Bounds bounds = InputManager.PickobjPro.GetGroupSize(ts);
        itemgameobj.GetComponent<BoxCollider>().size = bounds.size;
        Vector3 ov = Vector3.zero;
        Vector3 revnormal = Vector3.zero;
        if (itemtype == ItemType.im_walldecor) { revnormal = wf.Normal; }
        else if (itemtype == ItemType.im_jiaju) { revnormal = Vector3.up; }
        else if (itemtype == ItemType.im_ceiling) { revnormal = Vector3.down; }
        // The pivot shifts half the box size against the normal. For a ceiling group (normal down)
        // of size (2,1,3), ov is (0,0.5,0), so the pivot sits on the top face. Types with no
        // normal keep the centre.
        ov = (revnormal * -1).normalized;
        ov = ov.Mul(bounds.size * 0.5f);
        itemgameobj.transform.position = bounds.center + ov;
        // Moving the collider centre back by ov keeps the box over the members.
        itemgameobj.GetComponent<BoxCollider>().center -= ov;
        // Reparenting after the move keeps each member's world position.
        foreach (Transform t in ts)
        {
            t.parent = itemgameobj.transform;
        }
        itemsize = bounds.size;
        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
        decorateplan.AddItem(this, false);
    }

    public override void CopyItem()
    {
    }

    public override void SaveParam()
    {
        foreach (string t in grouplist)
        {
            decorateplan.FindAItem(t).SaveParam();
        }
    }

    private Vector3 GetPosition(bool write, Vector3 pos)
    {
        Vector3 resultpos = Vector3.zero;
        resultpos = CaculateRealPos(pos).Mul(new Vector3(1, 0, 1));
        // Height here is always the storey height.
        resultpos += new Vector3(0, Common.CurPlan.housetype.storeyheight, 0);
        return resultpos;
    }

    private void KeepInside()
    {
        var pos = (baseitem as FurnitureItem).objinside.IsInside1();
        itemgameobj.transform.position = pos;
    }
}
