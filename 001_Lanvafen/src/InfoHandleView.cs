/*
 * Drives a form for adding or editing a goods entry: name, brand, category pairs, style, color,
 * size, tags, a preview picture and an uploaded model file. Setup builds the style, color and
 * category widgets from ConfigHelper.Category and starts async fetches of the user's brands and
 * tags; in modify mode it also fetches the existing entry and fills the fields from the response.
 * Category and tag rows live in two grids whose last child is kept as an add placeholder, and the
 * Adjust methods resize grids and scroll content from child counts after each change. File picks
 * go through a shared file browser back to TakePhotoFinished, and submit validates the fields
 * before sending them through APIHelper.AddGoods.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mode comes from operatingType, which WhenStart compares with InfoHandleOperatingType values,
/// so it and oldGoodID have to be assigned before start-up runs.
/// </summary>
public class InfoHandleView : PersonalNextView
{
    public GameObject submitButton;
    public GridLayoutGroup styleGrid;
    public GridLayoutGroup toneGrid;
    public GridLayoutGroup classifyGrid;
    public GameObject authorityBar;
    public InputField nameInputField;
    public InputField brandInputField;
    public InputField lengthInputField;
    public InputField widthInputField;
    public InputField heightInputField;
    public GameObject viewContent;
    public ScrollRect viewScrollRect;
    public GameObject selectImageButton;
    public GameObject selectFileButton;
    public RawImage rawImage;
    public GameObject searchList;
    public GameObject createButton;
    public Text viewTitle;

    public GameObject notUploadPictureBg;
    public GameObject notUploadModelBg;
    public GameObject uploadedModelBg;
    public GameObject uploadSlider;

    public GameObject tagGrid;
    string[] tagArr;
    List<string> myTags = new List<string>();

    /// <summary>
    /// Maximum length of a new tag; both the live check and the end-of-edit check in
    /// OnAddTagOfSelectTagView compare against it.
    /// </summary>
    int tagCharLimit = 6;
    /// <summary>
    /// Tag texts toggled on in the tag popup; filled by OnTagClickOfSelectTagView without
    /// duplicates and emptied once OnConfirmButtonClickOfTagView has turned them into rows.
    /// </summary>
    List<string> addTagList = new List<string> { };

    string currentSelectedSecondCategory = string.Empty;
    /// <summary>
    /// Second-level category ids in the order they were chosen; GetCategorysID joins them for
    /// submit, and a duplicate id is never added.
    /// </summary>
    List<int> selectedCategorys = new List<int>();
    /// <summary>
    /// Maps each filled classify row to its category id so OnRemoveButtonClick can drop the
    /// matching id from selectedCategorys.
    /// </summary>
    Dictionary<GameObject, int> categorysDic = new Dictionary<GameObject, int>();
    string ImageSuffix = string.Empty;

    /// <summary>
    /// Compared with InfoHandleOperatingType values; add-mode submit also passes it as the first
    /// AddGoods argument.
    /// </summary>
    public int operatingType;
    public int oldGoodID;
    ToggleButton[] styleTBS;
    ToggleButton[] toneTBS;
    ToggleButton[] authorityTBS;
    /// <summary>
    /// 0 for the picture button and 1 for the model button, taken from fileBrowserDic in SelectFile
    /// and read again when the browser calls TakePhotoFinished.
    /// </summary>
    int fileBrowserType = -1;
    /// <summary>
    /// Brand name to BrandId; submit sends -1 when the brand field text is not a key here.
    /// </summary>
    Dictionary<string, int> ownBrandDic = new Dictionary<string, int>();
    List<string> ownBrandList = new List<string>();
    int selectedStyleID = 0;
    int selectedColorID = 0;
    string currentSelectedFirstCategory = string.Empty;
    byte[] imageFileByte;
    byte[] modelFileByte;
    Dictionary<GameObject, int> fileBrowserDic;

    List<string> suggests = new List<string>();
    /// <summary>
    /// Result labels under searchList, each wired to OnResultItemClick once during setup.
    /// </summary>
    Text[] labels;

    /// <summary>
    /// Underscore-joined tag string of the entry being edited, set only by the detail callback in
    /// ShowOldGoodInfo.
    /// </summary>
    string oldTags;
    /// <summary>
    /// Set once a new picture is picked; in modify mode it decides whether submit sends the new
    /// bytes or the old imageLink.
    /// </summary>
    bool isPictureChanged;
    string imageLink;
    string modelLink;
    /// <summary>
    /// Written by the upload progress callback and polled by Update to drive the slider.
    /// </summary>
    float uploadProgress;
    bool isUploadingModel;
    /// <summary>
    /// Content height before any rows are added; AdjustContentView adds row heights to this rather
    /// than to the current height.
    /// </summary>
    float baseContentHeight;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        // Read before any rows are instantiated so the stored height excludes dynamic classify and
        // tag rows.
        baseContentHeight = viewContent.GetComponent<RectTransform>().sizeDelta.y;

        // Both buttons share SelectFile, so this lookup is how it tells a picture pick (0) from a
        // model pick (1).
        fileBrowserDic = new Dictionary<GameObject, int>();
        fileBrowserDic.Add(selectImageButton, 0);
        fileBrowserDic.Add(selectFileButton, 1);

        // Starts an async fetch; brand suggestions stay empty until the response fills ownBrandDic
        // and ownBrandList.
        CacheMyBrands();

        // Must run before the GetComponentsInChildren calls below, which only find toggle buttons
        // that already exist in the grids.
        ShowStyleAndToneClassify();

        styleTBS = styleGrid.transform.GetComponentsInChildren<ToggleButton>();
        toneTBS = toneGrid.transform.GetComponentsInChildren<ToggleButton>();

        // The groups are not stored; they are created over the toggle arrays and kept only through
        // whatever those buttons hold.
        MyToggleGroup sgroup = new MyToggleGroup(styleTBS);
        MyToggleGroup tgroup = new MyToggleGroup(toneTBS);
        // The inactive flag also collects labels that are currently hidden, so every slot of the
        // list is wired even while searchList is off.
        labels = searchList.GetComponentsInChildren<Text>(true);

        for (int i = 0; i < labels.Length; i++)
        {
            UIClickListener.Get(labels[i].gameObject).ClickHandler += OnResultItemClick;
        }

        searchList.gameObject.SetActive(false);

        (brandInputField as InputFieldFocus).OnFocus = OnPointFocus;
        // Each keystroke in the brand field refilters the suggestion list through
        // OnBrandInputChanged.
        brandInputField.onValueChanged.AddListener(OnBrandInputChanged);

        for (int i = 0; i < authorityBar.transform.childCount; i++)
        {
            authorityTBS = authorityBar.GetComponentsInChildren<ToggleButton>();
            MyToggleGroup group = new MyToggleGroup(authorityTBS);
        }

        UIClickListener.Get(selectImageButton).ClickHandler = SelectFile;
        UIClickListener.Get(selectFileButton).ClickHandler = SelectFile;
        UIClickListener.Get(submitButton).ClickHandler = OnSubmitClick;

        // Opening the create-brand view hides this form once the new view is shown.
        UIClickListener.Get(createButton).ClickHandler += delegate (GameObject go)
        {
            UIManager.Instance.ShowUI(UIType.CreateBrandView, delegate ()
            {
                UIManager.Instance.HideUI(UIType.InfoHandleView);
            });
        };
    }
    protected override void WhenStart()
    {
        base.WhenStart();
        // The slider stays hidden until TakePhotoFinished starts a model upload and Update sees
        // progress.
        uploadSlider.SetActive(false);

        if (operatingType == (int)InfoHandleOperatingType.OperatingType_Add)
        {
            rawImage.gameObject.SetActive(false);
            notUploadPictureBg.SetActive(true);
            notUploadModelBg.SetActive(true);
            uploadedModelBg.SetActive(false);

            // Add mode starts with a single empty classify row acting as the add placeholder,
            // which OnTagButtonClick later fills.
            GameObject singleItem = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
            singleItem.transform.SetParent(classifyGrid.transform, false);
            ShowAddButtonOfTag(singleItem.transform);

            UIClickListener.Get(singleItem.GetComponentInChildren<Button>().gameObject).ClickHandler = OnAddClassifyButtonClick;
        }

        if (operatingType == (int)InfoHandleOperatingType.OperatingType_Modify)
        {
            // Modify mode assumes a picture and model already exist, so the uploaded visuals show
            // before the detail data arrives.
            rawImage.gameObject.SetActive(true);
            notUploadPictureBg.SetActive(false);
            notUploadModelBg.SetActive(false);
            uploadedModelBg.SetActive(true);

            ShowOldGoodInfo();
        }

        // In modify mode the tags are shown from the detail callback, once oldTags is set.
        if (operatingType != (int)InfoHandleOperatingType.OperatingType_Modify)
        {
            ShowGoodTag(oldTags);
        }
        // The tag list is fetched asynchronously; until it returns, the tag popup lists no
        // existing tags.
        CacheMyTags();
    }

    private void Update()
    {
        // Progress is written by a callback and consumed here, so slider updates and the switch to
        // the uploaded state happen on the frame loop.
        if (isUploadingModel)
        {
            uploadSlider.SetActive(true);
            uploadSlider.GetComponent<Slider>().value = uploadProgress;
            // Only an exact value of 1 ends the upload display; any other value keeps the slider
            // showing.
            if (uploadProgress == 1)
            {
                uploadSlider.SetActive(false);
                notUploadModelBg.SetActive(false);
                uploadedModelBg.SetActive(true);
                isUploadingModel = false;
            }
        }

        // While the suggestion list is open, a mouse press that hits neither the brand field nor
        // the list closes it.
        if (searchList.activeSelf && Input.GetMouseButton(0))
        {
            if (!UIUtility.IsHitUI(brandInputField.transform))
            {
                UIUtility.IsHitUI(searchList.transform, null, () =>
                {
                    searchList.SetActive(false);
                });
            }
        }
    }

    public void OnSubmitClick(GameObject gameObject)
    {
        #region Default
        // Checks run in order name, categories, size, model link, and the first failure shows its
        // message and stops the submit.
        if (string.IsNullOrEmpty(nameInputField.text))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Name_Not_Null);
            return;
        }
        if (string.IsNullOrEmpty(GetCategorysID()))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Select_Style);
            return;
        }
        // Each size must parse as an int and be above zero; for example "0", "-3", "" or "2.5" in
        // any field fails the check.
        int length = 0;
        int width = 0;
        int height = 0;
        if (!int.TryParse(lengthInputField.text, out length) ||
            !int.TryParse(widthInputField.text, out width) ||
            !int.TryParse(heightInputField.text, out height) ||
            length <= 0 ||
            width <= 0 ||
            height <= 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Fill_Effect_Size);
            return;
        }
        // modelLink is set only by a successful upload in TakePhotoFinished or by the detail
        // response in modify mode.
        if (string.IsNullOrEmpty(modelLink))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Model_Not_Uploads);
            return;
        }
        #endregion

        if (operatingType == (int)InfoHandleOperatingType.OperatingType_Add)
        {
            // Add mode sends imageFileByte and ImageSuffix as picked, without an old link, and the
            // brand id falls back to -1 when the typed name is not one of the user's brands.
            APIHelper.DoWaiting();

            APIHelper.AddGoods(
            operatingType,
             nameInputField.text,
             GetCategorysID(),
             selectedStyleID,
             selectedColorID,
             length,
             width,
             height,
             modelLink,
              null,
              String.Empty,
             String.Empty,
             imageFileByte,
             ImageSuffix,
                (int)AuthorityType.PUBLIC,
             ownBrandDic.ContainsKey(brandInputField.text) ? ownBrandDic[brandInputField.text] : -1,
                String.Empty,
  1,
             delegate (OwnGoodsDetail result, HTTPStatus status)
             {
                if (status == HTTPStatus.OK)
                    {
                        // On success the form closes back to the previous UI; on any other status
                        // the form stays open.
                        UIManager.Instance.BackUI();
                    }
                }
           );
        }
        else if (operatingType == (int)InfoHandleOperatingType.OperatingType_Modify)
        {
            // isOldGoodInfoChanged returns true unconditionally, so every modify submit reaches
            // AddGoods.
            if (isOldGoodInfoChanged())
            {
                APIHelper.DoWaiting();

                // Modify mode sends oldGoodID first; with an unchanged picture it passes the old
                // imageLink and no bytes, and after a new pick it passes the bytes and suffix with
                // an empty link.
                APIHelper.AddGoods(
                oldGoodID,
                 nameInputField.text,
                 GetCategorysID(),
                 selectedStyleID,
                 selectedColorID,
                 length,
                 width,
                 height,
                 modelLink,
                  null,
                  String.Empty,
                 isPictureChanged ? String.Empty : imageLink,
                 isPictureChanged ? imageFileByte : null,
                 isPictureChanged ? ImageSuffix : String.Empty,
                    (int)AuthorityType.PUBLIC,
                 ownBrandDic.ContainsKey(brandInputField.text) ? ownBrandDic[brandInputField.text] : -1,
                    String.Empty,
      1,
                 delegate (OwnGoodsDetail result, HTTPStatus status)
                 {
                    if (status == HTTPStatus.OK)
                        {
                            UIManager.Instance.BackUI();
                        }
                   });
            }
        }
        else if (operatingType == (int)InfoHandleOperatingType.OperatingType_Inspect)
        {
            // Inspect mode has nothing to send.
            return;
        }
    }

    public void OnCloseBrandButtonClick(GameObject go)
    {
        Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
    }

    public void OnAddClassifyButtonClick(GameObject go)
    {
        // Clearing this means a later OnTagButtonClick only proceeds on the text of the button
        // actually pressed.
        currentSelectedSecondCategory = string.Empty;

        // Builds a fresh popup on each click, with one row per first-level category and a button
        // per second-level entry, all joined into one toggle group.
        GameObject brandSelectView = Instantiate(Resources.Load("UI/Prefabs/BrandSelectView")) as GameObject;
        UIClickListener.Get(brandSelectView.transform.Find("Close").gameObject).ClickHandler = OnCloseBrandButtonClick;
        brandSelectView.transform.SetParent(this.gameObject.transform, false);

        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            // Reset per row, so each row lays its buttons out left to right starting from this x.
            float anchoredPosition_X = 199.5f;

            GameObject brandSelectSingleItem = Instantiate(Resources.Load("UI/Prefabs/BrandSelectSingleItem")) as GameObject;
            brandSelectSingleItem.transform.SetParent(brandSelectView.transform.Find("BrandSelectView/Grid"), false);
            brandSelectSingleItem.transform.Find("FirstLevelButton/Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;

            for (int j = 0; j < ConfigHelper.Category.Categorys[i].SecondLevels.Count; j++)
            {
                var secondLabelTextLength = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name.Length;

                GameObject secondLevelButton = Instantiate(Resources.Load("UI/Prefabs/SecondLevelButton")) as GameObject;
                secondLevelButton.GetComponentInChildren<Text>().text = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;
                secondLevelButton.transform.SetParent(brandSelectSingleItem.transform, false);

                // Width is 58 plus 31 per character; the int division halves it before it becomes
                // a float. For a 3-character name, (58 + 93) / 2 = 75 rather than 75.5.
                float tempWidth = (58 + secondLabelTextLength * 31) / 2;
                // The x advances by a 26 gap plus half the width to reach this button's centre,
                // then by the other half after placement. With a 2-character first button: 199.5 +
                // 26 + 60 = 285.5 for its centre, then 345.5 for the next start.
                anchoredPosition_X = anchoredPosition_X + 26f + tempWidth;
                secondLevelButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPosition_X, 0.0f);
                anchoredPosition_X = anchoredPosition_X + tempWidth;

                // The size uses the same 58 + 31 per character formula, without halving, so the
                // spacing above matches the button's actual width.
                secondLevelButton.GetComponent<RectTransform>().sizeDelta = new Vector2(
                     58 + secondLabelTextLength * 31,
                     58f
                 );
                secondLevelButton.GetComponent<ToggleButton>().ClickAction = OnTagButtonClick;
            }
        }

        ToggleButton[] brandSelectViewTBAs = brandSelectView.GetComponentsInChildren<ToggleButton>();
        MyToggleGroup brandSelectViewTBG = new MyToggleGroup(brandSelectViewTBAs);
    }

    public void OnTagButtonClick(GameObject go)
    {
        // The chosen pair is read back from the button label and its row's FirstLevelButton label,
        // then resolved to ids by name.
        currentSelectedSecondCategory = go.GetComponentInChildren<Text>().text;
        currentSelectedFirstCategory = go.transform.parent.Find("FirstLevelButton").GetComponentInChildren<Text>().text;

        Transform brandSelectTrans = go.GetComponentInParent<BrandSelectView>().transform;
        // Disabling raycasts stops further clicks on the popup during its 0.3 second fade, after
        // which it is destroyed.
        brandSelectTrans.GetComponent<CanvasGroup>().blocksRaycasts = false;

        brandSelectTrans.GetComponent<CanvasGroup>().DOFade(0.0f, 0.30f).OnComplete(delegate ()
        {
            Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
        }).Play();

        if (currentSelectedSecondCategory != string.Empty)
        {
            FirstLevel selectedFirstLevel = ConfigHelper.Category.Categorys.Find(m => m.Name == currentSelectedFirstCategory);
            SecondLevel selectedSecondLevel = selectedFirstLevel.SecondLevels.Find(m => m.Name == currentSelectedSecondCategory);
            // Picking a category already in the list closes the popup without adding a second row.
            if (selectedCategorys.Contains(selectedSecondLevel.Id))
            {
                return;
            }

            selectedCategorys.Add(selectedSecondLevel.Id);

            // The last child is the add placeholder; it becomes the filled row, and a new
            // placeholder is appended after it.
            GameObject go1 = classifyGrid.transform.GetChild(classifyGrid.transform.childCount - 1).gameObject;
            ShowRemoveButtonOfTag(go1.transform);
            go1.GetComponentInChildren<Text>().text = currentSelectedFirstCategory + "-" + currentSelectedSecondCategory;

            GameObject singleItem = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
            singleItem.transform.SetParent(classifyGrid.transform, false);
            ShowAddButtonOfTag(singleItem.transform);
            // After the append the filled row is second to last, which is why the key is taken at
            // childCount - 2.
            categorysDic.Add(classifyGrid.transform.GetChild(classifyGrid.transform.childCount - 2).gameObject, selectedSecondLevel.Id);

            AdjustClassifyView();
            AdjustTagPosition();
            AdjustContentView();
        }

    }

    public void OnRemoveButtonClick(GameObject go)
    {
        // The remove button sits inside its row, so the parent is the key used in categorysDic.
        selectedCategorys.Remove(categorysDic[go.transform.parent.gameObject]);
        // Immediate destruction drops the row from childCount before the Adjust calls below read
        // it; a deferred Destroy would still be counted.
        DestroyImmediate(go.transform.parent.gameObject);

        AdjustClassifyView();
        AdjustTagPosition();
        AdjustContentView();
    }

    void OnResultItemClick(GameObject go)
    {
        // The no-match placeholder label, as written by OnBrandInputChanged, maps to an empty
        // brand rather than being copied into the field.
        brandInputField.text = go.GetComponent<Text>().text == "无" ? string.Empty : go.GetComponent<Text>().text;
        searchList.SetActive(false);
    }

    void OnBrandInputChanged(string key)
    {
        // Substring match over the user's brand names; an empty key matches every name.
        suggests = ownBrandList.FindAll(m => m.Contains(key));

        // At most 10 suggestions are shown; with 14 matches, labels 0 to 9 get the first ten and
        // the rest are hidden.
        int suggestCount = suggests.Count > 10 ? 10 : suggests.Count;
        Text[] labels = searchList.GetComponentsInChildren<Text>(true);
        // With no match, only the first label stays visible, holding the placeholder text.
        if (suggestCount == 0)
        {
            labels[0].gameObject.SetActive(true);
            labels[0].text = "无";
            for (int i = 1; i < labels.Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < suggestCount; i++)
            {
                labels[i].gameObject.SetActive(true);
                labels[i].text = suggests[i];
            }
            for (int i = suggestCount; i < labels.Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
    }

    void OnPointFocus()
    {
        searchList.SetActive(true);
        // Focus shows the first ten brands unfiltered, whatever the field currently contains.
        int suggestCount = ownBrandList.Count > 10 ? 10 : ownBrandList.Count;
        Text[] labels = searchList.GetComponentsInChildren<Text>(true);
        if (suggestCount == 0)
        {
            labels[0].gameObject.SetActive(true);

            for (int i = 1; i < labels.Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < suggestCount; i++)
            {
                labels[i].gameObject.SetActive(true);
                labels[i].text = ownBrandList[i];
            }
            for (int i = suggestCount; i < labels.Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Style and tone items share one component type; each handler reads only the id field set for
    /// its own grid in ShowStyleAndToneClassify.
    /// </summary>
    public void OnStyleButtonClick(GameObject go)
    {
        selectedStyleID = go.GetComponent<InfoViewStyleSingleItem>().styleID;
    }

    public void OnToneButtonClick(GameObject go)
    {
        selectedColorID = go.GetComponent<InfoViewStyleSingleItem>().toneID;
    }

    void OnSelectTagButtonClick(GameObject go)
    {
        // The popup lists every cached tag as a toggle and ends with an add entry whose background
        // alpha is set to 0.
        GameObject tagSelectView = Instantiate(Resources.Load("UI/Prefabs/TagSelectView")) as GameObject;
        tagSelectView.transform.SetParent(this.viewScrollRect.transform, false);

        UIClickListener.Get(tagSelectView.transform.Find("CancelButton").gameObject).ClickHandler = OnCancelButtonClickOfTagView;
        UIClickListener.Get(tagSelectView.transform.Find("ConfirmButton").gameObject).ClickHandler = OnConfirmButtonClickOfTagView;

        for (int i = 0; i < myTags.Count; i++)
        {
            GameObject singleTagToggle = Instantiate(Resources.Load("UI/Prefabs/TagOfTagSelectView")) as GameObject;
            singleTagToggle.transform.SetParent(tagSelectView.transform.Find("ScrollView/Grid"), false);
            singleTagToggle.transform.Find("Content").GetComponent<Text>().text = myTags[i];
            singleTagToggle.GetComponent<ToggleButton>().ClickAction += OnTagClickOfSelectTagView;
        }

        GameObject singleTag = Instantiate(Resources.Load("UI/Prefabs/TagItem")) as GameObject;
        singleTag.transform.SetParent(tagSelectView.transform.Find("ScrollView/Grid"), false);
        singleTag.transform.Find("DeleteTagButton").gameObject.SetActive(false);
        Color temp = singleTag.GetComponent<Image>().color;
        singleTag.GetComponent<Image>().color = new Color(temp.r, temp.g, temp.b, 0);
        singleTag.transform.Find("AddTagButton").gameObject.SetActive(true);
        UIClickListener.Get(singleTag.transform.Find("AddTagButton").gameObject).ClickHandler = OnAddTagOfSelectTagView;

        // The grid is resized after all items exist so its height matches the final count.
        AdjustTagSelectView(tagSelectView.transform.Find("ScrollView/Grid").gameObject);
    }

    void OnConfirmButtonClickOfTagView(GameObject go)
    {
        // With nothing toggled the confirm press does nothing.
        if (addTagList.Count == 0)
        {
            return;
        }

        // Runs addTagList.Count + 1 times: the first pass fills the existing add placeholder,
        // middle passes append filled rows, and the last pass appends a new placeholder. For
        // ["a","b"]: placeholder becomes "a", a row "b" is added, then a new placeholder.
        for (int i = 0; i < addTagList.Count + 1; i++)
        {
            if (i == 0)
            {
                Transform singleTag0 = tagGrid.transform.GetChild(tagGrid.transform.childCount - 1);

                GameObject add = singleTag0.Find("Add").gameObject;
                GameObject remove = singleTag0.Find("Remove").gameObject;
                Text text = singleTag0.Find("SelectText").GetComponent<Text>();
                add.SetActive(false);
                remove.SetActive(true);
                text.text = addTagList[i];

                UIClickListener.Get(remove).ClickHandler = OnRemoveTagButtonClick;
            }
            else
            {
                GameObject singleTag = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
                singleTag.transform.SetParent(tagGrid.transform, false);

                if (i == addTagList.Count)
                {
                    GameObject add = singleTag.transform.Find("Add").gameObject;
                    GameObject remove = singleTag.transform.Find("Remove").gameObject;
                    Text text = singleTag.transform.Find("SelectText").GetComponent<Text>();
                    add.SetActive(true);
                    remove.SetActive(false);
                    text.text = "选择";

                    UIClickListener.Get(add).ClickHandler = OnSelectTagButtonClick;
                }
                else
                {
                    GameObject add = singleTag.transform.Find("Add").gameObject;
                    GameObject remove = singleTag.transform.Find("Remove").gameObject;
                    Text text = singleTag.transform.Find("SelectText").GetComponent<Text>();
                    add.SetActive(false);
                    remove.SetActive(true);
                    text.text = addTagList[i];

                    UIClickListener.Get(remove).ClickHandler = OnRemoveTagButtonClick;
                }
            }
        }

        // Cleared so the next popup starts from no selection.
        addTagList.Clear();
        AdjustHomeTagView();
        AdjustContentView();
    }
    void OnCancelButtonClickOfTagView(GameObject go)
    {
        Destroy(go.transform.parent.gameObject);
    }

    void OnAddTagOfSelectTagView(GameObject go)
    {
        // The button is a child of an InputField item; hiding it and enabling the field turns the
        // add entry into a text box.
        go.gameObject.SetActive(false);

        var currentInputField = go.transform.parent.GetComponent<InputField>();
        currentInputField.interactable = true;
        currentInputField.ActivateInputField();

        // Removed first so pressing add again does not stack a second set of handlers on the same
        // field.
        currentInputField.onValueChanged.RemoveAllListeners();
        currentInputField.onEndEdit.RemoveAllListeners();
        //标签字数限制
        currentInputField.onValueChanged.AddListener(delegate (string currentStr)
        {
            // Warns while typing once the text passes tagCharLimit, refocusing the field when the
            // message closes; the over-limit text stays in the field.
            if (currentInputField.text.Length > tagCharLimit)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimit + "个以内！", "确定", null, null, delegate ()
                {
                    currentInputField.ActivateInputField();
                });
            }
        });

        currentInputField.onEndEdit.AddListener(delegate (string s)
        {
            // Ending the edit with empty text restores the add button and sends nothing.
            if (currentInputField.text == string.Empty)
            {
                go.gameObject.SetActive(true);
                return;
            }
            if (currentInputField.text.Length > tagCharLimit)
            {
                MessageBoxView.DisplayWithContent("提示", "标签字数限:" + tagCharLimit + "个以内！", "确定", null, null, delegate ()
                {
                    currentInputField.ActivateInputField();
                });
                return;
            }

            APIHelper.DoWaiting();
            // The tag is created on the server first; the local toggle is added only when that
            // call returns OK.
            APIHelper.AddTag(currentInputField.text, 0, delegate (Lanvafen.MelvoVio.Models.TagItem result, HTTPStatus status)
            {
                if (status == HTTPStatus.OK)
                {
                    currentInputField.GetComponent<InputField>().interactable = false;

                    GameObject singleTagToggle = Instantiate(Resources.Load("UI/Prefabs/TagOfTagSelectView")) as GameObject;
                    singleTagToggle.transform.SetParent(currentInputField.transform.parent, false);
                    // After SetParent the new toggle is last; moving it to childCount - 2 places
                    // it just before the add entry, which stays last.
                    singleTagToggle.transform.SetSiblingIndex(currentInputField.transform.parent.childCount - 2);
                    singleTagToggle.GetComponent<ToggleButton>().ClickAction += OnTagClickOfSelectTagView;
                    singleTagToggle.transform.Find("Content").GetComponent<Text>().text = currentInputField.text;

                    // The field is cleared and locked and its add button shown again, returning
                    // the entry to its initial state.
                    currentInputField.text = string.Empty;
                    currentInputField.interactable = false;
                    currentInputField.gameObject.transform.Find("AddTagButton").gameObject.SetActive(true);

                    AdjustTagSelectView(currentInputField.transform.parent.gameObject);
                }
            });
        });

        // go's grandparent is the popup grid, resized for the entry that just became editable.
        AdjustTagSelectView(go.transform.parent.parent.gameObject);
    }
    void OnTagClickOfSelectTagView(GameObject go)
    {
        ToggleButton tempGo = go.GetComponent<ToggleButton>();

        // isActive holds the toggle state after the click, so it decides whether the tag text
        // joins or leaves addTagList.
        if (tempGo.isActive)
        {
            Debug.Log("true");
            if (!addTagList.Contains(go.transform.Find("Content").GetComponent<Text>().text))
            {
                addTagList.Add(go.transform.Find("Content").GetComponent<Text>().text);
            }
        }
        else
        {
            Debug.Log("false");
            if (addTagList.Contains(go.transform.Find("Content").GetComponent<Text>().text))
            {
                addTagList.Remove(go.transform.Find("Content").GetComponent<Text>().text);
            }
        }
    }

    void ShowStyleAndToneClassify()
    {
        // Items are created in config order, so styleTBS[i] and toneTBS[i] line up with Styles[i]
        // and Colors[i], which ShowOldGoodInfo relies on when replaying the saved choices.
        for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
        {
            GameObject singleItem = Instantiate(Resources.Load("UI/Prefabs/InfoViewStyleSingleItem")) as GameObject;
            singleItem.transform.SetParent(styleGrid.transform, false);
            singleItem.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Styles[i].Name;
            singleItem.GetComponent<InfoViewStyleSingleItem>().styleID = ConfigHelper.Category.Styles[i].Id;
            singleItem.GetComponent<ToggleButton>().ClickAction += OnStyleButtonClick;
        }

        for (int i = 0; i < ConfigHelper.Category.Colors.Count; i++)
        {
            GameObject singleItem = Instantiate(Resources.Load("UI/Prefabs/InfoViewStyleSingleItem")) as GameObject;
            singleItem.transform.SetParent(toneGrid.transform, false);
            singleItem.transform.Find("Text").GetComponent<Text>().text = ConfigHelper.Category.Colors[i].Name;
            singleItem.GetComponent<InfoViewStyleSingleItem>().toneID = ConfigHelper.Category.Colors[i].Id;
            singleItem.GetComponent<ToggleButton>().ClickAction += OnToneButtonClick;
        }
    }
    /// <summary>
    /// Turns a classify row into a filled entry whose remove button calls OnRemoveButtonClick.
    /// </summary>
    public void ShowRemoveButtonOfTag(Transform trs)
    {
        trs.Find("Text").gameObject.SetActive(true);
        trs.Find("Remove").gameObject.SetActive(true);
        trs.Find("Add").gameObject.SetActive(false);

        UIClickListener.Get(trs.Find("Remove").gameObject).ClickHandler = OnRemoveButtonClick;
    }
    /// <summary>
    /// Turns a classify row into the add placeholder whose add button opens the category popup.
    /// </summary>
    public void ShowAddButtonOfTag(Transform trs)
    {
        trs.Find("Text").gameObject.SetActive(false);
        trs.Find("Remove").gameObject.SetActive(false);
        trs.Find("Add").gameObject.SetActive(true);

        UIClickListener.Get(trs.Find("Add").gameObject).ClickHandler = OnAddClassifyButtonClick;
    }

    void ShowOldGoodInfo()
    {
        // Emptied before the request so the ids parsed from the response are the only selection.
        selectedCategorys.Clear();

        APIHelper.GetOwnGoodsDetail(
            oldGoodID,
            delegate (OwnGoodsDetail result, HTTPStatus status)
            {
                if (status == HTTPStatus.OK)
                {
                    // Tags are shown here rather than in WhenStart because oldTags is only known
                    // once this response arrives.
                    oldTags = result.Tags;
                    ShowGoodTag(oldTags);

                    nameInputField.text = result.Name;
                    brandInputField.text = result.BrandName;
                    modelLink = result.Model;
                    imageLink = result.Picture;

                    // Saved choices are replayed by clicking the matching toggle, which also fires
                    // OnStyleButtonClick or OnToneButtonClick to set the selected ids.
                    for (int i = 0; i < ConfigHelper.Category.Styles.Count; i++)
                    {
                        if (ConfigHelper.Category.Styles[i].Id == result.StyleId)
                        {
                            styleTBS[i].OnClick();
                        }
                    }

                    for (int i = 0; i < ConfigHelper.Category.Colors.Count; i++)
                    {
                        if (ConfigHelper.Category.Colors[i].Id == result.ColorType)
                        {
                            toneTBS[i].OnClick();
                        }
                    }

                    lengthInputField.text = result.Length.ToString();
                    widthInputField.text = result.Width.ToString();
                    heightInputField.text = result.Height.ToString();

                    // Categories arrive as ids joined by underscores, the same format
                    // GetCategorysID builds, for example "3_12_7" gives rows for ids 3, 12 and 7.
                    string[] strArr = result.Categorys.Split(new char[] { '_' });
                    for (int i = 0; i < strArr.Length; i++)
                    {
                        selectedCategorys.Add(int.Parse(strArr[i]));

                        // GetCategoryByID returns [first-level name, second-level name] for a
                        // known id.
                        string firstTag = GetCategoryByID(strArr[i])[0];
                        string secondTag = GetCategoryByID(strArr[i])[1];

                        GameObject singleItem = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
                        singleItem.transform.SetParent(classifyGrid.transform, false);
                        ShowRemoveButtonOfTag(singleItem.transform);
                        singleItem.transform.Find("Text").GetComponent<Text>().text = firstTag + "-" + secondTag;
                        categorysDic.Add(singleItem, int.Parse(strArr[i]));

                        UIClickListener.Get(singleItem.GetComponentInChildren<Button>().gameObject).ClickHandler = OnRemoveButtonClick;
                    }
                    // The add placeholder goes after all restored rows so it stays the last child.
                    GameObject singleItem1 = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
                    singleItem1.transform.SetParent(classifyGrid.transform, false);
                    ShowAddButtonOfTag(singleItem1.transform);
                    UIClickListener.Get(singleItem1.GetComponentInChildren<Button>().gameObject).ClickHandler = OnAddClassifyButtonClick;

                    AdjustClassifyView();
                    AdjustTagPosition();
                    AdjustContentView();

                    MJTextureLoader loader = new MJTextureLoader(null, false);
                    // The loader is given a placeholder option, and the callback swaps in the
                    // downloaded texture when it arrives.
                    rawImage.texture = loader[
                        ConfigHelper.WebConfig.PicturePath + result.Picture,
                        delegate (Texture2D t)
                        {
                            rawImage.texture = t;
                        }, false, Priority.Normal, PlaceHolderType.X1x1];
                }
            });

        // These run at once, before the response, on whatever rows exist; the callback repeats
        // them after adding its rows.
        AdjustClassifyView();
        AdjustHomeTagView();
        AdjustContentView();
        AdjustTagPosition();
    }

    public void SelectFile(GameObject go)
    {
        // The type is stored in a field because the browser reports back through TakePhotoFinished
        // without saying which button opened it.
        fileBrowserType = fileBrowserDic[go];

        FileBrowserController fileBrowserController = UIManager.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;

        if (fileBrowserType == 0)
        {
            // The picture browser filters to png, jpg, jpeg, bmp and gif; the model browser below
            // filters to fbx.
            UIManager.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp|gif");
            fileBrowserController.Callback = TakePhotoFinished;
        }
        if (fileBrowserType == 1)
        {
            UIManager.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "fbx");
            fileBrowserController.Callback = TakePhotoFinished;
        }
    }

    void ShowGoodTag(string tags)
    {
        int tagCount = 0;
        string[] tagTextArr;

        // A null string yields only the add placeholder; any non-null string yields at least one
        // row, since Split returns at least one element.
        if (tags != null)
        {
            tagTextArr = tags.Split('_');
            tagCount = tagTextArr.Length;
        }
        else
        {
            tagTextArr = new string[] { };
        }

        for (int i = 0; i < tagCount; i++)
        {
            // Each tag becomes a filled row with its remove button wired, placed before the
            // placeholder created after the loop.
            GameObject singleTag = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
            singleTag.transform.SetParent(tagGrid.transform, false);

            GameObject add = singleTag.transform.Find("Add").gameObject;
            GameObject remove = singleTag.transform.Find("Remove").gameObject;
            Text text = singleTag.transform.Find("SelectText").GetComponent<Text>();

            add.SetActive(false);
            remove.SetActive(true);
            text.text = tagTextArr[i];

            UIClickListener.Get(remove).ClickHandler = OnRemoveTagButtonClick;
        }

        // The add placeholder is created last so it is the final child, which
        // OnConfirmButtonClickOfTagView expects.
        GameObject singleTag1 = Instantiate(Resources.Load("UI/Prefabs/TagItemOfInfoHandleView")) as GameObject;
        singleTag1.transform.SetParent(tagGrid.transform, false);

        GameObject add1 = singleTag1.transform.Find("Add").gameObject;
        GameObject remove1 = singleTag1.transform.Find("Remove").gameObject;
        Text text1 = singleTag1.transform.Find("SelectText").GetComponent<Text>();

        add1.SetActive(true);
        remove1.SetActive(false);
        text1.text = "选择";

        UIClickListener.Get(add1).ClickHandler = OnSelectTagButtonClick;

        AdjustHomeTagView();
        AdjustContentView();
    }

    private void OnRemoveTagButtonClick(GameObject go)
    {
        // Deletion waits for confirmation in the message box; the row is destroyed only from its
        // callback.
        MessageBoxView.DisplayWithContent("提示", "是否删除该标签？", "确定", null, "取消", delegate ()
        {
            Destroy(go.transform.parent.gameObject);
            AdjustHomeTagView();
        });
    }

    void AdjustHomeTagView()
    {
        // Height is 104 per child with the placeholder included; 3 tags plus the placeholder give
        // 416.
        tagGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(810, tagGrid.transform.childCount * 104);
    }
    void AdjustTagSelectView(GameObject tagGrid)
    {
        // Three items per row, rounded up: 7 children give 7 / 3 + 1 = 3 rows and a height of 321;
        // 6 children give 2 rows and 214.
        int tempCount = tagGrid.transform.childCount % 3 == 0 ? tagGrid.transform.childCount / 3 : tagGrid.transform.childCount / 3 + 1;
        tagGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(691, tempCount * 107);
    }
    void AdjustClassifyView()
    {
        // Height is 104 per classify row including the placeholder, so the grid grows by one row
        // per selected category.
        classifyGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(803, 104 * classifyGrid.transform.childCount);
    }
    void AdjustContentView()
    {
        // Counts every classify and tag row except the two trailing "add" placeholders, at 104 per
        // row. The result is added to the content's starting height, so repeated calls give the
        // same height for the same rows.
        float newHeight = (classifyGrid.transform.childCount + tagGrid.transform.childCount - 2) * 104;
        RectTransform contentRect = viewContent.GetComponent<RectTransform>();
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, baseContentHeight + newHeight);
    }

    void AdjustTagPosition()
    {
        // The tag block is pushed down 104 per classify row beyond the placeholder: with only the
        // placeholder the offset is 0, with two filled rows it is 208.
        float offset = (classifyGrid.transform.childCount - 1) * 104;
        Vector2 currentAnchoredPosition = new Vector2(-159.34f, -506.89f - offset);
        tagGrid.transform.parent.GetComponent<RectTransform>().anchoredPosition = currentAnchoredPosition;
    }


    void CacheMyTags()
    {
        // Each tag name in the response is appended to myTags.
        APIHelper.GetTags(0, delegate (List<TagItem> r, HTTPStatus s)
        {
            for (int i = 0; i < r.Count; i++)
            {
                myTags.Add(r[i].Name);
            }
        });
    }

    void CacheMyBrands()
    {
        // Cleared first so a repeat call replaces the cached brands rather than appending to them.
        ownBrandDic.Clear();
        ownBrandList.Clear();
        APIHelper.GetPersonalBrandDetails(delegate (List<PersonalBrandDetail> result, HTTPStatus status)
        {
            if (status == HTTPStatus.OK)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    // Names are deduplicated; when two brands share a name the first BrandId
                    // received is the one kept.
                    if (!ownBrandDic.ContainsKey(result[i].Name))
                    {
                        ownBrandDic.Add(result[i].Name, result[i].BrandId);
                        ownBrandList.Add(result[i].Name);

                    }
                }
            }
        });
    }

    bool isOldGoodInfoChanged()
    {

        return true;
    }

    public string GetCategorysID()
    {
        // Joins the ids with underscores and no trailing separator: [3, 12, 7] gives "3_12_7"; an
        // empty selection gives an empty string, which submit rejects.
        string result = string.Empty;
        for (int i = 0; i < selectedCategorys.Count; i++)
        {
            result = i != selectedCategorys.Count - 1 ? result + selectedCategorys[i].ToString() + "_" : result + selectedCategorys[i].ToString();
        }
        return result;
    }

    List<string> GetCategoryByID(string id)
    {
        List<string> arr = new List<string>();
        // Stops at the first first-level category containing the id; an unknown id gives an empty
        // list.
        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            SecondLevel result = ConfigHelper.Category.Categorys[i].SecondLevels.Find(m => m.Id.ToString() == id);
            if (result != null)
            {
                arr.Add(ConfigHelper.Category.Categorys[i].Name);
                arr.Add(result.Name);
                break;
            }
        }
        return arr;
    }

    void TakePhotoFinished(string path)
    {
        // A null or empty path means the browser closed without a pick, and nothing changes.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        if (path != null)
        {
            if (fileBrowserType == 0)
            {
                isPictureChanged = true;
                notUploadPictureBg.SetActive(false);
                rawImage.gameObject.SetActive(true);

                // The copy gets a tick-based name in the temporary cache so the preview loads from
                // its own file, which LoadTexture deletes afterwards.
                string fileName = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
                File.Copy(path, fileName, true);

                // The bytes sent on submit are read from the picked file itself, not from the
                // cache copy.
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    imageFileByte = new byte[fileStream.Length];
                    fileStream.Read(imageFileByte, 0, imageFileByte.Length);
                }

                // The suffix keeps its dot, for example ".png" for "photo.png".
                ImageSuffix = path.Substring(path.LastIndexOf("."));
                // The coroutine runs on the MiniMonoBehaviour singleton rather than on this view.
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(fileName));
            }

            if (fileBrowserType == 1)
            {
                // The model visuals reset to the not-uploaded state until Update sees the progress
                // reach 1.
                notUploadModelBg.SetActive(true);
                uploadedModelBg.SetActive(false);
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                {
                    modelFileByte = new byte[fileStream.Length];
                    fileStream.Read(modelFileByte, 0, modelFileByte.Length);
                }

                // The progress callback only stores values; Update reads them on the next frame to
                // move the slider.
                APIHelper.ProgressAction(delegate (float u, float d)
                {
                    uploadProgress = u;
                    isUploadingModel = true;
                });
                APIHelper.UploadGoodsFile(ConfigHelper.WebConfig.AssetPath, modelFileByte, Path.GetExtension(path), delegate (WebFileAddress result, HTTPStatus status)
                {
                    if (status == HTTPStatus.OK)
                    {
                        // Only a successful upload sets modelLink, so a failed upload leaves
                        // submit blocked by the model check.
                        modelLink = result.Link;
                    }
                });
            }
        }
    }
    // 加载材质图片;  
    IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null)
        {
            // On error the preview keeps its previous texture and the cache copy is left in place.
            yield break;
        }
        rawImage.texture = www.texture;

        // The cache copy is deleted only after its texture has been assigned.
        File.Delete(path);
    }
}
