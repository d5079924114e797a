/*
 * Builds a tag picker. FillDropBoxList fetches tags of one type through TagManager, and FillItem
 * lays each tag out as a cloned Toggle in rows that wrap at the content width, with the add input
 * placed after the last one. Ticking a toggle goes through ToggleClick to AddSelectedItem, which
 * clones selectTag into a chip with a close button, up to limitCount chips; unticking the toggle
 * or pressing the close button removes the chip. Two dictionaries keyed by tag id tie the two
 * sides together: selectIDList holds the dropdown toggles and selectedIDList holds the chips,
 * which GetSelectedID reads back. FillDropBoxList must run before the other public methods,
 * because it creates the dictionaries and caches the sizes they use.
 */
using Lanvafen.MelvoVio;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;


/// <summary>
/// Tag选择下拉框
/// </summary>
public class TagDropBox : ViewPresenter
{
    /// <summary>
    /// Template cloned for each chip in the selected list; clones go under the same parent and need
    /// "Close" and "Text" children plus a DropBoxItem.
    /// </summary>
    public GameObject selectTag;
    /// <summary>
    /// Template toggle cloned for each tag in the dropdown; its height sets the row height, and
    /// clones need a "Label" child and a DropBoxItem.
    /// </summary>
    public Toggle itemToggle;
    public Toggle selectedToggle;
    /// <summary>
    /// Maximum number of chips; AddSelectedItem refuses a new one once selectedIDList holds exactly
    /// this many.
    /// </summary>
    public int limitCount = 5;
    /// <summary>
    /// Dropdown panel that holds the tag toggles and the add input; selectedToggle shows and hides
    /// it, and it is resized to fit its rows.
    /// </summary>
    public ViewPresenter contenct;
    public InputField addInput;
    //到内容顶部的距离
    public float padding_Top = 50;
    //到内容底部的距离
    public float padding_Bottom = 30;
    //到左边的距离
    public float padding_Left = 30;
    //到右边的距离
    public float padding_Right = 30;
    //横向间距
    public float hSpace = 40;
    //纵向间距
    public float vSpace = 30;
    //内容与左右边界的距离
    public float textandCon_space = 60;
    private RectTransform contentRect;
    private RectTransform addInputRect;
    /// <summary>
    /// Rect of the most recently placed toggle; each new toggle is positioned relative to it, and
    /// null means the next one starts the first row.
    /// </summary>
    private RectTransform lastItemPost;
    private float toggleHeight;
    private float gridWidth;
    /// <summary>
    /// Maps a tag id to its dropdown toggle object; when ids repeat, the first object is kept.
    /// </summary>
    private Dictionary<int, GameObject> selectIDList;
    /// <summary>
    /// Maps a tag id to its chip object in the selected list; its Count is what limitCount is
    /// checked against.
    /// </summary>
    private Dictionary<int, GameObject> selectedIDList;
    /// <summary>
    /// Every tag known to the picker, whether fetched or added; FillSelectedList matches names
    /// against it.
    /// </summary>
    private List<DropBoxItemInfo> dropBoxItemList;
    private int type;

    protected override void WhenAwake()
    {

    }

    /// <summary>
    /// 填充选择框Toggle
    /// </summary>
    public void FillDropBoxList(int type)
    {
        // The type is kept so that tags added later in Update go to the same type.
        this.type = type;
        selectIDList = new Dictionary<int, GameObject>();
        selectedIDList = new Dictionary<int, GameObject>();
        // Sizes are cached once here and used by all later layout math.
        toggleHeight = itemToggle.GetComponent<RectTransform>().sizeDelta.y;
        gridWidth = contenct.GetComponent<RectTransform>().sizeDelta.x;
        addInputRect = addInput.transform.GetComponent<RectTransform>();
        contentRect = contenct.transform.GetComponent<RectTransform>();
        selectedToggle.onValueChanged.AddListener(SelectToggleClick);
        // The list is built inside this callback, so dropBoxItemList stays null and no toggles
        // exist until TagManager answers.
        TagManager.Instance.GetTags(type, (List<TagItem> tagItem) =>
        {
            dropBoxItemList = new List<DropBoxItemInfo>();
            for (int i = 0; i < tagItem.Count; i++)
            {
                DropBoxItemInfo model = new DropBoxItemInfo()
                {
                    id = tagItem[i].Id,
                    name = tagItem[i].Name
                };
                dropBoxItemList.Add(model);
            }
            FillItem(dropBoxItemList);
        });
    }

