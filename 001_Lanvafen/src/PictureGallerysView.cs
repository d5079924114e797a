/*
 * Holds the gallery list's scroll references and marker heights, and on destruction frees every
 * texture recorded under the Picture flag.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PictureGallerysView : PersonalNextView
{
    public Transform content;
    public static float yMin;
    public static float yMax;
    public SupScrollView supScrollView;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        content = transform.Find("ScrollRect/Viewport/Content");
        supScrollView = transform.Find("ScrollView").GetComponent<SupScrollView>();
    }
    private void Start()
    {
        // These fields are static, so the world heights of the yMin and yMax markers are shared by
        // every instance and overwritten by the latest Start.
        yMin = content.parent.Find("yMin").position.y;
        yMax = content.parent.Find("yMax").position.y;
    }

    public void FillData(List<Gallery> gallery)
    {
    }
    private void OnDestroy()
    {
        Singleton<RawImageManager>.Instance.DestroyCacheTex(RawImageFlag.Picture);
    }
}
