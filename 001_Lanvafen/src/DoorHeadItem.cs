/*
 * A door head trim item that paints its material onto the door frame object found by the base
 * InitItem. It scales the texture tiling to collider sizes: layer 100 handles one renderer and
 * layer 102 handles every child renderer. Both InitItemData and InitItem build the key "doorbox_"
 * plus the attach object's grandparent name. GetOldItem uses that key, through itemframe, to find
 * an earlier DoorHeadItem in the plan with the same layer.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 门头线类
/// </summary>
internal class DoorHeadItem : TextureItem, IReplaceable, IDoorBelongto
{
    public string doorwayid { get; set; }

    public DoorHeadItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        base.InitItem(hitobname, angle, write);

        // The base call may leave no object. In that case nothing is cast or textured.
        if (!itemgameobj)
        {
            return;
        }

        itemtype = ItemType.it_hungceiling;
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;
        // This is the same key format InitItemData writes into itemframe, so the two stay
        // comparable.
        doorwayid = "doorbox_" + itemgameobj.transform.parent.parent.name;

        // Highlighting is off while materials change and is turned back on after both layer
        // branches.
        Common.SwitchHightLight(false);
        if (itemlayer == 100)
        {
            itemgameobj.GetComponent<Renderer>().enabled = true;
            itemgameobj.GetComponent<Renderer>().material = itemmat;

            Vector3 bounds = itemgameobj.GetComponent<Collider>().bounds.size;
            // The longer horizontal extent is moved into x, so bounds (0.5, 2, 3) become (3, 2,
            // 0.5).
            bounds = bounds.x > bounds.z ? new Vector3(bounds.x, bounds.y, bounds.z) : new Vector3(bounds.z, bounds.y, bounds.x);

            // Tiling is extent divided by item size, times 100. An x extent of 3 with itemsize.x
            // of 300 gives one repeat.
            itemgameobj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(bounds.x / itemsize.x, bounds.z / itemsize.y) * 100;
        }
        else if (itemlayer == 102)
        {
            foreach (var item in itemgameobj.GetComponentsInChildren<Renderer>())
            {
                item.material = this.itemmat;

                var bounds = item.gameObject.GetComponent<Collider>().bounds.size;
                // An axis of 0.02 or less counts as the thin side. After reordering, x and z hold
                // the two face extents and y holds the thin one.
                if (bounds.x <= 0.02f)
                {
                    bounds = new Vector3(bounds.z, bounds.x, bounds.y);
                }
                else if (bounds.z <= 0.02f)
                {
                    bounds = new Vector3(bounds.x, bounds.z, bounds.y);
                }
                else if (bounds.y <= 0.02f)
                {
                    bounds = bounds.x > bounds.z ? new Vector3(bounds.z, bounds.y, bounds.x) : new Vector3(bounds.x, bounds.y, bounds.z);
                }
                item.material.mainTextureScale = new Vector2(bounds.x / itemsize.x, bounds.z / itemsize.y) * 100;
            }
        }
        Common.SwitchHightLight(true);
    }

    public override void InitItemData(GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        // itemframe must be set here, before GetOldItem compares frames.
        base.InitItemData(goods, attchob, layer, replace);

        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
        itemframe = attchob.GetComponentInParent<BaseItemComponent>().transform.parent.parent.name;
        itemframe = "doorbox_" + itemframe;
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        // The result is the inverse of the base check: a true from base means the build is
        // refused.
        if (base.PreBuild(attchob, layer))
        {
            return false;
        }

        return true;
    }

    public override void DeleteItem()
    {
    }

    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (DecorateItem item in decorateplan.decorateitems)
        {
            // A match needs the same type, the same layer and the same door frame key.
            if (item is DoorHeadItem && item.itemlayer == itemlayer && item.itemframe == itemframe)
            {
                return item;
            }
        }
        return null;
    }
}
