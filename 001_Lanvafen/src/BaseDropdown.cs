/*
 * Drives a dropdown whose header label shows the current choice and whose option list lives in a
 * sibling "SelectItemGroup/Grid". Awake finds the label, list and fade group, calls the
 * overridable Init and hides the list. SelectItemGroup fades the list in or out. Both ItemClick
 * overloads record the chosen id in lastSelectId, update the header text and the "Icon" offset,
 * and report the dropdown and id through ItemClickAction. Option objects under typeGroup are
 * looked up with Find(lastSelectId), so their names have to match the ids stored there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;

public class BaseDropdown : MonoBehaviour
{

    public string content;
    public RectTransform typeGroup;
    public RectTransform selectGrid;
    public Action<GameObject, string> ItemClickAction;
    public float arrawSpace;
    protected CanvasGroup selectGridGroup;
    protected Transform m_Transform;
    private string lastSelectId;
    private Text myText;
    public bool charLimit = true;//字符挤压设置为true，则限制为四个字符

    protected virtual void Awake()
    {
        m_Transform = transform;
        // The first Text under this object, inactive ones included, becomes the header label; with
        // no Text this indexing throws.
        myText = m_Transform.GetComponentsInChildren<Text>(true)[0];
        // The list is found by a fixed path from the parent and overwrites any value set in the
        // Inspector, so this prefab layout is required.
        selectGrid = m_Transform.parent.Find("SelectItemGroup/Grid") as RectTransform;
        selectGridGroup = selectGrid.parent.GetComponent<CanvasGroup>();
        typeGroup = selectGrid.Find("TypeGroup") as RectTransform;
        Init();
        // Passing false fades the list to 0 over 0.2 s and deactivates it when the fade ends.
        SelectItemGroup(false);
    }

    /// <summary>
    /// The header arrow starts after the placeholder text, e.g. a 2-character content with
    /// arrawSpace 20 gives x = 2 * 20 * 0.5 = 20; later selections use a different formula.
    /// </summary>
    private void Start()
    {
        (m_Transform.Find("Icon") as RectTransform).anchoredPosition = new Vector2(content.Length * arrawSpace * 0.5f, 0f);
    }

    protected virtual void Init()
    {
    }

    /// <summary>
    /// 填充下拉列表
    /// </summary>
    public virtual void FillTypeGroup(List<ThirdLevel> types)
    {

    }

    #region 方法

    /// <summary>
    /// 选择筛选项
    /// </summary>
    /// <param name="isDisplay">If set to <c>true</c> is display.</param>
    public void SelectItemGroup(bool isDisplay)
    {
        // Showing activates the group before fading in so the tween is visible; hiding defers
        // SetActive(false) to OnComplete so the fade-out can play.
        if (isDisplay)
        {
            selectGrid.parent.gameObject.SetActive(isDisplay);
            selectGridGroup.DOFade(1f, 0.2f).Play();
            // Re-applies the highlight colour to the previously chosen option, found by its
            // id-named object.
            if (!string.IsNullOrEmpty(lastSelectId))
            {
                (typeGroup.Find(lastSelectId).GetComponent<Text>()).color = DecorateMenuModel.Instance.selectColor;
            }
        }
        else
        {
            selectGridGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                selectGrid.parent.gameObject.SetActive(isDisplay);
            }).Play();
        }
    }

    /// <summary>
    /// 按名称选中
    /// </summary>
    public void ItemClick(string typeName)
    {
        // An empty name resets the dropdown: the header shows the placeholder content, the
        // callback gets a null id and the remembered selection is cleared.
        if (typeName == string.Empty)
        {
            m_Transform.GetComponentsInChildren<Text>(true)[0].text = content;
            if (ItemClickAction != null)
            {
                ItemClickAction(gameObject, null);
            }
            lastSelectId = string.Empty;
        }
        else
        {
            //获取选中的ID
            for (int i = 0; i < DecorateMenuModel.Instance.roomType.Count; i++)
            {
                // The loop has no break, so when several room types share the name the last one's
                // Id wins; with no match lastSelectId keeps its old value.
                if (DecorateMenuModel.Instance.roomType[i].Name == typeName)
                {
                    lastSelectId = DecorateMenuModel.Instance.roomType[i].Id.ToString();
                }
            }
            //字符截断
            string name = typeName;
            // With charLimit on, a 6-character name is cut to its first 4 characters before
            // display.
            if (charLimit && name.Length > 4)
            {
                name = name.Substring(0, 4);
            }
            // The arrow is placed at GetStringLength(name) * arrawSpace * 0.25, so it follows the
            // shown, truncated text.
            myText.text = name;
            (m_Transform.Find("Icon") as RectTransform).anchoredPosition = new Vector2(StringUtility.GetStringLength(name) * arrawSpace * 0.25f, 0f);
            if (ItemClickAction != null)
            {
                ItemClickAction(gameObject, lastSelectId);
            }
        }
    }

    /// <summary>
    /// 点击某个选项
    /// </summary>
    /// <param name="go">Go.</param>
    protected void ItemClick(GameObject go)
    {
        // Clicking the option that is already selected does nothing, and no callback fires.
        if (lastSelectId != go.name)
        {
            // Fires the click handler registered on the dropdown header itself through
            // UIClickListener.
            UIClickListener.Get(m_Transform.gameObject).OnClick();
            var text = go.GetComponent<Text>();
            //切换文字颜色
            if (!string.IsNullOrEmpty(lastSelectId))
            {
                // The old option's label goes back to the normal colour before the new one is
                // highlighted.
                typeGroup.Find(lastSelectId).GetComponent<Text>().color = DecorateMenuModel.Instance.normalColor;
            }
            lastSelectId = go.name;
            text.color = DecorateMenuModel.Instance.selectColor;
            string name = string.Empty;
            // An option named "-1" stands for no filter: the header shows the placeholder, and the
            // header colour is left unchanged.
            if (lastSelectId == "-1")
            {
                name = content;
            }
            else
            {
                name = text.text;
                myText.color = DecorateMenuModel.Instance.selectColor;
            }
            //字符截断
            if (charLimit && name.Length > 4)
            {
                name = name.Substring(0, 4);
            }
            myText.text = name;
            (m_Transform.Find("Icon") as RectTransform).anchoredPosition = new Vector2(StringUtility.GetStringLength(name) * arrawSpace * 0.25f, 0f);
            if (ItemClickAction != null)
            {
                // Reports the raw object name, so listeners receive "-1" for the no-filter option.
                ItemClickAction(gameObject, go.name);
            }
        }
    }
    #endregion
}
