/*
 * Keeps a vertically scrolling grid of recycled child objects, laying out only a window of rows
 * and asking an IScrollView how many items to add at the top or bottom. Show fills the first rows
 * once the counts are ready. After that, wheel events and Update (re-enabled by a wheel scroll or
 * the end of a drag) compare verticalNormalizedPosition with row-based pixel thresholds. They drop
 * rows that have left the view and load rows near the edges. firstRowIndex, endRowIndex and the
 * nextFirst/nextEnd slot cursors describe that window and change together. Pooled children stay
 * under grid as inactive trailing siblings, so grid.childCount minus childPool.Count gives the
 * number of laid-out children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollViewEx : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler, IScrollHandler
{

	private Transform poolRoot = null;                // 对象池根节点

	/// <summary>
	/// Set by OnScroll and OnEndDrag and cleared by OnBeginDrag, so rows are never loaded or
	/// removed by Update while a drag is in progress; slow inertia also clears it after one
	/// auto-preload check.
	/// </summary>
	private bool isCheckOnUpdate = false;

	/// <summary>
	/// Content height minus viewport height; the checks turn verticalNormalizedPosition into an
	/// offset from the top as (1 - position) * scrollHeigh, and a negative value (content fits in
	/// the view) makes Update and OnScroll skip all checks.
	/// </summary>
	private float scrollHeigh = 0f;                     // 滚动条的高

	public int perRowChildCount = 1;                   // 每行对象数
	private float contentWidth = 0f;                    // 宽度
	private float scrollSpeed = 0f;
	private float visualHeight = 0f;          // 可视滚动区高
	/// <summary>
	/// X of the last column, (perRowChildCount - 1) * (childWidth + spacingX); AddChildToFirst
	/// fills a new top row from here leftwards.
	/// </summary>
	private float rowEndX = 0f;

	public ScrollRect scrollRect;               // 滚动区域

	public Transform scrollRectContent;        // 滚动区域容器

	public Transform grid;                      // 子对象的父容器

	public GameObject child;                    // 子对象预设

	public IScrollView iScrollView;             // 接口

	/// <summary>
	/// Extra rows kept loaded above the viewport before IsRemoveFirstRow lets the top row go;
	/// bottomReservedRow plays the same role below for IsRemoveEndRow.
	/// </summary>
	public int topReservedRow = 0;

	public int bottomReservedRow = 0;

	public List<GameObject> childPool = new List<GameObject>();

	public float preloadSpeed = 2f;             // 界面自动、强制预加载的滚动速度阀值

	public float spacingX;

	public float spacingY;

	public float childWidth;

	public float childHeight;

	private float scrollContentWidth;

	/// <summary>
	/// Slot the next prepended child takes; it starts one row above row 0 at the last column, with
	/// positive y because rows above the origin sit higher.
	/// </summary>
	private float nextFirstChildX = 0f;

	private float nextFirstChildY = 0f;

	/// <summary>
	/// Slot the next appended child takes; y decreases by childHeight + spacingY per row because
	/// children use a top-left pivot.
	/// </summary>
	private float nextEndChildX = 0f;

	private float nextEndChildY = 0f;

	/// <summary>
	/// Data row index of the topmost loaded row; AddChildToFirst lowers it when a prepend opens a
	/// new row and RemoveFirstRow raises it.
	/// </summary>
	public int firstRowIndex = 0;

	/// <summary>
	/// Data row index of the bottom loaded row, -1 while nothing is laid out; AddChildToEnd raises
	/// it whenever a child starts a row at x 0.
	/// </summary>
	public int endRowIndex = -1;

	/// <summary>
	/// Offset from the top recorded at the last LoadBottom; IsAutoPreloadBottom only passes while
	/// the view lies between this mark and the current bottom threshold, which keeps slow inertia
	/// from loading twice for the same edge.
	/// </summary>
	private float upSpaceWhenAutoPreloadBottom = 0f;

	private float upSpaceWhenAutoPreloadTop = 0f;

	public Action<List<Transform>> firstLoadAction;

	/// <summary>
	/// Receives the new transforms and the data index of the last child that was laid out before
	/// them.
	/// </summary>
	public Action<List<Transform>,int> loadBottomAction;

	/// <summary>
	/// Receives the prepended transforms and the data index of the first child before the prepend,
	/// firstRowIndex * perRowChildCount.
	/// </summary>
	public Action<List<Transform>, int> loadTopAction;

    public Action<Transform, Vector2> childAnimation;

	public Action<GameObject> childToPoolAction;

    public DragPanel dragItem;
    private RectTransform m_Transform;
	public bool canDragItem = true;


	private void Awake(){
		m_Transform = transform as RectTransform;
		// dragItem stays null when canDragItem is off, and every handler checks for that before
		// forwarding.
		if (canDragItem)
		{
            dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        }
	}

	private void Update(){
		if (dragItem != null)
		{
			dragItem.Update();
		}
		if (!isCheckOnUpdate)
			return;

		if (scrollHeigh < 0f)                      // 如果滚动条的高为负值，则返回
			return;

		// Positive velocity means the content moves up and the view heads toward the bottom, where
		// verticalNormalizedPosition falls toward 0.
		scrollSpeed = scrollRect.velocity.y;       // 保存滚动速度
		// 滚动速度介于preloadSpeed与0之间，检测界面是否应该预加载
		if (0f < scrollSpeed && scrollSpeed < preloadSpeed) {
			isCheckOnUpdate = false;
			if (IsAutoPreloadBottom())
				LoadBottom();
		}
		// 检测界面是否应该预加载
		else if (-preloadSpeed < scrollSpeed && scrollSpeed < 0f) {
			isCheckOnUpdate = false;
			if (IsAutoPreloadTop())
				LoadTop();
		}

		// The row that has left the far edge is recycled first, so its children are back in the
		// pool for the load at the near edge in the same frame.
		if (scrollSpeed > preloadSpeed) {
			if (IsRemoveFirstRow())
				RemoveFirstRow();

			if (IsForcePreloadBottom())
				LoadBottom();
		} else if (scrollSpeed < -preloadSpeed) {
			if (IsRemoveEndRow())
				RemoveEndRow();

			if (IsForcePreloadTop())
				LoadTop();
		}
	}


	IEnumerator Show() {
		// A negative count means the data source is not ready yet; the coroutine polls once per
		// frame. GetFirstLoadCount is called again in the loop condition below.
		while (iScrollView.GetFirstLoadCount()<0) {
			yield return null;
		}
		List<Transform> targetList = new List<Transform>();

		for (int i = 0; i < iScrollView.GetFirstLoadCount(); i++) {
			GameObject childObj = GetChildFromPool();
			AddChildToEnd (childObj);
			targetList.Add (childObj.transform);
		}

		while(firstLoadAction == null){
			yield return null;
		}
		firstLoadAction (targetList);


		while (iScrollView.GetFirstTotalCount ()< 0) {
			yield return null;
		}
		SetContentSize(iScrollView.GetFirstTotalCount ());
		// Computed only after SetContentSize, because it reads the new content height.
		scrollHeigh = scrollRectContent.GetComponent<RectTransform>().sizeDelta.y - visualHeight;
	}


	void Start(){
		poolRoot = new GameObject ().transform;
		poolRoot.SetParent (transform.parent);
		poolRoot.name = "PoolRoot";
		poolRoot.gameObject.SetActive (false);
		scrollContentWidth = scrollRectContent.GetComponent<RectTransform> ().sizeDelta.x;
		scrollRect.scrollSensitivity = 60f;
		visualHeight = scrollRect.GetComponent<RectTransform> ().sizeDelta.y;
		// Sets a top-left pivot on the prefab so that anchoredPosition is each child's top-left
		// corner and rows step down with negative y.
		child.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
		nextEndChildX = 0f;
		nextEndChildY = 0f;
		contentWidth = grid.GetComponent<RectTransform> ().sizeDelta.x;
		upSpaceWhenAutoPreloadBottom = 0f;
		upSpaceWhenAutoPreloadTop = 0f;
		perRowChildCount = 1;
		// Adds columns while one more would still fit. Example: contentWidth 500, childWidth 100,
		// spacingX 10: the test gives 210, 320 and 430, which fit, then 540, which does not, so
		// perRowChildCount is 4.
		while(childWidth+perRowChildCount*(childWidth+spacingX)<=contentWidth){ 
			
			++perRowChildCount;
		}
		// With the numbers above, rowEndX = 3 * 110 = 330.
		rowEndX = (perRowChildCount-1)*(childWidth+spacingX);
		nextFirstChildX = rowEndX;
		nextFirstChildY = childHeight+spacingY;

		StartCoroutine (Show ());

	}
	/// <summary>
	/// 设置内容区容器大小
	/// </summary>
	float SetContentSize(int childTotalCount){
		// Ceiling division. Example: 10 children at 4 per row gives 3 rows; with childHeight 100
		// and spacingY 10 the height is 3*100 + 2*10 = 320.
		int rowCount = childTotalCount%perRowChildCount>0?1+childTotalCount/perRowChildCount: childTotalCount/perRowChildCount;
		scrollRectContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (scrollContentWidth, rowCount * childHeight + (rowCount - 1) * spacingY);
		return scrollRectContent.GetComponent<RectTransform> ().sizeDelta.y;
	}

	/// <summary>
	/// 重置参数
	/// </summary>
	void ResetParams(){
		// Jumps the view to the top, because the cursors below are reset to a layout that starts
		// at row 0.
		scrollRect.verticalNormalizedPosition = 1f;
		nextFirstChildX = rowEndX;
		nextFirstChildY = childHeight + spacingY;
		nextEndChildX = 0f;
		nextEndChildY = 0f;
		firstRowIndex = 0;
		endRowIndex = -1;
		upSpaceWhenAutoPreloadBottom = 0f;
		upSpaceWhenAutoPreloadTop = 0f;
	}

    #region original function
    #region OnScollHandler
    /// <summary>
    /// 删除子对象，判断是否需要重新加载
    /// </summary>
    public void DeleteChild(GameObject child){
		int originIndex = child.transform.GetSiblingIndex ();
		// X of the last laid-out child, read before the deleted child moves to the end; 0 means it
		// was alone in its row.
		float lastRowX = grid.GetChild (grid.childCount - childPool.Count-1).GetComponent<RectTransform> ().anchoredPosition.x;
		MoveChildToPool (child);
		RectTransform tempChild = child.GetComponent<RectTransform> ();
		float tempEndChildX = tempChild.anchoredPosition.x;
		float tempEndChildY = tempChild.anchoredPosition.y;
		// Each later child takes the slot of the one before it, so the layout closes the gap and
		// the last freed slot becomes the next append position.
		for (int i = originIndex; i < grid.childCount-childPool.Count; i++) {
			float tempfloat1 = grid.GetChild (i).GetComponent<RectTransform> ().anchoredPosition.x;
			float tempfloat2 = grid.GetChild (i).GetComponent<RectTransform> ().anchoredPosition.y;
			grid.GetChild (i).GetComponent<RectTransform> ().anchoredPosition = new Vector2(tempEndChildX, tempEndChildY);
			tempEndChildX = tempfloat1;
			tempEndChildY = tempfloat2;
		}
		nextEndChildX = tempEndChildX;
		nextEndChildY = tempEndChildY;
        // The lone child of the last row moved up a slot, so that row is gone: the end index, the
        // bottom preload mark and the content height each shrink by one row.
        if (lastRowX == 0f) {
            endRowIndex--;
            upSpaceWhenAutoPreloadBottom -= (childHeight + spacingY);
            scrollRectContent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, (childHeight + spacingY));
        }

		if (IsAutoPreloadBottom ()) {
			LoadBottom ();
		}
	}

    /// <summary>
    /// 重置滚动视图
    /// </summary>
    public void ResetScrollView(int loadCount, int totalCount, Action<List<Transform>> resetAction)
    {
        ResetParams();
        int activeChildCount = grid.childCount - childPool.Count;
        // Extra children are pooled from the end backwards; each goes to the last sibling, so
        // lower indices stay valid.
        if (activeChildCount > loadCount)
        {
            for (int i = activeChildCount - 1; i > loadCount - 1; i--)
            {
                GameObject child = grid.GetChild(i).gameObject;
                MoveChildToPool(child);
            }
        }
        else if (activeChildCount < loadCount)
        {
            for (int i = activeChildCount; i < loadCount; i++)
            {
                GameObject child = GetNewChild();
                child.transform.SetParent(grid, false);
                // New children are put in front so the laid-out block stays ahead of the pooled
                // siblings at the end.
                child.transform.SetAsFirstSibling();
            }
        }

        List<Transform> targetList = new List<Transform>();
        // AddChildToEnd lays out the first loadCount siblings from the top-left again, rebuilding
        // endRowIndex from -1.
        for (int i = 0; i < loadCount; i++)
        {
            AddChildToEnd(grid.GetChild(i).gameObject);
            targetList.Add(grid.GetChild(i));
        }

        float scrollContentHeight = SetContentSize(totalCount);
        scrollHeigh = scrollContentHeight - visualHeight;
        if (resetAction != null)
            resetAction(targetList);
    }
    #endregion

    #region LoadTop

    /// <summary>
    /// 头部预加载数据
    /// </summary>
    void LoadTop()
    {
        int originTopRowIndex = firstRowIndex * perRowChildCount;  
        // Records the offset at the bottom of the current first row before loading, for
        // IsAutoPreloadTop; a zero count still leaves the mark updated.
        upSpaceWhenAutoPreloadTop = (firstRowIndex + 1) * (childHeight + spacingY);
        int loadCount = iScrollView.GetTopLoadCount();
        if (loadCount == 0)
            return;
        List<Transform> targetList = new List<Transform>();
        GameObject newChild;
        for (int i = 0; i < loadCount; i++)
        {
            newChild = GetChildFromPool();
            AddChildToFirst(newChild);
            targetList.Add(newChild.transform);
        }      
        if (loadTopAction != null)
        {
            loadTopAction(targetList, originTopRowIndex);
        }
    }
    #endregion

    #region preloadTop
    /// <summary>
    /// 是否强制预加载头
    /// </summary>
    bool IsForcePreloadTop() {
		// Top edge of the loaded window: true when the offset from the top is less than
		// (firstRowIndex + 1) rows. Example: firstRowIndex 5, row step 110, scrollHeigh 2000 gives
		// 1 - 660/2000 = 0.67, so any position above 0.67 loads.
		float tempFloat = (firstRowIndex + 1) * (childHeight + spacingY);
		return scrollRect.verticalNormalizedPosition > 1f - tempFloat / scrollHeigh;
	}

	/// <summary>
	/// 能否自动预加载头
	/// </summary>
	bool IsAutoPreloadTop() {
		// A non-positive mark lets the check pass. Otherwise it passes only while the offset lies
		// between the bottom of the current first row and the mark from the last LoadTop.
		if (upSpaceWhenAutoPreloadTop <= 0)
			return true;
		float temp1 = scrollRect.verticalNormalizedPosition;
		if (temp1 >= 1f - upSpaceWhenAutoPreloadTop / scrollHeigh) {
			float temp2 = (firstRowIndex+1) * (childHeight + spacingY);
			return temp1 <= (1f - temp2 / scrollHeigh);
		}
		return false;
	}
    #endregion

    #region loadBottom
    /// <summary>
    /// 尾部预加载数据
    /// </summary>
    void LoadBottom()
    {
        // Offset at which the viewport bottom reaches the top of the current end row, saved for
        // IsAutoPreloadBottom.
        upSpaceWhenAutoPreloadBottom = endRowIndex * (childHeight + spacingY) - visualHeight;
        int loadCount = iScrollView.GetBottomLoadCount();
        if (loadCount == 0)
            return;
        int originEndRowIndex = 0;
        // Removed rows are always whole, so the laid-out count modulo perRowChildCount is the size
        // of a partial last row. Example: 4 per row, endRowIndex 2, 10 laid out: remainder 2 gives
        // 2*4 + 2 - 1 = 9.
        int lastRowCount = (grid.childCount - childPool.Count) % perRowChildCount;
        if (lastRowCount == 0)
        {
            originEndRowIndex = (endRowIndex + 1) * perRowChildCount - 1;
        }
        else
        {
            originEndRowIndex = endRowIndex * perRowChildCount + lastRowCount - 1;
        }
        List<Transform> targetList = new List<Transform>();
        GameObject newChild;
        for (int i = 0; i < loadCount; i++)
        {
            newChild = GetChildFromPool();
            AddChildToEnd(newChild);
            targetList.Add(newChild.transform);
        }
        if (loadBottomAction != null)
        {
            loadBottomAction(targetList, originEndRowIndex);
        }
    }
    #endregion

    #region preloadBottom
    /// <summary>
    /// 是否强制预加载底
    /// </summary>
    bool IsForcePreloadBottom() {
		// True once the offset from the top passes endRowIndex rows minus the viewport height,
		// i.e. the viewport bottom has reached the end row.
		float tempFloat = endRowIndex * (childHeight + spacingY) - visualHeight;
		return scrollRect.verticalNormalizedPosition < 1f - tempFloat / scrollHeigh;
	}

	/// <summary>
	/// 能否自动预加载底
	/// </summary>
	bool IsAutoPreloadBottom() {
        float temp1 = scrollRect.verticalNormalizedPosition;
        // Passes only while the offset lies between the mark from the last LoadBottom and the
        // current end-row threshold.
        if (temp1 <= 1f - upSpaceWhenAutoPreloadBottom / scrollHeigh) {
			float temp2 = endRowIndex * (childHeight + spacingY) - visualHeight;
			return temp1 >= 1f - temp2/ scrollHeigh;
		}
	return false;
	}
    #endregion
    #region addChildToList
    /// <summary>
    /// 添加子对象
    /// </summary>
    void AddChildToFirst(GameObject newChild){
		newChild.transform.SetParent (grid, false);
		newChild.transform.SetAsFirstSibling ();
		newChild.GetComponent<RectTransform> ().anchoredPosition = new Vector2(nextFirstChildX, nextFirstChildY);
		// A prepend at the last column opens a new row above, so the first row index moves up one.
		if (nextFirstChildX == rowEndX)
			firstRowIndex--;
        // After column 0 the cursor wraps to the last column one row higher; rows are filled right
        // to left.
        if (nextFirstChildX == 0f) {
			nextFirstChildY += spacingY + childHeight;
			nextFirstChildX = rowEndX;
		}
		else{
			nextFirstChildX -= spacingX + childWidth;
		}
	}

	void AddChildToEnd(GameObject newChild){
		newChild.transform.SetParent (grid, false);
		// A child at x 0 starts a new row.
		if(nextEndChildX == 0f)
			endRowIndex++;
		newChild.GetComponent<RectTransform> ().anchoredPosition = new Vector2(nextEndChildX, nextEndChildY);
		// Wraps when another child would not fit. Example with width 500, child 100, spacing 10:
		// from x 220 the test gives 430 and the cursor moves to 330; from x 330 it gives 540 and
		// the cursor wraps to the next row.
		if (nextEndChildX + childWidth * 2f + spacingX > contentWidth) {
			nextEndChildX = 0f;
			nextEndChildY -= spacingY + childHeight;
		} else {
			nextEndChildX += spacingX + childWidth;
		}
	}
    #endregion

    #region removeChild
    /// <summary>
    /// 移除第一排
    /// </summary>
    void RemoveFirstRow() {
		// Moves the prepend row back down one step; the x cursor is left at its column.
		nextFirstChildY -= spacingY + childHeight;
		// Always takes sibling 0, since each pooled child moves to the end and the next one shifts
		// into index 0.
		for (int i = 0; i < perRowChildCount; i++)
			PutChildIntoPool (grid.GetChild (0).gameObject);
		if (upSpaceWhenAutoPreloadTop > 0)
            upSpaceWhenAutoPreloadTop += (childHeight + spacingY);
        firstRowIndex++;
    }

	/// <summary>
	/// 是否移除第一排
	/// </summary>
	bool IsRemoveFirstRow() {
        // True when the offset from the top passes topReservedRow + firstRowIndex + 1 rows,
        // leaving the reserved rows above the view.
        return scrollRect.verticalNormalizedPosition < 1f - (childHeight + spacingY) * (topReservedRow + firstRowIndex + 1f) / scrollHeigh;
    }

	/// <summary>
	/// 移除最后一排
	/// </summary>
	void RemoveEndRow() {
		int childLastIndex = grid.childCount - childPool.Count;
		// Removes only the partial last row when there is one, otherwise a full row.
		int tempInt = childLastIndex % perRowChildCount > 0? childLastIndex % perRowChildCount: perRowChildCount;
		nextEndChildX = 0f;
		// The next append starts at column 0 of the row being removed.
		nextEndChildY = grid.GetChild(childLastIndex-1).GetComponent<RectTransform> ().anchoredPosition.y;
		while (tempInt > 0) {
			GameObject lastChild = grid.GetChild (childLastIndex - 1).gameObject;
			PutChildIntoPool (lastChild);
			tempInt--;
			childLastIndex--;
		}
        upSpaceWhenAutoPreloadBottom -= (childHeight + spacingY);
        endRowIndex--;
	}


	/// <summary>
	/// 是否移除最后一排
	/// </summary>
	bool IsRemoveEndRow() {
		// True when the viewport bottom is above the top of row endRowIndex - bottomReservedRow.
		float tempFloat = (childHeight + spacingY) * (endRowIndex - bottomReservedRow) - visualHeight;
		return scrollRect.verticalNormalizedPosition > 1f - tempFloat / scrollHeigh;
	}
    #endregion
    #region childPool
    /// <summary>
    /// Keeps the child under grid, inactive, at the end, and raises childToPoolAction.
    /// </summary>
    void MoveChildToPool(GameObject child){
		child.SetActive (false);
		child.transform.SetAsLastSibling ();
		childPool.Add (child);
		if (childToPoolAction != null)
			childToPoolAction (child);
	}

	GameObject GetNewChild(){
		GameObject newChild = null;
		if (childPool.Count > 0) {
			newChild = childPool [0];
			childPool.RemoveAt (0);
		} else {
			newChild = Instantiate (child);
		}
		newChild.SetActive (true);
		return newChild;
	}

    public int GetChildIndex(Transform child)
    {
        // Data index of a laid-out child: the rows above the window plus its sibling position.
        return firstRowIndex * perRowChildCount+child.GetSiblingIndex();
    }
    /// <summary>
    /// This path keeps children under grid as inactive last siblings without calling childToPoolAction. The
    /// Contains check keeps a child from being listed twice.
    /// </summary>
    void PutChildIntoPool(GameObject child)
    {
        child.SetActive(false);
        child.transform.SetAsLastSibling();
        if (!childPool.Contains(child))
            childPool.Add(child);
    }

    GameObject GetChildFromPool()
    {
        GameObject newChild = null;
        if (childPool.Count > 0) {
            newChild = childPool[0];
            childPool.RemoveAt(0);
        } else {
            newChild = Instantiate(child);
        }
        newChild.SetActive(true);
        return newChild;
    }
    #endregion
    #endregion
    public void OnBeginDrag(PointerEventData eventData)
    {
        isCheckOnUpdate = false;
        if (dragItem != null)
        {
            dragItem.BeginDrag(eventData);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        // A negative wheel delta scrolls toward the bottom and a positive delta toward the top,
        // mirroring the fast-velocity branches in Update.
        float scrollDelta = eventData.scrollDelta.y;
        if (scrollHeigh < 0f)
            return;
        if (scrollDelta < 0f) {
            if (IsRemoveFirstRow())
                RemoveFirstRow();

            if (IsForcePreloadBottom())
                LoadBottom();

        } else if (scrollDelta > 0f) {
            if (IsRemoveEndRow())
                RemoveEndRow();

            if (IsForcePreloadTop())
                LoadTop();
        }
        // Lets Update keep checking while inertia from the wheel continues.
        isCheckOnUpdate = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragItem != null)
        {
            dragItem.Drag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isCheckOnUpdate = true;
        if (dragItem != null)
        {
            dragItem.EndDrag(eventData);
        }
    }
}
