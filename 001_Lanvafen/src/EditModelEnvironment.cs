/*
 * Dresses the room at start: it looks up the wall, floor and ceiling entries among the default
 * goods, loads each one's material from its asset bundle, sets texture tiling from the item's size
 * and applies it to the matching child renderers. Loads are grouped under this object's name so
 * OnDestroy can release them together.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class EditModelEnvironment : MonoBehaviour
{
    static System.Predicate<GoodsItem> bed;
    static System.Predicate<GoodsItem> bee;
    static System.Predicate<GoodsItem> bef;

    void Start()
    {
        List<GoodsItem> env = ConfigHelper.Category.DefaultGoods;
        GoodsItem wallItem = env.Find(g => g.Name =="墙面");
        AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + wallItem.Bundle, this.name, m =>
        {
            // Tiling divides the span by the item's size: 1000 over a width of 100 repeats 10
            // times; height uses 290.
            m.mainTextureScale = new Vector2(1000f / wallItem.Size.X, 290f / wallItem.Size.Y);
            foreach (Transform wallTransform in this.transform.Find("Walls"))
            {
                wallTransform.GetComponent<Renderer>().material = m;
            }
        });
        GoodsItem floorItem = env.Find(g => g.Name == "地面");
        AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + floorItem.Bundle, this.name, m =>
        {
            m.mainTextureScale = new Vector2(1000f / floorItem.Size.X, 1000f / floorItem.Size.Y);
            this.transform.Find("Floor").GetComponent<Renderer>().material = m;
        });
        GoodsItem ceilingItem = env.Find(g => g.Name == "天花板");
        AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + ceilingItem.Bundle, this.name, m =>
        {
            m.mainTextureScale = new Vector2(1000f / ceilingItem.Size.X, 1000f / ceilingItem.Size.Y);
            this.transform.Find("Ceiling").GetComponent<Renderer>().material = m;
        });
    }

    void OnDestroy()
    {
        AssetBundleManager.DestroyByGroup(this.name);
    }
}
