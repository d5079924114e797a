/*
 * Drives a designer's home-page editor: it loads the saved profile from APIHelper.GetDesignerHome,
 * fills the name, QR code, working-years dropdown, city, style tags, texts and recommended-work
 * cards, and sends everything back through ModifyDesignerHome on submit. Three dictionaries link
 * UI objects to data: style-tag objects by style name, recommended cards to plan ids, and
 * selection-panel cards to plan ids. The recommended grid keeps the add button as its last child,
 * so child counts and the submit loop treat that last slot as not being a work. The selection
 * panel is built once, on the first add click, and recommend or delete actions then keep its cards
 * and the recommended grid in step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;

public class PersonalHomeView : PersonalNextView
{
    public InputField homeName;
    public RawImage qrCode;
    public InputField selfIntroduction;
    public InputField designConcept;
    //展示作品面板UI
    public Transform recommendWorksGrid;
    public GameObject submitBtn;
    public GameObject qrCodeObject;
    public GameObject addRecommendWorkBtn;
    public GameObject viewContent;
    public GameObject workSelectPanel;
    public GameObject worksContent;
    public GameObject cancelSelectWorkBtn;
    public Transform workSelectGrid;
    public GameObject workSelectViewContent;
    public Text introductionWordCount;
    public Text conceptWordCount;
    public GameObject selectExpertStyleList;
    public Toggle selectExpertStyleToggle;
    /// <summary>
    /// Maps each chosen style name to its tag object cloned from experItem; created in WhenStart
    /// before Show can add to it.
    /// </summary>
    private Dictionary<string, GameObject> selectExperDic;
    /// <summary>
    /// Stays true until OnAddRecommendWorkBtnClick first builds the selection grid; delete uses it
    /// to know whether there is a selection card to re-enable.
    /// </summary>
    private bool isFirstSelect = true;
    /// <summary>
    /// Card in recommendWorksGrid to plan id; the add button is never a key.
    /// </summary>
    private Dictionary<GameObject, string> dicRecommendWorks = new Dictionary<GameObject, string>();
    /// <summary>
    /// Card in workSelectGrid to plan id, filled only while the selection grid is built.
    /// </summary>
    private Dictionary<GameObject, string> dicAllWorks = new Dictionary<GameObject, string>();
    public GameObject recommendWorkTemplate;
    public RawImage noneImageTemplate;
    public Image blueBg;
    public Image orangeBg;
    public Dropdown dropdown;
    List<string> tempNames;
    /// <summary>
    /// Dropdown options; submit strips non-digits from the caption, so "10年以上" is sent as 10.
    /// </summary>
    string[] yearS = new string[] { "1年", "2年", "3年", "4年", "5年", "6年", "7年", "8年", "9年", "10年以上" };

    public Text location;
    public GameObject experItem;
    public DoubleDropBox doubleDropBox;
    public Image introductionInputMask;
    public Image conceptInputMask;
    public Image nameInputMask;

    private List<HousePlanInfo> myHousePlans;


    void Update()
    {
        // Only acts while the selection panel is fully faded in (alpha exactly 1); the callback
        // given as IsHitUI's third argument fades it out over 0.2 s and then deactivates it.
        if (workSelectPanel.GetComponent<CanvasGroup>().alpha == 1 && Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(worksContent.transform, null, () =>
            {
                workSelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
                {
                    workSelectPanel.gameObject.SetActive(false);
                });
            });
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Same pattern for the style list: the third-argument callback hides the list and
            // turns its toggle off.
            UIUtility.IsHitUI(selectExpertStyleList.transform.parent, null, () =>
            {
                selectExpertStyleList.SetActive(false);
                selectExpertStyleToggle.isOn = false;
            });
        }
    }

    protected override void WhenStart()
    {
        // Must exist before Show, whose response callback calls CreateExperItem and AddSelectList.
        selectExperDic = new Dictionary<string, GameObject>();
        selectExpertStyleToggle.onValueChanged.AddListener(SelectStyleListClick);
        base.WhenStart();
        Show();
        SetUIClickEvent();

    }
    private void SelectStyleListClick(bool arg0)
    {
        if (arg0)
        {
            selectExpertStyleList.SetActive(true);
        }
        else
        {
            selectExpertStyleList.SetActive(false);
        }
    }
    private void Show()
    {
        // Fills the dropdown first so the caption can be overwritten by the saved WorkingYears
        // below.
        tempNames = new List<string>(yearS);
        UpdateDropdownView(tempNames);
        APIHelper.DoWaiting();
        APIHelper.GetDesignerHome((r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                // Each empty field in the response keeps whatever the UI already shows.
                if (!string.IsNullOrEmpty(r.Name))
                {
                    homeName.text = r.Name;
                }
                if (!string.IsNullOrEmpty(r.Link))
                {
                    qrCode.texture = QrCode.Encoding(r.Link, 256, 256);
                    qrCodeObject.SetActive(true);
                }
                // A value of 3 shows "3年"; this caption, not the selected option index, is what
                // submit parses.
                dropdown.captionText.text = r.WorkingYears + "年";
                var location = string.IsNullOrEmpty(r.Location) ? "选择城市" : r.Location;
                doubleDropBox.FindEqualCity(location);
                doubleDropBox.SetMainToggleText(location);
                //  设置下拉中的风格
                if (!string.IsNullOrEmpty(r.StyleIds))
                {
                    // StyleIds are joined with '_', for example "a_b" gives two tags; these must
                    // be created before AddSelectList so the matching toggles start on.
                    string[] arry = r.StyleIds.Split('_');
                    for (int i = 0; i < arry.Length; i++)
                    {
                        CreateExperItem(arry[i]);
                    }
                }
                AddSelectList();
                if (!string.IsNullOrEmpty(r.Profile))
                {
                    selfIntroduction.text = r.Profile;
                }
                if (!string.IsNullOrEmpty(r.Concept))
                {
                    designConcept.text = r.Concept;
                }
                // The plan list is fetched once and cached in PersonalModel; later openings reuse
                // designList.
                if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
                {
                    APIHelper.GetHousePlans(0, (result, status) =>
                    {
                        if (status == HTTPStatus.OK)
                        {
                            List<HousePlanInfo> temList = new List<HousePlanInfo>();
                            // Reverses the server order, e.g. [p1, p2, p3] becomes [p3, p2, p1],
                            // for both this view and the cache.
                            for (int i = result.Count - 1; i >= 0; i--)
                            {
                                temList.Add(result[i]);
                            }
                            myHousePlans = temList;
                            Singleton<PersonalModel>.Instance.designList = temList;
                            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
                            if (!string.IsNullOrEmpty(r.DesignsOrder))
                            {
                                // DesignsOrder holds the recommended plan ids joined with '_', in
                                // display order.
                                string[] designArray = r.DesignsOrder.Split('_');
                                for (int i = 0; i < designArray.Length; i++)
                                {
                                    HousePlanInfo model = myHousePlans.Find(x => x.Id == designArray[i]);
                                    // An id with no matching plan ends the loop, so ids after it
                                    // are not shown; a plan marked Removed is only skipped.
                                    if (model == null) break;
                                    if (model.Removed) continue;
                                    var obj = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
                                    UIClickListener.Get(obj.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                                    // The button is turned off so a recommended card does not act
                                    // like a selectable one; only its Delete child handles clicks.
                                    obj.GetComponent<Button>().enabled = false;
                                    obj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                    dicRecommendWorks.Add(obj.gameObject, designArray[i]);

                                    var rawImage = obj.Find("RawImage").GetComponent<RawImage>();
                                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, model.Thumb, rawImage, false, null, PlaceHolderType.X4x3);

                                    if (ConfigHelper.WebConfig != null)
                                    {
                                        // An unknown CityId gives a null name, which is shown as
                                        // "未知", like the null check in the selection panel.
                                        var cityName = model.CityId <= 0 ? "未知" : ConfigHelper.Citys.Find(x => x.Id == model.CityId)?.Name;
                                        obj.Find("Title").GetComponent<Text>().text = model.Name;
                                        obj.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(cityName) ? "未知" : cityName + model.Name;
                                        obj.Find("HouseType").GetComponent<Text>().text = model.HouseLayoutName;
                                        obj.Find("Area").GetComponent<Text>().text = model.InnerArea + "㎡";
                                        obj.Find("DetailDescribe").GetComponent<Text>().text = model.Description;
                                    }
                                }
                                // New cards are appended after the add button, so it is moved back
                                // to the end to keep it as the last child.
                                addRecommendWorkBtn.transform.SetAsLastSibling();
                            }

                            // These resize from childCount, so they run after all cards exist.
                            SetRecommendedWorksGrid();
                            SetViewContent();
                            SetSaveBtnPos();
                        }
                    });
                }
                else
                {
                    myHousePlans = Singleton<PersonalModel>.Instance.designList;
                    if (!string.IsNullOrEmpty(r.DesignsOrder))
                    {
                        string[] designArray = r.DesignsOrder.Split('_');
                        for (int i = 0; i < designArray.Length; i++)
                        {
                            // Same build as the first-request branch, run immediately against the
                            // cached list.
                            HousePlanInfo model = myHousePlans.Find(x => x.Id == designArray[i]);
                            if (model == null) break;
                            var obj = InstantiateTemplate(recommendWorkTemplate, recommendWorksGrid);
                            UIClickListener.Get(obj.Find("Delete").gameObject).ClickHandler = OnDeleteRecommendWorkBtnClick;
                            obj.GetComponent<Button>().enabled = false;
                            obj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            dicRecommendWorks.Add(obj.gameObject, designArray[i]);

                            var rawImage = obj.Find("RawImage").GetComponent<RawImage>();
                            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, model.Thumb, rawImage, false, null, PlaceHolderType.X4x3);

                            if (ConfigHelper.WebConfig != null)
                            {
                                var cityName = model.CityId <= 0 ? "未知" : ConfigHelper.Citys.Find(x => x.Id == model.CityId)?.Name;
                                obj.Find("Title").GetComponent<Text>().text = model.Name;
                                obj.Find("Location").GetComponent<Text>().text = string.IsNullOrEmpty(cityName) ? "未知" : cityName + model.Name;
                                obj.Find("HouseType").GetComponent<Text>().text = model.HouseLayoutName;
                                obj.Find("Area").GetComponent<Text>().text = model.InnerArea + "㎡";
                                obj.Find("DetailDescribe").GetComponent<Text>().text = model.Description;
                            }
                        }
                        addRecommendWorkBtn.transform.SetAsLastSibling();
                    }
                    SetRecommendedWorksGrid();
                    SetViewContent();
                    SetSaveBtnPos();
                }

            }
        });

    }
    private void AddSelectList()
    {
        var styles = Singleton<NewDecorateMenuModel>.Instance.styles;
        Debug.Log("款式的数量:" + styles.Count);
        // The list's first child is the template for every style toggle and stays in the list.
        GameObject go = selectExpertStyleList.transform.GetChild(0).gameObject;
        for (int i = 0; i < styles.Count; i++)
        {
            var item = GameObject.Instantiate(go, go.transform.parent);
            var toggle = item.GetComponent<Toggle>();
            var name = item.transform.Find("Label").GetComponent<Text>();
            name.text = styles[i].Name;
            // The label text is set to the style name before LanguageItem is attached.
            item.transform.Find("Label").gameObject.AddComponent<LanguageItem>();
            // A style already tagged from StyleIds starts switched on with a white label.
            if (selectExperDic.ContainsKey(name.text))
            {
                toggle.isOn = true;
                name.color = Color.white;
            }
            UIClickListener.Get(toggle.gameObject).ClickHandler = StyleToggleClick;


        }
    }
    private void StyleToggleClick(GameObject obj)
    {
        var label = obj.transform.Find("Label").GetComponent<Text>();
        // A second click on a chosen style removes its tag and returns the label to black.
        if (selectExperDic.ContainsKey(label.text))
        {
            GameObject.Destroy(selectExperDic[label.text]);
            selectExperDic.Remove(label.text);
            label.color = Color.black;
        }
        else
        {
            // With five styles already chosen the toggle is forced off, so at most five can be
            // selected.
            if (selectExperDic.Count > 4)
            {
                obj.GetComponent<Toggle>().isOn = false;
                return;
            }
            label.color = Color.white;
            CreateExperItem(label.text);
        }
    }

    void UpdateDropdownView(List<string> showNames)
    {
        // Replaces all options; an empty list would make showNames[0] throw
        // ArgumentOutOfRangeException.
        dropdown.options.Clear();
        for (int i = 0; i < showNames.Count; i++)
        {
            Dropdown.OptionData OpData = new Dropdown.OptionData();
            OpData.text = showNames[i];
            dropdown.options.Add(OpData);
        }
        dropdown.captionText.text = showNames[0];
    }
    private void CreateExperItem(string style)
    {
        Debug.Log("获取的数据擅长的风格:" + style);
        GameObject go = GameObject.Instantiate(experItem, experItem.transform.parent);
        // Dictionary.Add throws ArgumentException if the style is already present, e.g. StyleIds
        // "a_a".
        selectExperDic.Add(style, go);
        go.transform.Find("Text").GetComponent<Text>().text = style;
        go.transform.Find("Text").gameObject.AddComponent<LanguageItem>();
        go.SetActive(true);
        GameObject close = go.transform.Find("Close").gameObject;
        // The tag's Close child removes it through ExperItemClick.
        UIClickListener.Get(close).ClickHandler = ExperItemClick;
    }
    private void ExperItemClick(GameObject obj)
    {
        // obj is the Close button, so its parent is the tag object stored as a dictionary value.
        foreach (var item in selectExperDic)
        {
            if (item.Value == obj.transform.parent.gameObject)
            {
                selectExperDic.Remove(item.Key);
                // Every child, the template included, is checked so the toggle with the same label
                // is switched off.
                foreach (Transform child in selectExpertStyleList.transform)
                {
                    if (item.Key == child.Find("Label").GetComponent<Text>().text)
                    {
                        child.GetComponent<Toggle>().isOn = false;
                        child.Find("Label").GetComponent<Text>().color = Color.black;
                    }
                }

                // Leaves the loop right after Remove so the enumerator is not advanced over the
                // changed dictionary.
                break;
            }
        }

        // The tag is destroyed even when no dictionary entry matched.
        GameObject.Destroy(obj.transform.parent.gameObject);
    }
    // 装修的名字
    private void OnHomeNameMaskClick(GameObject go)
    {
        homeName.ActivateInputField();
    }
    // 自我介绍
    private void OnIntroductionMaskClick(GameObject go)
    {
        selfIntroduction.ActivateInputField();
    }
    // 设计理念
    private void OnDesignConceptMaskClick(GameObject go)
    {
        designConcept.ActivateInputField();
    }
    private void OnSubmitBtnClick(GameObject go)
    {
        //所有的作品id
        string work_plans = string.Empty;
        // Stops before the last child, the add button; with cards A, B and the button it yields
        // "idA_idB", and an empty grid yields an empty string.
        for (int i = 0; i < recommendWorksGrid.childCount - 1; i++)
        {
            work_plans += (i == 0) ? dicRecommendWorks[recommendWorksGrid.GetChild(i).gameObject] : ("_" + dicRecommendWorks[recommendWorksGrid.GetChild(i).gameObject]);
        }
        //获取擅长的风格
        string experienceStyle = string.Empty;
        foreach (var item in selectExperDic.Keys)
        {
            // Keys "x" and "y" give "x_y_", trimmed to "x_y".
            experienceStyle = experienceStyle + item + "_";
        }
        experienceStyle = experienceStyle.TrimEnd('_');
        Debug.Log("擅长风格:" + experienceStyle);
        APIHelper.DoWaiting();
        string year = dropdown.captionText.text;
        // "10年以上" becomes "10"; a caption with no digits becomes empty and int.Parse throws
        // FormatException.
        year = Regex.Replace(year, @"[^0-9]+", string.Empty);
        int year_int = int.Parse(year);
        APIHelper.ModifyDesignerHome(homeName.text, selfIntroduction.text, designConcept.text, year_int, experienceStyle, doubleDropBox.GetSelectCitys(), work_plans, (r, s) =>
            {

            });
    }
    private void OnCancelSelectWorkBtnClick(GameObject go)
    {
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {
            workSelectPanel.SetActive(false);
        });
    }
    private void OnWorkClick(GameObject go)
    {

        // Clones the clicked selection card, so the recommended card keeps its image and texts
        // without reloading them.
        var obj = GameObject.Instantiate(go);
        // worldPositionStays false keeps the card's local layout values under the new parent.
        obj.transform.SetParent(recommendWorksGrid, false);
        var canvasGroup = obj.transform.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 1.5f);
        obj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        obj.GetComponent<Button>().enabled = false;
        GameObject close = obj.transform.Find("Delete").gameObject;
        close.SetActive(true);
        UIClickListener.Get(close).ClickHandler = OnDeleteRecommendWorkBtnClick;
        // The clone takes the plan id of the selection card it was copied from.
        dicRecommendWorks.Add(obj, dicAllWorks[go]);

        // The selection card is marked "已推荐" and loses its click handler so the same plan cannot
        // be added twice.
        GameObject unableFlag = go.transform.Find("UnableSelectFlag").gameObject;
        unableFlag.SetActive(true);
        unableFlag.GetComponent<Image>().sprite = blueBg.sprite;
        unableFlag.transform.Find("Text").GetComponent<Text>().text = "已推荐";
        UIClickListener.Get(go).ClickHandler = null;
        SetSelectViewContent();
        SetSelectViewGrid();
        SetRecommendedWorksGrid();
        SetViewContent();
        SetSaveBtnPos();
        // Keeps the add button last after the new card is appended.
        addRecommendWorkBtn.transform.SetAsLastSibling();
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
        {
            // The selection card's Button is disabled only after the panel has faded out.
            go.GetComponent<Button>().enabled = false;
            workSelectPanel.SetActive(false);
        });
    }
    private void OnDeleteRecommendWorkBtnClick(GameObject go)
    {
        // go is the Delete button; its parent is the card, whose index marks the first card that
        // must slide up.
        int index = go.transform.parent.GetSiblingIndex();

        if (!isFirstSelect)
        {
            // Only once the selection grid exists is there a matching card to unlock; GetWorkByID
            // returns null when no id matches.
            GameObject clickObj = GetWorkByID(dicRecommendWorks[go.transform.parent.gameObject]);
            clickObj.transform.Find("UnableSelectFlag").gameObject.SetActive(false);
            UIClickListener.Get(clickObj).ClickHandler = OnWorkClick;
            clickObj.GetComponent<Button>().enabled = true;


        }
        dicRecommendWorks.Remove(go.transform.parent.gameObject);
        if (recommendWorksGrid.childCount <= 1)
        {
            // DestroyImmediate, unlike Destroy, takes effect before the next lines, so childCount
            // and the sizes below already leave the card out.
            DestroyImmediate(go.transform.parent.gameObject);
            SetViewContent();
            SetRecommendedWorksGrid();
        }
        else
        {
            // The layout is paused so the cards after the removed one can tween into place instead
            // of jumping.
            recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = false;
            DestroyImmediate(go.transform.parent.gameObject);
            // Example: with [A, B, C, add] and B deleted, the children are [A, C, add] and i runs
            // 1..2, moving C and the add button up 333.34.
            for (int i = index; i < recommendWorksGrid.childCount; i++)
            {
                if (i == recommendWorksGrid.childCount - 1)
                {
                    // Only the last child's tween re-enables the layout and resizes, so this
                    // happens once after every card has moved.
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, 0.5f).OnComplete(delegate ()
                    {
                        recommendWorksGrid.GetComponent<GridLayoutGroup>().enabled = true;
                        SetViewContent();
                        SetRecommendedWorksGrid();
                    });
                }
                else
                {
                    recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().DOAnchorPosY(recommendWorksGrid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + 333.34f, 0.5f);
                }
            }
        }
    }
    private void OnAddRecommendWorkBtnClick(GameObject go)
    {
        if (myHousePlans == null || myHousePlans.Count < 1)
        {
            MessageBoxView.DisplayWithContent("提示", "暂无可以添加的设计作品");
            return;
        }
        // The add button counts as a child, so six children means five works.
        if (recommendWorksGrid.childCount >= 6)
        {
            MessageBoxView.DisplayWithContent("提示", "最多添加5个推荐作品");
            return;
        }
        workSelectPanel.SetActive(true);
        workSelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
        // Later clicks show the existing grid again; its cards are kept current by OnWorkClick and
        // delete.
        if (isFirstSelect)
        {
            for (int i = 0; i < myHousePlans.Count; i++)
            {
                Transform t = InstantiateTemplate(recommendWorkTemplate, workSelectGrid);
                UIClickListener.Get(t.gameObject).ClickHandler += OnWorkClick;
                dicAllWorks.Add(t.gameObject, myHousePlans[i].Id);
                RawImage rawImage = t.Find("RawImage").GetComponent<RawImage>();
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, myHousePlans[i].Thumb, rawImage, false, null, PlaceHolderType.X4x3);

                // A plan whose CityId matches no city shows "未知".
                City city = ConfigHelper.Citys.Find(x => x.Id == myHousePlans[i].CityId);
                string cityName = string.Empty;
                if (city != null)
                {
                    cityName = city.Name;
                }

                t.Find("Title").GetComponent<Text>().text = myHousePlans[i].Name;
                t.Find("Location").GetComponent<Text>().text = cityName == string.Empty ? "未知" : cityName;
                t.Find("HouseType").GetComponent<Text>().text = myHousePlans[i].HouseLayoutName;
                t.Find("Area").GetComponent<Text>().text = myHousePlans[i].InnerArea + "㎡";
                t.Find("DetailDescribe").GetComponent<Text>().text = myHousePlans[i].Description;
                t.Find("Delete").gameObject.SetActive(false);
                // Already recommended plans are locked with the blue "已推荐" flag; otherwise
                // AccessLevel 1 locks them with the orange "方案保密" flag.
                if (IsRecommendWork(myHousePlans[i].Id))
                {
                    t.Find("UnableSelectFlag").gameObject.SetActive(true);
                    t.Find("UnableSelectFlag").GetComponent<Image>().sprite = blueBg.sprite;
                    t.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "已推荐";
                    UIClickListener.Get(t.gameObject).ClickHandler = null;
                    t.GetComponent<Button>().enabled = false;
                }
                else if (myHousePlans[i].AccessLevel == 1)
                {
                    t.Find("UnableSelectFlag").gameObject.SetActive(true);
                    t.Find("UnableSelectFlag").GetComponent<Image>().sprite = orangeBg.sprite;
                    t.Find("UnableSelectFlag/Text").GetComponent<Text>().text = "方案保密";
                    UIClickListener.Get(t.gameObject).ClickHandler = null;
                    t.GetComponent<Button>().enabled = false;
                }
            }
            SetSelectViewGrid();
            SetSelectViewContent();
            isFirstSelect = false;
        }
    }
    /// <summary>
    /// Linear search over the selection cards; returns null when no card has that plan id.
    /// </summary>
    private GameObject GetWorkByID(string id)
    {
        GameObject work = null;
        foreach (var item in dicAllWorks)
        {
            if (item.Value == id)
            {
                work = item.Key;
                break;
            }
        }
        return work;
    }
    /// <summary>
    /// True when any recommended card already holds this plan id.
    /// </summary>
    private bool IsRecommendWork(string id)
    {
        bool b = false;
        foreach (var item in dicRecommendWorks)
        {
            if (item.Value == id)
            {
                b = true;
                break;
            }
        }
        return b;
    }
    private Transform InstantiateTemplate(GameObject template, Transform parent)
    {
        GameObject go = GameObject.Instantiate(template);
        go.transform.SetParent(parent, false);
        // Activated because the clone takes the template's active state.
        go.gameObject.SetActive(true);
        return go.transform;
    }
    private void SetRecommendedWorksGrid()
    {
        // 261 per child, the add button included: 3 children give a height of 783.
        recommendWorksGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(1867.5f, recommendWorksGrid.childCount * 261f);
    }
    private void SetViewContent()
    {
        // Counts only cards: 3 children (2 cards and the add button) give 2 * 290 + 1336 = 1916.
        viewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(1868, (recommendWorksGrid.childCount - 1) * 290 + 1336);
    }
    private void SetSaveBtnPos()
    {
    }
    private void SetSelectViewGrid()
    {
        // Height is 290 per selection card, e.g. 4 cards give 1160.
        workSelectGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(1320f, workSelectGrid.childCount * 290f);
        Debug.Log("选择面板的Grid 尺寸：" + workSelectGrid.childCount * 248f + "数量：" + workSelectGrid.childCount);
    }
    private void SetSelectViewContent()
    {
        // Up to four cards keep 1048; six cards give 1110 + 2.5 * 287 = 1827.5.
        workSelectViewContent.GetComponent<RectTransform>().sizeDelta = (workSelectGrid.childCount <= 4) ? new Vector2(1577f, 1048) : new Vector2(1577f, 1110 + (workSelectGrid.childCount - 3.5f) * 287f);
    }
    private void SetUIClickEvent()
    {
        UIClickListener.Get(addRecommendWorkBtn).ClickHandler = OnAddRecommendWorkBtnClick;
        UIClickListener.Get(cancelSelectWorkBtn).ClickHandler = OnCancelSelectWorkBtnClick;
        UIClickListener.Get(submitBtn).ClickHandler = OnSubmitBtnClick;
        // Each mask image takes the first click, focuses its field, then stops catching raycasts
        // so later clicks reach the field; onEndEdit turns the mask back on.
        UIClickListener.Get(nameInputMask.gameObject).ClickHandler = (go) =>
        {
            homeName.ActivateInputField();
            nameInputMask.raycastTarget = false;
        };
        homeName.onEndEdit.AddListener((s) =>
        {
            nameInputMask.raycastTarget = true;
        });
        UIClickListener.Get(introductionInputMask.gameObject).ClickHandler = (go) =>
        {
            selfIntroduction.ActivateInputField();
            introductionInputMask.raycastTarget = false;
        };
        selfIntroduction.onEndEdit.AddListener((s) =>
        {
            introductionInputMask.raycastTarget = true;
        });
        UIClickListener.Get(conceptInputMask.gameObject).ClickHandler = (go) =>
        {
            designConcept.ActivateInputField();
            conceptInputMask.raycastTarget = false;
        };
        designConcept.onEndEdit.AddListener((s) =>
        {
            conceptInputMask.raycastTarget = true;
        });
        selfIntroduction.onValueChanged.AddListener((s) =>
        {
            // Shows the current length against the limit, e.g. 42 characters give "42/300".
            introductionWordCount.text = s.Length + "/300";
        });
        designConcept.onValueChanged.AddListener((s) =>
        {
            conceptWordCount.text = s.Length + "/100";
        });
    }
}
