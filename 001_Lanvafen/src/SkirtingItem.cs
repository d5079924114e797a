/*
 * Builds a skirting line (layer "TJ") or a trim along the top of the walls (layer "DJ") around a
 * room. It stretches copies of a template mesh along each wall face, splits skirting at door
 * openings, and adds corner pieces where adjacent walls meet. All pieces are gathered under one
 * container, merged by CombineMeshes.Combine, raised to the trim's height and given a
 * FurnitureItem. Replacing removes the plan's existing trim of the same kind first, and
 * RenewDecorate reloads the resource and rebuilds through InitItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;
class SkirtingItem : DecorateItem, IReplaceable
{
    public SkirtingItem()
        : base()
    {
    }
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        string layername = LayerMask.LayerToName(this.itemlayer);
        itemwf = layername;
        // Any layer other than "TJ" is typed as im_shadehorn.
        this.itemtype = layername == "TJ" ? ItemType.im_skirting : ItemType.im_shadehorn;
        itemangle = angle;
        MeshMaterial();
        Vector3 dispos = Vector3.zero;
        // DJ trims end up 0.01 below the house height and all others at floor level; the offset is
        // only added after merging.
        if (layername == "DJ")
            dispos.y = HouseType.Height - 0.01f;
        else
            dispos.y = 0f;
        GameObject _conner = null;
        // A template with children splits into child "2" as the corner template and child "1" as
        // the straight piece; DetachChildren keeps both alive when the old root is destroyed.
        if (itemgameobj.transform.childCount != 0)
        {
            Transform _old = this.itemgameobj.transform;
            _conner = itemgameobj.FindChild("2");
            itemgameobj = itemgameobj.FindChild("1");
            itemgameobj.name = _old.name;
            itemgameobj.transform.parent = _old.parent;
            itemgameobj.layer = _old.gameObject.layer;
            _old.DetachChildren();
            UnityEngine.Object.Destroy(_old.gameObject);
        }
        // The straight template itself becomes the first piece; each further piece is a fresh
        // clone, and the clone left over after the loop is destroyed.
        GameObject _item = itemgameobj;
        GameObject  combineob = new GameObject(itemgameobj.name);
        combineob.transform.parent = itemgameobj.transform.parent;
        combineob.layer = itemgameobj.layer;
        foreach (WallFace wallface in this.decorateplan.room.WallFaces)
        {
            float angley = this.GetAngle(wallface.Normal, Vector3.back) + 180f;
            // A zero normal or NaN angle on any face aborts the whole build, and pieces made so
            // far are destroyed along with the container.
            if (wallface.Normal == Vector3.zero || float.IsNaN(angley))
            {
                UnityEngine.Object.Destroy(combineob);
                UnityEngine.Object.Destroy(_item);
                UnityEngine.Object.Destroy(_conner);
                return;
            }
            // Low walls get no top trim, and walls of height 0.01 get no skirting.
            if (((wallface.ownwall.wpm.type == WallType.LowWall && layername == "DJ") || (wallface.ownwall.wpm.height == 0.01f && layername == "TJ")))
                continue;
            House.Wall.WinDoorWall ownwall = (House.Wall.WinDoorWall)wallface.ownwall;
            List<House.Wall.DoorWay> doors = null;
            this.decorateplan.GetDoors(ownwall, out doors);
            // Doors are bubble-sorted by distance from the wall's start node so that openings are
            // cut in order along the wall.
            if (layername == "TJ" && doors.Count != 0)
            {
                var vec1 = ownwall.inside.mapnode1.vertex.XYZ(1);
                for (int i = 0; i < (doors.Count - 1); i++)
                    for (int j = 0; j < (doors.Count - 1 - i); j++)
                        if (Vector3.Distance((doors[j].doorpos), (vec1)) > Vector3.Distance((doors[j + 1].doorpos), (vec1)))
                        {
                            var temp = doors[j + 1];
                            doors[j + 1] = doors[j];
                            doors[j] = temp;
                        }
                // vecs holds the wall start, each door's two edges projected onto the start-to-end
                // line, then the wall end, so pairs (0,1), (2,3), ... are the solid stretches.
                // Example: wall (0,0,0)-(4,0,0) with one door at x=2 of width 1 gives 0, 1.5, 2.5,
                // 4, i.e. two pieces of length 1.5 centred at 0.75 and 3.25.
                var vecs = new List<Vector3>();
                vecs.Add(ownwall.inside.mapnode1.vertex.XYZ(1));
                for (int i = 0; i < doors.Count; i++)
                {
                    var other = Vector3.right.Rotate((float)(doors[i].angle * (Mathf.Deg2Rad)));
                    other = other.normalized;
                    var vw = doors[i].doorpos - other * doors[i].doorwidth * 0.5f;
                    var ve = doors[i].doorpos + other * doors[i].doorwidth * 0.5f;
                    var nowvec1 = ownwall.inside.mapnode2.vertex.XYZ(1) - vecs[0];
                    vw -= vecs[0];
                    vw = Vector3.Project(vw, nowvec1) + vecs[0];
                    ve -= vecs[0];
                    ve = Vector3.Project(ve, nowvec1) + vecs[0];
                    vecs.Add(vw);
                    vecs.Add(ve);
                }
                vecs.Add(ownwall.inside.mapnode2.vertex.XYZ(1));
                for (int i = 0; i <= doors.Count; i++)
                {
                    var vx = vecs[i * 2];
                    var vy = vecs[i * 2 + 1];
                    var ls = Vector3.Distance(vx, vy);
                    vx = (vx + vy) * 0.5f;
                    CreateSkir(vx, ls, angley, _item);
                    _item.transform.parent = combineob.transform;
                    _item = UnityEngine.Object.Instantiate<GameObject>(itemgameobj);
                    _item.transform.localScale = Vector3.one;
                }
            }
            else
            {
                // Without doors, one piece spans the wall's inside side length at the face centre.
                CreateSkir(wallface.facecenter, ownwall.inside.sidelength, angley, _item);
                _item.transform.parent = combineob.transform;
                _item = UnityEngine.Object.Instantiate<GameObject>(itemgameobj);
                _item.transform.localScale = Vector3.one;
            }
            if (_conner)
            {
                var anglexz = CornerProcess(_conner, wallface, ownwall, dispos);
                if (anglexz)
                {
                    anglexz.transform.parent = combineob.transform;
                }
            }
        }
        UnityEngine.Object.Destroy(_item);
        UnityEngine.Object.Destroy(_conner);
        // The merged container replaces itemgameobj, and the stored position is derived from its
        // final raised position.
        CombineMeshes.Combine(combineob);
        itemgameobj = combineob;
        itemgameobj.transform.position += dispos;
        itemgameobj.AddComponent<FurnitureItem>().SetParam(itemsize, this);
        this.itempos = this.decorateplan.InCaculateRealPos(this.itemgameobj.transform.position);
    }
    /// <summary>
    /// Computes one solid stretch for axis-aligned walls: segment i runs from the wall start (i =
    /// 0), the previous door's far edge, or the wall end (i = doors.Count) to an edge of door. Its
    /// length is returned in dis and its midpoint in v1, with the coordinate across the wall
    /// snapped to the face centre. A wall angle of 0 measures widths along x, any other angle along
    /// z.
    /// </summary>
    private static void NewMethod(WallFace wallface, House.Wall.WinDoorWall ownwall, List<House.Wall.DoorWay> doors, int i, House.Wall.DoorWay door, out Vector3 v1, out float dis)
    {
        var v2 = new Vector3();
        var doorwidth = new Vector3();
        v1 = new Vector3();
        if (ownwall.angle == 0f)
        {
            doorwidth = new Vector3(door.doorwidth * 0.5f, 0f, 0);
        }
        else
        {
            doorwidth = new Vector3(0f, 0f, door.doorwidth * 0.5f);
        }
        if (i == 0)
        {
            v1 = ownwall.inside.mapnode1.vertex.XYZ(1);
            v2 = door.doorpos - doorwidth;
        }
        else if (i == doors.Count)
        {
            v1 = ownwall.inside.mapnode2.vertex.XYZ(1);
            v2 = door.doorpos + doorwidth;
        }
        else
        {
            v1 = doors[i - 1].doorpos + (ownwall.angle == 0f ? new Vector3(doors[i - 1].doorwidth * 0.5f, 0) : new Vector3(0, 0f, doors[i - 1].doorwidth * 0.5f));
            v2 = door.doorpos - doorwidth;
        }
        dis = Vector3.Distance(v1, v2);
        v1 = (v1 + v2) * 0.5f;
        if (ownwall.angle == 0f)
        {
            v1.z = wallface.facecenter.z;
        }
        else
        {
            v1.x = wallface.facecenter.x;
        }
    }

    public override void RenewDecorate()
    {
        itemgameobj.GetComponent<FurnitureItem>().Remove();
        // The old pieces are removed first, and the reloaded object is rebuilt through InitItem
        // with the first wall face's wall name as the hit object.
        DataManager.LoadResByDecoData(itempath, decorateplan == null ? string.Empty : decorateplan.planname, Decodata, (obj, path) =>
        {

            itemobj = obj;
            InitItem(decorateplan.room.WallFaces[0].ownwall.wall.name, itemangle, false, Vector3.one);
            decorateplan.room.RefreshProbe(itemroomname);
            decorateplan.AddItem(this, true);
            return false;
        });
    }


    public override void CopyItem()
    {
    }
    /// <summary>
    /// The old item removes the plan's existing trim of its own layer kind before this item's
    /// resource is created.
    /// </summary>
    public override void Replace(DecorateItem olditem)
    {
        (olditem as SkirtingItem).Replace();
        CreateItem(itempath, true);
    }
    public override bool PreBuild(GameObject attchob, int layer)
    {
        // Returns false only for an object named "bk" that has a parent.
        if (attchob.name == "bk" && attchob.transform.parent)
        {
            return false;
        }
        return true;
    }

    private void Replace()
    {
        string layername = LayerMask.LayerToName(this.itemlayer);
        if (layername == "TJ")
        {
            // Only the first item of the matching type is handled; the loop stops there even when
            // that item has no FurnitureItem.
            foreach (DecorateItem item in decorateplan.decorateitems)
            {
                if (item.itemtype == ItemType.im_skirting)
                {
                    if (item.itemgameobj.GetComponent<FurnitureItem>() != null)
                        item.itemgameobj.GetComponent<FurnitureItem>().Remove();
                    break;
                }
            }
        }
        else if (layername == "DJ")
        {
            foreach (DecorateItem item in decorateplan.decorateitems)
            {
                if (item.itemtype == ItemType.im_shadehorn)
                {
                    if (item.itemgameobj.GetComponent<FurnitureItem>() != null)
                        item.itemgameobj.GetComponent<FurnitureItem>().Remove();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 创建踢脚线
    /// </summary>

    private void CreateSkir(Vector3 center, float length, float angle, GameObject skir)
    {

        // y is zeroed here; the layer's height offset is added to the merged object later.
        skir.transform.position = center - new Vector3(0f, center.y, 0f);
        skir.transform.localEulerAngles = new Vector3(270f, angle, 0);
        var mesh = skir.GetComponent<MeshFilter>().mesh;
        var vecs = mesh.vertices;
        // Each vertex is snapped by sign to x = ±length/2, which stretches the template to exactly
        // length along local x; vertices at x = 0 go to the negative end. Reading MeshFilter.mesh
        // gives this piece its own mesh copy.
        for (int i = 0; i < vecs.Length; i++)
        {
            if (vecs[i].x > 0)
                vecs[i].x = length / 2;
            else
                vecs[i].x = -length / 2;
        }
        mesh.vertices = vecs;
        // Tiling is length divided by itemsize.y/100: with itemsize.y = 200 and length 3, the
        // texture repeats 1.5 times.
        skir.GetComponent<Renderer>().material.mainTextureScale = new Vector2(length / (itemsize.y / 100), 1);
    }
    private GameObject CornerProcess(GameObject _conner, WallFace wallface, House.Wall.WinDoorWall ownwall, Vector3 vh)
    {
        // The neighbour is the next wall face in the list, wrapping from the last face back to the
        // first.
        var ind = this.decorateplan.room.WallFaces.FindIndex(f => f == wallface);
        var indr = 0;
        if (ind == this.decorateplan.room.WallFaces.Count - 1)
        {
            indr = 0;
        }
        else
        {
            indr = ind + 1;
        }
        var map1 = wallface.ownwall.inside;
        var map2 = this.decorateplan.room.WallFaces[indr].ownwall.inside;
        var joinvec = Vector3.zero;
        var otheranglevec1 = Vector3.zero;
        var otheranglevec2 = Vector3.zero;
        this.decorateplan.GetCornerParam(map1, map2, ref joinvec, ref otheranglevec1, ref otheranglevec2);
        GameObject _item = null;
        // No corner is made when GetCornerParam leaves both joinvec and otheranglevec1 at zero, or
        // when IsCorner finds the probe point inside the room.
        if (joinvec != Vector3.zero || otheranglevec1 != Vector3.zero)
        {
            if (!this.IsCorner(joinvec, otheranglevec1, otheranglevec2))
            {
                _item = UnityEngine.Object.Instantiate<GameObject>(_conner);
                _item.GetComponent<MeshRenderer>().material.SetFloat("_Glossiness", 0.1f);
                _item.transform.position = joinvec.XYZ(1);
                // The piece is turned by the sum of the unit directions from the joint along both
                // walls.
                var dirw = (otheranglevec1 - joinvec).normalized + (otheranglevec2 - joinvec).normalized;
                var angle2 = 135 - (Vector3.right.Angle(dirw.normalized));
                _item.transform.eulerAngles = new Vector3(-90f, angle2, 0);
            }
        }
        return _item;
    }
    private bool IsCorner(Vector3 v1, Vector3 v2, Vector3 other)
    {
        var rnmove = other.XYZ(1);
        rnmove -= v1.XYZ(1);
        // Sums the unit directions from v1 toward other and toward v2, then tests the point 0.2
        // times that sum away from v1 against the room polygon. Example: directions (1,0,0) and
        // (0,0,1) probe 0.2 along x and 0.2 along z from v1.
        rnmove = rnmove.normalized + (v2.XYZ(1) - v1.XYZ(1)).normalized;
        return Common.IsInsidePolygon(rnmove * 0.2f + v1.XYZ(1), this.decorateplan.room.roomvectors);
    }
    private void CombineMeshs1(GameObject combineob)
    {
        // Children are shifted by the parent's position, and the parent is reset to the origin
        // with no rotation, so each child's localToWorldMatrix places its mesh correctly in the
        // parent's combined mesh. Child renderers are disabled, not removed.
        Transform t = combineob.transform;
        foreach (Transform item in t)
        {
            item.position += t.position;
        }
        t.position = Vector3.zero;
        t.rotation = Quaternion.identity;
        MeshFilter[] filters = t.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combines = new CombineInstance[filters.Length];
        MeshRenderer[] regs = t.GetComponentsInChildren<MeshRenderer>();
        Material[] mats = new Material[regs.Length];
        int j = 0;
        for (int i = 0; i < filters.Length; i++)
        {
            if (filters[i].sharedMesh == null)
                continue;
            mats[i] = regs[i].sharedMaterial;
            combines[j].mesh = filters[i].sharedMesh;
            combines[j++].transform = filters[i].transform.localToWorldMatrix;
            filters[i].GetComponent<MeshRenderer>().enabled = false;
        }
        combineob.AddComponent<MeshFilter>().mesh = new Mesh();
        combineob.AddComponent<MeshRenderer>();
        t.GetComponent<MeshFilter>().mesh.CombineMeshes(combines);
        t.GetComponent<MeshRenderer>().sharedMaterials = mats;
    }
    private void CombineMeshs(GameObject combineob)
    {
        Transform t = combineob.transform;
        // Merges every child mesh into a new mesh on combineob using the children's world
        // matrices, then deactivates the children so that only the merged mesh renders.
        MeshFilter[] filters = t.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combines = new CombineInstance[filters.Length];
        for (int i = 0; i < filters.Length; i++)
        {
            combines[i].mesh = filters[i].sharedMesh;
            combines[i].transform = filters[i].transform.localToWorldMatrix;
            filters[i].gameObject.SetActive(false);
        }
        combineob.AddComponent<MeshFilter>().mesh = new Mesh();
        combineob.AddComponent<MeshRenderer>();
        t.GetComponent<MeshFilter>().mesh.CombineMeshes(combines);
        t.gameObject.SetActive(true);
    }
}
