/*
 * Places an item on a wall face and keeps its position relative to that face. ChangeRoom resolves
 * the face and its room first. WallItemParam then orients the object and works out a world
 * position, and SetPos turns that position back into face-relative coordinates. Relative positions
 * are stored with regfactor added to z, which lets later calls tell them from absolute ones.
 * Rotation moves the item to a neighbouring face at the same relative spot, and renewal re-binds
 * the face by wallid before re-placing.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 壁面装饰
/// </summary>
internal class WalldecorItem : DecorateItem, IBoundsArea, ITransable
{
    /// <summary>
    /// 墙面
    /// </summary>
    public WallFace wf;

    /// <summary>
    /// 原始位置
    /// </summary>
    private Vector3 pos1;
    /// <summary>
    /// Offset added to the stored z. Any z above 500 counts as face-relative.
    /// </summary>
    private float regfactor = 1000;

    public Area area { get; set; }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_walldecor;
        MeshMaterial();

        hitobname = DataManager.GetWallfaceId(hitobname);
        // Must run before WallItemParam, which reads wf and the possibly switched decorateplan.
        ChangeRoom(hitobname);
        WallItemParam(hitobname, write, pos);

        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
    }

    public void WallItemParam(string hitobname, bool write, Vector3 pos)
    {
        itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle(wf.Normal, Vector3.back) - 180, 0);

        Vector3 resultPos = new Vector3();
        if (pos.z < 500)
        {
            resultPos = CaculateRealPos(pos);
        }

        // New placements without a relative position map through the room's largest rectangle and
        // keep the raw y.
        if (write && itempos.z < 500)
        {
            resultPos = Common.CaculateRealPos(pos, decorateplan.room.maxrectarea._center, decorateplan.room.maxrectarea._size);
            resultPos.y = pos.y;
        }
        else if (pos.z > 500 || itempos.z > 500)
        {
            // A stored value such as (0.5, 0.2, 1000.1) loses regfactor to give (0.5, 0.2, 0.1)
            // before RenewPosition maps it onto the face.
            if (pos.z > 500)
            {
                pos -= new Vector3(0, 0, regfactor);
            }
            resultPos = RenewPosition(pos);
        }
        else
        {
            resultPos = CaculateRealPos(pos);
        }
        itemgameobj.transform.position = resultPos;
        // SetPos recomputes relativepos and itempos from the final world position.
        SetPos(resultPos);
    }

    public void ChangeRoom(string hitobname)
    {
        GameObject facetransform = DataManager.FindWallface(hitobname + "/" + itemwf.ToLower()).gameObject;
        wf = GetAttchedWallface(facetransform);
        string newroomname = (wf.ownwall as House.Wall.SimpleWall1).Roomid;
        // A face whose wall belongs to another room moves the item into that room's plan.
        if (newroomname != itemroomname)
        {
            itemroomname = newroomname;
            decorateplan = decorateplan.room.roommanager.FindRoom(itemroomname).decorateplan;
        }
        itemframe = wf.wallid;
        itemdir = wf.Normal;
    }

    public override void RenewDecorate()
    {
        foreach (WallFace item in decorateplan.room.WallFaces)
        {
            // Matching by wallid picks up the room's current face object. If none matches, the old
            // face stays.
            if (wf.wallid == item.wallid)
            {
                wf = item;
                break;
            }
        }
        RenewPosition();
    }

    public override void DecorateRotate()
    {
        base.DecorateRotate();
        // Steps to the previous face in the room's list, wrapping from the first to the last.
        // relativepos is kept, so the item lands at the same relative spot.
        GetNextWallface();
        itemwf = wf.facetype.ToString();
        itemframe = wf.wallid;
        itemdir = wf.Normal;
        itemgameobj.transform.localEulerAngles = new Vector3(270, GetAngle(wf.Normal, Vector3.back) - 180, 0);
        RenewPosition();
    }

    public override void InitItemData(GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(goods, attchob, layer, replace);
        string wallid = string.Empty;
        if (attchob.name.Contains("doorbox"))
        {
            WALL wall = (attchob.GetComponentInParent<BaseItemComponent>() as WallItem).wall;
            // A hit on the wall's b_face uses the wall's own id. Otherwise, the last closing wall
            // whose mside holds the box position wins, and wallid stays empty if none does.
            if (wall.b_face.Normal == PickerManager.Hitnormal) { wallid = wall.wpm.id; }
            else
            {
                foreach (string id in (wall as House.Wall.SimpleWall1).closewallids)
                {
                    if (DecorateManager.IsBelongToWall(attchob.transform.position, Common.CurPlan.housetype.FindWall(id).mside))
                    { wallid = id; }
                }
            }
        }
        else { wallid = attchob.transform.parent.name; }
        itemroomname = Common.CurPlan.roomsmanager.FindRoomOfWall(wallid).roomname;
        itemframe = wallid;
        itemwf = "bk";
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        if (!base.PreBuild(attchob, layer)) { return false; }
        // On layer 20, a door box or a layer 12 target is refused.
        if (base.PreBuild(attchob, layer) && layer == 20 && (attchob.name.Contains("doorbox_") || attchob.layer == 12)) { return false; }
        return true;
    }

    private void GetNextWallface()
    {
        int index = decorateplan.room.WallFaces.IndexOf(wf);
        if (index == 0) { index = decorateplan.room.WallFaces.Count - 1; }
        else { index--; }
        wf = decorateplan.room.WallFaces[index];
    }

    public void SetPos(Vector3 v3)
    {
        Vector3 vec = new Vector3();
        // For faces along x, the axes are swapped so vec.x runs along the face and vec.z is depth.
        // Other normals leave vec at zero.
        if (Mathf.Abs(wf.Normal.x).NumCorrection() == 1) { vec = new Vector3(v3.z - wf.facecenter.z, v3.y - wf.facecenter.y, v3.x - wf.facecenter.x); }
        else if (Mathf.Abs(wf.Normal.z).NumCorrection() == 1) { vec = new Vector3(v3.x - wf.facecenter.x, v3.y - wf.facecenter.y, v3.z - wf.facecenter.z); }
        // Example on a z-facing face with centre (0,1.5,0) and size (4,3,0.2): the point
        // (1,2.25,0.1) gives vec (1,0.75,0.1) and relativepos (0.5,0.5,1), stored as itempos
        // (0.5,0.5,1001).
        relativepos = new Vector3(vec.x / (wf.facesize.x * 0.5f), vec.y / (wf.facesize.y * 0.5f), vec.z / (wf.facesize.z * 0.5f));
        itempos = relativepos + new Vector3(0, 0, regfactor);
    }

    private void RenewPosition()
    {
        Vector3 newpos = RenewPosition(relativepos);
        itemgameobj.transform.position = newpos;
        // The literal 1000 plays the same role as regfactor.
        itempos = Common.InCaculateRealPos(itemgameobj.transform.position, wf.facecenter, wf.facesize) + new Vector3(0, 0, 1000);
    }

    private Vector3 RenewPosition(Vector3 pos)
    {
        float angle = wf.ownwall.angle;
        // Scales back by half the face size. Its z becomes the distance out from the face.
        Vector3 resultpos = pos.Mul(wf.facesize * 0.5f);
        float bound = Mathf.Abs(resultpos.z);
        // The offset along the face turns by the wall angle in the XZ plane: at 90 degrees, x = 1
        // becomes (0, y, 1).
        resultpos = new Vector3(resultpos.x * Mathf.Cos(angle * Mathf.Deg2Rad), resultpos.y * 1, resultpos.x * Mathf.Sin(angle * Mathf.Deg2Rad));
        resultpos += wf.facecenter;
        resultpos += itemdir * bound;
        return resultpos;
    }

    public void InitBounds(Vector3 pos)
    {
        Bounds bd = itemgameobj.GetComponent<Collider>().bounds;
        // The area is centred on the collider bounds at height zero and uses their x and z size.
        Vector3 vec = bd.center.Mul(new Vector3(1, 0, 1));
        area = new Area(vec, bd.size.x, bd.size.z, 0);
    }
}
