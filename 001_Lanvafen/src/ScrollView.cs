/*
 * Base for scroll lists that clone a hidden Item template into a Grid inside a ScrollRect. A
 * subclass sets size and itemCount and then calls Excute. Excute clears old clones, asks CalLength
 * for the total length in size units, sizes the grid from it, and clones the template once per
 * item. SetItem places each clone while a running offset advances. Children named Left and Right
 * tween the horizontal scroll position by one item.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour
{
    /// <summary>
    /// 横纵向
    /// </summary>
    public Direction direction;
    public RectOffset padding;
    public Vector2 space;
    public Action<GameObject> itemClick;

    /// <summary>
    /// Template cloned for every item; subclasses hide it and read its size.
    /// </summary>
    protected RectTransform item;
    private Transform left;
    private Transform right;
    private float width;
    private float height;
    private ScrollRect scrollRect;
    /// <summary>
    /// Share of the horizontal scroll range taken by one item, applied on each Left or Right click.
    /// </summary>
    private float itemValue;

    protected RectTransform grid;
    protected Vector2 size;
    protected int itemCount;

    /// <summary>
    /// Expects a ScrollRect child holding Item, and children named Left and Right, both wired to
    /// ForceScroll.
    /// </summary>
    private void Awake()
    {
        scrollRect = GetComponentInChildren<ScrollRect>();
        item = scrollRect.transform.Find("Item") as RectTransform;
        left = transform.Find("Left");
        right = transform.Find("Right");
        UIClickListener.Get(left.gameObject).ClickHandler += ForceScroll;
        UIClickListener.Get(right.gameObject).ClickHandler += ForceScroll;
    }


    protected virtual float CalLength()
    {
        return 0;
    }

    protected virtual void SetItem(int index, RectTransform rt, ref float hasLength)
    {

    }

    protected virtual void FillItemEnd()
    {

    }

    protected virtual void Excute()
    {
        grid = scrollRect.transform.Find("Grid") as RectTransform;
        // Removes the clones of any earlier fill before rebuilding.
        OnDestroy();
        // Pinning the template to its top-left corner makes the anchoredPosition set in SetItem an
        // offset from the grid's top-left.
        item.pivot = new Vector2(0, 1);
        item.anchorMin = new Vector2(0, 1);
        item.anchorMax = new Vector2(0, 1);

        float value = CalLength();
        if (direction == Direction.Honrizontal)
        {
            scrollRect.vertical = false;
            // Example: two texts of 2 and 3 characters at font size 20 give value 5. With space.x
            // 10 and padding 5 on each side, width = 10 + 100 + 10 = 120. This matches the span
            // from the first item at x 5 to the second ending at 115, plus the right padding.
            width = padding.left + padding.right + value * size.x + (itemCount - 1) * space.x;
            height = size.y + padding.top + padding.bottom;
            grid.pivot = new Vector2(0, 0.5f);
            grid.anchorMin = new Vector2(0, 0.5f);
            grid.anchorMax = new Vector2(0, 0.5f);
            grid.offsetMin = new Vector2(0, -height * 0.5f);
            grid.offsetMax = new Vector2(width, height * 0.5f);
            // Example: an item width of 100, a grid width of 600 and a scroll rect sizeDelta.x of
            // 200 give 100 / 400 = 0.25 per click.
            itemValue = size.x / (width - (scrollRect.transform as RectTransform).sizeDelta.x);
        }
        else
        {
            scrollRect.horizontal = false;
            width = size.x;
            height = padding.top + padding.bottom + value * size.y + (itemCount - 1) * space.y;
            grid.pivot = new Vector2(0.5f, 1);
            grid.anchorMin = new Vector2(0.5f, 1);
            grid.anchorMax = new Vector2(0.5f, 1);
            grid.offsetMin = new Vector2(-width * 0.5f, -height);
            grid.offsetMax = new Vector2(width * 0.5f, 0);
        }
        if (item)
        {
            FillItem(item);
            FillItemEnd();
        }
    }
    private void FillItem(RectTransform item)
    {
        // hasLength starts at the leading padding, and each SetItem call advances it past the item
        // it placed.
        float hasLength = 0;
        if (direction == Direction.Honrizontal)
        {
            hasLength = padding.left;
            for (int i = 0; i < itemCount; i++)
            {
                RectTransform t = Instantiate(item.gameObject).transform as RectTransform;
                t.SetParent(grid, false);
                t.SetAsLastSibling();
                SetItem(i, t, ref hasLength);
                t.gameObject.SetActive(true);
                if (itemClick != null)
                    UIClickListener.Get(t.gameObject).ClickHandler += itemClick;
            }
        }
        else
        {
            hasLength = padding.top;
            for (int i = 0; i < itemCount; i++)
            {
                RectTransform t = Instantiate(item.gameObject).transform as RectTransform;
                t.SetParent(grid, false);
                t.SetAsLastSibling();
                SetItem(i, t, ref hasLength);
                t.gameObject.SetActive(true);
                if (itemClick != null)
                    UIClickListener.Get(t.gameObject).ClickHandler += itemClick;
            }
        }
    }

    /// <summary>
    /// Walks backwards because DestroyImmediate removes each child at once, which would shift the
    /// ones still to visit. Unity also calls this when the component is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        if (grid)
        {
            for (var i = grid.childCount - 1; i >= 0; i--)
            {
                if (itemClick != null)
                    UIClickListener.Get(grid.GetChild(i).gameObject).ClickHandler -= itemClick;
                DestroyImmediate(grid.GetChild(i).gameObject);
            }

        }
    }

    void ForceScroll(GameObject go)
    {
        if (direction == Direction.Honrizontal)
        {
            // Only horizontal lists scroll here, and any button other than one named Left moves
            // forward.
            if (go.name == "Left")
            {
                DOTween.To(x =>
                {
                    scrollRect.horizontalNormalizedPosition = x;
                }, scrollRect.horizontalNormalizedPosition, scrollRect.horizontalNormalizedPosition - itemValue, 0.3f).Play();
            }
            else
            {
                DOTween.To(x =>
                {
                    scrollRect.horizontalNormalizedPosition = x;
                }, scrollRect.horizontalNormalizedPosition, scrollRect.horizontalNormalizedPosition + itemValue, 0.3f).Play();
            }
        }
    }
}
