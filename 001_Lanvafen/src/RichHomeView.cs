/*
 * Home panel view. WhenAwake sizes the design grid and the author list from the UI root width by
 * cloning each container's first child as a template. Update shows or hides grid items when the
 * screen size changes. Show and Hide fade the CanvasGroup, and a click on the search box scrolls
 * the page.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 富家主面板
/// </summary>
public class RichHomeView : ViewPresenter
{
    public ImageView mainclose;

    public ButtonView city;
    public InputFieldView search;
    public ButtonView find;
    public ButtonView draw;
    public ButtonView upload;

    public ButtonView productService;
    public ButtonView supplyChain;
    public ButtonView cityPartner;
    public ButtonView newsCenter;
    public ButtonView aboutUs;
    public ButtonView videoCourse;

    public TextView more;

    [HideInInspector]
    public HouseItemView[] houseItemView;

    public CompanyItem companyItem;
    public RectTransform left;
    public RectTransform right;
    public Transform autherParent;

    // excellent design
    public int designCount;
    private const float designItemWidth = 592.2f;
    private const float designSpace = 20f;

    // author recommand
    public int authorCount;
    private const float authorItemWidth = 405f;
    private const float authorSpace = 19.66f;

    // UP
    private ScrollRect scrollRect;
    private int screenW;
    private int screenH;

    private int curActiveCount;             //当前要开启的条目

    private const float srcAnchoredPositionY = 0;
    private const float upAnchoredPositionY = 600;

    protected override void WhenAwake()
    {
        if (Singleton<UIManager>.Instance.uiRoot)
        {
            // Counts how many 592.2-wide items with 20 spacing fit after a 120.9 margin. For width
            // 1920: (1920 - 120.9 - 592.2) / 612.2 = 1.97 → 1, plus 1 = 2, so 4 grid items.
            // Without a uiRoot, the serialized designCount is kept.
            designCount = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - 100 * 1.209f - designItemWidth) / (designItemWidth + designSpace)) + 1;

            float whiteLeft = 16.5f;
            float left = 46.5f;
            float space = 32f;

            // Uses half of the width after the margin, minus fixed insets. For width 1920: (899.55
            // - 32 - 16.5 - 46.5 - 405) / 424.66 = 0.94 → 0, plus 1 = 1, so 3 author slots.
            authorCount = (int)((((Singleton<UIManager>.Instance.uiRoot.rect.width - 100 * 1.209f) * 0.5f) - space - whiteLeft - left - authorItemWidth) / (authorItemWidth + authorSpace)) + 1;
        }

        UIClickListener.Get(search.transform.GetChild(0).gameObject).ClickHandler += UpAnimation;

        Transform grid = m_transform.Find("Background/ExDesignPanel/Grid");
        Transform html = grid.GetChild(0);
        html.gameObject.SetActive(true);
        // The template counts as item 0, so this loop makes designCount * 2 items in total; the
        // author list below is built the same way with authorCount * 3.
        for (int i = 1; i < designCount * 2; i++)
        {
            Transform temp = GameObject.Instantiate(html).transform;
            temp.SetParent(grid, false);
        }
        houseItemView = m_transform.Find("Background/ExDesignPanel/Grid").GetComponentsInChildren<HouseItemView>();

        scrollRect = GetComponent<ScrollRect>();

        autherParent = m_transform.Find("Background/RecommandPanel/AuthorRecommand/Background/List");
        html = autherParent.GetChild(0);
        html.gameObject.SetActive(true);
        for (int i = 1; i < authorCount * 3; i++)
        {
            Transform temp = GameObject.Instantiate(html).transform;
            temp.SetParent(autherParent, false);
        }

        // Starts fully transparent so that the first Show passes its alpha check and fades in.
        ViewGroup.alpha = 0;
        screenW = Screen.width;
        screenH = Screen.height;
        curActiveCount = designCount * 2;
    }

    private void Update()
    {
        if ((screenH != Screen.height || screenW != Screen.width) && Singleton<UIManager>.Instance.uiRoot)
        {
            Transform grid = m_transform.Find("Background/ExDesignPanel/Grid");
            // The count uses the same formula as WhenAwake, doubled. Items beyond it are
            // deactivated. On growth, the count is capped at designCount * 2, because only that
            // many children were created.
            int count = (int)((Singleton<UIManager>.Instance.uiRoot.rect.width - 100 * 1.209f - designItemWidth) / (designItemWidth + designSpace)) + 1;
            count *= 2;
            if (count < curActiveCount)
            {
                for (int i = count; i < curActiveCount; i++)
                {
                    grid.GetChild(i).gameObject.SetActive(false);
                }
            }
            else if (count > curActiveCount)
            {
                if (count > designCount * 2)
                {
                    count = designCount * 2;
                }
                for (int i = curActiveCount; i < count; i++)
                {
                    grid.GetChild(i).gameObject.SetActive(true);
                }
            }
            screenW = Screen.width;
            screenH = Screen.height;
            curActiveCount = count;
        }
    }

    public override void Show(Action callback = null)
    {
        // Show is skipped when the view is already fully visible, so the fade does not restart.
        if (ViewGroup.alpha == 1) { return; }     //SearchDesigView打开时,此页面动画不会之星

        m_transform.gameObject.SetActive(true);
        ShowTween = ViewGroup.DOFade(1, 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        HideTween = ViewGroup.DOFade(0, 0.3f);
        base.Hide(callback);
    }

    private void UpAnimation(GameObject go)
    {
        // Tweens the scroll position from where it is to 0.58 over 0.3 seconds.
        DOTween.To((float x) =>
        {
            scrollRect.verticalNormalizedPosition = x;
        }, scrollRect.verticalNormalizedPosition, 0.58f, 0.3f).Play();
    }
}
