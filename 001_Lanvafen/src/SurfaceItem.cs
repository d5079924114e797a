/*
 * Independent-face item. InitItem applies the material to every renderer under the structural part
 * named by the hit object, tiling each one by its own face size. It then registers the part under
 * House/Faces, adding an IndependentfaceItem to a new child or updating an existing
 * BaseItemComponent. GetOldItem finds the previous item through that same child. It does not call
 * the base InitItem.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 独立面类
/// </summary>
internal class SurfaceItem : TextureItem, IReplaceable
{
    private Vector2 facesize;

    public SurfaceItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        itemtype = ItemType.im_surface;

        // With size (10, 10) the item removes itself from the plan and clears decorateplan.
        if (itemsize.x == 10 && itemsize.y == 10)
        {
            decorateplan.RemoveAItem(this, true);
            decorateplan = null;
            return;
        }

        // Only materials are applied, and other object types leave the scene unchanged.
        if (itemobj.GetType() == typeof(Material) || itemobj.GetType() == typeof(ProceduralMaterial))
        {
            Material decoration = (Material)itemobj;
            itemmat = decoration;
            Transform firstChild = HousePlanHelper.GetStructuralPart(hitobname);
            if (firstChild)
            {
                itemgameobj = firstChild.gameObject;
            }
            else
            {
                // With no structural part found, the method returns before any material or face
                // registration.
                return;
            }
            itemframe = itemgameobj.name;

            var fuwus = itemgameobj.GetComponentsInChildren<Renderer>();

            GameobjectManager.SwitchHightLight(false, () =>
            {
                for (int i = 0; i < fuwus.Length; i++)
                {
                    fuwus[i].material = this.itemmat;

                    // facesize is a shared field overwritten for each renderer, so it is read
                    // straight after.
                    GetFaceSize(fuwus[i].gameObject);

                    // The x and y of itemsize are used on the same axes as in SetTexture below.
                    fuwus[i].material.mainTextureScale = new Vector2(this.facesize.x / this.itemsize.x, this.facesize.y / this.itemsize.y) * 100;
                }
                return null;
            });

            GameObject fu = GameObject.Find(HouseType.House + "/Faces/").FindChild(itemframe);

            if (!fu)
            {
                fu = GameObject.Find(HouseType.House + "/Faces/").NewChild(itemframe);
                // The new child gets the item size and this item through SetParam.
                fu.AddComponent<IndependentfaceItem>().SetParam(itemsize, this);
            }
            else if (fu.GetComponent<BaseItemComponent>())
            {
                fu.GetComponent<BaseItemComponent>().SetParam(itemsize, this);
            }
        }
    }

    private void GetFaceSize(GameObject ob)
    {
        // A BoxCollider is required. The near-zero axis is dropped, so bounds (0, 2.5, 3) give
        // (2.5, 3). With no flat axis, the Vector3 conversion keeps x and y.
        Vector3 bounds = ob.GetComponent<BoxCollider>().bounds.size;
        facesize = bounds;
        if (bounds.x.NumCorrection() == 0)
        {
            facesize = new Vector2(bounds.y, bounds.z);
        }
        else if (bounds.y.NumCorrection() == 0)
        {
            facesize = new Vector2(bounds.x, bounds.z);
        }
        else if (bounds.z.NumCorrection() == 0)
        {
            facesize = new Vector2(bounds.x, bounds.y);
        }
    }

    public override void DeleteItem()
    {
    }

    public override void SetTexture(Vector3 size, GameObject hitob)
    {
        GameObject Ob = hitob;
        GetFaceSize(Ob);
        // The extra 0.9 gives 10 percent fewer repeats than InitItem's tiling. Facesize (3, 2)
        // with size (300, 200) gives 0.9 repeats on each axis.
        Ob.GetComponent<Renderer>().material.mainTextureScale = new Vector2(facesize.x / size.x, facesize.y / size.y) * 100 * 0.9f;
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        // The result is inverted: a true from base refuses the build.
        if (base.PreBuild(attchob, layer))
        {
            return false;
        }

        return true;
    }

    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        GameObject go = GameObject.Find(HouseType.House + "/Faces/").FindChild(itemframe);
        if (go)
        {
            // The face child is assumed to carry a BaseItemComponent.
            return go.GetComponent<BaseItemComponent>().decitem;
        }
        return null;
    }
}
