/*
 * Shows the user's tags as a grid of input-field cells and lets the user delete a tag or type a
 * new one. The grid is sized for seven cells per row. ShowTag builds a read-only cell for each
 * fetched tag plus one trailing blank cell whose add button starts editing. tagDic links each
 * cell's delete button to the tag's server ID, which OnDeleteTagButtonClick looks up. A successful
 * add turns the blank cell into a tag cell and appends a new blank one, and SetView follows each
 * change in the cell count.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

public class TagManagerView : PersonalNextView
{
    public Transform grid;
    /// <summary>
    /// Keyed by a cell's DeleteTagButton object, so the delete handler can find the tag ID from the
    /// clicked button alone.
    /// </summary>
    private Dictionary<GameObject, int> tagDic = new Dictionary<GameObject, int>();
    /// <summary>
    /// Maximum tag length in characters, checked both while typing and when editing ends.
    /// </summary>
    private int tagCharLimitCount = 6;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        // The grid is filled once when the view wakes, not on each enable.
        ShowTag();
    }

    /// <summary>
    /// delete tag
    /// </summary>
    /// <param name="go"></param>
    void OnDeleteTagButtonClick(GameObject go)
    {
        MessageBoxView.DisplayWithContent("提示", "是否删除该标签？", "确定", null, "取消", delegate
        {
            // The tag ID comes from tagDic, looked up by the clicked button. A button that is not
            // in the map makes the indexer throw KeyNotFoundException.
            APIHelper.DeleteTag(tagDic[go], (Empty r, HTTPStatus s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    // The cell is the delete button's parent. DestroyImmediate removes it at once,
                    // so SetView below counts one child fewer.
                    DestroyImmediate(go.transform.parent.gameObject);
                    SetView();
                }
            });
        }, null, null);
    }

    /// <summary>
    /// add tag
    /// </summary>
    /// <param name="go"></param>
    void OnAddTagButtonClick(GameObject go)
    {
        // Editing starts by hiding the add button and making the cell's InputField editable and
        // focused.
        go.gameObject.SetActive(false);
        InputField currentInputField = go.transform.parent.GetComponent<InputField>();
        currentInputField.interactable = true;
        // Listeners from an earlier click on this cell are cleared before new ones are added, so
        // each check runs once.
        currentInputField.onValueChanged.RemoveAllListeners();
        currentInputField.onEndEdit.RemoveAllListeners();
        currentInputField.ActivateInputField();
        // Over-limit text while typing only shows a message and refocuses the field; the text
        // itself is not trimmed.
        currentInputField.onValueChanged.AddListener((string currentStr) =>
        {
            if (currentInputField.text.Length > tagCharLimitCount)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimitCount + "个以内！", "确定", null, null, () =>
                {
                    currentInputField.ActivateInputField();
                }, null, null);

                return;
            }
        });

        currentInputField.onEndEdit.AddListener((string s) =>
        {
            // An empty entry cancels the add: the add button returns and no request is made,
            // though the field stays interactable.
            if (currentInputField.text == string.Empty)
            {
                go.gameObject.SetActive(true);
                return;
            }

            if (currentInputField.text.Length > tagCharLimitCount)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimitCount + "个以内！", "确定", null, null, () =>
                {
                    currentInputField.ActivateInputField();
                }, null, null);

                return;
            }

            // Sends the text with 0, the same value ShowTag passes to GetTags.
            APIHelper.AddTag(currentInputField.text, 0, (TagItem result, HTTPStatus status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    // On success this blank cell becomes a tag cell: its delete button is shown,
                    // its field is locked and its ID is registered under that delete button.
                    go.transform.parent.Find("DeleteTagButton").gameObject.SetActive(true);
                    currentInputField.interactable = false;
                    tagDic.Add(go.transform.parent.Find("DeleteTagButton").gameObject, result.Id);

                    // A fresh blank cell is appended at the end, so the grid keeps one cell for
                    // adding after each successful add.
                    GameObject tag_unit = Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
                    tag_unit.transform.SetParent(grid, false);

                    tag_unit.GetComponent<InputField>().interactable = false;
                    UIClickListener.Get(tag_unit.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;
                    UIClickListener.Get(tag_unit.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagButtonClick;

                    tag_unit.transform.Find("DeleteTagButton").gameObject.SetActive(false);
                    tag_unit.transform.Find("AddTagButton").gameObject.SetActive(true);

                    SetView();
                }
            });
        });
    }

    void ShowTag()
    {
        APIHelper.GetTags(0, (List<TagItem> r, HTTPStatus s) =>
        {
            if (s == HTTPStatus.OK)
            {
                // Saved tags become read-only cells that show the name, with only the delete
                // button visible.
                for (int i = 0; i < r.Count; i++)
                {
                    GameObject tag_unit = Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
                    tag_unit.transform.SetParent(grid, false);

                    //加入字典
                    tagDic.Add(tag_unit.transform.Find("DeleteTagButton").gameObject, r[i].Id);

                    tag_unit.GetComponent<InputField>().interactable = false;
                    tag_unit.GetComponent<InputField>().text = r[i].Name;
                    UIClickListener.Get(tag_unit.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;

                    tag_unit.transform.Find("DeleteTagButton").gameObject.SetActive(true);
                    tag_unit.transform.Find("AddTagButton").gameObject.SetActive(false);
                }

                // The trailing blank cell shows only its add button. Its delete handler is bound
                // too, but that button stays hidden until a tag is saved in the cell.
                GameObject tag_unit2 = Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
                tag_unit2.transform.SetParent(grid, false);

                tag_unit2.GetComponent<InputField>().interactable = false;
                UIClickListener.Get(tag_unit2.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagButtonClick;
                UIClickListener.Get(tag_unit2.transform.Find("DeleteTagButton").gameObject).ClickHandler = OnDeleteTagButtonClick;

                tag_unit2.transform.Find("DeleteTagButton").gameObject.SetActive(false);
                tag_unit2.transform.Find("AddTagButton").gameObject.SetActive(true);

                SetView();
            }
        });
    }

    /// <summary>
    /// 设置背景大小
    /// </summary>
    void SetView()
    {
        float height = 0;
        // Rows hold seven cells, rounded up. For example, 15 cells give 15 % 7 = 1, so 1 + 2 = 3
        // rows and a height of 3 * 114.74 = 344.22 at width 1739.
        if (grid.childCount % 7 == 0)
        {
            height = grid.childCount / 7 * 114.74f;
        }
        else
        {
            height = (1 + grid.childCount / 7) * 114.74f;
        }

        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(1739, height);
        // Scrolling is enabled only past 77 cells, that is, beyond eleven full rows of seven.
        if (grid.childCount > 77)
        {
            grid.parent.GetComponent<ScrollRect>().enabled = true;
        }
        else
        {
            grid.parent.GetComponent<ScrollRect>().enabled = false;
        }
    }
}