    /// <summary>
    /// 获得已选择到的ID
    /// </summary>
    public List<DropBoxItemInfo> GetSelectedID()
    {
        List<DropBoxItemInfo> idList = new List<DropBoxItemInfo>();
        // The order follows the dictionary's values, not the order in which the user picked the
        // tags.
        foreach (GameObject go in selectedIDList.Values)
        {
            DropBoxItemInfo dropBoxItemInfo = go.GetComponent<DropBoxItem>().dropBoxItemInfo;
            idList.Add(dropBoxItemInfo);
        }
        return idList;
    }

    /// <summary>
    /// 下拉框中CheckBox单机事件
    /// </summary>
    private void SelectToggleClick(bool arg0)
    {
        if (arg0)
        {
            contenct.gameObject.SetActive(true);
        }
        else
        {
            contenct.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // This runs only while the panel is fully shown and the input is empty; the callback
        // passed to UIUtility.IsHitUI closes the panel and unticks selectedToggle so the two stay
        // in step.
        if (contenct.ViewGroup.alpha == 1 && Input.GetMouseButtonDown(0) && addInput.text == string.Empty)
        {
            UIUtility.IsHitUI(transform, null, () =>
             {
                 contenct.gameObject.SetActive(false);
                 selectedToggle.isOn = false;
             });
        }
        // A click while the input holds text can commit that text as a new tag of the stored type.
        if (Input.GetMouseButtonDown(0) && addInput.text != string.Empty)
        {
            UIUtility.IsHitUI(addInput.transform, null, () =>
            {
                TagManager.Instance.AddTag(type, addInput.text, (TagItem item) =>
                {
                    Debug.Log("输入完成");
                    // The new toggle is cloned from the template into the panel and laid out after
                    // the current last item, so existing toggles are not moved.
                    GameObject newTag = GameObject.Instantiate(itemToggle.gameObject, contenct.transform);
                    DropBoxItem dropBoxItem = newTag.GetComponent<DropBoxItem>();
                    dropBoxItem.dropBoxItemInfo = new DropBoxItemInfo();
                    dropBoxItem.dropBoxItemInfo.id = item.Id;
                    dropBoxItem.dropBoxItemInfo.name = item.Name;

                    newTag.SetActive(true);
                    if (!selectIDList.ContainsKey(item.Id))
                    {
                        selectIDList.Add(item.Id, newTag);
                    }

                    Text label = newTag.transform.Find("Label").GetComponent<Text>();
                    UIClickListener.Get(newTag.gameObject).ClickHandler = ToggleClick;
                    // The label and the stored info use the typed text, while the list entry below
                    // uses item.Name; both read addInput.text before it is cleared.
                    DropBoxItemInfo model = new DropBoxItemInfo() { id = item.Id, name = addInput.text };
                    label.text = addInput.text;
                    SetTagRectPostion(newTag, label);
                    SetAddTagBtnPosition();
                    // The panel height grows to cover the input's new row plus padding_Bottom.
                    contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Mathf.Abs(addInputRect.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
                    newTag.GetComponent<DropBoxItem>().dropBoxItemInfo = model;
                    // Clearing the text also stops the second branch of Update from firing again
                    // on the next click.
                    addInput.text = string.Empty;
                    DropBoxItemInfo info = new DropBoxItemInfo() { id = item.Id, name = item.Name };
                    dropBoxItemList.Add(info);
                });
            });
        }
    }

    /// <summary>
    /// 设置Tag的位置
    /// </summary>
    private void SetTagRectPostion(GameObject newTag, Text text)
    {
        // Flow layout: the width follows the label text, and the height is the cached template
        // height.
        RectTransform rect = newTag.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(text.preferredWidth, toggleHeight);
        //第一个
        if (lastItemPost == null)
        {
            rect.anchoredPosition = new Vector2(padding_Left, -padding_Top);
        }
        else
        {
            //不是每行的第一个
            rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
        }
        //每行的第一个
        if (rect.anchoredPosition.x + rect.sizeDelta.x > gridWidth - padding_Right)
        {
            // Wraps to a new row when the item would pass gridWidth - padding_Right. For example,
            // with padding_Left 30, padding_Top 50, hSpace 40, vSpace 30, gridWidth 400,
            // padding_Right 30 and height 40, widths 100, 120 and 150 go to x 30 and 170, then 330
            // + 150 = 480 > 370, so the third moves to (30, -120).
            rect.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
        }
        lastItemPost = rect;
    }

    /// <summary>
    /// 设置增加按钮的位置
    /// </summary>
    private void SetAddTagBtnPosition()
    {
        // Same wrap test as for tags, applied to the add input but without hSpace in the width
        // sum; when the input fits, it sits hSpace after the last item.
        if ((lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + addInputRect.sizeDelta.x) > gridWidth - padding_Right)
        {
            addInputRect.anchoredPosition = new Vector2(padding_Left, lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y - vSpace);
        }
        else
        {
            addInputRect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
        }
    }

    /// <summary>
    /// 填充已选择列表
    /// </summary>
    public void FillSelectedList(List<DropBoxItemInfo> items)
    {
        // Copies ids from known tags onto the given items by matching names; items with an empty
        // name or no match keep the id they came with. This needs dropBoxItemList, so the GetTags
        // callback must have run first.
        for (int i = 0; i < dropBoxItemList.Count; i++)
        {
            for (int j = 0; j < items.Count; j++)
            {
                if (string.IsNullOrEmpty(items[j].name))
                    continue;
                if (items[j].name == dropBoxItemList[i].name)
                {
                    items[j].id = dropBoxItemList[i].id;
                }
            }
        }
        for (int i = 0; i < items.Count; i++)
        {
            // A chip is made for every item, and limitCount is not checked here; when an id
            // repeats, only the first chip is stored in selectedIDList.
            GameObject selectItem = GameObject.Instantiate(selectTag, selectTag.transform.parent);
            GameObject close = selectItem.transform.Find("Close").gameObject;
            Text selectText = selectItem.transform.Find("Text").GetComponent<Text>();
            selectText.text = items[i].name;
            selectItem.GetComponent<DropBoxItem>().dropBoxItemInfo = items[i];
            UIClickListener.Get(close).ClickHandler = CloseClick;
            selectItem.SetActive(true);
            if (!selectedIDList.ContainsKey(items[i].id))
            {
                selectedIDList.Add(items[i].id, selectItem);
            }
            if (selectIDList.ContainsKey(items[i].id))
            {
                // Ticks the matching dropdown toggle so it shows as selected.
                Toggle toggle = selectIDList[items[i].id].GetComponent<Toggle>();
                toggle.isOn = true;
            }
            RectTransform rect = selectItem.GetComponent<RectTransform>();
            // Chip width is the text width plus textandCon_space, e.g. 80 + 60 = 140.
            rect.sizeDelta = new Vector2(selectText.preferredWidth + textandCon_space, rect.sizeDelta.y);
        }
    }

    /// <summary>
    /// 已选择列表中关闭按钮
    /// </summary>
    private void CloseClick(GameObject go)
    {
        // go is the close button, so its parent is the chip; the DropBoxItem is read before
        // Destroy, which in Unity takes effect at the end of the frame.
        DropBoxItem item = go.transform.parent.GetComponent<DropBoxItem>();
        GameObject.Destroy(go.transform.parent.gameObject);
        if (selectIDList.ContainsKey(item.dropBoxItemInfo.id))
        {
            Toggle toggle = selectIDList[item.dropBoxItemInfo.id].GetComponent<Toggle>();
            toggle.isOn = false;
        }
        // Remove returns false when the id is absent, so a chip that was never stored still closes
        // without error.
        selectedIDList.Remove(item.dropBoxItemInfo.id);
    }

    /// <summary>
    /// 填充下拉框
    /// </summary>
    public void FillItem(List<DropBoxItemInfo> infoList)
    {
        // Reset so the first toggle starts at the top-left padding rather than after an earlier
        // layout.
        lastItemPost = null;
        for (int i = 0; i < infoList.Count; i++)
        {
            Toggle toggle = GameObject.Instantiate(itemToggle, itemToggle.transform.parent);
            toggle.gameObject.SetActive(true);
            if (!selectIDList.ContainsKey(infoList[i].id))
            {
                selectIDList.Add(infoList[i].id, toggle.gameObject);
            }
            Text label = toggle.transform.Find("Label").GetComponent<Text>();
            label.text = infoList[i].name;
            toggle.GetComponent<DropBoxItem>().dropBoxItemInfo = infoList[i];

            UIClickListener.Get(toggle.gameObject).ClickHandler = ToggleClick;

            RectTransform rect = toggle.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(label.preferredWidth, toggleHeight);
            //第一个
            if (lastItemPost == null)
            {
                rect.anchoredPosition = new Vector2(padding_Left, -padding_Top);
            }
            else
            {
                //不是每行的第一个
                rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
            }
            //每行的第一个
            if (rect.anchoredPosition.x + rect.sizeDelta.x > gridWidth - padding_Right)
            {
                rect.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
            }
            lastItemPost = rect;
            // After the last toggle, the input is placed after it and the panel height is set from
            // the input. For example, input y -120, height 40 and padding_Bottom 30 give |-120 -
            // 40| + 30 = 190.
            if (i == infoList.Count - 1)
            {
                RectTransform input = addInput.GetComponent<RectTransform>();
                if ((rect.anchoredPosition.x + rect.sizeDelta.x + input.sizeDelta.x) > gridWidth - padding_Right)
                {
                    input.anchoredPosition = new Vector2(padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
                }
                else
                {
                    input.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x + hSpace, lastItemPost.anchoredPosition.y);
                }
                contenct.GetComponent<RectTransform>().sizeDelta = new Vector2(contenct.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(input.anchoredPosition.y - input.sizeDelta.y) + padding_Bottom);
            }
        }
        Debug.Log("info数量" + infoList.Count);
        // With no tags, the panel is sized from the input's current position, and then the input
        // moves to where the template toggle sits.
        if (infoList.Count == 0)
        {
            contenct.GetComponent<RectTransform>().sizeDelta = new Vector2(contenct.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(addInputRect.anchoredPosition.y - addInputRect.sizeDelta.y) + padding_Bottom);
            addInputRect.anchoredPosition = itemToggle.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    /// <summary>
    /// 下拉框单击事件
    /// </summary>
    private void ToggleClick(GameObject go)
    {
        // The handler reads the toggle's current isOn to decide whether to add or remove a chip.
        DropBoxItem dropBoxItem = go.GetComponent<DropBoxItem>();
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle.isOn)
        {
            AddSelectedItem(dropBoxItem, toggle);
        }
        else
        {
            SubSelectedItem(dropBoxItem);
        }

    }

    /// <summary>
    /// 添加到已选择的列表
    /// </summary>
    private void AddSelectedItem(DropBoxItem dropBoxItem, Toggle toggle)
    {
        Debug.Log("添加数量:" + dropBoxItem.dropBoxItemInfo.id + " 选中的数量:" + selectedIDList.Count);
        // At the limit, no chip is made and the toggle is set back off.
        if (selectedIDList.Count != limitCount)
        {
            GameObject selectItem = GameObject.Instantiate(selectTag, selectTag.transform.parent);
            selectItem.GetComponent<DropBoxItem>().dropBoxItemInfo = dropBoxItem.dropBoxItemInfo;
            if (!selectedIDList.ContainsKey(dropBoxItem.dropBoxItemInfo.id))
            {
                selectedIDList.Add(dropBoxItem.dropBoxItemInfo.id, selectItem);
            }
            GameObject close = selectItem.transform.Find("Close").gameObject;
            Text selectText = selectItem.transform.Find("Text").GetComponent<Text>();
            selectText.text = dropBoxItem.dropBoxItemInfo.name;
            UIClickListener.Get(close).ClickHandler = CloseClick;
            selectItem.SetActive(true);

            RectTransform rect = selectItem.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(selectText.preferredWidth + textandCon_space, rect.sizeDelta.y);
        }
        else
        {
            toggle.isOn = false;
        }
    }

    /// <summary>
    /// 从已选择的列表中删除
    /// </summary>
    private void SubSelectedItem(DropBoxItem dropBoxItem)
    {
        // Does nothing when the tag has no chip.
        if (selectedIDList.ContainsKey(dropBoxItem.dropBoxItemInfo.id))
        {
            GameObject.Destroy(selectedIDList[dropBoxItem.dropBoxItemInfo.id]);
            selectedIDList.Remove(dropBoxItem.dropBoxItemInfo.id);
        }
    }
}
