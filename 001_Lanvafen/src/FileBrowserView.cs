/*
 * Holds the picker's UI references and fades the picker in and out. Awake loads the drive, folder
 * and file sprites from the UI manager, takes the first child of each scroll rect as the container
 * for items and path crumbs, and resizes the Panel child against the UI root. The view starts
 * transparent; Show and Hide tween its alpha over 0.3 seconds before calling the base.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FileBrowserView : ViewPresenter
{
    #region UI

    //滑动组件
    public ScrollRect ScrollPath;
    public ScrollRect ScrollRect;
    public ButtonView OK;
    public ButtonView Cancel;
    //返回目录树
    public ButtonView DriveRoot;
    //子item
    public ButtonView Item;
    public TextView PathText;

    //面板sprite源
    [HideInInspector]
    public Sprite DriveImage;
    [HideInInspector]
    public Sprite DirectoryImage;
    [HideInInspector]
    public Sprite FileImage;

    //滑动组件item基础节点
    public RectTransform PathParent;
    public RectTransform ItemParent;
    #endregion

    #region 生命周期
    protected override void WhenAwake()
    {
        DriveImage = Singleton<UIManager>.Instance.GetSprite("drive");
        DirectoryImage = Singleton<UIManager>.Instance.GetSprite("directory");
        FileImage = Singleton<UIManager>.Instance.GetSprite("file");

        ItemParent = ScrollRect.transform.GetChild(0) as RectTransform;
        PathParent = ScrollPath.transform.GetChild(0) as RectTransform;


        RectTransform panel = m_transform.Find("Panel") as RectTransform;
        // Each offset is the gap between the root's and this view's half size, which grows the
        // panel by that much on every side; e.g. a 1920 wide root and an 800 wide view give
        // horizontal offsets of -560 and 560.
        float selfW = m_transform.rect.width * 0.5f;
        float selfH = m_transform.rect.height * 0.5f;
        float rootW = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f;
        float rootH = Singleton<UIManager>.Instance.uiRoot.rect.height * 0.5f;
        panel.offsetMin = new Vector2(-(rootW - selfW), -(rootH - selfH));
        panel.offsetMax = new Vector2(rootW - selfW, rootH - selfH);


        ViewGroup.alpha = 0;
    }

    public override void Show(Action callback)
    {
        ShowTween = DOTween.To((float a) =>
        {
            ViewGroup.alpha = a;
        }, 0, 1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback)
    {
        HideTween = DOTween.To((float a) =>
        {
            ViewGroup.alpha = a;
        }, 1, 0, 0.3f);
        base.Hide(callback);
    }
    #endregion
}
