/*
 * Static helpers for uGUI pointer hit tests, child-list sizing, delegate merging, image sizing and
 * transform paths. The hit tests read Input.mousePosition and EventSystem.current each time they
 * are called, and GetRaycastResults feeds IsHitUI and HitUIName. The class keeps no state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UIUtility
{
    public static void GetRaycastResults(out List<RaycastResult> raycastResults)
    {
        // A new list is made on each call and stays empty when nothing is hit.
        // EventSystem.RaycastAll sorts it topmost first.
        raycastResults = new List<RaycastResult>();

        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        EventSystem.current.RaycastAll(eventData, raycastResults);
    }
    
    

    public static bool IsFocusOnInputField
    {
        // False unless an object is selected and it has an InputField component; other input
        // components do not count.
        get { return EventSystem.current && EventSystem.current.currentSelectedGameObject && 
                    EventSystem.current.currentSelectedGameObject.GetComponent<InputField> (); }
    }

    /// <summary>
    /// 判断鼠标点击区域下是否有ui控件
    /// 这种拾取会自顶而下 需要拾取一级界面 传递mesh 摄像机请设置为ui摄像机
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="trueAction"></param>
    /// <param name="falseAction"></param>
    /// <returns></returns>
    public static bool IsHitUI(Transform ui, System.Action trueAction = null, System.Action falseAction = null)
    {
        List<RaycastResult> raycastResults;
        GetRaycastResults(out raycastResults);
        
        if (raycastResults == null || raycastResults.Count == 0)
        {
            falseAction?.Invoke();
            return false;
        }
        
        // Only the topmost hit counts. The result is true when ui is that object or one of its
        // ancestors, so part of ui lying under another graphic gives false.
        var target = raycastResults[0].gameObject.transform;
        while (target!=null)
        {
            if (target == ui)
            {
                trueAction?.Invoke();
                return true;
            }

            target = target.parent;
        }
        
        falseAction?.Invoke();
        return false;
    }
    
    /// <summary>
    /// HitUI
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="trueAction"></param>
    /// <param name="falseAction"></param>
    /// <returns></returns>
    public static bool IsHitUIRect(RectTransform ui,Camera uiCamera,System.Action trueAction,System.Action falseAction)
    {
        // A pure rectangle test: true whenever the mouse is inside ui's rect as seen by uiCamera,
        // even if other UI covers that point.
        if (RectTransformUtility.RectangleContainsScreenPoint(ui, Input.mousePosition, uiCamera))
        {
            trueAction?.Invoke();
            return true;
        }
        else
        {
            falseAction?.Invoke();
            return false;
        }
    }

    public static GameObject HitUIName(string uiName, System.Action trueAction = null, System.Action falseAction = null)
    {
        List<RaycastResult> raycastResults;
        GetRaycastResults(out raycastResults);

        int temp = 0;
        //从鼠标射出射线判断点击的对象是否包含在raycastResults里面
        for (int i = 0; i < raycastResults.Count; i++)
        {
            // Matches when the parent name equals uiName or the object's own name contains it, so
            // "Btn" matches "CloseBtn". The first match in topmost-first order is returned.
            if (raycastResults[i].gameObject.transform.parent.name == uiName ||
                raycastResults[i].gameObject.name.Contains(uiName))
            {
                temp++;
                trueAction?.Invoke();
                return raycastResults[i].gameObject;
            }
        }
        if (temp == 0)
        {
            falseAction?.Invoke();
        }

        return null;
    }
    
    /// <summary>
    /// 检查item
    /// </summary>
    /// <param name="count"></param>
    /// <param name="initObj"></param>
    /// <param name="parent"></param>
    public static void CheckItem(int count,GameObject initObj,Transform parent,System.Action<GameObject> action = null)
    {
        // Makes parent hold exactly count children, and a negative count counts as zero. With 3
        // children and count 5, two clones of initObj are added; with count 1, children 2 and 1
        // are destroyed from the end.
        if (count < 0)
            count = 0;
        
        if (parent.childCount < count)
        {
            for (int i = parent.childCount; i < count; i++)
            {
                GameObject item = GameObject.Instantiate(initObj) as GameObject;
                item.transform.SetParent(parent,false);
                item.transform.localScale = Vector3.one;
            }
        }
        else if(parent.childCount > count)
        {
            for (int i = parent.childCount - 1; i >= count; i--)
            {
                if (action!=null)
                {
                    UIClickListener.Get(parent.GetChild(i).gameObject).ClickHandler -= action;
                }
                // DestroyImmediate removes the child at once, so childCount in the final loop
                // already leaves it out. Destroy would defer the removal to the end of the frame.
                GameObject.DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }

        // Resets the scale of every remaining child, including pre-existing ones.
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).localScale = Vector3.one;
            if (action!=null)
            {
                UIClickListener.Get( parent.GetChild(i).gameObject).ClickHandler -= action;
            }
        }
    }
    
    /// <summary>
    /// 合并事件
    /// </summary>
    /// <param name="src"></param>
    /// <param name="add"></param>
    public static void CombineAction(ref System.Action src, System.Action add)
    {
        // The ref parameter lets a null field at the caller take add directly.
        if (src != null)
        {
            src += add;
        }
        else
        {
            src = add;
        }
    }
    
    /// <summary>
    /// 调整图片大小
    /// </summary>
    /// <param name="image"></param>
    public static void ImageResize(RawImage image)
    {
        if (image.texture == null)
        {
            return;
        }
        RectTransform rawImageParent = image.transform.parent as RectTransform;
        float width = rawImageParent.sizeDelta.x;
        float height = rawImageParent.sizeDelta.y;
        
        float textureWidth = image.texture.width;
        float textureHeight = image.texture.height;

        // Stretches the long side from the parent's matching side. With a 300x200 parent and a
        // 400x100 texture, ratio is 4 and the size becomes 800x200. With a 100x400 texture the
        // height becomes 300*4, so the size is 300x1200. A square texture takes the else branch,
        // so height equals width.
        float ratio = 0;
        if (textureWidth > textureHeight)
        {
            ratio = textureWidth / textureHeight;
            width = height * ratio;
        }
        else
        {
            ratio = textureHeight / textureWidth;
            height = width * ratio;
        }
        
        (image.transform as RectTransform).sizeDelta = new Vector2(width,height);
    }
    
    public static string GetFullName(Transform thisTransform,Transform root)
    {
        string fullName = string.Empty;
        // Builds the slash path below root, without root's own name. For root R > A > B, passing B
        // gives "A/B", and passing root gives an empty string. If root is not an ancestor, the
        // walk stops at the scene root and the result begins with "/".
        while (thisTransform != root)
        {
            fullName = thisTransform.name + fullName;
            if (thisTransform.parent != root)
            {
                fullName = "/" + fullName;
            }

            thisTransform = thisTransform.parent;
            if (thisTransform == null)
            {
                break;
            }
        }

        return fullName;
    }
}
