/*
 * A floor pattern item that keeps at most one instance per plan and does not call the base
 * InitItem. InitItem first removes every other PingHuaItem, stopping each one's Parquer. An item
 * size of 10 by 10 makes the item remove itself. Otherwise InitItem builds a material copy, or
 * wraps a texture in a Standard material, and starts a new Parquer on the floor object.
 */
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// 平划类
/// </summary>
internal class PingHuaItem : TextureItem, IReplaceable
{
    public Parquer parquer;

    public PingHuaItem()
    {
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        itemtype = ItemType.it_pinghua;

        RemoveOldItem();

        // With size (10, 10) the item leaves the plan and clears decorateplan, so nothing further
        // is built.
        if (itemsize.x == 10 && itemsize.y == 10)
        {
            decorateplan.RemoveAItem(this, true);
            decorateplan = null;
            return;
        }

        // An exact type check: any other type is treated as a plain texture.
        if (itemobj.GetType() == typeof(Material) || itemobj.GetType() == typeof(ProceduralMaterial))
        {
            Material mat1 = (Material)itemobj;
            itemmat = new Material(mat1);
            // The copy gets its shader looked up again by the source shader's name.
            itemmat.shader = Shader.Find(mat1.shader.name);
            itemtex = itemmat.mainTexture;
        }
        else
        {
            itemtex = (Texture)itemobj;
            itemmat = new Material(Shader.Find("Standard"));
        }

        Common.SwitchHightLight(false);
        this.Parquer(this.decorateplan.room.mfloor.mfloor);
        Common.SwitchHightLight(true);
    }

    private void RemoveOldItem()
    {
        // The loop runs backwards because RemoveAItem shrinks the list during iteration.
        for (int i = this.decorateplan.decorateitems.Count - 1; i >= 0; i--)
        {
            DecorateItem item = decorateplan.decorateitems[i];
            if (item is PingHuaItem && item != this)
            {
                (item as PingHuaItem).parquer.RemoveParquer();
                decorateplan.RemoveAItem(item, true);
            }
        }
    }

    public override void DeleteItem()
    {
    }

    private void Parquer(GameObject ob)
    {
        // The instance is kept so a later PingHuaItem can call RemoveParquer on it.
        this.parquer = new Parquer();
        this.parquer.StartParquer(ob, this.itemtex);
    }

    public override DecorateItem GetOldItem(DecorateItem ditem)
    {
        foreach (DecorateItem item in decorateplan.decorateitems)
        {
            if (item is PingHuaItem && item.itemlayer == itemlayer && item.itemframe == itemframe)
            {
                return item;
            }
        }
        return null;
    }
}
