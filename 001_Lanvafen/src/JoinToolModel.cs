/*
 * Holds the paving items loaded so far, keyed by scroll index, and the name of the selected
 * paving. LoadTexture uses the same window as the goods model: it frees thumbnails textureCount/2
 * positions before and after the index, then loads the requested one with the Paving flag.
 * ReleaseTexture frees every stored thumbnail.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class JoinToolModel : Singleton<JoinToolModel> {
    //铺贴集合
    public Dictionary<int,PavingItem> PavingDict;

    //图片的数量
    public int textureCount = 128;
    //所选铺贴的名字（设计维度下载路径要用）
    public string selectPavingName;

    /// <summary>
    /// s上下滑动时加载图片的策略
    /// </summary>
    public void LoadTexture(int index,string thumb,string name,RawImage rawImage,Action<Texture2D,string> texture) {
        //判断哪些图片要删除
        int lower = index - textureCount / 2;
        // PavingDict has no initializer, so it must be assigned first. For index 70 with
        // textureCount 128, only key 6 is freed, plus key 134 if the dictionary has more than 134
        // entries.
        if(lower > 0) {
            RawImageManager.Instance.DestroyTex (PavingDict [lower].Thumb);
        }
        int upper = index + textureCount / 2;
        if(upper < PavingDict.Count) {
            RawImageManager.Instance.DestroyTex (PavingDict [upper].Thumb);
        }
        RawImageManager.Instance.SupSetRawImage (RawImageFlag.Paving, thumb,name, rawImage, texture);
    }
    /// <summary>
    /// 释放掉图片资源
    /// </summary>
    public void ReleaseTexture() {
        foreach(var gs in PavingDict.Values) {
            RawImageManager.Instance.DestroyTex (gs.Thumb);
        }
    }
}
