/*
 * Pages a grid of items by keeping two page containers: the one on screen and a clone parked
 * off-screen, which is moved beside the current page when a change starts. Excute must run first;
 * it sizes the page from the grid settings, clones the second container and works out the two side
 * positions. Drags, the scroll wheel or ForeceSlider go through BeginDrag, which places and fills
 * the incoming page. Then SliderAnimation tweens both containers and ChangePageEnd swaps them, or
 * FixPosition snaps back. isAnim and beginHasExcute block overlapping gestures until
 * HideNextObjScrollView clears them.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewPage : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Set and cleared by the dragItem begin and end callbacks; while true, OnDrag forwards the
    /// drag to dragItem but does not move the pages.
    /// </summary>
    private bool isItemDrag;
    /// <summary>
    /// 总页数
    /// </summary>
    public int MaxPageCount
    {
        get
        {
            return maxPageCount;
        }
        set
        {
            // Only lowers curPageIndex when it is above the new maximum; a maximum of 3 with
            // current page 5 leaves page 3.
            maxPageCount = value;

            if(curPageIndex > maxPageCount)
            {
                curPageIndex = maxPageCount;
            }
        }
    }
    public int CurPageIndex
    {
        get
        {
            return curPageIndex;
        }
        set
        {
            curPageIndex = value;
            // Clamps into 1..maxPageCount, so 0 or -2 become 1, and 7 with a maximum of 3 becomes
            // 3.
            if (curPageIndex <= 0)
            {
                curPageIndex = 1;
            }
            else if (curPageIndex > maxPageCount)
            {
                curPageIndex = maxPageCount;
            }
        }
    }
    public Transform CurPage
    {
        get
        {
            // Reads the first child of whichever container is current, so after a swap in
            // ChangePageEnd it refers to the other object.
            return curObjScrollView.GetChild(0);
        }
    }
    public Transform NextPage
    {
        get
        {
            return nextObjScrollView.GetChild(0);
        }
    }

    /// <summary>
    /// 方向
    /// </summary>
    public Direction direction;
    /// <summary>
    /// 每页个数
    /// </summary>
    public int pageSize;
    public RectOffset padding;
    public Vector2 cellSize;
    public Vector2 space;
    /// <summary>
    /// 每行(或列)的个数
    /// </summary>
    public int constraintCount = 1;
    /// <summary>
    /// 默认预设
    /// </summary>
    public GameObject itemObj;
    /// <summary>
    /// 循环(无起止边界)
    /// </summary>
    public bool loop;
    /// <summary>
    /// 滑动阈值
    /// </summary>
    public float touchDelta = 20f;

    /// <summary>
    /// 鼠标滚轮滑动
    /// </summary>
    private bool scrollWheelSlide = true;

    /// <summary>
    /// Pages are numbered from 1, and curPageIndex is compared against this bound in every boundary
    /// check.
    /// </summary>
    public int maxPageCount = 3;
    public int curPageIndex = 1;
    /// <summary>
    /// 条目标记 区分是否点中条目
    /// </summary>
    private string itemFlag;
    /// <summary>
    /// 滑动条目
    /// </summary>
    public bool canDragItem = true;
    // 当前显示的
    private RectTransform curObjScrollView;
    // 下一个显示的
    private RectTransform nextObjScrollView;
    // 自己
    private RectTransform m_Transform;
    /// <summary>
    /// Offset of the slot on the previous-page side: -width in the horizontal layout (left) and
    /// +height in the vertical one (above). Set by Excute.
    /// </summary>
    private float prePagePos;
    /// <summary>
    /// 条目拉动偏移
    /// </summary>
    public DragPanel dragItem;
    /// <summary>
    /// True means a move toward the previous page, so the index goes down; false means the next
    /// page.
    /// </summary>
    private bool forward;
    private Vector2 lastMouseDown;
    private bool isAnim;
    /// <summary>
    /// Offset of the slot on the next-page side: +width horizontally and -height vertically.
    /// </summary>
    private float nextPagePos;
    /// <summary>
    /// Marks that OnBeginDrag has placed the incoming page. OnDrag and OnEndDrag do nothing until
    /// it is set, and HideNextObjScrollView resets it.
    /// </summary>
    private bool beginHasExcute;
    /// <summary>
    /// Total pointer travel for the current drag, compared against touchDelta in OnEndDrag.
    /// </summary>
    private Vector2 delta;
    private bool enter;
    #region 外部接口
    /// <summary>
    /// When set, BeginChangePage replaces the default FillNextPage call, so the subscriber must
    /// fill NextPage itself.
    /// </summary>
    public Action<bool> BeginChangePage;
    public Action<bool> ChangePage;
    public Action<bool> EndChangePage;
    public Action<GameObject> ItemClick;
    #endregion

    void Awake()
    {
        m_Transform = transform as RectTransform;
        // Resets the page to 1 at startup, whatever the serialized value was.
        curPageIndex = 1;
        scrollWheelSlide = true;
        if (canDragItem)
        {
            // The drag callbacks only flip isItemDrag, which stops OnDrag from moving the pages
            // while an item drag is in progress.
            dragItem = new DragPanel(m_Transform, Direction.Honrizontal);
            dragItem.OnBeginDrag += (go) =>
            {
                isItemDrag = true;
            };
            dragItem.OnEndDrag += (go) =>
            {
                isItemDrag = false;
            };
        }

    }
    // Update is called once per frame
    void Update()
    {
        // The wheel is ignored before Excute has set a page size, during an animation, and in loop
        // mode. The early return also skips dragItem.Update for that frame.
        if (pageSize == 0 || !scrollWheelSlide || isAnim || loop)
        {
            return;
        }
        float deltaY = MJInput.GetAxisScrollWheel();
        // Only reacts while the pointer is over this object (enter is set by the pointer enter and
        // exit handlers). Values between -10 and 10 are ignored.
        if (deltaY != 0 && enter)
        {
            if (deltaY > 10f)
            {
                if (curPageIndex - 1 > 0)
                {
                    // Scrolling up moves back a page. On the first page it plays the bounce
                    // instead.
                    ForeceSlider(true);
                }
                else
                {
                    SliderOutEff(true);
                }
            }
            else if (deltaY < -10f)
            {
                if (curPageIndex + 1 <= maxPageCount)
                {
                    ForeceSlider(false);
                }
                else
                {
                    SliderOutEff(false);
                }
            }
        }
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }
    public void Excute()
    {
        Excute(pageSize);
    }
    /// <summary>
    /// Rebuilds the layout from scratch. Clones left by an earlier call are destroyed, and so are
    /// all items in the first page's grid, before a new clone is made.
    /// </summary>
    public void Excute(int pageSize)
    {
        if (m_Transform == null)
        {
            m_Transform = transform as RectTransform;
        }
        //清除子节点
        curObjScrollView = m_Transform.Find("ObjScrollView") as RectTransform;
        //clear clone
        foreach (Transform trans in m_Transform)
        {
            // Instantiate adds "(Clone)" to the copied container's name, which is how the previous
            // second page is found and removed.
            if (trans.name.EndsWith("(Clone)"))
            {
                DestroyImmediate(trans.gameObject);
            }
        }
        GridLayoutGroup grid = curObjScrollView.GetChild(0).GetComponent<GridLayoutGroup>();
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(grid.transform.GetChild(i).gameObject);
        }
        grid.padding = padding;
        grid.cellSize = cellSize;
        grid.spacing = space;
        float width;
        float height;
        if (direction == Direction.Honrizontal)
        {
            curObjScrollView.anchorMin = new Vector2(0, 0.5f);
            curObjScrollView.anchorMax = new Vector2(0, 0.5f);
            curObjScrollView.pivot = new Vector2(0, 0.5f);
            grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            grid.constraintCount = constraintCount;
            // Horizontal layout: rows are fixed, so the column count is the page size divided by
            // rows, rounded up. For example, 8 items in 2 rows gives 4 columns. With 10 padding on
            // each side, spacing 5 and 100-wide cells, the width is 20 + 3*5 + 4*100 = 435.
            int columnCount = Mathf.CeilToInt(pageSize * 1f / constraintCount);
            width = padding.left + padding.right + (columnCount - 1) * space.x + columnCount * cellSize.x;
            height = padding.top + padding.bottom + (constraintCount - 1) * space.y + constraintCount * cellSize.y;
            curObjScrollView.offsetMin = new Vector2(0f, -height * 0.5f);
            // With the left-middle anchor and pivot, these offsets size the container to width by
            // height, starting at the anchor.
            curObjScrollView.offsetMax = new Vector2(width, height * 0.5f);


            //设置第一页
            RectTransform obj = curObjScrollView.GetChild(0) as RectTransform;
            obj.pivot = new Vector2(0, 0.5f);
            obj.offsetMin = new Vector2(0, -height * 0.5f);
            obj.offsetMax = new Vector2(0, height * 0.5f);
            //克隆下一页
            nextObjScrollView = GameObject.Instantiate(curObjScrollView.gameObject).transform as RectTransform;
            nextObjScrollView.SetParent(m_Transform, false);
            nextObjScrollView.SetAsLastSibling();
            // Puts the clone one page-width to the right. HideNextObjScrollView later moves it
            // off-screen anyway.
            nextObjScrollView.offsetMin = new Vector2(width, -height * 0.5f);
            nextObjScrollView.offsetMax = new Vector2(width + width, height * 0.5f);

            // Previous-page slot on the left and next-page slot on the right, each one full page
            // width away.
            prePagePos = -width;
            nextPagePos = width;
        }
        else
        {
            curObjScrollView.anchorMin = new Vector2(0.5f, 1);
            curObjScrollView.anchorMax = new Vector2(0.5f, 1);
            curObjScrollView.pivot = new Vector2(0.5f, 1);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = constraintCount;
            // Vertical layout: columns are fixed, so the row count comes from the page size
            // divided by the column count, rounded up, and the height is derived from it.
            width = padding.left + padding.right + (constraintCount - 1) * space.x + constraintCount * cellSize.x;
            int columnCount = Mathf.CeilToInt(pageSize * 1f / constraintCount);
            height = padding.top + padding.bottom + (columnCount - 1) * space.y + columnCount * cellSize.y;
            curObjScrollView.offsetMin = new Vector2(-width * 0.5f, -height);
            curObjScrollView.offsetMax = new Vector2(width * 0.5f, 0);

            //设置第一页
            RectTransform obj = curObjScrollView.GetChild(0) as RectTransform;
            obj.pivot = new Vector2(0.5f, 1);
            obj.offsetMax = new Vector2(width * 0.5f, 0);
            obj.offsetMin = new Vector2(-width * 0.5f, 0);

            //克隆下一页
            nextObjScrollView = GameObject.Instantiate(curObjScrollView.gameObject).transform as RectTransform;
            nextObjScrollView.SetParent(m_Transform, false);
            nextObjScrollView.SetAsLastSibling();
            nextObjScrollView.offsetMin = new Vector2(-width * 0.5f, -height - height);
            nextObjScrollView.offsetMax = new Vector2(width * 0.5f, -height);

            // Previous-page slot above (positive y) and next-page slot below (negative y), since
            // the container hangs from its top-center anchor.
            prePagePos = height;
            nextPagePos = -height;
        }
        if (itemObj)
        {
            // The instance ID string becomes the suffix of every item name in CheckItem.
            // OnPointerUp uses the same string to find the clicked item.
            itemFlag = itemObj.GetInstanceID().ToString();
        }
        this.pageSize = pageSize;
        //隐藏第二页
        HideNextObjScrollView();
    }
    /// <summary>
    /// 改变内边距，控件大小时调用
    /// </summary>
    public void ReSize()
    {
        // Applies the current padding, cell size and spacing to both pages' grids. Container sizes
        // are not recomputed; that only happens in Excute.
        GridLayoutGroup grid = curObjScrollView.GetChild(0).GetComponent<GridLayoutGroup>();
        grid.padding = padding;
        grid.cellSize = cellSize;
        grid.spacing = space;

        grid = nextObjScrollView.GetChild(0).GetComponent<GridLayoutGroup>();
        grid.padding = padding;
        grid.cellSize = cellSize;
        grid.spacing = space;
    }
    /// <summary>
    /// forward=true goes to the previous page. Outside loop mode, asking to go past page 1 or past
    /// maxPageCount plays the bounce instead of changing the page.
    /// </summary>
    public void ForeceSlider(bool forward)
    {
        if (isAnim) return;
        //如果无限滚动
        if (!loop)
        {
            if (forward)
            {
                //边界回弹效果
                if (curPageIndex - 1 <= 0)
                {
                    SliderOutEff(forward);
                    return;
                }
            }
            else
            {
                if (curPageIndex + 1 > maxPageCount)
                {
                    SliderOutEff(forward);
                    return;
                }
            }
        }
        // BeginDrag must run before SliderAnimation so that the incoming page is positioned and
        // filled before it slides in.
        BeginDrag(forward);
        SliderAnimation(forward);

    }
    /// <summary>
    /// 拉到边界回弹效果
    /// </summary>
    /// <param name="forward"></param>
    private void SliderOutEff(bool forward)
    {
        if (direction == Direction.Honrizontal)
        {
            if (forward)
            {
                // Nudges the current page 100 units and then tweens it back to the origin over 0.2
                // s per leg. It does not set isAnim.
                curObjScrollView.DOAnchorPos(new Vector2(-100f, 0), 0.2f).OnComplete(() =>
                {
                    curObjScrollView.DOAnchorPos(new Vector2(0f, 0), 0.2f).Play();
                }).Play();
            }
            else
            {
                curObjScrollView.DOAnchorPos(new Vector2(100f, 0), 0.2f).OnComplete(() =>
                {
                    curObjScrollView.DOAnchorPos(new Vector2(0f, 0), 0.2f).Play();
                }).Play();
            }
        }
        else
        {
            if (forward)
            {
                curObjScrollView.DOAnchorPos(new Vector2(0f, -100f), 0.2f).OnComplete(() =>
                {
                    curObjScrollView.DOAnchorPos(new Vector2(0f, 0), 0.2f).Play();
                }).Play();
            }
            else
            {
                curObjScrollView.DOAnchorPos(new Vector2(0f, 100f), 0.2f).OnComplete(() =>
                {
                    curObjScrollView.DOAnchorPos(new Vector2(0f, 0), 0.2f).Play();
                }).Play();
            }
        }
    }
    /// <summary>
    /// 初始化条目
    /// </summary>
    /// <param name="pageSize"></param>
    public void FillCurPage(int pageSize)
    {
        // Makes the current page hold exactly pageSize items created from itemObj.
        CheckItem(pageSize, itemObj, CurPage);
    }
    public void FillCurPage()
    {
        FillCurPage(pageSize);
    }
    /// <summary>
    /// 初始化条目
    /// </summary>
    /// <param name="pageSize"></param>
    public void FillNextPage(int pageSize)
    {
        CheckItem(pageSize, itemObj, NextPage);
    }
    public void FillNextPage()
    {
        FillNextPage(pageSize);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the first begin-drag of a gesture counts. The direction is fixed from the first
        // movement delta and is not revised while the drag continues.
        if (isAnim || beginHasExcute) return;
        delta = Vector2.zero;


        if (direction == Direction.Honrizontal)
        {
            // Dragging right (horizontal) or down (vertical, negative y) means moving toward the
            // previous page.
            forward = (eventData.delta.x > 0);
        }
        else
        {
            forward = (eventData.delta.y < 0);
        }
        BeginDrag(forward);
        beginHasExcute = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isAnim || !beginHasExcute) return;
        if (dragItem != null)
        {
            dragItem.Drag(eventData);
        }
        if (!isItemDrag)
        {
            // Both containers follow the pointer by the same amount, so the incoming page stays
            // next to the current one. ChangePage is raised on every drag event.
            delta += eventData.delta;

            if (direction == Direction.Honrizontal)
            {
                curObjScrollView.anchoredPosition += new Vector2(eventData.delta.x, 0f);
                nextObjScrollView.anchoredPosition += new Vector2(eventData.delta.x, 0f);
            }
            else
            {
                curObjScrollView.anchoredPosition += new Vector2(0, eventData.delta.y);
                nextObjScrollView.anchoredPosition += new Vector2(0, eventData.delta.y);
            }

            if (ChangePage != null)
            {
                ChangePage(forward);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isAnim || !beginHasExcute) return;
        // Set before the boundary checks, so on the first or last page FixPosition's completion is
        // the only thing that clears it.
        isAnim = true;
        if (dragItem != null)
        {
            dragItem.EndDrag(eventData);
        }
        if (forward)
        {
            if (!loop && (curPageIndex - 1) <= 0)
            {
                FixPosition();
                return;
            }
        }
        else
        {
            if (!loop && (curPageIndex + 1) > maxPageCount)
            {
                FixPosition();
                return;
            }
        }
        if (direction == Direction.Honrizontal)
        {
            // The page only changes when travel along the paging axis exceeds touchDelta and is
            // larger than the travel across it. For example, delta (30, 10) with touchDelta 20
            // slides the page horizontally, while (15, 40) snaps back.
            if (delta.x > touchDelta || delta.x < -touchDelta)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    SliderAnimation(forward);
                }
                else
                {
                    FixPosition();
                }
            }
            else
            {
                FixPosition();
            }
        }
        else
        {
            if (delta.y > touchDelta || delta.y < -touchDelta)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    SliderAnimation(forward);
                }
                else
                {
                    FixPosition();
                }
            }
            else
            {
                FixPosition();
            }
        }
        // Not reached on the boundary returns above; OnBeginDrag also clears the travel for the
        // next gesture.
        delta = Vector2.zero;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        lastMouseDown = eventData.position;
        if (dragItem != null)
        {
            dragItem.BeginDrag(eventData);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // A press and release less than 5 units apart counts as a click rather than a drag.
        if (Vector2.Distance(eventData.position, lastMouseDown) < 5f)
        {
            // Looks up a UI object using itemFlag, the suffix CheckItem gives to every item name,
            // and raises its click through UIClickListener.
            GameObject go = UIUtility.HitUIName(itemFlag);
            if (go)
            {
                UIClickListener.Get(go).OnClick();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        enter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        enter = false;
    }
    /// <summary>
    /// 开始滑动
    /// </summary>
    /// <param name="forward"></param>
    private void BeginDrag(bool forward)
    {
        // Places the second container on the side the page will come from. Outside loop mode, at a
        // boundary it returns before placing it or raising any event.
        if (forward)
        {
            if (!loop && curPageIndex - 1 <= 0)
            {
                return;
            }
            if (direction == Direction.Honrizontal)
            {
                nextObjScrollView.anchoredPosition = new Vector2(prePagePos, 0);
            }
            else
            {
                nextObjScrollView.anchoredPosition = new Vector2(0, prePagePos);
            }

        }
        else
        {
            if (!loop && curPageIndex + 1 > maxPageCount)
            {
                return;
            }
            if (direction == Direction.Honrizontal)
            {
                nextObjScrollView.anchoredPosition = new Vector2(nextPagePos, 0);
            }
            else
            {
                nextObjScrollView.anchoredPosition = new Vector2(0, nextPagePos);
            }
        }
        if (BeginChangePage != null)
        {
            BeginChangePage(forward);
        }
        else
        {
            // With no BeginChangePage subscriber, the incoming page is filled with pageSize fresh
            // item slots.
            FillNextPage(pageSize);
        }
    }
    /// <summary>
    /// 滑动动画
    /// </summary>
    /// <param name="forward"></param>
    private void SliderAnimation(bool forward)
    {
        isAnim = true;
        this.forward = forward;
        if (forward)
        {
            // In loop mode the index wraps: going back from page 1 gives maxPageCount, and going
            // forward from maxPageCount gives page 1.
            curPageIndex--;
            if (loop && curPageIndex <= 0)
            {
                curPageIndex = maxPageCount;
            }
            if (direction == Direction.Honrizontal)
            {
                // The current page leaves toward the opposite slot while the incoming page moves
                // to the origin. Only the incoming tween's completion calls ChangePageEnd, and
                // both tweens last 0.8 s.
                curObjScrollView.DOAnchorPos(new Vector2(nextPagePos, 0), 0.8f).Play();
                nextObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.8f).OnComplete(() =>
                {
                    ChangePageEnd();
                }).Play();
            }
            else
            {
                curObjScrollView.DOAnchorPos(new Vector2(0, nextPagePos), 0.8f).Play();
                nextObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.8f).OnComplete(() =>
                {
                    ChangePageEnd();
                }).Play();
            }

        }
        else
        {
            curPageIndex++;
            if (loop && curPageIndex > maxPageCount)
            {
                curPageIndex = 1;
            }
            if (direction == Direction.Honrizontal)
            {
                curObjScrollView.DOAnchorPos(new Vector2(prePagePos, 0), 0.8f).Play();
                nextObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.8f).OnComplete(() =>
                {
                    ChangePageEnd();
                }).Play();
            }
            else
            {
                curObjScrollView.DOAnchorPos(new Vector2(0, prePagePos), 0.8f).Play();
                nextObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.8f).OnComplete(() =>
                {
                    ChangePageEnd();
                }).Play();
            }
        }

    }
    /// <summary>
    /// 固定位置
    /// </summary>
    private void FixPosition()
    {
        if (direction == Direction.Honrizontal)
        {
            curObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.4f).Play();
            // Sends the second page back to whichever side it is on now: a positive x returns it
            // to nextPagePos, and zero or a negative x returns it to prePagePos.
            float toX = nextObjScrollView.anchoredPosition.x > 0 ? nextPagePos : prePagePos;
            nextObjScrollView.DOAnchorPos(new Vector2(toX, 0), 0.4f).OnComplete(() =>
            {
                HideNextObjScrollView();
            }).Play();
        }
        else
        {
            curObjScrollView.DOAnchorPos(new Vector2(0, 0), 0.4f).Play();
            float toY = nextObjScrollView.anchoredPosition.y < 0 ? nextPagePos : prePagePos;
            nextObjScrollView.DOAnchorPos(new Vector2(0, toY), 0.4f).OnComplete(() =>
            {
                HideNextObjScrollView();
            }).Play();
        }
    }
    /// <summary>
    /// 隐藏第二页
    /// </summary>
    private void HideNextObjScrollView()
    {
        // Moves the second page far off-screen and clears isAnim and beginHasExcute, which ends
        // the gesture or animation cycle.
        nextObjScrollView.anchoredPosition = new Vector2(-10000f, -10000f);
        isAnim = false;
        beginHasExcute = false;
    }
    /// <summary>
    /// 删除旧条目点击事件
    /// </summary>
    /// <param name="parent"></param>
    private void ChildrenRemoveAction(Transform parent)
    {
        if (ItemClick != null)
        {
            for (int i = 0, length = parent.childCount; i < length; i++)
            {
                // Unsubscribes ItemClick from each item so that CheckItem's re-subscription does
                // not register it twice on reused items.
                UIClickListener.Get(parent.GetChild(i).gameObject).ClickHandler -= ItemClick;
            }
        }
    }
    /// <summary>
    /// 设置新条目点击事件
    /// </summary>
    /// <param name="parent"></param>
    private void ChildrenAddAction(Transform parent)
    {
        if (ItemClick != null)
        {
            for (int i = 0, length = parent.childCount; i < length; i++)
            {
                UIClickListener.Get(parent.GetChild(i).gameObject).ClickHandler += ItemClick;
            }
        }
    }
    /// <summary>
    /// 项目
    /// </summary>
    /// <param name="count"></param>
    /// <param name="initObj"></param>
    /// <param name="parent"></param>
    private void CheckItem(int count, GameObject initObj, Transform parent)
    {
        // Handlers are removed before the item count is adjusted, so destroyed items drop theirs,
        // and surviving and new items get exactly one in ChildrenAddAction.
        ChildrenRemoveAction(parent);
        if (parent.childCount < count)
        {
            // Adds clones of initObj to reach count. When there are too many, the extras are
            // destroyed from the end. For example, 5 children with count 3 destroys indices 4 and
            // 3.
            for (int i = parent.childCount; i < count; i++)
            {
                GameObject item = (GameObject)GameObject.Instantiate(initObj);
                item.transform.SetParent(parent, false);
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
            }
        }
        else if (parent.childCount > count)
        {
            for (int i = parent.childCount - 1; i >= count; i--)
            {
                DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        for (int i = 0, length = parent.childCount; i < length; i++)
        {
            parent.GetChild(i).localScale = Vector3.one;
            // Names follow the pattern index_itemFlag, for example "0_" followed by the flag,
            // which lets the click lookup in OnPointerUp recognize items.
            parent.GetChild(i).name = i.ToString() + "_" + itemFlag;
        }
        ChildrenAddAction(parent);
    }
    /// <summary>
    /// 完成切换--交换两个obj位置
    /// </summary>
    private void ChangePageEnd()
    {
        // Swaps the references so the page that slid in becomes current. EndChangePage therefore
        // sees CurPage as the new page, and the old one is parked off-screen.
        RectTransform temp = curObjScrollView;
        curObjScrollView = nextObjScrollView;
        nextObjScrollView = temp;
        if (EndChangePage != null)
        {
            EndChangePage(forward);
        }
        HideNextObjScrollView();
    }
}
