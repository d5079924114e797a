/*
 * Shows a panel of tag toggles loaded from the server, capped at tagLimit, followed by an input
 * field that creates new tags. Buttons cloned from the template are named after their tag id.
 * OnTagClick uses that name as the key into TagList to raise an AddTag event with the tag's name
 * and id. Submitting text posts a new tag and, on success, inserts its button before the input
 * field. The sure button only hides the panel. OnConfirmBtnClick, when called, collects the labels
 * of active toggles and passes them to onConfirmAction subscribers.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddTagPanel : MonoBehaviour
{
    GameObject tagTemplate;
    Transform poolRoot;
    List<GameObject> tagPool;
    Transform content;

    float itemHeight;
    GameObject confirmBtn;
    GameObject closeBtn;
    GameObject inputField;
    GameObject sureBtn;
    GameObject addTagBtn;
    /// <summary>
    /// Keyed by tag id, matching the names given to tag buttons, so a duplicate id from the server
    /// would throw on Add.
    /// </summary>
    Dictionary<int, TagItem> TagList = new Dictionary<int, TagItem>();

    int tagLimit = 20;
    void Start()
    {
        tagTemplate = transform.Find("Tag").gameObject;
        tagPool = new List<GameObject>();
        content = transform.Find("Template/Grid");
        sureBtn = transform.Find("SureBtn").gameObject;
        addTagBtn = transform.Find("AddTagBtn").gameObject;
        addTagBtn.GetComponent<InputField>().onEndEdit.AddListener(OnEndInput);
        UIClickListener.Get(sureBtn).ClickHandler = OnCloseBtnClick;
        FillTag();
    }
    void OnCloseBtnClick(GameObject go)
    {
        gameObject.SetActive(false);
    }
    void OnConfirmBtnClick(GameObject go)
    {
        List<string> selectTags = new List<string>();
        ToggleButton[] tb = content.GetComponentsInChildren<ToggleButton>();

        for (int i = 0; i < tb.Length; i++)
        {
            if (tb[i].isActive)
            {
                selectTags.Add(tb[i].gameObject.GetComponentInChildren<Text>().text);
            }

        }

        if (onConfirmAction != null)
        {
            onConfirmAction(selectTags);
        }
        gameObject.SetActive(false);
    }

    void OnEndInput(string value)
    {
        // Empty input, including an edit ended with nothing typed, sends no request.
        if (string.IsNullOrEmpty(value)) return;
        // The +1 allows for the input field itself being a child of content. With 20 tags plus the
        // field, childCount is 21, so a 21st tag is refused and the text cleared.
        if (content.childCount >= tagLimit + 1)
        {
            addTagBtn.GetComponent<InputField>().text = string.Empty;
            HTTPEvents.ErrorHandle(-1, "最多创建" + tagLimit.ToString() + "个标签");
            return;
        }
        APIHelper.AddTag(value, 0, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                // The field is moved out and then re-parented after the new tag, because SetParent
                // appends as the last child. This keeps the field at the end of the grid.
                addTagBtn.transform.SetParent(transform, false);
                GameObject tag = AddTag(value, r.Id);
                TagItem item = new TagItem();
                item.Id = r.Id;
                Debug.Log(r.Id);
                item.Name = value;
                TagList.Add(r.Id, item);
                UIClickListener.Get(tag).ClickHandler += OnTagClick;
                tag.SetActive(true);
                addTagBtn.GetComponent<InputField>().text = string.Empty;
                addTagBtn.transform.SetParent(content, false);
            }
        });   

    }
    void FillTag()
    {
        APIHelper.GetTags(0, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                Debug.Log(r.ToString());
                // Tags past the limit are not shown: 25 returned tags give 20 buttons.
                int count = r.Count >= tagLimit ? tagLimit : r.Count;
                for (int i = 0; i < count; i++)
                {
                    GameObject tag = AddTag(r[i].Name, r[i].Id);
                    TagList.Add(r[i].Id, r[i]);
                    UIClickListener.Get(tag).ClickHandler += OnTagClick;
                    tag.SetActive(true);
                }
                // Done only after the tags are added, so the input field follows them in the grid.
                addTagBtn.transform.SetParent(content, false);
            }
        });               
    }
    GameObject AddTag(string content, int ID)
    {
        GameObject obj = GetNewOption(ID);
        // worldPositionStays false keeps the clone's local layout values instead of preserving its
        // world position under the grid.
        obj.transform.SetParent(this.content, false);
        obj.transform.Find("Content").GetComponent<Text>().text = content;
        return obj;

    }
    void HighLightedTags(List<string> tags)
    {
        for (int i = 0; i < content.childCount; i++)
        {
            // Matching is by displayed label text, so two tags with the same name toggle together.
            string str = content.GetChild(i).GetComponentInChildren<Text>().text;
            if (tags.Contains(str))
            {
                TurnOn(content.GetChild(i).GetComponent<ToggleButton>());

            }
            else
            {
                TurnOff(content.GetChild(i).GetComponent<ToggleButton>());
            }

        }
    }
    public GameObject GetNewOption(int Id)
    {
        GameObject obj;
        // Takes the first pooled object if any; only freshly instantiated objects get named with
        // the id.
        if (tagPool.Count > 0)
        {
            obj = tagPool[0];
            tagPool.Remove(obj);
        }
        else
        {
            obj = GameObject.Instantiate(tagTemplate);
            obj.name = Id.ToString();
        }
        return obj;
    }
    void OnTagClick(GameObject go)
    {
        // Throws if the name is not numeric or not a key in TagList.
        int index = int.Parse(go.name);
        EventDispatcher.TriggerEvent(ModelEventType.AddTag, TagList[index].Name, TagList[index].Id);
    }

    bool IsTurnOn(ToggleButton tb)
    {
        return tb.isActive;
    }
    /// <summary>
    /// Toggles are only flipped when their state differs, so IsOn is not called redundantly.
    /// </summary>
    void TurnOff(ToggleButton tb)
    {
        if (tb.isActive)
        {
            tb.IsOn(false);
        }
    }
    void TurnOn(ToggleButton tb)
    {
        if (!tb.isActive)
        {
            tb.IsOn(true);
        }
    }

    /// <summary>
    /// Receives the selected tag labels in child order when OnConfirmBtnClick runs; it is skipped
    /// when there are no subscribers.
    /// </summary>
    public event Action<List<string>> onConfirmAction;
}
