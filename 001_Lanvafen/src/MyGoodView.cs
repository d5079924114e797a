/*
 * Drives the personal goods list screen: it fetches pages of goods from the server, filtered by
 * category, tag, visibility range and search keyword, and hands them to a paging scroll view.
 * Every fetched page is stored in the shared MyGoodModel dictionary, keyed by absolute item
 * position, and the scroll view reads items back from it through FillItemsHandler. Changing a
 * filter clears the dictionary and reloads from page 1; scrolling appends later pages, and
 * deleting or refreshing rewrites the affected key ranges. Editing a good loads its details and
 * asset bundle into the UploadModelManager singleton, builds a scene object and then switches to
 * the model editor view while hiding this one. WhenStart must run before Update or any handler,
 * because it looks up every child object and wires the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class MyGoodView : PersonalNextView
{
    /// <summary>
    /// Maps an open dropdown list to the button that toggles it. Update and SwitchOptionList index
    /// it with curShowingDropdown, so any dropdown shown through SwitchOptionList must already be a
    /// key here, or the lookup throws.
    /// </summary>
    private Dictionary<GameObject, GameObject> dicDropdown = new Dictionary<GameObject, GameObject>();

    public GameObject _itemObj;

    /// <summary>
    /// Page requested by GetPersonalGoodsInfo. This class only ever assigns it 1, so full reloads
    /// always begin at the first page.
    /// </summary>
    int _curPage;
    string _curKeywrod;
    /// <summary>
    /// 当前是从哪个分类进来的
    /// </summary>
    private int curClassify = -1;
    private int curTag = -1;
    private int curRange = -1;

    /// <summary>
    /// 上一次搜索的关键字
    /// </summary>
    private string lastSearchKeyWords = string.Empty;

    private UnityEngine.UI.Text noDataText;
    private GameObject progressObj;
    private GameObject closeBtn;

    private Image progressImage;
    private Text progressText;
    /// <summary>
    /// 扩容按钮
    /// </summary>
    private GameObject expandCapacityBtn;
    /// <summary>
    /// 搜索框
    /// </summary>
    private UnityEngine.UI.InputField searchInputField;

    /// <summary>
    /// 搜索按钮
    /// </summary>
    private GameObject searchGoodBtn;

    private DropBox classifyDropBox;
    private DropBox brandDropBox;
    private DropBox tagDropBox;
    private DropBox viRangeDropBox;

    private SupScrollView supScrollView;

    private GameObject addGoodBtn;
    private GameObject moreOptionDropdown;
    private GameObject batchProcessingOption;
    private GameObject brandManagementOption;
    private GameObject tagManagementOption;
    private GameObject optionTemplate;
    private GameObject lineTemplate;

    private Image downArrowImage;
    private Image upArrowImage;
    private Image blackImage;
    private Image whiteImage;

    private GameObject curShowingDropdown;

    /// <summary>
    /// Single texture loader shared by every list item, passed to MyGood.FillData.
    /// </summary>
    private MJTextureLoader loader;

    /// <summary>
    /// Items per server page; all key arithmetic below is based on it. For example, key 30 is on
    /// page 30 / 24 + 1 = 2, and page 2 starts at key (2 - 1) * 24 = 24.
    /// </summary>
    private int pageSize = 24;
    /// <summary>
    /// Runs before WhenStart and sets the paging state to page 1 with an empty keyword.
    /// </summary>
    protected override void WhenAwake()
    {
        base.WhenAwake();
        _curPage = 1;
        _curKeywrod = string.Empty;
    }

    /// <summary>
    /// Tracks whether the search field had focus in an earlier frame. Update compares it with the
    /// current focus so it can catch the Enter key and a click outside the field.
    /// </summary>
    private bool isInputFieldFocus = false;

    /// <summary>
    /// Polled input handling: Enter submits the search, a click outside the open dropdown may close
    /// it, and a click outside the search controls undoes unsubmitted typing.
    /// </summary>
    void Update()
    {
        // The flag is checked rather than isFocused, because the field can already report lost
        // focus on the frame Enter is pressed.
        if (isInputFieldFocus && Input.GetKeyDown(KeyCode.Return))
        {
            isInputFieldFocus = searchInputField.isFocused;
            OnSearchGoodsBtnClick();
        }

        // Only acts on a left click that misses the button of the open dropdown. Clicks on the
        // button itself are handled by the button's own toggle.
        if (curShowingDropdown != null && Input.GetMouseButtonDown(0) && !UIUtility.IsHitUI(dicDropdown[curShowingDropdown].transform, null, null))
        {
            // Passes a callback that closes the list through SwitchOptionList. When it runs is up
            // to UIUtility.IsHitUI for the dropdown's own transform.
            UIUtility.IsHitUI(curShowingDropdown.transform, null, () =>
            {
                SwitchOptionList(dicDropdown[curShowingDropdown], curShowingDropdown);
            });
        }

        if (searchInputField.isFocused && !isInputFieldFocus)
        {
            isInputFieldFocus = true;
        }
        // A click that hits neither the field nor the search button restores the last searched
        // keyword. Text typed but never submitted is then dropped, so the field keeps matching the
        // shown list.
        if (isInputFieldFocus && Input.GetMouseButtonDown(0))
        {
            if (!UIUtility.IsHitUI(searchInputField.transform, null, null) && !UIUtility.IsHitUI(searchGoodBtn.transform, null, null))
            {
                searchInputField.text = lastSearchKeyWords;
            }
            isInputFieldFocus = searchInputField.isFocused;
        }
    }

    /// <summary>
    /// 更新当前界面
    /// </summary>
    public void UpdateInfo()
    {
        _curPage = 1;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    private void GetPersonalGoodsInfo()
    {
        Debug.Log("获取数据");
        Singleton<MyGoodModel>.Instance.GoodsDetailDict = new Dictionary<int, GoodsDetail>();
        Singleton<MyGoodModel>.Instance.ReleaseTexture();
        APIHelper.DoWaiting();
        // The arguments are category, page, page size, keyword, a fixed -1, tag and range, in the
        // same order as every other call in this class.
        APIHelper.GetPersonalGoodsItems(curClassify, _curPage, pageSize, _curKeywrod, -1, curTag, curRange, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // The "no data" label is shown only when the first page comes back empty.
                if (result.Items.Count == 0)
                {
                    noDataText.gameObject.SetActive(true);
                }
                else
                {
                    noDataText.gameObject.SetActive(false);
                }
                for (int i = 0; i < result.Items.Count; i++)
                {
                    Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(i, result.Items[i]);
                }
                // Gives the scroll view the result's Count together with the number of items
                // actually received, so it can size itself beyond the loaded page.
                supScrollView.FillCurScrollView(result.Count, result.Items.Count);

                _curPage = 1;
            }
        });
    }

    /// <summary>
    /// Looks up every child control by its hierarchy path and wires the handlers. progressObj has
    /// to be resolved before progressImage and closeBtn, which are found under it.
    /// </summary>
    protected override void WhenStart()
    {
        base.WhenStart();
        loader = new MJTextureLoader();
        if (progressObj == null)
        {
            progressObj = transform.Find("ModelDownload").gameObject;
        }
        expandCapacityBtn = transform.Find("ExpandCapacityBtn").gameObject;
        searchInputField = transform.Find("TopBar/SearchGoodInputField").GetComponent<InputField>();
        searchGoodBtn = transform.Find("TopBar/SearchGoodBtn").gameObject;
        progressImage = progressObj.transform.Find("Progress").GetComponent<Image>();
        progressText = progressImage.transform.Find("Value").GetComponent<Text>();
        // The download overlay starts hidden. Only LoadMoede updates its bar and text.
        progressObj.SetActive(false);
        closeBtn = progressObj.transform.Find("Close").gameObject;

        addGoodBtn = transform.Find("TopBar/AddGoodBtn").gameObject;
        batchProcessingOption = transform.Find("TopBar/MoreOptionList/BatchManage").gameObject;
        brandManagementOption = transform.Find("TopBar/MoreOptionList/BrandManage").gameObject;
        tagManagementOption = transform.Find("TopBar/MoreOptionList/TagManage").gameObject;
        moreOptionDropdown = transform.Find("TopBar/MoreOptionList").gameObject;

        downArrowImage = transform.Find("Sprites/DownArrowSprite").GetComponent<Image>();
        upArrowImage = transform.Find("Sprites/UpArrowSprite").GetComponent<Image>();
        blackImage = transform.Find("Sprites/BlackBg").GetComponent<Image>();
        whiteImage = transform.Find("Sprites/WhiteBg").GetComponent<Image>();

        noDataText = transform.Find("NoDataText").GetComponent<Text>();
        noDataText.gameObject.SetActive(false);


        supScrollView = transform.Find("SupScrollView").GetComponent<SupScrollView>();
        // The scroll view calls BeginCHnagePage when it needs another page, and FillItemsHandler
        // to bind each visible item to its data key.
        supScrollView.BeginChangePage = BeginCHnagePage;
        supScrollView.FillItem = FillItemsHandler;

        UIClickListener.Get(closeBtn).ClickHandler = CloseBtnClick;
        UIClickListener.Get(expandCapacityBtn).ClickHandler = OnExpandCapacityBtnClick;
        UIClickListener.Get(searchGoodBtn).ClickHandler = OnSearchGoodsBtnClick;
        UIClickListener.Get(addGoodBtn).ClickHandler = OnAddGoodBtnClick;
        UIClickListener.Get(brandManagementOption).ClickHandler = OnBrandManageBtnClick;
        UIClickListener.Get(batchProcessingOption).ClickHandler = OnBatchProcessingBtnClick;
        UIClickListener.Get(tagManagementOption).ClickHandler = OnTagManagementBtnClick;

        classifyDropBox = transform.Find("TopBar/ClassifyDropBox").GetComponent<DropBox>();
        classifyDropBox.SetMainToggleText("分类");
        classifyDropBox.selectObjAction = SelectHandler;

        CreateClassifyDropBox();

        brandDropBox = transform.Find("TopBar/BrandDropBox").GetComponent<DropBox>();
        brandDropBox.SetMainToggleText("品牌");

        tagDropBox = transform.Find("TopBar/TagDropBox").GetComponent<DropBox>();
        tagDropBox.SetMainToggleText("标签");
        // The tag dropdown also has a button that opens the new-tag view, and it rebuilds its list
        // each time its main toggle is used.
        tagDropBox.BtnClickAction = OpenBtnClick;
        tagDropBox.selectObjAction = SelectTagHandler;
        tagDropBox.MainToggleAction = MainToggleHandler;

        CreateTagDropBox();

        viRangeDropBox = transform.Find("TopBar/ViRangeDropBox").GetComponent<DropBox>();
        viRangeDropBox.SetMainToggleText("可见范围");
        viRangeDropBox.selectObjAction = SelectViRangeHandler;
        CreateVirRangeDropBox();

        downPageBtn = transform.Find("DownPageBtn").GetComponent<Button>();
        downPageBtn.onClick.AddListener(DownPageBtnClick);
        upPageBtn = transform.Find("UpPageBtn").GetComponent<Button>();
        upPageBtn.onClick.AddListener(UpPageBtnClick);

        updateBtn = transform.Find("UpdateCurBtn").GetComponent<Button>();
        updateBtn.onClick.AddListener(UpdateBtn);
    }

    /// <summary>
    /// 创建可现场范围的下拉框
    /// </summary>
    private void CreateVirRangeDropBox()
    {
        List<DropBoxItemInfo> lis = new List<DropBoxItemInfo>();

        DropBoxItemInfo info1 = new DropBoxItemInfo();
        info1.id = 0;
        info1.name = "全部";

        lis.Add(info1);

        DropBoxItemInfo info2 = new DropBoxItemInfo();
        info2.id = 1;
        info2.name = "私有";

        lis.Add(info2);

        DropBoxItemInfo info3 = new DropBoxItemInfo();
        info3.id = 3;
        info3.name = "公开";

        lis.Add(info3);

        viRangeDropBox.FillItem(lis);
    }

    /// <summary>
    /// 选择可见范围的回调
    /// </summary>
    private void SelectViRangeHandler(int id, string name)
    {
        if (curRange == id)
        {
            return;
        }
        curRange = id;
        _curPage = 1;
        GetPersonalGoodsInfo();
    }

    private Button upPageBtn;

    private Button downPageBtn;

    private Button updateBtn;

    /// <summary>
    /// 更新按钮
    /// </summary>
    private void UpdateBtn()
    {
        Debug.Log("刷新当前页：" + supScrollView.GetCurScrollPerLineIndex());

        //开始的数据
        int index = supScrollView.GetCurScrollPerLineIndex() * 4;

        int page = index / pageSize + 1;

        int end = (supScrollView.GetCurScrollPerLineIndex() + 2) * 4;

        int endPage = end / pageSize + 1;

        Debug.Log("开始的页数:" + page + " 结束的页数" + endPage);

        APIHelper.DoWaiting();
        APIHelper.GetPersonalGoodsItems(curClassify, page, pageSize, _curKeywrod, -1, curTag, curRange, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                // First key of the fetched page. Items are written with the indexer, so existing
                // keys are replaced and missing ones are added without the duplicate-key error Add
                // would raise.
                int c = (page - 1) * pageSize;
                if (result.Count != 0)
                {
                    Debug.Log("从count开始替换数据" + c);
                    for (int i = 0; i < result.Items.Count; i++)
                    {
                        Singleton<MyGoodModel>.Instance.GoodsDetailDict[c + i] = result.Items[i];
                    }
                }

                // Upper bound of the refresh range. With the example above, c = 24 and endIndx =
                // 48, which becomes 72 after the second page, so UpdateCurTwoScrollView(24, 72) is
                // called.
                int endIndx = c + pageSize;
                // The second request is nested inside the first one's callback, so the view is
                // refreshed only once both pages are stored.
                if (page != endPage)
                {
                    APIHelper.DoWaiting();
                    APIHelper.GetPersonalGoodsItems(curClassify, endPage, pageSize, _curKeywrod, -1, curTag, curRange, (r, s) =>
                        {
                            int endCount = (endPage - 1) * pageSize;

                            for (int j = 0; j < r.Items.Count; j++)
                            {
                                Singleton<MyGoodModel>.Instance.GoodsDetailDict[endCount + j] = r.Items[j];
                            }

                            endIndx = endIndx + pageSize;
                            supScrollView.UpdateCurTwoScrollView(c, endIndx);
                        });
                }
                else
                {
                    supScrollView.UpdateCurTwoScrollView(c, endIndx);
                }

            }
        });

    }

    /// <summary>
    /// Refreshes only the key range of endPage, from (endPage - 1) * pageSize for pageSize items.
    /// It does nothing when both pages are the same.
    /// </summary>
    private void UpdateMore(int page, int endPage)
    {
        if (page != endPage)
        {
            Debug.Log("更新");
            APIHelper.DoWaiting();
            APIHelper.GetPersonalGoodsItems(curClassify, endPage, pageSize, _curKeywrod, -1, curTag, -1, (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    int c = (endPage - 1) * pageSize;
                    if (result.Count != 0)
                    {
                        for (int i = 0; i < result.Items.Count; i++)
                        {
                            Singleton<MyGoodModel>.Instance.GoodsDetailDict[c + i] = result.Items[i];
                        }
                    }
                    supScrollView.UpdateCurTwoScrollView(c, c + pageSize);
                }
            });
        }
    }

    /// <summary>
    /// Animates the content up by 1181 units over 1 second, clamped at 0. For example, y = 900 goes
    /// to 0 and y = 2000 goes to 819.
    /// </summary>
    private void UpPageBtnClick()
    {
        if (supScrollView.content.localPosition.y - 1181 < 0)
        {
            supScrollView.content.DOLocalMoveY(0, 1).Play();
        }
        else
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.localPosition.y - 1181, 1).Play();
        }
    }

    /// <summary>
    /// Animates the content down by 1181 units, clamped so the content bottom stops at the viewport
    /// bottom. With a content height of 3000, a viewport height of 1000 and y = 1000, the target
    /// 2181 exceeds 2000, so it moves to 2000. It does nothing when the view holds 8 items or
    /// fewer.
    /// </summary>
    private void DownPageBtnClick()
    {
        if (supScrollView.CurCount <= 8)
        {
            return;
        }

        float h = supScrollView.content.parent.GetComponent<RectTransform>().rect.height;

        if (supScrollView.content.localPosition.y + 1181 > supScrollView.content.rect.height - h)
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.rect.height - h, 1).Play();
        }
        else
        {
            supScrollView.content.DOLocalMoveY(supScrollView.content.localPosition.y + 1181, 1).Play();
        }
    }

    /// <summary>
    /// Loads the scroll view's CurPage and appends its items after the last stored key. This relies
    /// on the keys running from 0 to Count - 1, so that Count is the next free key. An empty or
    /// failed result leaves the view unchanged.
    /// </summary>
    private void BeginCHnagePage()
    {
        Debug.Log("当前页码:" + supScrollView.CurPage);
        APIHelper.GetPersonalGoodsItems(curClassify, supScrollView.CurPage, pageSize, _curKeywrod, -1, curTag, curRange, (result, status) =>
      {
          if (status == HTTPStatus.OK && result.Count != 0)
          {
              int count = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
              for (int i = 0; i < result.Items.Count; i++)
              {
                  Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(count + i, result.Items[i]);
              }
              supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
              supScrollView.AddNewInfo();
          }
      });
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    private void FillItemsHandler(int obj, Transform tra)
    {
        MyGood good = tra.GetComponent<MyGood>();
        if (Singleton<MyGoodModel>.Instance.GoodsDetailDict.ContainsKey(obj))
        {
            good.FillData(loader, obj, Singleton<MyGoodModel>.Instance.GoodsDetailDict[obj], DeleteHandler, EditHandler);
        }
    }

    /// <summary>
    /// Coroutine that finishes once AssetBundleManager reports the bundle's progress as 1, checking
    /// once per frame.
    /// </summary>
    private IEnumerator WaitDownLoad(string bundle)
    {
        while (AssetBundleManager.Progress(bundle) < 1)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Blocks a second edit request while one is in progress. It is set just before the detail
    /// request and cleared on failure, when no object is built, or in GoToEditModelView.
    /// </summary>
    private bool isSuccess = false;

    /// <summary>
    /// 编辑按钮点击响应
    /// </summary>
    private void EditHandler(int id, string styleID, GameObject obj, int status)
    {
        if (isSuccess)
        {
            return;
        }

        if (status.Equals(0) || status.Equals(1))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Watting_Server);
            return;
        }
        else if (status.Equals(2))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Handle_Failure_Reupload);
            return;
        }
        isSuccess = true;
        APIHelper.GetPersonalGoodsDetail(id, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                // A missing Config is replaced with an empty one, because the lines below read
                // Config.Styles and Config.Files from it.
                if (r.Config == null)
                {
                    r.Config = new ModelConfig();
                }

                Singleton<UploadModelManager>.Instance.personalGoodsDetail = r;
                Singleton<UploadModelManager>.Instance.FbxInfo.id = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id;
                // isObj is only ever cleared here, when there are no styles. Otherwise it keeps
                // whatever value UploadModelManager already holds.
                if (Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.Styles == null)
                {
                    Singleton<UploadModelManager>.Instance.FbxInfo.isObj = false;
                }

                // The category of the good supplies the second-level id, selection value, layer
                // and resource type used by the editor.
                ThirdLevelDto thirdLevelDto = ConfigHelper.GetCategoryById(r.Category);

                Singleton<UploadModelManager>.Instance.SecondId = thirdLevelDto.SecondId;
                Singleton<UploadModelManager>.Instance.selectedTx = thirdLevelDto.Seletx;
                Singleton<UploadModelManager>.Instance.mouldType = thirdLevelDto.Layer;
                Singleton<UploadModelManager>.Instance.SetAssistPlaneType(thirdLevelDto.Layer);
                Singleton<UploadModelManager>.Instance.StyleId = styleID;
                Singleton<UploadModelManager>.Instance.fileList = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.Files;

                BundleProgressView.Show(obj.transform.parent.parent as RectTransform, r.Bundle);

                AssetBundleManager.LoadAllAsset(ConfigHelper.WebConfig.BundlePath + r.Bundle, "Goods", (objList) =>
                {
                    GameObject FbxObj = null;
                    // Map-type goods use a floor prefab from Resources and keep only the bundle's
                    // textures. Each texture name is added at most once to the shared Tex
                    // dictionary.
                    if (thirdLevelDto.ResType.Equals(ModelIntConstant.MapResType))
                    {
                        Singleton<UploadModelManager>.Instance.renderType = RenderType.Map;
                        FbxObj = Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
                        Material mat = FbxObj.GetComponent<MeshRenderer>().material;
                        mat.name = "New Material";
                        FbxObj.transform.position = new Vector3(0, 0.2f, 0);
                        foreach (var i in objList)
                        {
                            if (i.GetType() == typeof(Texture2D) && !Singleton<UploadModelManager>.Instance.Tex.ContainsKey(i.name))
                            {
                                Singleton<UploadModelManager>.Instance.Tex.Add(i.name, i as Texture2D);
                            }
                        }
                    }
                    else
                    {
                        Singleton<UploadModelManager>.Instance.renderType = RenderType.Model;
                        foreach (var i in objList)
                        {
                            if (i.GetType() == typeof(Texture2D))
                            {
                                if (!Singleton<UploadModelManager>.Instance.Tex.ContainsKey(i.name))
                                {
                                    Singleton<UploadModelManager>.Instance.Tex.Add(i.name, i as Texture2D);
                                }
                            }
                            else if (i.GetType() == typeof(GameObject))
                            {
                                // Each GameObject asset in the bundle is instantiated, so if there
                                // are several, FbxObj ends up holding the last one.
                                FbxObj = Instantiate(i as GameObject);
                                Singleton<UploadModelManager>.Instance.InstantiateMat(FbxObj);
                                FbxObj.transform.localScale = Vector3.one;
                                if (Singleton<UploadModelManager>.Instance.FbxInfo.isObj)
                                {
                                    // For model type 0 with isObj set, every vertex is scaled by
                                    // 0.1, so (10, 20, 0) becomes (1, 2, 0). Reading
                                    // MeshFilter.mesh gives each filter its own mesh instance, and
                                    // RecalculateBounds keeps the bounds in step with the new
                                    // vertices.
                                    if (r.Config.ModelType.Equals(0))
                                    {
                                        var fbxModelFilter = FbxObj.GetComponentsInChildren<MeshFilter>();
                                        foreach (var j in fbxModelFilter)
                                        {
                                            Vector3[] tempVer = j.mesh.vertices;
                                            for (int m = 0; m < tempVer.Length; m++)
                                            {
                                                Vector3 v = tempVer[m];
                                                v *= 0.1f;
                                                tempVer[m] = v;
                                            }
                                            j.mesh.vertices = tempVer;
                                            j.mesh.RecalculateBounds();
                                        }
                                    }
                                }
                            }
                            else if (i.GetType() == typeof(Material))
                            {
                                Singleton<UploadModelManager>.Instance.myMats.Add(i as Material);
                            }
                        }
                    }
                    // A bundle with nothing to instantiate releases the guard and stays on this
                    // view.
                    if (FbxObj == null)
                    {
                        isSuccess = false;
                        return;
                    }
                    GoToEditModelView(FbxObj);
                }, false, false);
            }
            else
            {
                isSuccess = false;
            }
        });
        // This log line runs as soon as the request is sent, not after the editor opens.
        Debug.Log("进入编辑页面" + id);
    }

    /// <summary>
    /// 删除按钮点击响应
    /// </summary>
    private void DeleteHandler(int index)
    {
        Debug.Log("删除的回调");
        int key = index;
        int curPage = key / pageSize + 1;

        Dictionary<int, GoodsDetail> groupsInDict = new Dictionary<int, GoodsDetail>();

        foreach (KeyValuePair<int, GoodsDetail> p in Singleton<MyGoodModel>.Instance.GoodsDetailDict)
        {
            if (p.Key < (curPage - 1) * pageSize)
            {
                groupsInDict.Add(p.Key, p.Value);
            }
        }

        Singleton<MyGoodModel>.Instance.GoodsDetailDict = groupsInDict;
        supScrollView.CurPage = curPage;
        supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
        Debug.Log("请求的页面：" + curPage + " 目前的总数量:" + supScrollView.CurCount);
        {
            APIHelper.GetPersonalGoodsItems(curClassify, supScrollView.CurPage, pageSize, _curKeywrod, -1, curTag, curRange, (result, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    if (result.Count != 0)
                    {

                        int count = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                        for (int i = 0; i < result.Items.Count; i++)
                        {
                            Singleton<MyGoodModel>.Instance.GoodsDetailDict.Add(count + i, result.Items[i]);
                        }
                        supScrollView.CurCount = Singleton<MyGoodModel>.Instance.GoodsDetailDict.Count;
                        // CurPage moves past the refetched page, so the next BeginCHnagePage asks
                        // for the page after it.
                        supScrollView.CurPage++;
                    }
                    // Called on every OK response, even an empty one, so the view can remove the
                    // item.
                    supScrollView.DelItem(key, result.Count);
                }
            });
        }

        Debug.Log("删除的key为：" + key);
    }

    /// <summary>
    /// Rebuilds the tag list each time the tag dropdown's main toggle is used, so tags added
    /// meanwhile appear.
    /// </summary>
    private void MainToggleHandler()
    {
        CreateTagDropBox();
    }

    /// <summary>
    /// Ignores re-selecting the current tag. Otherwise it stores the tag and reloads from page 1.
    /// </summary>
    private void SelectTagHandler(int id, string arg2)
    {
        if (curTag == id)
        {
            return;
        }
        curTag = id;
        _curPage = 1;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// 关闭按钮点击响应
    /// </summary>
    void CloseBtnClick(GameObject obj)
    {
        // The string form of StopCoroutine only stops coroutines that were started with the string
        // form of StartCoroutine.
        StopCoroutine("LoadMoede");
    }

    void OpenBtnClick()
    {
        Debug.Log("次数次数");
        Singleton<UIManager>.Instance.ShowUI(UIType.NewTagView, null, 0);
    }
    /// <summary>
    /// 填充标签下拉对话框
    /// </summary>
    private void CreateTagDropBox()
    {
        tagDropBox.Init();

        Singleton<TagManager>.Instance.GetTags(0, (List<TagItem> tagList) =>
        {

            List<DropBoxItemInfo> lis = new List<DropBoxItemInfo>();

            DropBoxItemInfo info = new DropBoxItemInfo();
            info.id = -1;
            info.name = "全部";

            lis.Add(info);

            for (int i = 0; i < tagList.Count; i++)
            {
                info = new DropBoxItemInfo();
                info.id = tagList[i].Id;
                info.name = tagList[i].Name;

                lis.Add(info);
            }
            tagDropBox.FillItem(lis);
        });
    }

    /// <summary>
    /// Flattens the second-level entries of every top-level category into one list, after a leading
    /// "全部" entry with id -1.
    /// </summary>
    private void CreateClassifyDropBox()
    {
        List<DropBoxItemInfo> lis = new List<DropBoxItemInfo>();

        DropBoxItemInfo info = new DropBoxItemInfo();
        info.id = -1;
        info.name = "全部";

        lis.Add(info);


        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            for (int j = 0; j < ConfigHelper.Category.Categorys[i].SecondLevels.Count; j++)
            {
                info = new DropBoxItemInfo();
                info.id = ConfigHelper.Category.Categorys[i].SecondLevels[j].Id;
                info.name = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;

                lis.Add(info);
            }
        }

        classifyDropBox.FillItem(lis);
    }

    /// <summary>
    /// Ignores re-selecting the current category. Otherwise it stores the category and reloads from
    /// page 1.
    /// </summary>
    private void SelectHandler(int id, string name)
    {
        if (curClassify == id)
        {
            return;
        }
        curClassify = id;
        _curPage = 1;
        GetPersonalGoodsInfo();
        Debug.Log("当前的类型ID:" + id);
    }

    private void OnExpandCapacityBtnClick(GameObject go)
    {
    }

    /// <summary>
    /// Runs from the search button or the Enter key, and does nothing if the text equals the last
    /// search. A new search clears the category and tag filters but keeps the visibility range.
    /// </summary>
    private void OnSearchGoodsBtnClick(GameObject go = null)
    {
        if (lastSearchKeyWords == searchInputField.text)
        {
            return;
        }

        curClassify = curTag = -1;
        lastSearchKeyWords = searchInputField.text;

        _curKeywrod = searchInputField.text;
        GetPersonalGoodsInfo();
    }

    /// <summary>
    /// Switches to the upload view and hides this one.
    /// </summary>
    private void OnAddGoodBtnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.UploadModelView, null);
        Singleton<UIManager>.Instance.HideUI(UIType.MyGoodView, null);
    }

    private void OnMoreOptionsBtnClick(GameObject go)
    {
        SwitchOptionList(go, moreOptionDropdown);
    }

    private void OnBatchProcessingBtnClick(GameObject go)
    {
    }

    private void OnBrandManageBtnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.BrandManagerView);
    }



    private void OnTagManagementBtnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.TagManagerView);
    }

    /// <summary>
    /// Toggles a dropdown and restyles its button. The same dropdown closes with the down arrow,
    /// dark background and blue text. A different one first closes the open dropdown and restores
    /// that button, found through dicDropdown, then opens with the up arrow, white background and
    /// black text. At most one list is open at a time.
    /// </summary>
    private void SwitchOptionList(GameObject btn, GameObject dropdown)
    {
        Text text = btn.transform.Find("Text").GetComponent<Text>();

        if (curShowingDropdown == dropdown)
        {
            text.color = new Color(0.686f, 0.804f, 0.914f, 1);
            btn.transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;
            btn.GetComponent<Image>().sprite = blackImage.sprite;
            curShowingDropdown.SetActive(false);
            curShowingDropdown = null;
        }
        else
        {
            if (curShowingDropdown != null)
            {
                curShowingDropdown.SetActive(false);
                dicDropdown[curShowingDropdown].transform.Find("Image").GetComponent<Image>().sprite = downArrowImage.sprite;
                dicDropdown[curShowingDropdown].GetComponent<Image>().sprite = blackImage.sprite;
                dicDropdown[curShowingDropdown].transform.Find("Text").GetComponent<Text>().color = new Color(0.686f, 0.804f, 0.914f, 1);
            }
            curShowingDropdown = dropdown;
            curShowingDropdown.SetActive(true);
            text.color = new Color(0, 0, 0, 1);
            btn.transform.Find("Image").GetComponent<Image>().sprite = upArrowImage.sprite;
            btn.GetComponent<Image>().sprite = whiteImage.sprite;
        }
    }

    /// <summary>
    /// Downloads a file with WWW and, when isOpen is set, shows the progress on the overlay.
    /// Progress 0.456 displays as "45%", because the cast truncates. On error it stops without
    /// writing anything.
    /// </summary>
    IEnumerator LoadMoede(string path, string ObjName, bool isOpen = false)
    {
        WWW www = new WWW(path);
        while (!www.isDone)
        {
            if (isOpen)
            {
                progressImage.fillAmount = www.progress;
                progressText.text = ((int)(www.progress * 100)).ToString() + "%";
            }
            yield return null;
        }
        if (www.error != null)
        {
            yield break;
        }
        if (isOpen)
        {
            progressImage.fillAmount = 1f;
            progressText.text = "100%";
        }
        byte[] modelByte = www.bytes;
        int lenth = modelByte.Length;
        // Files are cached in a folder named after the id of the good being edited, so
        // personalGoodsDetail must already be set.
        string filePath = MJPath.TemporaryCacheFilePath + Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id;
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
        string _filename = ObjName;
        CreateFile(filePath, _filename, modelByte, lenth);
        if (isOpen)
        {
            LoadModel.isTexture = false;

            GameObject model = LoadModel.GetModel(filePath + "/" + _filename);
            GoToEditModelView(model);
        }
    }

    /// <summary>
    /// Writes the bytes only when the file does not exist yet, so a file that is already cached is
    /// never overwritten.
    /// </summary>
    private void CreateFile(string path, string name, byte[] assetbundle, int length)
    {
        Stream sw;
        FileInfo t = new FileInfo(path + "/" + name);
        if (!t.Exists)
        {
            sw = t.Create();
        }
        else
        {
            return;
        }

        sw.Write(assetbundle, 0, length);
        sw.Close();
        sw.Dispose();
    }
    /// <summary>
    /// 跳转到编辑物体界面
    /// </summary>
    /// <param name="model"></param>
    private void GoToEditModelView(GameObject model)
    {
        Singleton<UploadModelManager>.Instance.model = model;
        Singleton<UploadModelManager>.Instance.model.transform.position = Vector3.zero;
        Singleton<UploadModelManager>.Instance.RegulateCenter(model);
        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(model);
        Singleton<UploadModelManager>.Instance.ClearChildCollider(model);

        Singleton<UploadModelManager>.Instance.modelSize = Singleton<UploadModelManager>.Instance.GetBounds(model).size;

        MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
        model.AddComponent<ModelController>();
        // Goods with isObj set are converted and opened with their id. Otherwise the editor opens
        // with -1 and the config's model type is set to 1.
        if (Singleton<UploadModelManager>.Instance.FbxInfo.isObj)
        {
            Singleton<UploadModelManager>.Instance.DataConversion();
            Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id);
        }
        else
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, -1);
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.ModelType = 1;
        }
        // Releases the edit guard before hiding this view, so the next visit can open an edit
        // again.
        isSuccess = false;
        gameObject.SetActive(false);
    }

}
