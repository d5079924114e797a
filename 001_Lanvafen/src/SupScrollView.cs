using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged list on a ScrollRect: one cell per loaded item, cloned from the first child of the
/// content and filled through FillItem with the item's index. Scrolling to the end while items
/// are left asks for the next page through BeginChangePage; the caller loads CurPage, raises
/// CurCount and calls AddNewInfo.
/// </summary>
public class SupScrollView : MonoBehaviour
{
    public RectTransform content;

    public Action<int, Transform> FillItem;

    public Action BeginChangePage;

    /// <summary>
    /// 下一次请求的页码. A fill loads page 1, so it becomes 2 there and moves on with each
    /// AddNewInfo.
    /// </summary>
    public int CurPage = 1;

    /// <summary>
    /// 已加载的条目数
    /// </summary>
    public int CurCount;

    private int totalCount;

    private GameObject template;

    private readonly List<Transform> items = new List<Transform>();

    private bool pageRequested;

    void Awake()
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        content = scrollRect.content;
        template = content.GetChild(0).gameObject;
        template.SetActive(false);
        scrollRect.onValueChanged.AddListener(OnScroll);
    }

    /// <summary>
    /// Starts the list again with the first page: total items on the server, count of them
    /// loaded.
    /// </summary>
    public void FillCurScrollView(int total, int count)
    {
        DestoryItem();
        totalCount = total;
        CurCount = count;
        CurPage = 2;
        AddItems();
        content.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Adds cells for the page just loaded into CurCount.
    /// </summary>
    public void AddNewInfo()
    {
        CurPage++;
        pageRequested = false;
        AddItems();
    }

    /// <summary>
    /// Refills every cell in place, keeping the scroll position.
    /// </summary>
    public void UpdateCurScrollView(int total, int count)
    {
        totalCount = total;
        CurCount = count;
        RemoveItemsFrom(count);
        Refill(0, items.Count);
        AddItems();
    }

    /// <summary>
    /// Refills the cells of the indexes from start up to end.
    /// </summary>
    public void UpdateCurTwoScrollView(int start, int end)
    {
        Refill(start, Mathf.Min(end, items.Count));
    }

    /// <summary>
    /// After the item at index was deleted and the data behind it reloaded: the list keeps at
    /// most total items, and the cells from index on show what now stands there.
    /// </summary>
    public void DelItem(int index, int total)
    {
        totalCount = total;
        CurCount = Mathf.Min(CurCount, total);
        pageRequested = false;
        RemoveItemsFrom(CurCount);
        Refill(index, items.Count);
        AddItems();
    }

    public void DestoryItem()
    {
        RemoveItemsFrom(0);
        CurCount = 0;
        pageRequested = false;
    }

    /// <summary>
    /// 当前显示的第一行
    /// </summary>
    public int GetCurScrollPerLineIndex()
    {
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        return Mathf.Max(0, Mathf.FloorToInt(content.anchoredPosition.y / (grid.cellSize.y + grid.spacing.y)));
    }

    private void OnScroll(Vector2 position)
    {
        // 0 is the bottom of the list: the next page is asked for once until it arrives.
        if (position.y <= 0f && CurCount < totalCount && !pageRequested && BeginChangePage != null)
        {
            pageRequested = true;
            BeginChangePage();
        }
    }

    private void AddItems()
    {
        for (int i = items.Count; i < CurCount; i++)
        {
            GameObject cell = Instantiate(template, content, false);
            cell.SetActive(true);
            items.Add(cell.transform);
            Refill(i, i + 1);
        }
    }

    private void Refill(int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            // A cell that carries a TableViewItem knows which item it shows.
            TableViewItem row = items[i].GetComponent<TableViewItem>();
            if (row != null)
            {
                row.Index = i;
            }
            if (FillItem != null)
            {
                FillItem(i, items[i]);
            }
        }
    }

    private void RemoveItemsFrom(int count)
    {
        for (int i = items.Count - 1; i >= count; i--)
        {
            Destroy(items[i].gameObject);
            items.RemoveAt(i);
        }
    }
}
