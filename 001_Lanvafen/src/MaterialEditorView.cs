/*
 * Shows a paged, filterable grid of materials and sends a clicked one to the model editor.
 * WhenAwake clears the grid and loads page 1 unfiltered; drop box selections, the search button
 * and each change to the input call OnTagOptionClick, which restarts at page 1 with the current
 * filters. Scrolling to the bottom appends the next page of 20, with _isAdd allowing one page
 * request at a time and curViewID dropping pages that return after a filter change.
 * AddScrollViewItemList clones the template per item, caches its data by id and routes clicks to
 * OnMaterial.
 */
using System;
using UnityEngine;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine.UI;


public class MaterialEditorView : ViewPresenter {
    public List<MaterialCategory> materialList;
    public List<ColorType> colorList;
    public DropBox commonSelect, materialSelect, colorSelect;
    public ImageView search;
    /// <summary>
    /// A value of -1 in these keys means no filter, matching the id given to the first entry of
    /// each drop box.
    /// </summary>
    private int conmmonKey = -1, materialKey = -1, colorKey = -1;
    public InputFieldView input;
    /// <summary>
    /// Set only by OnTagOptionClick; next-page requests reuse it so appended pages keep the same
    /// search text.
    /// </summary>
    private string keyWords = string.Empty;
    public bool isdo = false;
    public GridLayoutGroup layoutGroup;
    /// <summary>
    /// Both stay -1 until the first page request succeeds, and the getters below return them as
    /// they are.
    /// </summary>
    private int firstLoadCount = -1;
    private int curGoodsTotalCount = -1;

    /// <summary>
    /// Receives each shown item's id in display order, across appended pages and refreshes.
    /// </summary>
    public List<int> curGoodsQueue = new List<int>();
    /// <summary>
    /// These caches are keyed by item id and fill as items are listed.
    /// </summary>
    public Dictionary<int, string> dicNameCache = new Dictionary<int, string>();
    public Dictionary<int, Texture> dicTextureCache = new Dictionary<int, Texture>();
    public Dictionary<int, MaterialItem> dicMaterial = new Dictionary<int, MaterialItem>();

    private List<PreloadRequest> loadRequestQueue = new List<PreloadRequest>();

    public float noneHeight = 0;

    private string lastSearchKeyWords = string.Empty;

    public Action hitui;

    public Transform selectTransform;
    private Transform goodsGrid;
    private GameObject goodTemplate;
    /// <summary>
    /// Generation counter bumped by every filter change; a page callback compares the value it
    /// captured with this one to tell whether its response is stale.
    /// </summary>
    int curViewID;
    /// <summary>
    /// Last page requested; reset to 1 by a refresh and counted up as the list scrolls.
    /// </summary>
    public int _curPage;
    /// <summary>
    /// True while no next-page request is pending.
    /// </summary>
    public bool _isAdd;
    public ScrollRect scrollView;

