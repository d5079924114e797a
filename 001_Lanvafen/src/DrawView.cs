/*
 * Side panel view for drawing tools. It builds a toggle group from the "Draw" children and
 * collects the "Widget" images as draggable icons. Each frame it drives the shared DragPanel and
 * maps keys to those toggles and icons. Show and Hide slide the panel in and out and toggle the
 * main view's close button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public delegate void DrawDoneCallback(GameObject gobj);
public delegate void SelectObj(GameObject obj);
public class DrawView : ViewPresenter
{
    public MyToggleGroup toggleGroup;
    [HideInInspector]
    public Image[] dragabled;
    public DragPanel dragPanel;
    public ToggleButton[] draw;
    public ButtonView closeBtn;
    protected override void WhenAwake()
    {
        // Passing true also collects inactive toggles.
        ToggleButton[] tbs = m_transform.Find("Draw").GetComponentsInChildren<ToggleButton>(true);
        toggleGroup = new MyToggleGroup(tbs);
        draw = toggleGroup.childrens;
        // Shortcuts index this array, so the Widget children's order decides which icon each key
        // triggers.
        Image[] widgetImages = m_transform.Find("Widget").GetComponentsInChildren<Image>();
        dragabled = new Image[widgetImages.Length];
        widgetImages.CopyTo(dragabled, 0);
    }
    void Update()
    {
        if (dragPanel != null)
        {
            // The drag panel has no Update of its own, so the view drives it each frame.
            dragPanel.Update();
        }
        KeyCodeControll();
    }
    /// <summary>
    /// 按键控制
    /// </summary>
    private void KeyCodeControll()
    {
        // Typing in an input field must not trigger shortcuts.
        if (UIUtility.IsFocusOnInputField)
            return;
        // GetKeyUp fires on release, but only when no other key is still held, so combinations are
        // ignored.
        if (Input.anyKey)
            return;
        if (Input.GetKeyUp(KeyCode.Q))
        {//多边形
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(draw[0].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.F))
        {//矩形
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(draw[2].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.M))
        {//墙洞
            // Any drag in progress is ended before the icon click starts a new one.
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[0].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.C))
        {//烟道
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[1].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Z) && !Input.GetKey(KeyCode.LeftControl))
        {//柱子
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[2].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.L))
        {//横梁
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[3].gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Y))
        {//房间
            dragPanel.EndDrag(null);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).GetIconClick(dragabled[4].gameObject);
        }
    }
    public override void Show(Action callback = null)
    {
        // Slides to x 0 over 0.5 s; after showing, the main close button is hidden.
        ShowTween = m_transform.DOAnchorPosX(0, 0.5f);
        base.Show(() =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(false);
        });
    }
    public override void Hide(Action callback = null)
    {
        // Slides to x -315.7 to hide; the main close button shows again afterwards.
        HideTween = m_transform.DOAnchorPosX(-315.7f, 0.5f);
        base.Hide(() =>
        {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ShowCloseBtn(true);
        });
    }
}
