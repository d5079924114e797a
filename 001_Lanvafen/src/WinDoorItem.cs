/*
 * Fits a door or window model into an opening in a wall. InitItem finds the opening's box under
 * the plan's walls and reads its DoorWay. It then parents the model to the box and positions,
 * mirrors and scales it to the opening. DoorWay flags drive the rest: isouthome, set by a floor
 * probe, decides animation and whether the box stays passable after deletion, while mirror and
 * toward pick the scale sign and facing. UpdateDoor replays these steps and refits every sill
 * stone with the same doorwayid. DeleteItem removes those tied items and any listed fittings.
 */
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 门窗
/// </summary>
internal class WinDoorItem : DecorateItem, IReplaceable
{
    public WALL wall;
    public House.Wall.DoorWay doorway;
    public int doorrotatecount = 0;
    public bool toward = false;
    public string doortype;

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        if (string.IsNullOrEmpty(hitobname)) return;
        // Layer 11 means door; any other layer is treated as a window.
        itemtype = itemlayer == 11 ? ItemType.im_door : ItemType.im_window;
        MeshMaterial();
        doortype = string.Empty;
        if (itemgameobj.transform.childCount > 0) { doortype = itemgameobj.transform.GetChild(0).name; }
        GameObject hitob = Common.GetPlan(decorateplan.planname).housetype.HouseObj.FindChild("Walls").FindInChildren(hitobname);
        if (hitob == false)
            return;
        // For loaded items whose hit object is not a door box, the first child under that wall's
        // "doors" node becomes the box.
        if (write == false && hitob.name.Contains("doorbox") == false) hitob = GameObject.Find("Homes/" + decorateplan.planname + "/Walls/" + hitob.name + "/doors").transform.GetChild(0).gameObject;
        wall = hitob.transform.parent.parent.GetComponent<WallItem>().wall;
        doorway = (wall as House.Wall.WinDoorWall).FindDoorway(hitob.name);
        doorway.Roomid = decorateplan.room.roomname;
        
        itemangle = angle;
        // Replace finds the old model under the box by this name.
        itemgameobj.name = "door";
        itemgameobj.transform.parent = hitob.transform;
        // The box collider is a trigger only for "yk" models and is solid otherwise.
        if (doortype == "yk") { hitob.GetComponent<Collider>().isTrigger = true; }
        else { hitob.GetComponent<Collider>().isTrigger = false; }
        toward = doorway.doorangle == 0 ? false : true;
        // Zeroes only the local Y angle. Facing comes from toward in SetDoorAnglePos.
        itemgameobj.transform.localEulerAngles -= new Vector3(0, itemgameobj.transform.localEulerAngles.y, 0);
        SetDoorAnglePos(); OutHomePro(hitob);

