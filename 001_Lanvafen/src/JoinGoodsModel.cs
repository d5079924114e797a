/*
 * Holds the goods loaded so far, keyed by scroll index, shared by the controller and the item
 * slots. LoadTexture frees thumbnails textureCount/2 positions before and after the requested
 * index, then loads the requested one. ReleaseTexture frees every stored thumbnail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class JoinGoodsModel : Singleton<JoinGoodsModel> {
    public Dictionary<int, GoodsItem> goodsItemDict = new Dictionary<int, GoodsItem> ();

    public int textureCount = 128;

    /// <summary>
    /// s上下滑动时加载图片的策略
    /// </summary>
    public void LoadTexture(int index,string thumb,string name,RawImage rawImage,Action<Texture2D,string> texture) {
        //判断哪些图片要删除
        int lower = index - textureCount / 2;
        // For index 100 with textureCount 128, key 36 is freed, and key 164 is freed too if the
        // dictionary has more than 164 entries.
        if(lower > 0) {
            RawImageManager.Instance.DestroyTex (goodsItemDict [lower].Thumb);
        }
        int upper = index + textureCount / 2;
        if(upper < goodsItemDict.Count) {
            RawImageManager.Instance.DestroyTex (goodsItemDict [upper].Thumb);
        }
        RawImageManager.Instance.SupSetRawImage (RawImageFlag.Goods, thumb,name, rawImage, texture);
    }

    /// <summary>
    /// 释放掉图片资源
    /// </summary>
    public void ReleaseTexture() {
        foreach(var gs in goodsItemDict.Values) {
            RawImageManager.Instance.DestroyTex (gs.Thumb);
        }
    }
}
