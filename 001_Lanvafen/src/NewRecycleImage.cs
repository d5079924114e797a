/*
 * One selectable plan tile in the recycle-bin grid. FillData shows a plan's thumbnail and name.
 * Clicks on the background toggle a check image and report the new state, together with the plan,
 * through ChangListEvent, which the controller uses to keep its selection.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 设计项
/// </summary>
public class NewRecycleImage : ViewPresenter
{
    public ImageView backGroud;   //项目信息的整体背景图

    public RawImageView showImage;

    public TextView text;

    public ImageView image;       //image的显示与隐藏

    private HousePlanInfo info;

    public bool ison;

    /// <summary>
    /// Shared by all tiles; FillData stores the first filled tile's starting texture here.
    /// </summary>
    public static Texture noPic;

    public System.Action<bool, HousePlanInfo> ChangListEvent;

    protected override void WhenAwake()
    {
        ison = false;
        backGroud.AddClickListener(ShowImage);
        base.WhenAwake();
    }

    private void OnEnable()
    {
        // A tile re-enabled after being filled reloads its thumbnail and name from the stored
        // plan.
        if (info != null)
        {
            FillData(info);
        }
    }

    /// <summary>
    /// 填充方案数据
    /// </summary>
    /// <param name="info">单个方案的info</param>
    public void FillData(HousePlanInfo info)
    {
        if (noPic == null)
        {
            noPic = showImage.RawImageTexture;
        }
        this.info = info;

        this.name = info.Id;
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, null, PlaceHolderType.X16x9);
        this.text.TextContent = info.Name;

    }

    /// <summary>
    /// 切换选中状态
    /// </summary>
    /// <param name="go"></param>
    public void ShowImage(UnityEngine.GameObject go)
    {
        // Each click flips ison and sends the new value, so listeners see true on check and false
        // on uncheck.
        if (!ison)
        {
            image.gameObject.SetActive(true);
            ison = !ison;
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
        else
        {
            image.gameObject.SetActive(false);
            ison = !ison;
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
    }

    /// <summary>
    /// 改变全选选中状态
    /// </summary>
    /// <param name="select"></param>
    public void ChangeIson(bool select)
    {
        // Sets the state outright rather than toggling it, and fires ChangListEvent even when the
        // state was already the same.
        if (select == true)
        {
            ison = select;
            if (image.gameObject.activeSelf == false)
            {
                image.gameObject.SetActive(true);
            }
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
        else
        {
            ison = select;
            if (image.gameObject.activeSelf == true)
            {
                image.gameObject.SetActive(false);
            }

            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
    }
}