        // New placements take the sign of itemscale.x from the mirror flag, while loaded ones keep
        // their stored sign. The sign is applied to localScale after DoorScale sets it.
        if (write) itemscale.x *= doorway.mirror ? -1 : 1;
        DoorScale(this, doorway, 1);
        if (itemscale.x < 0) { itemgameobj.transform.localScale = itemgameobj.transform.localScale.Mul(new Vector3(-1, 1, 1)); }
        itemgameobj.AddComponent<DoorItem>().SetParam(itemsize, this);
    }

    public override void RenewDecorate()
    {
        decorateplan.room.RefreshProbe(itemroomname);
    }

    public override void DeleteItem()
    {
        if (itemgameobj)
        {
            // Out-home doors leave their box as it is; the others set it back to a trigger.
            if (!doorway.isouthome)
                itemgameobj.transform.parent.GetComponent<Collider>().isTrigger = true;
            Object.DestroyImmediate(itemgameobj);
            itemgameobj = null;
            // A deleted doorway also deletes every item carrying its doorwayid, such as sill
            // stones.
            if (doorway.isdeleded)
            {
                for (int i = 0; i < decorateplan.decorateitems.Count; i++)
                {
                    DecorateItem ditem = decorateplan.decorateitems[i];
                    if (ditem is IDoorBelongto && (ditem as IDoorBelongto).doorwayid == doorway.doorwayid)
                    {
                        decorateplan.DeleteAItem(ditem);
                    }
                }
            }
            if (!string.IsNullOrEmpty(fittingslist))
            {
                string[] tfs = fittingslist.Split(';');
                if (tfs.Length > 0)
                {
                    foreach (string t in tfs)
                    {
                        // Each ';' entry with at least three comma fields names an item id in its
                        // third field. For example, "a,b,id7;x" removes id7 and skips "x".
                        if (t.Split(',').Length > 2)
                        {
                            string id = t.Split(',')[2];
                            decorateplan.RemoveAItem(decorateplan.FindAItem(id));
                        }
                    }
                }
            }
        }
    }

    public override void Replace(DecorateItem olditem)
    {
        if ((olditem as WinDoorItem).doorway != null)
        {
            (olditem as WinDoorItem).doorway.doorwinbox.transform.Find("door").GetComponent<BaseItemComponent>().Remove();
        }
        else { Debug.Log("noremove"); }
        CreateItem(itempath, true);
    }

    public override void CopyItem()
    {
    }

    public override void InitItemData(GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(goods, attchob, layer, replace);
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
    }

    public void OutHomePro(GameObject hitob)
    {
        if (itemtype == ItemType.im_door)
        {
            // Probes 0.2 in front of and behind the box. A floor hit on either side marks the door
            // as leading outside and turns its animation off.
            if (GetNearby(hitob, 0.2f).name == "floor" || GetNearby(hitob, -0.2f).name == "floor")
            {
                if (itemgameobj.GetComponentInChildren<Animation>()) { itemgameobj.GetComponentInChildren<Animation>().enabled = false; }
                doorway.isouthome = true;
            }
            else
            {
                if (itemgameobj.GetComponent<Animation>()) { itemgameobj.GetComponent<Animation>().enabled = true; }
                doorway.isouthome = false;
            }
        }
    }

    public void DoorScale(DecorateItem item, House.Wall.DoorWay doorway, int f)
    {
        Vector3 bs = item.itemsize * 10;
        // Height rounds down to a multiple of 10 unless the remainder exceeds 3: 210.5 gives 210
        // and 205.6 gives 205. Width always rounds down.
        int finalheight = (int)bs.z / 10 * 10;
        if (bs.z - finalheight > 3) { finalheight = (int)bs.z; }
        int finalwidth = (int)bs.y / 10 * 10;
        int finaldept = (int)bs.x;
        // Doors scale against the rounded sizes and windows against the raw ones. f is the mirror
        // sign on x.
        Vector3 ls = item.itemtype == ItemType.im_door
            ? new Vector3(doorway.doorwidth * 10 / finalwidth * f, 0.01f, doorway.doorheight * 10 / finalheight) * 100
            : new Vector3(doorway.doorwidth * 10 / bs.y * f, 0.01f, doorway.doorheight * 10 / bs.z) * 100;
        item.itemgameobj.transform.localScale = ls;
    }
    public void DoorRotate()
    {
        toward = !toward;
        SetDoorAnglePos();
    }
    public void SetDoorAnglePos()
    {

        // Windows other than LDWin sit at sill height above the box.
        itemgameobj.transform.position = doorway.doorwinbox.transform.position + (itemtype == ItemType.im_window && doorway.doortype != House.Wall.DoorType.LDWin ? new Vector3(0, doorway.sillheight, 0) : default(Vector3));
        if (doorway.doortype == House.Wall.DoorType.PCWin)
        {
            Vector3 toward = wall.b_face.Normal;
            if (this.toward) toward *= -1;
            // PCWin frames move along the face normal, flipped by toward, by half the gap between
            // model depth and wall thickness. For example, itemsize.x 30 and thickness 0.2 give
            // 0.05.
            float distance = (itemsize.x / 100 - doorway.doorthickness) * 0.5f;
            itemgameobj.transform.position += toward * distance;
        }
    }
    /// <summary>
    /// 重置门窗
    /// </summary>
    /// <param name="doorway"></param>
    public void UpdateDoor(House.Wall.DoorWay doorway)
    {
        SetDoorAnglePos();
        // Clearing the sign first keeps repeated updates from flipping the mirror twice.
        itemscale.x = Mathf.Abs(itemscale.x);
        int finlx = 1;
        if (doorway.mirror) { itemscale.x *= -1; finlx = -1; }
        DoorScale(this, doorway, finlx);
        OutHomePro(doorway.doorwinbox);
        for (int i = 0; i < decorateplan.decorateitems.Count; i++)
        {
            DecorateItem ditem = decorateplan.decorateitems[i];
            if (ditem is IDoorBelongto && (ditem as IDoorBelongto).doorwayid == doorway.doorwayid)
            {
                (ditem as WindowsillStone).UpdataItemParam(wall.b_face.Normal, doorway);
            }
        }
    }

    private Transform GetNearby(GameObject cenob, float dis)
    {
        var pos = cenob.transform.position + cenob.transform.forward * dis;
        var pos1 = pos + new Vector3(0, 100f, 0);
        // Casts straight down from 100 above the point, against layer 10 only.
        return PickerManager.RayHit(1 << 10, pos1, pos - pos1);
    }

    internal bool IsDoorRotate()
    {
        // Parses as (normal != up) != toward, so it is true when exactly one of the two holds.
        if (wall.b_face.Normal != itemgameobj.transform.up != toward) return true;
        return false;
    }
}
