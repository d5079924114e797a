/*
 * Shows one house plan's decoration budget as a scrollable list of panels, one per room decoration
 * and one per public decoration, and lets the user tune how the totals are priced.
 * RequestInventory fetches a DecoList. ShowInventory then fills the bottom grid with pooled panels
 * through RefreshRoom, and RefreshDecorationTotalPrice sums the price text of every panel. The
 * category toggles, the optional per-square-metre price and each panel's price-difference input
 * all recompute from the shared inventory and from dictionaries keyed by each panel's detail
 * button. SaveInfo writes the toggle states and average price back into the inventory and submits
 * it, while the ERP controls bind an order number to the plan.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecorationListView : PersonalNextView
{

    /// <summary>
    /// Its Id is read by RequestInventory from WhenStart, so it must be assigned before the view
    /// starts; its Name, CityId, InnerArea and HouseLayout fill the top bar.
    /// </summary>
    public HousePlanInfo planInfo;
    private GameObject topBar;
    private GameObject bottomBar;
    private GridLayoutGroup bottomBarGrid;
    private GameObject syncInventoryBtn;      //同步装修方案
    private GameObject downloadInventoryBtn;  //下载装修方案
    private GameObject mask;

    public GameObject manualQuestion;
    public GameObject mainQuestion;
    public GameObject furnitureQuestion;

    public PublicDeco enterPublicDeco;
    public RoomDeco enterRoomDeco;
    public bool isInventoryChanged;
    /// <summary>
    /// These dictionaries are keyed by each panel's DetailButton and rewritten on every redraw.
    /// Pooled panels keep their buttons, so the same keys come back and AddKeyValueToDic overwrites
    /// them; ClearDic empties them all when a fresh DecoList arrives.
    /// </summary>
    private Dictionary<GameObject, string> dicRoomName = new Dictionary<GameObject, string>();
    private Dictionary<GameObject, string> dicRoomArea = new Dictionary<GameObject, string>();
    private Dictionary<GameObject, string> dicRoomTotalPrice = new Dictionary<GameObject, string>();
    /// <summary>
    /// Hold the RoomDeco or PublicDeco objects taken straight from inventory, so a DiffPrice
    /// written through them in ValueChanged is part of what SaveInfo submits. Both are also handed
    /// to RoomDecoDetailView.
    /// </summary>
    private Dictionary<GameObject, RoomDeco> dicRoomDeco = new Dictionary<GameObject, RoomDeco>();
    private Dictionary<GameObject, PublicDeco> dicPublicDeco = new Dictionary<GameObject, PublicDeco>();
    private Dictionary<GameObject, int> dicRoomChildCount = new Dictionary<GameObject, int>();
    /// <summary>
    /// Keyed by the panel itself, not its detail button; holds the panel total before its price
    /// difference, formatted "#0.00", which ValueChanged adds the edited difference to.
    /// </summary>
    private Dictionary<GameObject, string> dicTolPrice = new Dictionary<GameObject, string>();
    //重装工程不以产品的形式计价，而是全部统一重装修的价格
    public DecoList inventory = new DecoList();
    /// <summary>
    /// -1 means no room detail has been opened; OnRoomDetailBtnClick sets it to the panel's
    /// position in the grid, and OnEnable only refreshes when it is above -1.
    /// </summary>
    public int enterRoomIndex = -1;
    private GameObject artificialCategoryBtn;
    private GameObject furnitureCategoryBtn;
    private GameObject materialCategoryBtn;
    /// <summary>
    /// Names of the enabled categories, checked by IsInventoryContainsCategory when deciding which
    /// item prices count toward a panel total.
    /// </summary>
    private List<string> inventoryCategory = new List<string>();
    private GameObject updateERPbtn;    //更新ERP
    private GameObject createERPbtn;    //绑定ERP
    private InputField erpInputField;   //erp号输入框
    private GameObject clearOrderNumBtn;
    //模板
    private GameObject roomTemplate;
    private GameObject noneDecoTemplate;
    //对象池
    private List<GameObject> roomChildPool = new List<GameObject>();
    private List<GameObject> roomPool = new List<GameObject>();
    private List<GameObject> noneDecoPool = new List<GameObject>();
    /// <summary>
    /// Maps a pool list to the template GetFromPool clones when that list is empty; only roomPool
    /// and noneDecoPool are registered, in WhenStart.
    /// </summary>
    private Dictionary<List<GameObject>, GameObject> dicPool = new Dictionary<List<GameObject>, GameObject>();
    private Transform pool;
    /// <summary>
    /// Start and end anchored y positions for the slide-in: WhenStart places the view at yfrom and
    /// Show tweens it to yTo.
    /// </summary>
    private float yfrom;
    private float yTo;
    private Toggle oneRenoToggle;
    private InputField oneRenoInput;
    public DecorationListView()
    {
    }
    /// <summary>
    /// 初始化家装图片
    /// </summary>
    private Dictionary<string, string> imageIconDict = new Dictionary<string, string>();
    /// <summary>
    /// Maps room names to sprite file names under Textures/DecorationListView for RefreshRoom.
    /// Dictionary.Add throws on an existing key, so this must run only once per instance, as
    /// WhenStart does.
    /// </summary>
    private void AddImageIcon()
    {
        imageIconDict.Add("未命名", "wmm");
        imageIconDict.Add("书房", "sf");
        imageIconDict.Add("客餐厅", "ct");
        imageIconDict.Add("餐厅","ct");
        imageIconDict.Add("儿童房", "etf");
        imageIconDict.Add("厨房", "cf");
        imageIconDict.Add("老人房", "lrf");
        imageIconDict.Add("主卧", "zw");
        imageIconDict.Add("卫生间", "wsj");
        imageIconDict.Add("客厅", "kt");
        imageIconDict.Add("次卧", "cw");
        imageIconDict.Add("阳台", "yt");
        imageIconDict.Add("水电工程", "sdgc");
        imageIconDict.Add("其他费用", "qt");
        imageIconDict.Add("储物间", "cwj");
    }

    protected override void WhenStart()
    {
        // The view starts at yfrom and fully transparent so that Show can fade and slide it in.
        yfrom = 0;
        yTo = -80;
        m_transform.anchoredPosition = new Vector2(m_transform.anchoredPosition.x, yfrom);
        ViewGroup.alpha = 0;
        base.WhenStart();
        // The request is asynchronous; isStart true makes its success callback also set the
        // category buttons and average price from the server data before the first draw.
        RequestInventory(0,true);
        AddImageIcon();

        topBar = transform.Find("ScrollView/Content/TopBar").gameObject;
        bottomBar = transform.Find("ScrollView/Content/BottomBar").gameObject;
        bottomBarGrid = bottomBar.transform.Find("Scrollview/Grid").GetComponent<GridLayoutGroup>();
        syncInventoryBtn = topBar.transform.Find("Price/SyncListButton").gameObject;
        downloadInventoryBtn = topBar.transform.Find("Price/DownloadListButton").gameObject;
       
        artificialCategoryBtn = topBar.transform.Find("ManualMaterial/Check").gameObject;
        materialCategoryBtn = topBar.transform.Find("MainMaterial/Check").gameObject;
        furnitureCategoryBtn = topBar.transform.Find("Furniture/Check").gameObject;
        createERPbtn = topBar.transform.Find("ERP/Create").gameObject;
        updateERPbtn = topBar.transform.Find("ERP/Update").gameObject;
        erpInputField = topBar.transform.Find("ERP/InputField").GetComponent<InputField>();
        clearOrderNumBtn = topBar.transform.Find("ERP/ClearNum").gameObject;
      
        mask = transform.Find("Mask").gameObject;
        roomTemplate = transform.Find("Templates/RoomItemOfDecorationList").gameObject;
        noneDecoTemplate = transform.Find("Templates/NoListIcon").gameObject;
        pool = transform.Find("Pool");
     
        UIClickListener.Get(createERPbtn).ClickHandler = OnCreateERPBtnClick;
        UIClickListener.Get(updateERPbtn).ClickHandler = OnUpdateERPBtnClick;
        UIClickListener.Get(clearOrderNumBtn).ClickHandler = OnClearERPNumBtnClick;
        UIClickListener.Get(syncInventoryBtn).ClickHandler = OnSynchronizeDecoListBtnClick;
        UIClickListener.Get(downloadInventoryBtn).ClickHandler = OnDownLoadDecoListClick;
     
        // Each category button passes its fixed category string, so OnCategoryBtnClick adds or
        // removes exactly that entry in inventoryCategory.
        UIClickListener.Get(artificialCategoryBtn).ClickHandler += delegate (GameObject go)
        {
            OnCategoryBtnClick(go, "人工辅材");
        };
        UIClickListener.Get(materialCategoryBtn).ClickHandler += delegate (GameObject go)
        {
            OnCategoryBtnClick(go, "家装主材");
        };
        UIClickListener.Get(furnitureCategoryBtn).ClickHandler += delegate (GameObject go)
        {
            OnCategoryBtnClick(go, "家居用品");
        };

        // Registers the templates so GetFromPool can instantiate new objects when these pools are
        // empty.
        dicPool.Add(roomPool, roomTemplate);
        dicPool.Add(noneDecoPool, noneDecoTemplate);

        oneRenoToggle = topBar.transform.Find("OneRenoToggle").GetComponent<Toggle>();
        oneRenoInput = topBar.transform.Find("InputField").GetComponent<InputField>();
        // Only the input is wired here; the toggle listener is added in InitSelectCatory after the
        // toggle's initial state is set.
        oneRenoInput.onValueChanged.AddListener(OneRenoInputChange);

        questionMark = topBar.transform.Find("QuestionMark");
        questImage = questionMark.transform.Find("Image");
        UIClickListener.Get(questionMark.gameObject).MouseEnterHandler = QuestionMouseEnter;
        UIClickListener.Get(questionMark.gameObject).MouseExitHandler = QuestionMouseExit;
    }

    private void QuestionMouseExit(GameObject obj)
    {
        questImage.gameObject.SetActive(false);
    }

    private void QuestionMouseEnter(GameObject obj)
    {
        questImage.gameObject.SetActive(true);
    }


    public override void Show(System.Action callback = null)
    {
        // Skips the tween when the view is already at its final position, so showing a view that
        // is already in place does not replay the fade and slide.
        if(m_transform.anchoredPosition.y != yTo)
        {
            ShowTween = DOTween.Sequence()
                .Append(ViewGroup.DOFade(1, 0.4f))
                .Join(m_transform.DOAnchorPos(new Vector2(m_transform.anchoredPosition.x, yTo), 0.4f).SetEase(Ease.InOutSine));
        }

        base.Show(callback);
    }

    private void OneRenoToggleChanged(bool arg0)
    {
        // Turning the per-area price off clears the input and redraws, so RefreshRoom stops adding
        // area times price.
        if (!arg0)
        {
            oneRenoInput.text = string.Empty;
            OnCategoryBtnClick();
        }
        else
        {
            // Turning it on forces a number into the input, switches off all three category
            // buttons and empties inventoryCategory, so panel totals come only from area times
            // that price. For example, an area of 12 at 800 gives a panel total of 9600 before the
            // panel's price difference.
            if (oneRenoInput.text == string.Empty)
            {
                oneRenoInput.text = "0";
            }
            artificialCategoryBtn.GetComponent<ToggleButton>().IsOn(false);
            materialCategoryBtn.GetComponent<ToggleButton>().IsOn(false);
            furnitureCategoryBtn.GetComponent<ToggleButton>().IsOn(false);
            inventoryCategory.Clear();
            OnCategoryBtnClick();
            RefreshDecorationTotalPrice();
        }
    }

    private void OneRenoInputChange(string arg0)
    {
        if (arg0 == string.Empty)
        {
            arg0 = "0";
        }

        // Edits only redraw while the per-area toggle is on, because RefreshRoom reads
        // oneRenoInput.text itself and ignores it otherwise.
        if (oneRenoToggle.isOn)
        {
            OnCategoryBtnClick();
        }
    }

    /// <summary>
    /// Parses a displayed price: "¥128.50" gives 128.5 and an empty string gives 0. Any other
    /// non-numeric text makes float.Parse throw.
    /// </summary>
    private float TextToFloat(string text)
    {
        if (text.Contains("¥"))
        {
            text = text.Replace("¥", string.Empty);
        }

        if (text == string.Empty)
        {
            text = "0";
        }
        return float.Parse(text);
    }
    /// <summary>
    /// Runs whenever the GameObject becomes active. It refetches only when a room was entered and
    /// isInventoryChanged is set, then clears the flag so a later activation does not refetch
    /// again.
    /// </summary>
    private void OnEnable()
    {
        //只有当进入到一个空间界面才刷新；
        if (enterRoomIndex > -1 && isInventoryChanged)
        {//清空列表
            // The child count is captured once and index 0 is taken each time, because PutInToPool
            // reparents that child out of the grid and the next one moves to index 0.
            for (int i = 0, length = bottomBarGrid.transform.childCount; i < length; i++)
            {
                PutInToPool(bottomBarGrid.transform.GetChild(0).gameObject, roomPool);
            }
            RequestInventory(0);
            //进入了一个界面，添加了一个上材料
            Debug.Log("刷新界面");
            isInventoryChanged = false;
        }
    }

    private void Update()
    {
        // Shows the clear button on any frame where the ERP field has text; UnBindERPStatus and
        // OnClearERPNumBtnClick are what hide it.
        if (erpInputField.text != string.Empty)
        {
            clearOrderNumBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 同步预算
    /// </summary>
    /// <param name="go"></param>
    private void OnSynchronizeDecoListBtnClick(GameObject go)
    {
        // Only after the user confirms does it empty the grid and request with isRebuild 1 instead
        // of 0. isStart stays false, so the current category and average-price settings on screen
        // are kept.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Notice, MessageInfoStr.Regenerate_A_list, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, delegate
        {
            for (int i = 0, length = bottomBarGrid.transform.childCount; i < length; i++)
            {
                PutInToPool(bottomBarGrid.transform.GetChild(0).gameObject, roomPool);
            }
            RequestInventory(1);
        });
    }
    /// <summary>
    /// 保存修改
    /// </summary>
    public void SaveInfo()
    {
        // The toggle states and average price live only in the UI until this point, so they are
        // copied into inventory right before submitting; an empty average-price field is saved as
        // 0.
        inventory.EnablePublicDeco = artificialCategoryBtn.GetComponent<ToggleButton>().isActive;
        inventory.EnableHardDeco = materialCategoryBtn.GetComponent<ToggleButton>().isActive;
        inventory.EnableSoftDeco = furnitureCategoryBtn.GetComponent<ToggleButton>().isActive;
        inventory.AveragePrice = TextToFloat(oneRenoInput.text);
        Debug.Log(inventory.EnablePublicDeco + " 1111111111 " + inventory.EnableHardDeco + "  " + inventory.EnableSoftDeco);
        //提交数据
        HousePlanHelper.SubmitDecoList(planInfo.Id, inventory, delegate (Empty r, HTTPStatus s)
        {
            // On success the view is destroyed; any other status leaves it open, with no message
            // shown here.
            if (s == HTTPStatus.OK)
            {
                Debug.Log("保存成功");
                Singleton<UIManager>.Instance.DestroyUI(UIType.DecorationListView);
            }

        });
    }

    public void OnDownLoadDecoListClick(GameObject go)
    {
        HousePlanHelper.DownloadDecoList(planInfo.Id);
    }

    /// <summary>
    /// 点击每个空间的详情按钮
    /// </summary>
    private void OnRoomDetailBtnClick(GameObject go, RoomDeco roomDeco)
    {
        // The detail button sits under Title, whose parent is the panel, so this is the panel's
        // position in the grid: room decorations first, then public ones, in inventory order.
        enterRoomDeco = roomDeco;
        enterRoomIndex = go.transform.parent.parent.GetSiblingIndex();
        // The detail view receives the shared dictionaries, the clicked button as their key, the
        // plan Id and the live inventory; the callback hides this view.
        Singleton<UIManager>.Instance.ShowUI(UIType.RoomDecoDetailView, delegate
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DecorationListView);
        }, dicRoomDeco, go, dicPublicDeco, planInfo.Id, inventory);
    }

    /// <summary>
    /// Same as the room overload but records the public decoration; enterRoomDeco is left as it
    /// was.
    /// </summary>
    private void OnRoomDetailBtnClick(GameObject go, PublicDeco publicDeco)
    {
        enterPublicDeco = publicDeco;
        enterRoomIndex = go.transform.parent.parent.GetSiblingIndex();
        Singleton<UIManager>.Instance.ShowUI(UIType.RoomDecoDetailView, delegate
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DecorationListView);
        }, dicRoomDeco, go, dicPublicDeco, planInfo.Id, inventory);
    }

    private void RequestInventory(int isRebuild,bool isStart = false)
    {
        APIHelper.DoWaiting();
        // isRebuild is passed straight to GetDecoList; OnSynchronizeDecoListBtnClick uses 1 and
        // the other callers use 0.
        APIHelper.GetDecoList(planInfo.Id, isRebuild, delegate (DecoList r, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // Dictionaries are emptied before the new list replaces inventory, so no key still
                // points at a RoomDeco or PublicDeco from the previous list.
                ClearDic();
                inventory = r;
                if (isStart)
                {
                    InitSelectCatory(inventory);
                }
                ShowInventory(inventory);
            }
            else
            {
                // Any non-OK status clears the ERP display, hides the update button and shows the
                // mask.
                UnBindERPStatus();
                NotSupportCurDecorationData();
            }
        });
    }

    public bool NoJudeInfoChanged
    {
        get 
        {
            // True when nothing differs from the loaded or last saved state. That means the
            // average-price text still equals the value set in InitSelectCatory, each category
            // button matches its flag in inventory, and no price-difference edit has ended with a
            // changed value.
            if(oneRenoInput.text != startAverageprice ||
                inventory.EnablePublicDeco != artificialCategoryBtn.GetComponent<ToggleButton>().isActive ||
                inventory.EnableHardDeco != materialCategoryBtn.GetComponent<ToggleButton>().isActive ||
                inventory.EnableSoftDeco != furnitureCategoryBtn.GetComponent<ToggleButton>().isActive || isChanged)
            {
                return false;
            }
            else
            {
                return true;
            }    
        }
    }

    /// <summary>
    /// 展示装修方案的内容
    /// </summary>
    /// <param name="decoList"></param>
    private void ShowInventory(DecoList decoList)
    {
        // An empty or null BindOrderNum shows the editable unbound ERP state; otherwise the number
        // is shown locked.
        if (string.IsNullOrEmpty(decoList.BindOrderNum))
        {
            UnBindERPStatus();
        }
        else
        {
            BindERPStatus(decoList.BindOrderNum);
        }
        string cityName = string.Empty;
        // A CityId above 0 is looked up in ConfigHelper.Citys, and the name stays empty when no
        // city matches; 0 or less uses a fixed city name.
        if (planInfo.CityId > 0)
        {
            City city = ConfigHelper.Citys.Find(delegate (City m)
            {
                return m.Id == planInfo.CityId;
            });
            if (city != null) cityName = city.Name;
        }
        else
        {
            cityName = "厦门";
        }
        transform.Find("ScrollView/Content/TopBar/DecorationList/Decoration").GetComponent<Text>().text = planInfo.Name;
        transform.Find("ScrollView/Content/TopBar/DecorationList/Content").GetComponent<Text>().text = cityName + "  " + planInfo.InnerArea + "㎡  " + planInfo.HouseLayout;
        //refresh bottombar
        for (int i = 0; i < inventory.RoomDecos.Count; i++)
        {
            // Panels are appended to the grid, so callers empty it first. Room decorations come
            // before public decorations, which is the order OnRoomDetailBtnClick's sibling index
            // reflects.
            GameObject go = GetFromPool(roomPool);
            go.transform.SetParent(bottomBarGrid.transform, false);
            RefreshRoom(go.transform, inventory.RoomDecos[i]);
        }

        for (int i = 0; i < inventory.PublicDecos.Count; i++)
        {
            GameObject go = GetFromPool(roomPool);
            go.transform.SetParent(bottomBarGrid.transform, false);
            RefreshRoom(go.transform, null, inventory.PublicDecos[i]);
        }
        // Runs after every panel is filled, because it sums the price text that RefreshRoom writes
        // on each panel.
        RefreshDecorationTotalPrice();
    }

    private void InitSelectCatory(DecoList decoList)
    {

        // Each enabled flag both sets its button and adds its category to inventoryCategory, so
        // the first draw filters items the same way the buttons show.
        artificialCategoryBtn.GetComponent<ToggleButton>().IsOn(decoList.EnablePublicDeco);
        if (decoList.EnablePublicDeco)
            inventoryCategory.Add("人工辅材");
        materialCategoryBtn.GetComponent<ToggleButton>().IsOn(decoList.EnableHardDeco);
        if (decoList.EnableHardDeco)
            inventoryCategory.Add("家装主材");
        furnitureCategoryBtn.GetComponent<ToggleButton>().IsOn(decoList.EnableSoftDeco);
        if (decoList.EnableSoftDeco)
            inventoryCategory.Add("家居用品");
        // A nonzero average price turns the per-area toggle on. The listener is attached only
        // afterwards, so this initial assignment does not run OneRenoToggleChanged and reset the
        // category buttons.
        oneRenoInput.text = decoList.AveragePrice.ToString();
        if (decoList.AveragePrice != 0)
        {
            oneRenoToggle.isOn = true;
        }
        oneRenoToggle.onValueChanged.AddListener(OneRenoToggleChanged);
        // Baseline text that NoJudeInfoChanged compares oneRenoInput.text against.
        startAverageprice = decoList.AveragePrice.ToString();

    }
    private string startAverageprice;

    /// <summary>
    /// 数据不支持无法更改
    /// </summary>
    private void NotSupportCurDecorationData()
    {
        // Used after a failed fetch: hides the ERP update button and activates the Mask object.
        updateERPbtn.SetActive(false);
        mask.SetActive(true);
    }
    #region 对象池相关
    /// <summary>
    /// 放回对象池
    /// </summary>
    private void PutInToPool(GameObject child, List<GameObject> pool)
    {
        // Reparenting under the Pool transform takes the object out of its grid; the Contains
        // check keeps an object from being listed twice when it is returned again.
        child.transform.SetParent(this.pool, false);
        if (!pool.Contains(child))
        {
            pool.Add(child);
        }
    }
    /// <summary>
    /// 从对象池得到对象
    /// </summary>
    private GameObject GetFromPool(List<GameObject> pool)
    {
        // Reuses the first pooled object when there is one, otherwise clones the template
        // registered for that list in dicPool. A reused panel still holds its old children until
        // RefreshRoom runs InitRoom on it.
        GameObject go = null;
        if (pool.Count > 0)
        {
            go = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            go = GameObject.Instantiate(dicPool[pool]);
        }
        return go;
    }
    #endregion

    #region 刷新相关
    /// <summary>
    /// 刷新每个空间平面板显示
    /// </summary>
    private void RefreshRoom(Transform room, RoomDeco roomDeco = null, PublicDeco publicDeco = null)
    {
        // Clears leftover children from a reused panel before new values are written.
        InitRoom(room);
        GameObject detailBtn = room.Find("Title/DetailButton").gameObject;
        // thisTotalPrice counts only items whose category passes IsInventoryContainsCategory, plus
        // area times the per-area price when that toggle is on. The three category sums count
        // every item, whatever the toggles say.
        float thisTotalPrice = 0;//详情按钮上面的价格
        string roomName = string.Empty;
        string roomArea = string.Empty;
        int childCount = 0;
        float auxiliaryPrice = 0;
        float mainCailPrice = 0;
        float furniturePrice = 0;
        InputField subPriceInput = room.Find("Title/SubPriceInput").GetComponent<InputField>();
        if (roomDeco != null)
        {
            AddKeyValueToDic(dicRoomDeco, detailBtn, roomDeco);
            // The handler looks the RoomDeco up by this button at click time, so it gets whatever
            // the dictionary then holds for the button.
            UIClickListener.Get(detailBtn).ClickHandler = delegate (GameObject go)
            {
                OnRoomDetailBtnClick(go, dicRoomDeco[detailBtn]);
            };
            roomName = roomDeco.Name;
            roomArea = roomDeco.Area.ToString();
            int roomCount = 0;
            int publicCount = 0;
            if (roomDeco.DecoItems != null)
            {
                for (int j = 0; j < roomDeco.DecoItems.Count; j++)
                {
                    // For an item with Price 100 and Amount 3 in "家装主材" while that category is
                    // enabled, both thisTotalPrice and mainCailPrice grow by 300; with the
                    // category disabled, only mainCailPrice does.
                    if (IsInventoryContainsCategory(roomDeco.DecoItems[j].Category))
                    {
                        thisTotalPrice += roomDeco.DecoItems[j].Price * roomDeco.DecoItems[j].Amount;
                    }

                    if (roomDeco.DecoItems[j].Category == "家装主材")
                    {
                        mainCailPrice += roomDeco.DecoItems[j].Price * roomDeco.DecoItems[j].Amount;
                    }
                    else if(roomDeco.DecoItems[j].Category == "家居用品")
                    {
                        furniturePrice += roomDeco.DecoItems[j].Price * roomDeco.DecoItems[j].Amount;
                    }
                }
                roomCount = roomDeco.DecoItems.Count;
            }
            if (roomDeco.PublicDecoItems != null)
            {
                for (int k = 0; k < roomDeco.PublicDecoItems.Count; k++)
                {
                    if (IsInventoryContainsCategory(roomDeco.PublicDecoItems[k].Category))
                    {
                        // Public items count toward the total through the same category filter,
                        // but all of them go into auxiliaryPrice.
                        thisTotalPrice += roomDeco.PublicDecoItems[k].Price * roomDeco.PublicDecoItems[k].Amount;
                    }
                    auxiliaryPrice += roomDeco.PublicDecoItems[k].Price * roomDeco.PublicDecoItems[k].Amount;
                }
                publicCount = roomDeco.PublicDecoItems.Count;
            }
            childCount = roomCount + publicCount;
            // Example: an area of 10 and a per-area price of 50 add 500, so with the 300 above
            // thisTotalPrice is 800.
            if (oneRenoToggle.isOn)
            {
                thisTotalPrice += roomDeco.Area * TextToFloat(oneRenoInput.text);
            }

            // DiffPrice is shown in the input but not added to thisTotalPrice; it is added only to
            // the displayed panel price below.
            subPriceInput.text = roomDeco.DiffPrice.ToString("#0.00");
        }
        else if (publicDeco != null)
        {
            AddKeyValueToDic(dicPublicDeco, detailBtn, publicDeco);

            UIClickListener.Get(detailBtn).ClickHandler = delegate (GameObject go)
            {
                OnRoomDetailBtnClick(go, dicPublicDeco[go]);
            };
            roomName = publicDeco.Name;
            roomArea = publicDeco.Area.ToString();
            // A public decoration's items do not add to its price here; only area times the
            // per-area price does, and the three category sums stay zero.
            childCount = publicDeco.PublicDecoItems.Count;
            if (oneRenoToggle.isOn)
            {
                thisTotalPrice += publicDeco.Area * TextToFloat(oneRenoInput.text);
            }

            subPriceInput.text = publicDeco.DiffPrice.ToString("#0.00");
        }

        // Stored per detail button for the detail view; dicTolPrice below is keyed by the panel
        // and keeps the total without the difference for ValueChanged.
        AddKeyValueToDic(dicRoomTotalPrice, detailBtn, "¥" + thisTotalPrice.ToString());
        AddKeyValueToDic(dicRoomName, detailBtn, roomName);
        AddKeyValueToDic(dicRoomArea, detailBtn, roomArea);
        AddKeyValueToDic(dicRoomChildCount, detailBtn, childCount);
        AddKeyValueToDic(dicTolPrice, room.gameObject, thisTotalPrice.ToString("#0.00"));



        // Continuing the example, a DiffPrice of 20 shows ¥820.00 here and, over an area of 10, ¥
        // 82.00/㎡ as the average below.
        room.Find("Title/Tolprice/PriceText").GetComponent<Text>().text = "¥" + (thisTotalPrice + TextToFloat(subPriceInput.text)).ToString("#0.00");
        room.Find("Title/Classify").GetComponent<Text>().text = LanguageHelper.Lang(roomName);
        room.Find("Title/AreaText").GetComponent<Text>().text = roomArea;
        // The format is read from the template rather than this panel, because a reused panel's
        // label was already overwritten with a formatted count on an earlier draw.
        Text t = room.Find("Title/DetailButton/ChildCount").GetComponent<Text>();
        // The room template's label text is used as the format template, and {0} receives the item
        // count.
        t.text = string.Format(roomTemplate.transform.Find("Title/DetailButton/ChildCount").GetComponent<Text>().text, childCount.ToString());
        //add image 添加家装界面icon

        if (this.imageIconDict.ContainsKey(roomName))
        {
            // Known room names load their mapped sprite; any other name loads wmm, the same sprite
            // as the first entry.
            Sprite sp = Resources.Load<Sprite>("Textures/DecorationListView/" + imageIconDict[roomName]);
            room.Find("Title/HeadIcon/Image").GetComponent<Image>().sprite = sp;
        }
        else
        {
            Sprite sp = Resources.Load<Sprite>("Textures/DecorationListView/wmm");
            room.Find("Title/HeadIcon/Image").GetComponent<Image>().sprite = sp;
        }
        Text auxText = room.Find("Title/Price/auxPrice").GetComponent<Text>();
        auxText.text = "¥" + auxiliaryPrice.ToString("#0.00");
       
        Transform auxObj = auxText.transform.Find("destory");
        Text mainCaiText = room.Find("Title/Price/mainCaiPrice").GetComponent<Text>();
        mainCaiText.text = "¥" + mainCailPrice.ToString("#0.00");
      
        Transform mainCaiObj = mainCaiText.transform.Find("destory");
        Text furnitureText = room.Find("Title/Price/furniturePrice").GetComponent<Text>();
        furnitureText.text = "¥" + furniturePrice.ToString("#0.00");

        Transform forObj = furnitureText.transform.Find("destory");
        // Divides by float.Parse(roomArea), so the area text must be numeric; it comes from
        // Area.ToString().
        room.Find("Title/Tolprice/avePrice").GetComponent<Text>().text = "¥ " + ((thisTotalPrice + TextToFloat(subPriceInput.text)) / float.Parse(roomArea)).ToString("#0.00") + "/㎡ ";
        //补差价

        Transform subPriceBtn = room.transform.Find("Title/SubPriceBtn");
        // Assigned rather than added on every redraw, so a reused panel never stacks handlers.
        UIClickListener.Get(subPriceBtn.gameObject).ClickHandler = SubPriceBtnClick;
        // Each category's destory child is active when that category button is off and hidden when
        // it is on.
        if (artificialCategoryBtn.GetComponent<ToggleButton>().isActive)
        {
            auxObj.gameObject.SetActive(false);
        }
        else
        {
            auxObj.gameObject.SetActive(true);
        }
        if (materialCategoryBtn.GetComponent<ToggleButton>().isActive)
        {
            mainCaiObj.gameObject.SetActive(false);
        }
        else
        {
            mainCaiObj.gameObject.SetActive(true);
        }

        if(furnitureCategoryBtn.GetComponent<ToggleButton>().isActive)
        {
            forObj.gameObject.SetActive(false);
        }
        else
        {
            forObj.gameObject.SetActive(true);
        }
    }

    private Transform curSelectBtn;
    private Transform questionMark;
    private Transform questImage;
    private InputField curSelectInput;
    private string lastText;
    private bool isChanged;
    /// <summary>
    /// Enters edit mode for one panel's price difference. Listeners are added to that panel's
    /// input, the button is hidden, and the current text is remembered so EndEditOnChanged can tell
    /// whether anything changed.
    /// </summary>
    private void SubPriceBtnClick(GameObject obj)
    {
        curSelectInput = obj.transform.parent.Find("SubPriceInput").GetComponent<InputField>();
        curSelectInput.onEndEdit.AddListener(EndEditOnChanged);
        curSelectInput.onValueChanged.AddListener(ValueChanged);
        curSelectInput.ActivateInputField();
        obj.gameObject.SetActive(false);
        curSelectBtn = obj.transform;
        lastText = curSelectInput.text;
    }

    private void ValueChanged(string arg0)
    {
        // An empty field or a lone minus sign counts as zero, so a negative number can be typed
        // without failing while it is incomplete.
        if(arg0 == string.Empty || arg0 == "-")
        {
            arg0 = "0";
        }

        Text priceText = curSelectBtn.parent.Find("Tolprice/PriceText").GetComponent<Text>();
        Text avePriceText = curSelectBtn.parent.Find("Tolprice/avePrice").GetComponent<Text>();
        Text areaText = curSelectBtn.parent.Find("AreaText").GetComponent<Text>();
        GameObject detailBtn = curSelectBtn.parent.Find("DetailButton").gameObject;
        // The base total comes from dicTolPrice through the panel, which is curSelectBtn's
        // grandparent. Example: base 800.00 with input -300 gives 500 and is accepted; input -900
        // gives -100.
        float currentTotalPrice =  TextToFloat(dicTolPrice[curSelectBtn.parent.parent.gameObject]) + TextToFloat(arg0);
        // Only a non-negative result is shown, summed into the top bar and written as DiffPrice
        // into the RoomDeco or PublicDeco.
        if(currentTotalPrice >= 0)
        {
            priceText.text = "¥" + currentTotalPrice.ToString("#0.00");
            RefreshDecorationTotalPrice();
            avePriceText.text = "¥ " + (TextToFloat(priceText.text) / TextToFloat(areaText.text)).ToString("#0.00") + "/㎡ ";
            if (dicRoomDeco.ContainsKey(detailBtn))
            {
                dicRoomDeco[detailBtn].DiffPrice = TextToFloat(arg0);
            }
            if (dicPublicDeco.ContainsKey(detailBtn))
            {
                dicPublicDeco[detailBtn].DiffPrice = TextToFloat(arg0);
            }
        }
        else
        {
            // Emptying the input raises onValueChanged again with an empty string, so the panel
            // falls back to its base total and its DiffPrice becomes 0.
            curSelectInput.text = string.Empty;
            Debug.Log("补差价超过了总价");
            HTTPEvents.ErrorHandle(-1, InfoStr.Price_Differences);
        }
       
       
    }

    private void EndEditOnChanged(string arg0)
    {
        // isChanged is set only when the final text differs from the text at the start of the
        // edit. All listeners are then removed, so the next SubPriceBtnClick does not add
        // duplicates.
        if (lastText != arg0)
        {
            isChanged = true;
        }
        curSelectBtn.gameObject.SetActive(true);
        curSelectInput.onEndEdit.RemoveAllListeners();
        curSelectInput.onValueChanged.RemoveAllListeners();
        curSelectBtn = null;
        curSelectInput = null;
    }

    private bool IsInventoryContainsCategory(string category)
    {
        // When "人工辅材" is not enabled, a category counts only if it is in the list. When it is
        // enabled, "家居用品" and "家装主材" still need their own entry, but every other category counts.
        // Example: with only "人工辅材" enabled, a "家装主材" item is left out of the total.
        bool reslut = false;
        if (!this.inventoryCategory.Contains("人工辅材"))
        {
            reslut = this.inventoryCategory.Contains(category);
        }
        else if(category == "家居用品" || category == "家装主材")
        {
            reslut = this.inventoryCategory.Contains(category);
        }
        else
        {
            reslut = true;
        }
        return reslut;
    }
    /// <summary>
    /// 装修项目大总价
    /// </summary>
    private void RefreshDecorationTotalPrice()
    {
        // Each panel's price text starts with "¥", which Substring(1) drops before parsing, so the
        // sum includes each panel's price difference.
        float total = 0;
        for (int i = 0; i < this.bottomBarGrid.transform.childCount; i++)
        {
            string priceText = this.bottomBarGrid.transform.GetChild(i).Find("Title/Tolprice/PriceText").GetComponent<Text>().text.Substring(1);
            total += float.Parse(priceText);
        }
        topBar.transform.Find("Price/TotalPrice").GetComponent<Text>().text = "¥" + total.ToString("#0.00");
    }
    /// <summary>
    /// 准备每个平面板的数据，放回对象池
    /// </summary>
    private void InitRoom(Transform room)
    {
        // Returns a leftover NoListIcon clone and every grid child of the panel to their pools,
        // taking index 0 each time as the grid shrinks.
        Transform noneDeco = room.Find("ScrollView/NoListIcon(Clone)");
        if (noneDeco != null)
        {
            PutInToPool(noneDeco.gameObject, noneDecoPool);
        }
        Transform grid = room.Find("ScrollView/Grid");
        for (int i = 0, length = grid.childCount, j = 0; j < length; j++)
        {
            PutInToPool(grid.GetChild(0).gameObject, roomChildPool);
        }
    }

    private void ClearDic()
    {
        this.dicRoomName.Clear();
        this.dicRoomArea.Clear();
        this.dicRoomTotalPrice.Clear();
        this.dicRoomDeco.Clear();
        this.dicPublicDeco.Clear();
        this.dicRoomChildCount.Clear();
        this.dicTolPrice.Clear();
    }


    private void ResetEnterParam()
    {
        // Restores the state in which OnEnable does not refresh.
        enterPublicDeco = null;
        enterRoomDeco = null;
        enterRoomIndex = -1;
    }
    #endregion

    #region 词典相关
    /// <summary>
    /// 添加或者更新词典
    /// </summary>
    private void AddKeyValueToDic<K, V>(Dictionary<K, V> dic, K key, V value)
    {
        // Adds or overwrites, so redrawing a reused panel with the same key does not throw as
        // Dictionary.Add would.
        if (dic.ContainsKey(key))
        {
            dic[key] = value;
        }
        else
        {
            dic.Add(key, value);
        }
    }
    #endregion

    private void OnCategoryBtnClick(GameObject btn,string category)
    {
        // Reads the button's current isActive and adds or removes the category to match, then
        // redraws every panel from the current inventory.
        if (btn.GetComponent<ToggleButton>().isActive == false)
        {
            if (IsInventoryContainsCategory(category))
            {
                this.inventoryCategory.Remove(category);
            }
        }
        else
        {
            if (!IsInventoryContainsCategory(category))
            {
                this.inventoryCategory.Add(category);
            }
        }
        OnCategoryBtnClick();
    }

    private void OnCategoryBtnClick()
    {
        // Returns every panel to roomPool and rebuilds all of them from inventory without
        // refetching.
        for (int i = 0, length = this.bottomBarGrid.transform.childCount; i < length; i++)
        {
           this.PutInToPool(this.bottomBarGrid.transform.GetChild(0).gameObject, this.roomPool);
        }
        this.ShowInventory(this.inventory);
    }

    /// <summary>
    /// 解除绑定ERP
    /// </summary>
    private void UnBindERPStatus()
    {
        // Shows the editable, unbound state: white field, empty text and only the create button.
        erpInputField.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        erpInputField.text = string.Empty;
        updateERPbtn.SetActive(false);
        createERPbtn.SetActive(true);
        clearOrderNumBtn.SetActive(false);
    }

    private void OnClearERPNumBtnClick(GameObject go)
    {
        // Same as the unbound state, but also makes the field editable again and focuses it so a
        // new number can be typed.
        erpInputField.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        erpInputField.text = string.Empty;
        clearOrderNumBtn.SetActive(false);
        updateERPbtn.SetActive(false);
        createERPbtn.SetActive(true);
        erpInputField.interactable = true;
        erpInputField.ActivateInputField();
    }

    /// <summary>
    /// 绑定ERP
    /// </summary>
    /// <param name="go"></param>
    private void OnCreateERPBtnClick(GameObject go)
    {
        APIHelper.DoWaiting();
        // Sends the typed number for this plan. Only an OK status locks the field and switches to
        // the bound buttons; a failure leaves the field as it was.
        APIHelper.OrderDecoList(planInfo.Id, erpInputField.text, delegate (Empty r, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                BindERPStatus(erpInputField.text);
            }
        });
    }
    /// <summary>
    /// 修改ERP
    /// </summary>
    /// <param name="go"></param>
    private void OnUpdateERPBtnClick(GameObject go)
    {
        APIHelper.DoWaiting();
        // Sends the same request as binding; the update button is only visible in the bound state.
        APIHelper.OrderDecoList(planInfo.Id, erpInputField.text, delegate (Empty r, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                BindERPStatus(erpInputField.text);
            }
        });
    }

    /// <summary>
    /// 绑定ERP显示状态
    /// </summary>
    /// <param name="num"></param>
    private void BindERPStatus(string num)
    {
        // Locks the field, dims it with a lower alpha, shows the number, and swaps the create
        // button for update and clear.
        erpInputField.interactable = false;
        erpInputField.GetComponent<Image>().color = new Color(1, 1, 1, 0.5529412f);
        erpInputField.text = num;
        updateERPbtn.SetActive(true);
        createERPbtn.SetActive(false);
        clearOrderNumBtn.SetActive(true);
    }
}
