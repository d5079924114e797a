/*
 * One goods tile in a draggable list. FillItem binds a goods item, loads its thumbnail through the
 * decorate menu model and sets the hover and button handlers. Pointer events are shared between a
 * DragPanel and the parent ScrollRect: while no drag icon exists, drags also scroll the list, and
 * a press released without dragging creates the drag image at once. When the drag ends,
 * ImageEndDrag casts a ray from the mouse, or in VR view from the left controller toward the first
 * cursor, and raises the event that places the model. The collect and comment buttons favorite or
 * unfavorite the item and open the comment view.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// 摆放素材拖动盒子部分
/// </summary>
public class SortItemView : ViewPresenter, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private RawImage rawImage;
    private Text sortName;
    private ButtonView info;
    private GameObject mask;
    private Button addBtn;
    /// <summary>
    /// Sets what the collect button does: true favorites the item; false unfavorites it and, on
    /// success, calls deleteAction with this index.
    /// </summary>
    private bool isCollect = true;
    /// <summary>
    /// When false, hovering doesn't show the collect and comment buttons. FillItem sets it false
    /// when isAll and isCollect are both true.
    /// </summary>
    private bool show = true;
    private GameObject bor;

    public DragPanel dragItem; 
    private RectTransform m_Transform;
    private GoodsItem item;
    private ScrollRect scrollRect;
    private Button collectBtn;
    private Button commentBtn;
    private Action<GameObject, GoodsItem, bool> InfoViewAction;
    private Action<int> deleteAction;
    /// <summary>
    /// Id of the bound item. Texture callbacks carrying any other name are ignored.
    /// </summary>
    string sendName;

    /// <summary>
    /// 是否是拖拽
    /// </summary>
    private bool isDraging;

    /// <summary>
    /// Position in the list. It also becomes the object's name and is passed to deleteAction.
    /// </summary>
    private int index;
    private void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        info = transform.Find("Info").GetComponent<ButtonView>();
        mask = transform.Find("Mask").gameObject;
        addBtn = mask.transform.Find("addBtn").GetComponent<Button>();
        bor = transform.Find("bor").gameObject;
        sortName = transform.Find("Name").GetComponent<Text>();
        collectBtn = transform.Find("CollectBtn").GetComponent<Button>();
        commentBtn = transform.Find("CommentBtn").GetComponent<Button>();
        m_Transform = transform as RectTransform;
        // The DragPanel works on this tile's RectTransform in the horizontal direction, and its
        // end-drag callback is ImageEndDrag.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal,false);
        dragItem.OnEndDrag = ImageEndDrag;

        info.button.onClick.AddListener(InfoClick);
        collectBtn.onClick.AddListener(CollectBtnClick);
        commentBtn.onClick.AddListener(CommentBtnClick);

        UIClickListener.Get(collectBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(collectBtn.gameObject).MouseExitHandler = BtnMouseExit;

        UIClickListener.Get(commentBtn.gameObject).MouseEnterHandler = BtnMouseEnter;
        UIClickListener.Get(commentBtn.gameObject).MouseExitHandler = BtnMouseExit;

        // Both buttons stay hidden until the pointer enters the tile.
        commentBtn.gameObject.SetActive(false);
        collectBtn.gameObject.SetActive(false);
    }

    private void BtnMouseExit(GameObject obj)
    {
        // Same dark tint on enter and exit; only the alpha changes, 100/255 at rest and 180/255 on
        // hover.
        obj.GetComponent<Image>().color = new Color(3f / 255, 3f / 255, 3f / 255, 100f / 255);
    }

    private void BtnMouseEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(3f / 255, 3f / 255, 3f / 255, 180f / 255);
    }

    private void CommentBtnClick()
    {
        Debug.Log("评论窗口");
        // Passes the item and whether right Ctrl is held.
        Singleton<UIManager>.Instance.ShowUI(UIType.CommentView, null, item, Input.GetKey(KeyCode.RightControl));
    }

    private void CollectBtnClick()
    {
        // The button turns orange at once, before any request answers.
        collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255, 130f / 255, 20f / 255);

        if (isCollect)
        {
            // No callback is given, so the favorite result is not checked.
            APIHelper.FavoriteGoods(item.Id, null);
        }
        else
        {
            APIHelper.UnfavoriteGoods(item.Id, (success, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    if (deleteAction != null)
                    {
                        deleteAction(index);
                    }
                }
            });
        }
    }

    private void Start()
    {
        // Found once here; drags the tile doesn't keep for its icon are passed on to it.
        scrollRect = GetComponentInParent<ScrollRect>();
    }
    private void Update()
    {
        if (dragItem != null)
        {
            // The DragPanel gets its per-frame update from here.
            dragItem.Update();
        }
    }

    private void ImageEndDrag(GameObject go)
    {
        // Nothing happens when no item is bound.
        var model = item;
        GoodsItem item1 = model;
        if (item1 == null)
            return;
        Ray ray;
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            ViveControllerInput viveControllerInput = ViveControllerInput.Instance;
            // In VR the ray starts at the left controller and points, normalized, toward the first
            // cursor.
            ray = new Ray(viveControllerInput.ControllerManager.left.transform.position, (viveControllerInput.Cursors[0].position - viveControllerInput.ControllerManager.left.transform.position).normalized);
        }
        else
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (item1.Parts != null)
        {
            GlobalValue.CacheAddOns(item1.Parts);            
        }
        EventDispatcher.TriggerEvent<GoodsItem, Ray>(MyEventType.InstantiateModel, item1, ray);
    }
    
    public void FillItem(GoodsItem item,int index, bool isAll, bool isCollect, Action<GameObject, GoodsItem, bool> action, Action<int> deleteAction)
    {
        // Reset to white on each fill, because tiles are reused and may still hold the orange
        // tint.
        collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
        show = true;
        this.index = index;
        this.deleteAction = deleteAction;
        InfoViewAction = action;
        this.isCollect = isCollect;
        this.item = item;
        gameObject.name = index.ToString();
        sortName.text = StringUtility.CutString(item.Name, 12, true);     
        rawImage.transform.name = item.Id.ToString();
        sendName = item.Id.ToString();
        // In the all list, an uncollected item shows an orange collect icon, and a collected one
        // hides both hover buttons.
        if (isAll)
        {
            if (!isCollect)
            {
                collectBtn.transform.Find("Image").GetComponent<Image>().color = new Color(250f / 255,130f / 255,20f / 255);            
            }
            else
            {
                show = false;
            }

        }

        Singleton<NewDecorateMenuModel>.Instance.LoadTexture(index, item.Thumb, item.Id.ToString(), rawImage, (text, name) =>
        {
            // A reused tile ignores a late texture for its earlier item.
            if (sendName.Equals(name))
            {
                rawImage.texture = text;
            }
        });
        // These are plain assignments, so refilling a tile replaces the handlers instead of adding
        // more.
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(addBtn.gameObject).ClickHandler = PutInfo;
    }

    private void InfoClick()
    {
        if (InfoViewAction != null)
        {
            InfoViewAction(info.gameObject, item, Input.GetKey(KeyCode.RightControl));
        }
    }

    private void PutInfo(GameObject obj)
    {
        // The add button does the same as a press released without dragging.
        dragItem.CreateImage(rawImage.rectTransform, rawImage.texture);
    }

    private void MouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
        // On exit the border goes fully transparent; on enter it turns blue.
        bor.GetComponent<Image>().color = new Color(185f / 255, 185 / 255f, 185f / 255, 0 / 255f);
        collectBtn.gameObject.SetActive(false);
        commentBtn.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        mask.gameObject.SetActive(true);
        bor.GetComponent<Image>().color = new Color(106f / 255, 152f / 255, 241f / 255);
        if (show)
        {
            collectBtn.gameObject.SetActive(true);
            commentBtn.gameObject.SetActive(true);
        }
    }

    #region 接口实现
    public void OnDrag(PointerEventData eventData)
    {
        // The list scrolls only while the DragPanel has no drag icon; once an icon exists the list
        // stays still.
        if (!dragItem.m_DraggingIcon)
        {
            scrollRect.OnDrag(eventData);
        }
        isDraging = true;
        dragItem.Drag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The end of a drag always reaches the ScrollRect, even when an icon was being dragged.
        scrollRect.OnEndDrag(eventData);
        isDraging = false;
        dragItem.EndDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press starts the DragPanel's drag state. OnBeginDrag only forwards to the ScrollRect.
        dragItem.BeginDrag(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isDraging)
        {
            // A release with no drag in between counts as a click and creates the drag image.
            dragItem.CreateImage(rawImage.rectTransform, rawImage.texture);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        scrollRect.OnBeginDrag(eventData);
    }
    #endregion
}