    private MJTextureLoader loader;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        loader = new MJTextureLoader();
        selectTransform = m_transform.Find("SelectButton");
        commonSelect = selectTransform.Find("Common").GetComponent<DropBox>();
        materialSelect = selectTransform.Find("Material").GetComponent<DropBox>();
        colorSelect = selectTransform.Find("Color").GetComponent<DropBox>();
        // Both triggers pass the current drop box keys; typing refreshes with the new text on each
        // change, the button with the input's current text.
        search.AddClickListener((go) => {
            OnTagOptionClick(materialKey, colorKey, input.TextContent);
        });
        input.inputField.onValueChanged.AddListener((s) =>
        {
            this.OnTagOptionClick(materialKey, colorKey, s);
        });
        goodTemplate = m_transform.Find("VerticalTableView/Item").gameObject;
        goodsGrid = m_transform.Find("VerticalTableView/Viewport/Content").transform;
        scrollView = m_transform.Find("VerticalTableView").GetComponent<ScrollRect>();
        _curPage = 1;
        _isAdd = true;
        scrollView.onValueChanged.AddListener(ValueChangeCheck);
        // Destroy is deferred to the end of the frame, so children can be removed while the
        // Transform is being iterated.
        if (goodsGrid != null) {
            foreach (Transform go in goodsGrid) {
                Destroy(go.gameObject);
            }
        }
        // Unfiltered first page of 20 (material -1, color -1, empty keywords); result.Count is
        // stored as the total and the number of items in this page as the first load count.
        APIHelper.GetMaterialItems(-1, _curPage, 20, string.Empty, -1, (result, status) =>
        {
            if (status == HTTPStatus.Success) {
                curGoodsTotalCount = result.Count;
                Debug.Log("curGoodsTotalCount:" + curGoodsTotalCount);
                firstLoadCount = result.Items.Count;
                AddScrollViewItemList(firstLoadCount, result);
            }
        });
        

    }

    private void ValueChangeCheck(Vector2 vec)
    {
        
        // _isAdd blocks further requests until the current page arrives; if a request fails the
        // page number is stepped back so the same page is requested again on the next scroll.
        if(vec.y <=0 && _isAdd)
        {
            _isAdd = false;
            _curPage = _curPage + 1;
            // Captured so a late response is dropped: captured 3, a filter change makes curViewID
            // 4, and the page that arrives afterwards is ignored while _isAdd was already reset by
            // the refresh.
            int viewID = curViewID;
            APIHelper.GetMaterialItems(materialKey,_curPage, 20, keyWords, colorKey, (result, status) => {
                if (viewID != curViewID) {
                    return;
                }
                if (status == HTTPStatus.Success) {
                    int count = result.Items.Count;
                    AddScrollViewItemList(count, result);
                } else {
                    _curPage = _curPage - 1;
                }
                _isAdd = true;
            });
        }
    }

    private void AddScrollViewItemList(int addcount,MaterialItems result)
    {
        // Each item gets a clone of the template under the grid, named by its id and holding its
        // data and the OnMaterial click callback; the name and material caches keep the first
        // entry seen for an id.
        for (int i = 0; i < result.Items.Count; i++)
        {
            curGoodsQueue.Add(result.Items[i].Id);
            if (!dicMaterial.ContainsKey(result.Items[i].Id))
            {
                dicMaterial.Add(result.Items[i].Id, result.Items[i]);
            }
            GameObject go = GameObject.Instantiate(goodTemplate, goodsGrid);
            go.transform.Find("Name").GetComponent<Text>().text = result.Items[i].Name;
            if (!dicNameCache.ContainsKey(result.Items[i].Id))
            {
                dicNameCache.Add(result.Items[i].Id, result.Items[i].Name);
            }
            RawImage ri = go.transform.GetComponent<RawImage>();
            go.transform.name = result.Items[i].Id.ToString();
            go.transform.GetComponent<MaterialIteam>().materialItem = result.Items[i];
            go.transform.GetComponent<MaterialIteam>().materialActon = OnMaterial;
            // Passing i and result as arguments gives each thumbnail callback its own index
            // instead of the shared loop variable.
            LoadInitialGoodTexture(ri, i, result);
        }
    }

    protected override void WhenStart() {
        materialList = Singleton<DecorateMenuModel>.Instance.material;
        DropBoxItemInfo materialAllChoose = new DropBoxItemInfo();
        materialAllChoose.id = -1;
        materialAllChoose.name = "全部";
        // Each drop box lists a -1 entry first, followed by the model's entries with their ids and
        // names.
        List<DropBoxItemInfo> materialList2 = new List<DropBoxItemInfo>();
        materialList2.Add(materialAllChoose);
        for (int i = 0; i < materialList.Count; i++)
        {
            DropBoxItemInfo t = new DropBoxItemInfo();
            t.id = materialList[i].Id;
            t.name = materialList[i].Name;
            materialList2.Add(t);
        }
        materialSelect.FillItem(materialList2);
        // Picking the -1 entry resets the box's caption to its label; any pick stores the key and
        // refreshes from page 1 with the other key and the input's text.
        materialSelect.selectObjAction += (i, s) => {
            materialKey = i;
            if(i == -1)
            {
                materialSelect.SetMainToggleText("材质");
            }
            OnTagOptionClick(materialKey, colorKey, input.TextContent);
        };

        colorList = Singleton<DecorateMenuModel>.Instance.colors;
        DropBoxItemInfo colorAllChoose = new DropBoxItemInfo();
        colorAllChoose.id = -1;
        colorAllChoose.name = "全部";
        List<DropBoxItemInfo> colorList2 = new List<DropBoxItemInfo>();
        colorList2.Add(colorAllChoose);
        for (int i = 0; i < colorList.Count; i++)
        {
            DropBoxItemInfo t = new DropBoxItemInfo();
            t.id = colorList[i].Id;
            t.name = colorList[i].Name;
            colorList2.Add(t);
        }
        colorSelect.FillItem(colorList2);
        colorSelect.selectObjAction += (i, s) =>
        {
            colorKey = i;
            if (i == -1)
            {
                colorSelect.SetMainToggleText("颜色");
            }
            
            OnTagOptionClick(materialKey, colorKey, input.TextContent);
        };
    }

    private void Update() {
    }
    /// <summary>
    /// 当项目渲染到对象池中时的回调
    /// </summary>
    /// <param name="child">控件的引用</param>
    private void ChildToPoolAction(GameObject child)
    {
        child.transform.Find("Name").GetComponent<Text>().text = string.Empty;
        child.GetComponent<RawImage>().texture = null;
    }

    /// <summary>
    /// Returns -1 until the first page has loaded.
    /// </summary>
    public int GetFirstLoadCount()
    {
        return firstLoadCount;
    }

    public int GetFirstTotalCount()
    {
        return curGoodsTotalCount;
    }

    private void MonitorGoodDeleteBtn(Transform good)  //现在还没用到
    {
    }

    private void LoadInitialGoodTexture(RawImage itemRawImage, int i, MaterialItems result)  
    {
        // The indexer's value is shown at once and the callback replaces it with the loaded
        // thumbnail; Unity's null comparison also treats an item destroyed by a refresh as null,
        // so no texture is set on it, while the cache is still filled.
        itemRawImage.texture = loader[result.Items[i].Thumb, (Texture2D t) =>
        {
            if (itemRawImage != null)
            {
                itemRawImage.texture = t;
            }
            if (!dicTextureCache.ContainsKey(result.Items[i].Id))
            {
                dicTextureCache.Add(result.Items[i].Id, t);
            }
        }];
    }

    private void LoadTopAction(List<Transform> list, int oldFirstRowIndex)   //现在还没用到
    {
        if (list.Count == 0) { return; }
    }
    /// <summary>
    /// 刷新商品列表
    /// </summary>
    /// <param name="material">材质（-1为全部）</param>
    /// <param name="colorid">颜色（-1为全部）</param>
    public void OnTagOptionClick(int material, int colorid, string KeyWords)
    {
        // Resetting page, generation and pending flag together discards any page request still in
        // flight, so the next bottom scroll asks for page 2 of the new filter.
        _curPage = 1;
        ChangeViewID();
        _isAdd = true;
        keyWords = KeyWords;
        // The grid is cleared only on success, so a failed request leaves the old items on screen.
        APIHelper.GetMaterialItems(material, 1, 20, KeyWords, colorid, (r, s) => {
            if (s == HTTPStatus.Success)
            {
                Debug.Log("goodsGrid的shuliang:" + goodsGrid.childCount);
                foreach (Transform go in goodsGrid) {
                    Destroy(go.gameObject);
                }
                AddScrollViewItemList(r.Items.Count, r);
            }
        });
    }

    private void LoadRefreshTexture(RawImage ri, MaterialItems goodsItems, int i)
    {
        ri.texture = loader[goodsItems.Items[i].Thumb, (Texture2D t) =>
        {
            ri.texture = t;
            dicTextureCache.Add(goodsItems.Items[i].Id, t);
        }];
    }

    private void ChangeViewID()
    {
        curViewID++;
    }

    public void OnMaterial(MaterialItem materialitem)
    {
        // The asset named ModelEditor is loaded from the item's bundle under the configured bundle
        // path; the event is raised before the bundle is unloaded, so listeners receive the
        // material first.
        AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + materialitem.Bundle, "ModelEditor", material =>
        {
            EventDispatcher.TriggerEvent(ModelEventType.MatLibraryClick, materialitem.Bundle, materialitem.Id, material);
            AssetBundleManager.UnloadBundle(ConfigHelper.WebConfig.BundlePath + materialitem.Bundle);
        });
    }
}
