/*
 * Lets the user pick an upload category in two steps and pushes the choice into
 * UploadModelManager. Start fills the first grid once with every SecondLevel of every configured
 * category, and FirstList stores each one by id. Clicking a first item rebuilds the second grid
 * from its ThirdLevels. Clicking a second item writes "first-second" onto the sibling ClassifyBtn
 * label, hides the popup and stores the item's id and layer. The selected-name fields carry state
 * between clicks, and OnDisable clears them and returns second-grid items to their pool, while
 * option and tag objects are reused through list pools parked under poolRoot.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class ClassifyPopup : MonoBehaviour
{
    /// <summary>
    /// Maps a SecondLevel id to its config, so a click handler can reach the ThirdLevels from the
    /// ClassifyItem id alone; only ShowFirstLevel fills it.
    /// </summary>
    Dictionary<int, SecondLevel> FirstList = new Dictionary<int, SecondLevel>();

    GameObject closeBtn;
    GameObject confirmBtn;

    Transform firstClassifyGrid;
    Transform secondClassifyGrid;
    Transform thirdClassifyGrid;
    Transform tagGrid;

    GameObject optionTemplate;
    GameObject tagTemplate;

    /// <summary>
    /// Idle option objects waiting for reuse; each grid has its own list, so first-grid and
    /// second-grid items are never mixed.
    /// </summary>
    List<GameObject> firstItemPool = new List<GameObject>();
    List<GameObject> secondItemPool = new List<GameObject>();
    List<GameObject> classifyTagPool = new List<GameObject>();

    Transform poolRoot;

    /// <summary>
    /// Label text of the current pick at each level, compared with a clicked item's label to detect
    /// repeat clicks; an empty string means nothing is picked.
    /// </summary>
    string firstSelectedName = string.Empty;
    string secondSelectedName = string.Empty;
    string thirdSelectedName = string.Empty;
    string selectedClassifyName = string.Empty;

    Text selectedTx;


    /// <summary>
    /// Callbacks raised after the popup hides itself; the confirm callback receives curClassifyId.
    /// </summary>
    public Action OnCloseBtnAction;
    public Action<int> OnConfirmBtnAction;

    /// <summary>
    /// Set only by OnThirdClassifyBtnClick, so it stays 0 until that handler runs.
    /// </summary>
    public int curClassifyId;
    public string curLayer;


    /// <summary>
    /// These lookups must succeed before ShowFirstLevel, which needs optionTemplate and
    /// firstClassifyGrid; the label is found on the ClassifyBtn sibling under the same parent.
    /// </summary>
    void Start()
    {
        optionTemplate = transform.Find("Template/Item").gameObject;
        firstClassifyGrid = transform.Find("FirstLevelsBg/Grid");
        secondClassifyGrid = transform.Find("SecondLevelsBg/Grid");
        selectedTx = transform.parent.Find("ClassifyBtn").GetChild(0).GetComponent<Text>();

        ShowFirstLevel();
    }

    /// <summary>
    /// Clears the picks and switches off first-grid toggles, but the first-grid items stay in place
    /// because only Start builds them.
    /// </summary>
    void OnDisable()
    {
        ResetParameters();
        TurnOffOptoin(firstClassifyGrid);
        ClearGridChild(secondClassifyGrid, secondItemPool);
    }

    void ShowFirstLevel()
    {
        // Flattens the config: the first grid lists the SecondLevels of all categories, not the
        // categories themselves.
        for (var k = 0; k < ConfigHelper.Category.Categorys.Count; k++)
        {
            // Finds the first category whose Id equals that of entry k, which is entry k itself
            // unless ids repeat.
            var firstLevel = ConfigHelper.Category.Categorys.Find(x => { return x.Id == ConfigHelper.Category.Categorys[k].Id; });
            for (var i = 0; i < firstLevel.SecondLevels.Count; i++)
            {
                var item = GetOptionFromPool(firstItemPool);
                item.transform.SetParent(firstClassifyGrid, false);

                item.transform.Find("Text").GetComponent<Text>().text = firstLevel.SecondLevels[i].Name;
                item.GetComponent<ClassifyItem>().id = firstLevel.SecondLevels[i].Id;

                UIClickListener.Get(item).ClickHandler += OnFirstClassifyBtnClick;
                // Dictionary.Add throws on a duplicate key, so SecondLevel ids must be unique
                // across all categories.
                FirstList.Add(firstLevel.SecondLevels[i].Id, firstLevel.SecondLevels[i]);
            }
        }

        // Fixed width 542 and 60 per row; for example, 7 options give a 542 by 420 grid.
        SetGridSize(firstClassifyGrid, firstClassifyGrid.childCount, 542f);
    }

    void OnFirstClassifyBtnClick(GameObject go)
    {
        // Clicking the already chosen item again leaves the second grid as it is.
        if (IsRepeatClick(firstSelectedName, go))
            return;

        // A new first pick invalidates the second one, so its name is cleared before the grid is
        // rebuilt.
        secondSelectedName = string.Empty;

        ClearGridChild(secondClassifyGrid, secondItemPool);

        // Throws KeyNotFoundException if the clicked id was not registered by ShowFirstLevel.
        var firstLevel = FirstList[go.GetComponent<ClassifyItem>().id];

        for (var i = 0; i < firstLevel.ThirdLevels.Count; i++)
        {
            var item = GetOptionFromPool(secondItemPool);
            item.transform.SetParent(secondClassifyGrid, false);

            item.transform.Find("Text").GetComponent<Text>().text = firstLevel.ThirdLevels[i].Name;
            item.GetComponent<ClassifyItem>().id = firstLevel.ThirdLevels[i].Id;
            // The layer travels with the item, so the second-level click can set the mould type
            // without another lookup.
            item.GetComponent<ClassifyItem>().layer = firstLevel.ThirdLevels[i].Layer;

            UIClickListener.Get(item).ClickHandler += OnSecondClassifyBtnClick;
        }

        SetGridSize(secondClassifyGrid, secondClassifyGrid.childCount, 356f);

        // Recorded after the grid is built; this name is what IsRepeatClick compares on later
        // clicks.
        firstSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
        Singleton<UploadModelManager>.Instance.SecondId = go.GetComponent<ClassifyItem>().id;
    }



    void OnSecondClassifyBtnClick(GameObject go)
    {
        secondSelectedName = go.transform.Find("Text").GetComponent<Text>().text;

        // Both parts are needed for the label; for example, picks "A" and "B" give "A-B".
        if (string.IsNullOrEmpty(firstSelectedName) || string.IsNullOrEmpty(secondSelectedName))
            return;

        string category = firstSelectedName + "-" + secondSelectedName;
        selectedTx.text = category;
        // Choosing a second-level item closes the popup at once; this path has no separate confirm
        // step.
        gameObject.SetActive(false);
        Singleton<UploadModelManager>.Instance.selectedTx = category;
        // The item's id becomes the goods category, and its layer sets both the mould type and the
        // assist plane type that DrawBox reads.
        Singleton<UploadModelManager>.Instance.personalGoodsDetail.Category = go.GetComponent<ClassifyItem>().id;
        Singleton<UploadModelManager>.Instance.mouldType = go.GetComponent<ClassifyItem>().layer;
        Singleton<UploadModelManager>.Instance.SetAssistPlaneType(go.GetComponent<ClassifyItem>().layer);
    }

    /// <summary>
    /// Three-part variant that shows the choice as a single tag in tagGrid instead of closing the
    /// popup.
    /// </summary>
    void OnThirdClassifyBtnClick(GameObject go)
    {
        if (IsRepeatClick(thirdSelectedName, go))
            return;

        thirdSelectedName = go.transform.Find("Text").GetComponent<Text>().text;

        string category = firstSelectedName + "-" + secondSelectedName + "-" + thirdSelectedName;

        // Picking the category already held in selectedClassifyName reports an error and changes
        // nothing.
        if (selectedClassifyName == category)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Do_Not_Redistribute);
            return;
        }

        // Only one tag is kept: an existing first child goes back to the pool before the new one
        // is placed.
        if (tagGrid.childCount > 0)
            AddTagToPool(tagGrid.GetChild(0).gameObject);

        GameObject go1 = GetTagFromPool();
        go1.transform.SetParent(tagGrid, false);
        int length = category.Length;
        // Width grows by 28 units per character plus 50, and the height is fixed at 71; for
        // example, "A-B-C" (5 characters) gives 190 by 71.
        Vector2 v = new Vector2(50.0f + (14.0f * 2.0f) * length, 71.0f);
        go1.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = v;
        go1.GetComponent<RectTransform>().sizeDelta = v;
        go1.transform.Find("Content").GetComponent<Text>().text = category;
        go1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        curLayer = go.GetComponent<ClassifyItem>().layer;
        curClassifyId = go.GetComponent<ClassifyItem>().id;
        Singleton<UploadModelManager>.Instance.mouldType = curLayer;
        Singleton<UploadModelManager>.Instance.SetAssistPlaneType(curLayer);
        Singleton<UploadModelManager>.Instance.categorys = curClassifyId;
    }


    void OnClosePopupBtnClick(GameObject go)
    {
        gameObject.SetActive(false);

        if (OnCloseBtnAction != null)
            OnCloseBtnAction();
    }

    void OnConfirmBtnClick(GameObject go)
    {
        gameObject.SetActive(false);

        if (OnConfirmBtnAction != null)
            OnConfirmBtnAction(curClassifyId);
    }


    void ClearClassifyTags()
    {
        // The count is read first and child 0 is taken each pass, because AddTagToPool reparents
        // the child, which shrinks childCount and shifts the indices.
        var count = tagGrid.childCount;
        for (var i = 0; i < count; i++)
        {
            var go = tagGrid.GetChild(0).gameObject;
            AddTagToPool(go);
        }
    }

    /// <summary>
    /// Leaves the items in place and only switches off the toggles that are active.
    /// </summary>
    void TurnOffOptoin(Transform classifyGrid)
    {
        for (var i = 0; i < classifyGrid.childCount; i++)
        {
            if (classifyGrid.GetChild(i).GetComponent<ToggleButton>().isActive)
                classifyGrid.GetChild(i).GetComponent<ToggleButton>().IsOn(false);
        }
    }

    void ResetParameters()
    {
        firstSelectedName = string.Empty;
        secondSelectedName = string.Empty;
        thirdSelectedName = string.Empty;
        selectedClassifyName = string.Empty;
    }

    /// <summary>
    /// Returns null when no first-grid toggle is on.
    /// </summary>
    FirstLevel GetFirstLevelConfig()
    {
        var firstID = GetSelectedID(firstClassifyGrid);

        if (firstID == -1)
            return null;

        return ConfigHelper.Category.Categorys.Find(x => { return x.Id == firstID; });
    }

    /// <summary>
    /// Returns null when no first-level entry is selected or none has the given id.
    /// </summary>
    SecondLevel GetSecondLevelConfig(int id)
    {
        var first = GetFirstLevelConfig();
        if (first != null)
            return first.SecondLevels.Find(x => { return x.Id == id; });

        return null;
    }

    bool IsRepeatClick(string btnName, GameObject btn)
    {
        return btnName == btn.transform.Find("Text").GetComponent<Text>().text;
    }

    /// <summary>
    /// Returns the ClassifyItem id of the first active toggle in child order, or -1 if none is on.
    /// </summary>
    int GetSelectedID(Transform grid)
    {
        int id = -1;
        for (var i = 0; i < grid.childCount; i++)
        {
            if (grid.GetChild(i).GetComponent<ToggleButton>().isActive)
            {
                id = grid.GetChild(i).GetComponent<ClassifyItem>().id;
                break;
            }
        }

        return id;
    }

    /// <summary>
    /// Uses the same child-0 loop as ClearClassifyTags; toggles are switched off before pooling so
    /// a reused item does not come back selected.
    /// </summary>
    void ClearGridChild(Transform grid, List<GameObject> pool)
    {
        var count = grid.childCount;
        for (var i = 0; i < count; i++)
        {
            if (grid.GetChild(0).GetComponent<ToggleButton>().isActive)
                grid.GetChild(0).GetComponent<ToggleButton>().IsOn(false);

            AddOptionToPool(grid.GetChild(0).gameObject, pool);
        }
    }

    /// <summary>
    /// Takes the oldest pooled tag, or instantiates tagTemplate when the pool is empty; the caller
    /// sets the parent and content.
    /// </summary>
    GameObject GetTagFromPool()
    {
        GameObject go = null;
        if (classifyTagPool.Count > 0)
        {
            go = classifyTagPool[0];
            classifyTagPool.RemoveAt(0);
        }
        else
        {
            go = Instantiate(tagTemplate);
        }

        return go;
    }


    GameObject GetOptionFromPool(List<GameObject> pool)
    {
        GameObject go = null;
        if (pool.Count > 0)
        {
            go = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            go = Instantiate(optionTemplate);
        }

        return go;
    }

    /// <summary>
    /// The width is passed in and the height is 60 per child, so an empty grid collapses to height
    /// 0.
    /// </summary>
    void SetGridSize(Transform grid, int count, float size)
    {
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(
        size, count * 60);
    }

    /// <summary>
    /// Parking the object under poolRoot removes it from its grid; the Contains check stops one
    /// object from being listed twice and later handed to two callers.
    /// </summary>
    void AddOptionToPool(GameObject classifyOption, List<GameObject> pool)
    {
        classifyOption.transform.SetParent(poolRoot, false);

        if (!pool.Contains(classifyOption))
            pool.Add(classifyOption);
    }

    void AddTagToPool(GameObject classifyTag)
    {
        classifyTag.transform.SetParent(poolRoot, false);

        if (!classifyTagPool.Contains(classifyTag))
            classifyTagPool.Add(classifyTag);
    }
}
