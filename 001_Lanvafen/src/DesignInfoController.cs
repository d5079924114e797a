/*
 * Shows a published design work. PassValue receives a DesignWorkInfo, FillInfo fills the name,
 * view count, description and gallery strip, and a server request adds the style and layout text.
 * Clicking a thumbnail loads the full picture, and textures are cached in dicThumb by gallery
 * index until another work arrives or the user goes back. The go-ahead button fetches the work's
 * plan details and plan and starts a new plan from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class DesignInfoController : UIController
{
    private MJTextureLoader texLoader = new MJTextureLoader();
	private DesignWorkInfo designInfo;//当前作品详情数据
    /// <summary>
    /// Full pictures already loaded for the current work, keyed by gallery index. The cache is
    /// valid only for designInfo, which is why PassValue and Back clear it.
    /// </summary>
    private Dictionary<int, Texture> dicThumb = new Dictionary<int, Texture>();
    private int styleID;
    /// <summary>
    /// Thumbnail index clicked last; a finished load updates the picture only if it still matches.
    /// </summary>
    private int currentIndex = -1;
    private string houseType;
    
	/// <summary> 
	/// 构造函数
	/// </summary>
	public DesignInfoController() : base(UIType.DesignInfoView, UILayer.Forward, UIDepth.Forward)
	{
	}

	/// <summary>
	/// 传递数据 
	/// [作品详情数据（DesignWorkInfo）] 
	/// </summary>
	public override void PassValue(params object[] args)
	{
		// Nothing happens until the view exists. The cache is cleared before filling, so textures
		// from the previous work are not reused.
		if (view != null && args != null && args.Length > 0)
		{
			designInfo = (DesignWorkInfo)args[0];
			dicThumb.Clear();
			//将作品数据在此展示
			FillInfo(designInfo);
            (view as DesignInfoView).designWorkInfo = designInfo;
		}
	}

	/// <summary>
	/// 设置view 
	/// </summary>
	protected override void SetView()
	{
		if (view != null)
		{
            (view as DesignInfoView).rawImageScrollView.itemClick += RawImageScrollClick;
			(view as DesignInfoView).goAhead.button.onClick.AddListener(Click);
            (view as DesignInfoView).back.AddClickListener(Back);
			(view as DesignInfoView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
		}
	}

	/// <summary>
	/// 销毁view 
	/// </summary>
	public override void DestroyView(Action callback = null)
	{
		if (view != null)
		{
            (view as DesignInfoView).rawImageScrollView.itemClick -= RawImageScrollClick;
			(view as DesignInfoView).goAhead.button.onClick.RemoveListener(Click);
			base.DestroyView(callback);
		}
	}

	/// <summary>
	/// 返回上一级界面 
	/// </summary>
	/// <param name="go"></param>
	private void Back(GameObject go)
	{
        // The cache belongs to the current work, so it is emptied on leaving.
        dicThumb.Clear();
        UIManager.Instance.BackUI();
	}


	#region 视图内容填充事件
	/// <summary>
	/// 将作品数据在此展示
	/// </summary>
    private void FillInfo(DesignWorkInfo info)
	{
        if (info != null)
        {
            // Style and layout arrive asynchronously and are written when the reply comes;
            // everything below is filled at once.
            APIHelper.GetDesignWorkPlanInfo(designInfo.Id, (r, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    string styleName = string.Empty;
                    string houseLayout = string.Empty;
                    // A style id not found in the config, or an empty layout, shows a fixed
                    // unknown label.
                    var temp = ConfigHelper.Category.Styles.Find(m => { return m.Id == r.StyleId; });
                    styleName = temp != null ? temp.Name : "未知";
                    houseLayout = r.HouseLayout == string.Empty ? "未知" : r.HouseLayout;
                    (view as DesignInfoView).style.text = string.Format("风格: <color=#FF6700FF>" + styleName + "</color>");
                    (view as DesignInfoView).layout.text = string.Format("户型: <color=#FF6700FF>" + houseLayout + "</color>");
                }
            });
            (view as DesignInfoView).infoName.text = info.Name;
            (view as DesignInfoView).viewCount.TextContent = info.Browsers.ToString();
            (view as DesignInfoView).description.TextContent = info.Description;

            // One thumbnail per gallery entry, in gallery order, so a thumbnail's sibling index
            // equals its gallery index.
            string[] images = new string[info.Gallerys.Count];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = info.Gallerys[i].Thumb;
            }
            (view as DesignInfoView).rawImageScrollView.Images = images;
            (view as DesignInfoView).rawImageScrollView.DownLoadImageFill();
            (view as DesignInfoView).rawImageScrollView.ForceSelect(0);
        }
	}
	#endregion

    #region 可点击事件

    /// <summary>
    /// 点击，将作品中的方案作为新方案新建出来
    /// </summary>
    public void Click()
    {
        // Nothing is requested unless CheckCapacity passes. Then two requests run in sequence, the
        // plan details first and the plan second, and NewPlan runs only if both succeed.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            APIHelper.DoWaiting();
            //作品->方案->方案详情
            APIHelper.GetDesignWorkPlanInfo(designInfo.Id, (info, status) =>
            {
                if (status == HTTPStatus.Success)
                {
                    APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                    {
                        if (s == HTTPStatus.Success)
                        {
                            GlobalFunc.NewPlan(info, plan, true);
                        }
                    });
                }
            });
        }
    }

    private void RawImageScrollClick(GameObject obj)
    {
        int index = obj.transform.GetSiblingIndex();
        currentIndex = index;
        // Captured so that a load finishing after another work was passed in can be recognized and
        // dropped.
        DesignWorkInfo work = designInfo;
        (view as DesignInfoView).picname.TextContent = designInfo.Gallerys[index].Name;
        // A cached texture is shown at once. Otherwise the loader is asked, and its callback drops
        // the result if the work has changed, shows it only if this thumbnail is still selected,
        // and caches it for the same work.
        if (dicThumb.ContainsKey(index))
        {
            (view as DesignInfoView).picture.RawImageTexture = dicThumb[index];
        }
        else
        {
            (view as DesignInfoView).picture.RawImageTexture = texLoader[ConfigHelper.WebConfig.PicturePath + designInfo.Gallerys[index].Picture, 
                (x)=>{
                    if (work != designInfo)
                        return;
                    if (index == currentIndex)
                        (view as DesignInfoView).picture.RawImageTexture = x;
                    dicThumb[index] = x;
                    }];
        }
        // The hover frame is moved under the clicked thumbnail and stretched to its full size with
        // zero offsets.
        RectTransform rect = (view as DesignInfoView).hover.MyTransform;
        rect.SetParent(obj.transform, false);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }
    #endregion
}
