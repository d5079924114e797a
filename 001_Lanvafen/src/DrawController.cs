/*
 * Controls the drawing side panel and links its UI to the 2D drawing state. SetView wires the
 * close button, the drawing toggles and the draggable widget icons to a shared DragPanel. Toggles
 * set LineDraw's mode. Widgets dropped outside the panel are mapped by name to a numeric code and
 * sent out as a GetPrefabHouse event. Drawing and dropping both need at least one entry in
 * MainModel.planInfos; otherwise a tip is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DrawController : UIController {
    private DragPanel dragPanel;
    public DrawController()
        : base(UIType.DrawView, UILayer.Back, UIDepth.Forward) {
        // Resident, so the view is kept rather than rebuilt.
        resident = true;
    }
    protected override void SetView() {

        if (view != null) {
            (view as DrawView).closeBtn.button.onClick.AddListener(CloseBtnClick);
            UIClickListener.Get((view as DrawView).closeBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
            UIClickListener.Get((view as DrawView).closeBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;

            ToggleButton[] draw = (view as DrawView).draw;
            for (int i = 0; i < draw.Length; i++)
            {
                draw[i].ClickAction += DrawClick;
            }

            (view as DrawView).dragPanel = new DragPanel((view as DrawView).MyTransform, Direction.Honrizontal, true);
            dragPanel = (view as DrawView).dragPanel;
            dragPanel.panel = (view as DrawView).MyTransform;
            dragPanel.OnOutPanel += OutPanelAction;
            Image[] dragabled = (view as DrawView).dragabled;
            UIDragListener l;
            for (int i = 0; i < dragabled.Length; i++)
            {
                l = UIDragListener.Get(dragabled[i].gameObject);
                l.BeginDragHandler = dragPanel.BeginDrag;
                l.DragHandler = dragPanel.Drag;
                l.EndDragHandler = dragPanel.EndDrag;
                UIClickListener.Get(dragabled[i].gameObject).ClickHandler = IconClick;
            }
        }
    }
    private void CloseBtnMouseEnter(GameObject obj)
    {
        // Tints the close button's background blue while hovered; exit restores white.
        obj.transform.Find("Button/Background").GetComponent<Image>().color = new Color(0, 76/255f, 1);
    }
    private void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = Color.white;
    }
    private void CloseBtnClick()
    {
        Debug.Log("关闭按钮");
        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).GetClick(true);
    }
    public void GetIconClick(GameObject obj)
    {
        // Simulates a click on the icon; DrawView's keyboard shortcuts call this.
        UIClickListener.Get(obj).OnClick();
    }
    public void ResetDrawState()
    {
        (view as DrawView).toggleGroup.ResetButton();
    }
    private void DrawClick(GameObject go)
    {
        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            // With no plans, the pressed toggle is reset so no mode stays selected.
            HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw);
            (Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
            return;
        }
        var go1 = go.GetComponent<ToggleButton>();
        // A toggle that went inactive ends drawing: data is generated, helper lines reset and
        // LineDraw closed with state none.
        if (!go1.isActive)
        {
            Singleton<DataGenerator>.Instance.Generate();
            GlobalValue._2DParent.GetComponent<LineDraw>().ResetHelperLine(true);
            LineDraw.State = DrawState.none;
            GlobalValue._2DParent.GetComponent<LineDraw>().Close();
        }
        else
        {
            GlobalValue._2DParent.GetComponent<LineDraw>().ResetHelperLine(true);
            // Index 0 draws lines, 1 draws cross lines, 2 draws rectangles; other indices only
            // reset the helper line.
            if (go1.index == 0)//画线
            {
                LineDraw.State = DrawState.drawline;
                LineDraw.isCrossDraw = false;
            }
            else if (go1.index == 1)//十字线
            {
                LineDraw.State = DrawState.drawline;
                LineDraw.isCrossDraw = true;
            }
            else if (go1.index == 2)//画房间
            {
                LineDraw.State = DrawState.drawrect;
            }
        }
    }
    private void OutPanelAction(GameObject go)
    {

        if (Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            HTTPEvents.InfoTipsHandle(InfoStr.Empty_Draw);
            return;
        }
        string str = go.name;
        int i = 0;
        // Unknown names leave code 0, which is still sent with the event.
        switch (str)
        {
            case "Rect":
                i = 101;
                break;
            case "Top":
                i = 102;
                break;
            case "Left":
                i = 103;
                break;
            case "Down":
                i = 104;
                break;
            case "Right":
                i = 105;
                break;
            case "Rectangle":
                i = 106;
                break;
            case "Door":
                i = 201;
                break;
            case "Window":
                i = 202;
                break;
            case "Doorway":
                i = 301;
                Debug.Log("墙洞");
                break;
            case "Flue":
                i = 302;
                Debug.Log("烟道");
                break;
            case "Column":
                i = 303;
                Debug.Log("柱子");
                break;
            case "Beam":
                i = 304;
                Debug.Log("横梁");
                break;
        }
        ViewHelper.Close();
        // Doorway (301) closes the helper view but sends no prefab event and skips DrawDone.
        if (i == 301)
        {
            return;
        }
        // The drop's screen position goes with the code so the receiver can place the item.
        EventDispatcher.TriggerEvent(MyEventType.GetPrefabHouse, i, Input.mousePosition);
        Singleton<DataGenerator>.Instance.DrawDone();
    }
    private void IconClick(GameObject go)
    {
        Image image = go.GetComponent<Image>();
        if (dragPanel != null)
        {
            // Clicking an icon creates a drag image from its sprite at the icon's rect.
            dragPanel.CreateImage(image.rectTransform, image.sprite);
        }
    }

    /// <summary>
    /// 开始下一个画图
    /// </summary>
    public void InitDrawState()
    {
        (view as DrawView).toggleGroup.ResetButton();
        Singleton<DataGenerator>.Instance.Generate();
        GlobalValue._2DParent.GetComponent<LineDraw>().ResetHelperLine(true);
        LineDraw.State = DrawState.none;
        GlobalValue._2DParent.GetComponent<LineDraw>().Close();
    }
}
