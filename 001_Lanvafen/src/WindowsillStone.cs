/*
 * Places a sill stone under a window opening and ties it to that opening by doorwayid. InitItem
 * finds the opening box and its DoorWay the same way the door item does, then UpdataItemParam fits
 * the stone. WinDoorItem.UpdateDoor calls UpdataItemParam again when the opening changes, and
 * deleting a deleted-flagged doorway removes the stone. For replacement, GetOldItem finds the
 * existing layer 19 item in the same frame.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 窗台石
/// </summary>
internal class WindowsillStone : DecorateItem, IReplaceable, IDoorBelongto
{
    public string doorwayid { get; set; }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_window;
        MeshMaterial();
        itemangle = angle;
        GameObject box = Common.GetPlan(decorateplan.planname).housetype.HouseObj.FindChild("Walls").FindInChildren(hitobname);
        WALL wall = box.transform.parent.parent.GetComponent<WallItem>().wall;
        var doorway = (wall as House.Wall.WinDoorWall).FindDoorway(box.name);
        // The stored id is what door updates and deletions match against.
        doorwayid = doorway.doorwayid;
        UpdataItemParam(wall.b_face.Normal, doorway);

        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
    }

    public void UpdataItemParam(Vector3 normal, House.Wall.DoorWay doorway)
    {
        itemgameobj.transform.up = normal;
        // Sits 0.01 above the sill height.
        itemgameobj.transform.position = doorway.doorwinbox.transform.position + new Vector3(0, doorway.sillheight + 0.01f, 0);
        Transform parent = itemgameobj.transform.parent;
        // Parents to the box briefly so the rotation is set in the box's frame. It flips 180
        // degrees about z when the stone would face against the normal, and restoring the parent
        // keeps the world pose.
        itemgameobj.transform.parent = doorway.doorwinbox.transform;
        itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 0);
        if (itemgameobj.transform.up == normal * -1) { itemgameobj.transform.localEulerAngles = new Vector3(90, 0, 180); }
        itemgameobj.transform.parent = parent;
        // Width and depth follow the opening's width and wall thickness, and the height is
        // flattened to 0.01, all scaled by 100.
        itemgameobj.transform.localScale = new Vector3(doorway.doorwidth / itemsize.y, doorway.doorthickness / itemsize.x, 0.01f) * 100;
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
        // Renewal keeps the current sill height rather than the one the base sets.
        float sillHeight = itemgameobj.transform.position.y;
        base.RenewDecorate();
        Vector3 pos = itemgameobj.transform.position;
        pos.y = sillHeight;
        itemgameobj.transform.position = pos;
    }

    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (DecorateItem item in decorateplan.decorateitems)
        {
            // The first layer 19 item in the same frame is taken as the stone to replace; null if
            // there is none.
            if (item.itemlayer == 19 && item.itemframe == itemframe)
            {
                return (item.itemgameobj.GetComponent<FurnitureItem>().decitem);
            }
        }
        return null;
    }

    public override void Replace(DecorateItem olditem)
    {
        if (olditem != null)
        {
            olditem.itemgameobj.GetComponent<BaseItemComponent>().Remove();
        }
        else { Debug.Log("noremove"); }
        CreateItem(itempath, true);
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        // Refuses a door box target when the base check passes.
        if (base.PreBuild(attchob, layer) && attchob.name.Contains("doorbox")) { return false; }
        return true;
    }

    public override void InitItemData(GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(goods, attchob, layer, replace);
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
    }
}
