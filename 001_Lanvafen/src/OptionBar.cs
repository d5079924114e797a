/*
 * Lays out option elements left to right in rows that wrap when the bar's width is exceeded, and
 * places a flag element just after the last option to mark where the next one goes. Callers get an
 * option from GetNewOption and place it with AddOptionToBar; DeleteOption sends an option to the
 * pool and slides the later ones back. Row flow is tracked in nextOptionPos, rows step down in y,
 * and Start must run before any other call.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class OptionBar :MonoBehaviour{
    public float spacingX;
    public float spacingY;
    public RectTransform flag;
    public GameObject option; //出现在选项栏的选项
    public Transform poolRoot; //池父结点
    private float flagWidth = 0;
    private float optionHeight = 0;
    private float rowWidth = 0;  //每一行宽度

    private List<RectTransform> optionPool; //对象池
    /// <summary>
    /// x grows along a row; y falls by optionHeight plus spacingY for each new row.
    /// </summary>
    private Vector2 nextOptionPos; //下一个选项的位置

    private void Start()
    {
        nextOptionPos = Vector2.zero;
        flagWidth = flag.sizeDelta.x;
        optionPool = new List<RectTransform>();
        // Every row is taken to be as tall as the option prefab.
        optionHeight = option.GetComponent<RectTransform>().sizeDelta.y;
        rowWidth = GetComponent<RectTransform>().sizeDelta.x;
        // Replaces any assigned poolRoot with the child named Pool.
        poolRoot = transform.Find("Pool");
    }
    /// <summary>
    /// 删除选项
    /// </summary>
    public void DeleteOption(RectTransform option,bool isAnim=true)
    {
        // Keeping flag and pool root as the last two siblings means the first childCount - 2
        // children are the options.
        flag.SetAsLastSibling();
        poolRoot.SetAsLastSibling();

        Vector2 preChildPos = new Vector2(option.anchoredPosition.x, option.anchoredPosition.y);
        int childIndex = option.GetSiblingIndex();
        // Reparenting the removed option out of the bar shifts each later sibling down one index,
        // so childIndex now points at the option that followed it.
        AddOptionToPool(option);
        List<Vector2> childPositionList = new List<Vector2>();

        int last = transform.childCount - 2;
        for (int i = childIndex; i < last; i++)
        {
            RectTransform child = transform.GetChild(i).GetComponent<RectTransform>();
            RectTransform preChild = i > childIndex ? transform.GetChild(i - 1).GetComponent<RectTransform>() : null;
            // The first following option moves into the freed slot only if it fits there;
            // otherwise it keeps its place.
            if (i == childIndex)
            {
                //剩余宽度如果放不下后一个选项则另起一行
                if (preChildPos.x + (child.sizeDelta.x) > rowWidth)
                {
                    childPositionList.Add(child.anchoredPosition);
                }
                else
                {
                    childPositionList.Add(preChildPos);
                }
            }
            else
            {
                int posIndex = childPositionList.Count;
                //剩余宽度如果放不下后一个选项则另起一行
                if (childPositionList[posIndex - 1].x + (preChild.sizeDelta.x + spacingX) + child.sizeDelta.x > rowWidth)
                {
                    childPositionList.Add(new Vector2(0, childPositionList[posIndex - 1].y - spacingY - optionHeight));
                }
                else
                {
                    childPositionList.Add(new Vector2(childPositionList[posIndex - 1].x + (preChild.sizeDelta.x + spacingX), childPositionList[posIndex - 1].y));
                }
            }
        }

        int j = 0;
        for (int i = childIndex; i < last; i++)
        {
            if (isAnim)
            {
                // Tweens to the new slot over one second.
                transform.GetChild(i).GetComponent<RectTransform>().DOAnchorPos(childPositionList[j], 1).Play();
            }
            else
            {
                transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = childPositionList[j];
            }
            j++;
        }

        //如果删除的选项后面没有选项
        if (j == 0)
        {
            flag.anchoredPosition = preChildPos;
            this.nextOptionPos = preChildPos;
        }
        else
        {
            // The last remaining option.
            RectTransform preRect = transform.GetChild(last-1).GetComponent<RectTransform>();
            if (childPositionList[j - 1].x + (preRect.sizeDelta.x + spacingX) + flagWidth > rowWidth)
            {
                flag.anchoredPosition = new Vector2(0, childPositionList[j - 1].y - optionHeight - spacingY);
            }
            else
            {
                flag.anchoredPosition = new Vector2(childPositionList[j - 1].x + (preRect.sizeDelta.x + spacingX), childPositionList[j - 1].y);
            }
            // Unlike the flag, the next position stays on the last option's row; IsOverRow wraps
            // the next added option if needed.
            this.nextOptionPos = new Vector2(childPositionList[j - 1].x + (preRect.sizeDelta.x + spacingX), childPositionList[j - 1].y);
        }
    }
    /// <summary>
    /// 从对象池获取新选项
    /// </summary>
    public RectTransform GetNewOption()
    {
        RectTransform newOption; 

        // Reuses the oldest pooled option before instantiating a copy of the prefab under the bar.
        if (optionPool.Count > 0)
        {
            newOption = optionPool[0];
            optionPool.Remove(newOption);
        }
        else
        {
            newOption = GameObject.Instantiate(option).GetComponent<RectTransform>();
            newOption.SetParent(transform, false);
        }

        return newOption;
    }
    /// <summary>
    /// 添加选项到选项栏
    /// </summary>
    public void AddOptionToBar(RectTransform newOption)
    {
        // Wrapping starts a new row at x 0, lowered by optionHeight plus spacingY.
        if (IsOverRow(newOption))
        {
            float y = this.nextOptionPos.y - optionHeight - spacingY;
            this.nextOptionPos = new Vector2(0, y);
            newOption.anchoredPosition = this.nextOptionPos;
        }
        else
        {
            newOption.GetComponent<RectTransform>().anchoredPosition = this.nextOptionPos;
        }

        // The flag moves to the next row when it won't fit after this option; e.g. rowWidth 300, x
        // 130, width 120, spacingX 10, flagWidth 50: 310 > 300.
        if (this.nextOptionPos.x + newOption.sizeDelta.x + spacingX + flagWidth > rowWidth)
        {
            flag.anchoredPosition = new Vector2(0, this.nextOptionPos.y - optionHeight - spacingY);
        }
        else
        {
            flag.anchoredPosition = new Vector2(this.nextOptionPos.x + newOption.sizeDelta.x + spacingX, this.nextOptionPos.y);
        }

        this.nextOptionPos += new Vector2(newOption.sizeDelta.x + spacingX, 0);
    }
    /// <summary>
    /// 判断下一个选项是否能放到选项栏里
    /// </summary>
    private bool IsOverRow(RectTransform option)
    {
        // Only the option's width counts here, not spacing.
        return this.nextOptionPos.x + option.sizeDelta.x > rowWidth;
    }
    /// <summary>
    /// 回收选项
    /// </summary>
    private void AddOptionToPool(RectTransform option)
    {
        option.SetParent(poolRoot,false);
        optionPool.Add(option);
    }
}
