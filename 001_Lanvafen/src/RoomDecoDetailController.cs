/*
 * Drives a Unity detail view that lists a house plan's decoration items for tagged rooms and for
 * shared public areas. The items are split into main-material, household-goods and auxiliary
 * sections, each with a count and a price total. PassValue builds one tag toggle per RoomDeco or
 * PublicDeco. Selecting a tag rebuilds the info rows from its model, and the show-hidden, SKU-only
 * and section toggles re-filter those rows, recomputing the shared counters and totals. The
 * filter, add and delete handlers then re-lay out the stacked panels through ChangeCaiPos and
 * refresh the labels. Edits go straight into the selected models, and the edit button posts the
 * whole list through HousePlanHelper.SubmitDecoList.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Registers with UIType.RoomDecoDetailView on the top layer at the last depth. The view field is
/// cast to RoomDecoDetailView throughout, so it must hold that type.
/// </summary>
public class RoomDecoDetailController : UIController
{
    public RoomDecoDetailController() : base(UIType.RoomDecoDetailView, UILayer.Top, UIDepth.LastDepth)
    {
    }
    /// <summary>
    /// Plan identifier taken from args[3] and sent with the list in EditBtnClick. It stays null
    /// when args[3] is null.
    /// </summary>
    public string planID;
    /// <summary>
    /// Container whose RoomDecos and PublicDecos are replaced on submit. EditBtnClick dereferences
    /// it, so args[4] must supply it before the edit button is used.
    /// </summary>
    public DecoList latestDecoList;

    /// <summary>
    /// Expects at least five arguments: args[0] the room-tag dictionary, args[1] the GameObject key
    /// whose tag starts selected, args[2] the public-area dictionary, args[3] the plan ID and
    /// args[4] the DecoList.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        // Fresh collections replace any earlier ones, so row objects referenced only by the old
        // lists are no longer tracked by this controller.
        mainItemList = new List<GameObject>();
        auxItemList = new List<GameObject>();
        JDItemList = new List<GameObject>();
        roomDecoToList = new Dictionary<Toggle, RoomDeco>();
        pubDecoToList = new Dictionary<Toggle, PublicDeco>();
        tempPublicDecoItemList = new List<PublicDecoItem>();
        tempDecoItemList = new List<DecoItem>();
        if (args[0] != null)
        {
            // Tags are built from the dictionary returned by CopyRoomDecoDict, not from args[0]
            // itself, so later edits land on the returned RoomDeco objects. A tag starts on only
            // when its key equals args[1]; switching an off tag to on fires MainToggleChanged,
            // which builds the rows.
            Dictionary<GameObject, RoomDeco> roomDecoDict = Singleton<RoomDecoDetailModel>.Instance.CopyRoomDecoDict(args[0] as Dictionary<GameObject, RoomDeco>);
            foreach (KeyValuePair<GameObject, RoomDeco> item in roomDecoDict)
            {
                GameObject roomTag = args[1] as GameObject;
                string name = item.Value.Name;
                if (roomTag == item.Key)
                {
                    CreateRoomTagItem(name, item.Value, true);
                }
                else {
                    CreateRoomTagItem(name, item.Value);
                }
               
            }
        }
        if (args[2] != null)
        {
            // Same pattern for public areas: a matching key selects the tag, whose listener is
            // AuxToggleChanged. Room and public tags share roomTagContent.
            Dictionary<GameObject, PublicDeco> roomDecoDict = Singleton<RoomDecoDetailModel>.Instance.CopyPublicDecoDict(args[2] as Dictionary<GameObject, PublicDeco>);
            foreach (KeyValuePair<GameObject, PublicDeco> item in roomDecoDict)
            {
                GameObject roomTag = args[1] as GameObject;
                string name = item.Value.Name;
                if (roomTag == item.Key)
                {
                    CreatePubTagItem(name, item.Value, true);
                }
                else {
                    CreatePubTagItem(name, item.Value);
                }

            }
        }
        // Any non-null object is accepted and stored through ToString.
        if (args[3] != null) {
            planID = args[3].ToString();
        }
        if (args[4] != null) {
            latestDecoList = args[4] as DecoList;
        }
       
        // Applies the view's colouring to whatever rows the initially selected tag produced.
        ChangeItemColor();
    }
    /// <summary>
    /// closeBtn uses AddClickListener, whose handler receives the clicked GameObject; the other
    /// controls use plain UnityEvent listeners.
    /// </summary>
    protected override void SetView()
    {
        (view as RoomDecoDetailView).closeBtn.AddClickListener(CloseBtnClick);
        (view as RoomDecoDetailView).edit.onClick.AddListener(EditBtnClick);
        (view as RoomDecoDetailView).showHide.onValueChanged.AddListener(ShowHideItem);
        (view as RoomDecoDetailView).showSKU.onValueChanged.AddListener(ShowSKUItem);
        (view as RoomDecoDetailView).mainAddBtn.onClick.AddListener(MainAddBtnClick);
        (view as RoomDecoDetailView).auxAddBtn.onClick.AddListener(AuxAddBtnClick);
        (view as RoomDecoDetailView).jdAddBtn.onClick.AddListener(JdAddBtnClick);
        (view as RoomDecoDetailView).manualMaterial.onValueChanged.AddListener(ManuaMaterialChanged);
        (view as RoomDecoDetailView).furniture.onValueChanged.AddListener(FurnitureChanged);
        (view as RoomDecoDetailView).electrical.onValueChanged.AddListener(ElectricalChanged);
        base.SetView();
    }

    //辅材开关改变
    private void ManuaMaterialChanged(bool arg0)
    {
        // Recounts the auxiliary section from scratch when its section toggle changes. When on, a
        // row is shown only if show-hidden is on or its item is not hidden, and only while
        // SKU-only is off, because this method has no SKU match for auxiliary items. Shown rows
        // stack downward one row height apart, so the third shown row of height 60 sits at y =
        // -120. When off, every auxiliary row is hidden and the count and total stay zero.
        auxShowCount = 0;
        auxTolPrice = 0;
        if (arg0)
        {
            for (int i = 0; i < auxItemList.Count; i++)
            {
                RoomAuxItem roomAuxItem = auxItemList[i].GetComponent<RoomAuxItem>();
                bool isTrue = false;
                // The condition reduces to showHide.isOn || !Hide: a hidden item passes only while
                // hidden items are being shown.
                if ((view as RoomDecoDetailView).showHide.isOn || (!(view as RoomDecoDetailView).showHide.isOn && !roomAuxItem.PubDecoItem.Hide))
                {
                    if ((view as RoomDecoDetailView).showSKU.isOn == false)
                    {
                        isTrue = true;
                    }
                }
                if (isTrue)
                {
                    auxShowCount++;
                    auxItemList[i].gameObject.SetActive(true);
                    (auxItemList[i].transform as RectTransform).anchoredPosition = new Vector2(0, (auxShowCount - 1) * (auxItemList[i].transform as RectTransform).sizeDelta.y * -1);
                    (auxItemList[i].transform as RectTransform).DOAnchorPosY((auxShowCount - 1) * (auxItemList[i].transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                    auxTolPrice += roomAuxItem.PubDecoItem.Price * roomAuxItem.PubDecoItem.Amount;
                }
                else
                {

                    auxItemList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < auxItemList.Count; i++)
            {
                auxItemList[i].gameObject.SetActive(false);
            }
        }
        (view as RoomDecoDetailView).auxCaiPanel.gameObject.SetActive(arg0);
        // The auxiliary panel follows arg0 whichever tag kind is selected; layout, headers, totals
        // and colours are then refreshed from the new counters.
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
        Debug.Log("辅材的价格" + auxTolPrice);
    }

    //家装主材开关改变
    private void FurnitureChanged(bool arg0)
    {
        // Recounts the main-material section. The panel is shown only when turning on while a room
        // tag was last selected (isMainOrAux); with a public tag selected it stays hidden.
        // AddOrSubMainFType does nothing when arg0 is false, so turning off leaves the count and
        // total at zero and the rows' active states unchanged inside the hidden panel.
        mainShowCount = 0;
        mainTolPrice = 0.0f;
        if (arg0)
        {
            if (isMainOrAux)
            {
                (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive(arg0);
            }
            else {
                (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive(!arg0);
            }
        }
        else
        {
            (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive(arg0);
        }

        AddOrSubMainFType(arg0, mainItemList, ref mainShowCount, ref mainTolPrice);

        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    //家电开关改变
    private void ElectricalChanged(bool arg0)
    {
        // Same as FurnitureChanged for the household-goods section and jdPanel. SetMainPrice
        // serves as the header update and also refreshes the household labels through SetjdPrice.
        jdShowCount = 0;
        jdTolPrice = 0;
        if (arg0)
        {
            if (isMainOrAux)
            {
               (view as RoomDecoDetailView).jdPanel.gameObject.SetActive(arg0);
            }
            else
            {
                (view as RoomDecoDetailView).jdPanel.gameObject.SetActive(!arg0);
            }
        }
        else
        {
            (view as RoomDecoDetailView).jdPanel.gameObject.SetActive(arg0);
        }

        AddOrSubMainFType(arg0, JDItemList, ref jdShowCount, ref jdTolPrice);

        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// root 的切换，添加相对应的infoitem
    /// </summary>
    /// <param name="arg0"></param>
    /// <param name="itemList"></param>
    /// <param name="showCount"></param>
    /// <param name="tolPrice"></param>

    void AddOrSubMainFType(bool arg0, List<GameObject> itemList, ref int showCount, ref float tolPrice)
    {
        // Filters a main or household row list only when arg0 is true, adding to the caller's
        // counter and total by ref. A row is shown when it passes the hide filter, a room tag is
        // current, and either SKU-only is off or the item has a non-empty SKU. Each row also
        // receives the current show-hidden state. Example: items with SKUs "A", "" and "B" under
        // SKU-only give showCount 2, placed at 0 and -height.
        if (arg0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                RoomMainItem roomMainItem = itemList[i].GetComponent<RoomMainItem>();
                roomMainItem.SetShowHide((view as RoomDecoDetailView).showHide.isOn);
                bool isTrue = false;
                if ((view as RoomDecoDetailView).showHide.isOn || (!(view as RoomDecoDetailView).showHide.isOn && !roomMainItem.DecoItem.Hide))
                {
                    if (isMainOrAux)
                    {
                        if (!(view as RoomDecoDetailView).showSKU.isOn || !string.IsNullOrEmpty(roomMainItem.DecoItem.SKU))
                        {
                            isTrue = true;
                        }
                    }
                }
                if (isTrue)
                {
                    showCount++;
                    itemList[i].gameObject.SetActive(true);
                    tolPrice += roomMainItem.DecoItem.Price * roomMainItem.DecoItem.Amount;
                    (itemList[i].transform as RectTransform).anchoredPosition = new Vector2(0, (showCount - 1) * (itemList[i].transform as RectTransform).sizeDelta.y * -1);
                }
                else
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// Creates an empty auxiliary row from the infoItem template in the next free slot. With
    /// auxShowCount 2 and row height 60 it lands at y = -120, and the counter then becomes 3. The
    /// item gets the temporary category "人工辅(临)" so EditBtnClick can rename it. It passes true
    /// where other callers pass the show-hidden state and the isNewAuxItem result.
    /// </summary>
    private void AuxAddBtnClick()
    {
        Transform suxTransform = Object.Instantiate((view as RoomDecoDetailView).infoItem.transform, (view as RoomDecoDetailView).auxContent) as Transform;
        (suxTransform as RectTransform).anchoredPosition = new Vector2(0, auxShowCount * (suxTransform as RectTransform).sizeDelta.y * -1);
        RoomAuxItem roomAuxItem = suxTransform.gameObject.AddComponent<RoomAuxItem>();
        PublicDecoItem publicDecoItem = new PublicDecoItem();
        publicDecoItem.Category = "人工辅(临)";
        publicDecoItem.Hide = false;
        roomAuxItem.FillItem(publicDecoItem, true, true, AuxOpenBtnHandle, AuxPriceDiffHandle, AuxDeleteHandle);
        // The same item object is added to every selected tag's list, room and public alike, and
        // recorded in tempPublicDecoItemList once per selected tag.
        foreach (Toggle item in roomDecoToList.Keys)
        {
            if (item.isOn){
                roomDecoToList[item].PublicDecoItems.Add(publicDecoItem);
                tempPublicDecoItemList.Add(publicDecoItem);
            }
        }
        foreach (Toggle item in pubDecoToList.Keys)
        {
            if (item.isOn)
            {
                pubDecoToList[item].PublicDecoItems.Add(publicDecoItem);
                tempPublicDecoItemList.Add(publicDecoItem);
            }
        }
        // auxTolPrice is left unchanged here; price edits reach it later through
        // AuxPriceDiffHandle.
        auxShowCount++;
        auxItemList.Add(suxTransform.gameObject);
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// Removes the item from every selected tag's list, then takes one row and Price × Amount off
    /// the section; price 12.5 with amount 4 lowers auxTolPrice by 50. The row leaves auxItemList
    /// before Destroy so that ChangeAuxInfoItemPos restacks only the remaining rows.
    /// </summary>
    private void AuxDeleteHandle(PublicDecoItem publicDecoitem, GameObject ga)
    {
        foreach (Toggle item in roomDecoToList.Keys)
        {
            if (item.isOn)
            {
                roomDecoToList[item].PublicDecoItems.Remove(publicDecoitem);
                tempPublicDecoItemList.Remove(publicDecoitem);
            }
        }

        foreach (Toggle item in pubDecoToList.Keys)
        {
            if (item.isOn)
            {
                pubDecoToList[item].PublicDecoItems.Remove(publicDecoitem);
                tempPublicDecoItemList.Remove(publicDecoitem);
                
            }
        }
        auxShowCount -= 1;
        auxTolPrice -= publicDecoitem.Price * publicDecoitem.Amount;
        auxItemList.Remove(ga);
        Object.Destroy(ga);
        ChangeAuxInfoItemPos();
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    //Main 主材添加按钮点击
    private void MainAddBtnClick()
    {
        // Adds a temporary "家装主材(临)" row to the main section. The category string later decides
        // which list and total the item belongs to.
        AddBtnClick((view as RoomDecoDetailView).mainContent, mainItemList, "家装主材(临)", ref mainShowCount);
    }
    private void JdAddBtnClick()
    {
        // Same for household goods with "家居用品(临)". CreateRoomInfoItem and MainDeleteHandle route
        // items by whether the category contains "家装主材" or "家居用品".
        AddBtnClick((view as RoomDecoDetailView).jdContent, JDItemList, "家居用品(临)", ref jdShowCount);
    }
    /// <summary>
    /// 添加主材的方法抽取
    /// </summary>
    /// <param name="content"></param>
    /// <param name="itemList"></param>
    /// <param name="category"></param>
    /// <param name="showCount"></param>
    private void AddBtnClick(Transform content,List<GameObject> itemList, string category,ref int showCount)
    {
        // Places a new row at the next free slot of the given content and gives its item an empty
        // SKU. The item is added only to selected room tags. Callers pass mainShowCount or
        // jdShowCount by ref, so the field itself rises and the ChangeCaiPos call below already
        // sees the new count.
        Transform mainTransform = Object.Instantiate((view as RoomDecoDetailView).infoItem.transform, content) as Transform;
        (mainTransform as RectTransform).anchoredPosition = new Vector2(0, showCount * (mainTransform as RectTransform).sizeDelta.y * -1);
        RoomMainItem roomMainItem = mainTransform.gameObject.AddComponent<RoomMainItem>();
        DecoItem decoItem  = new DecoItem();
        decoItem.Category = category;
        decoItem.Hide = false;
        decoItem.SKU = string.Empty;
        roomMainItem.FillItem(decoItem, true, true, MainOpenBtnHandle, MainPriceDiffHandle, MainDeleteHandle);
        foreach (Toggle item in roomDecoToList.Keys)
        {
            if (item.isOn)
            {
                roomDecoToList[item].DecoItems.Add(decoItem);
                tempDecoItemList.Add(decoItem);
            }
        }
        showCount++;

        itemList.Add(mainTransform.gameObject);
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }

    /// <summary>
    /// Promotes temporary categories to their permanent names before saving. Main and household
    /// items are matched with Contains, but auxiliary items only by exact equality with "人工辅(临)".
    /// An item listed several times is renamed on its first visit and no longer matches afterwards.
    /// </summary>
    private void EditBtnClick()
    {
        foreach (DecoItem item in tempDecoItemList)
        {
            if (item.Category.Contains("家装主材(临)"))
            {
                item.Category = "家装主材";
            }
            if (item.Category.Contains("家居用品(临)"))
            {
                item.Category = "家居用品";
            }
        }
        foreach (PublicDecoItem item in tempPublicDecoItemList)
        {
            if (item.Category.Equals("人工辅(临)"))
            {
                item.Category = "人工辅材";
            }
        }
        // The submitted list is rebuilt from every tag's model, selected or not, so edits made to
        // any tag are sent together.
        List<RoomDeco> room = new List<RoomDeco>();
        List<PublicDeco> pub = new List<PublicDeco>();
        foreach (RoomDeco item in roomDecoToList.Values)
        {
            room.Add(item);
        }
        foreach (PublicDeco item in pubDecoToList.Values)
        {
            pub.Add(item);
        }
        latestDecoList.RoomDecos = room;
        latestDecoList.PublicDecos = pub;
        // Only HTTPStatus.OK flags the DecorationListView found by its clone name under the same
        // parent; other statuses produce no message.
        HousePlanHelper.SubmitDecoList(planID, latestDecoList, (r, s) => {
            if (s == HTTPStatus.OK)
            {
                Debug.Log("保存成功");
                (view as RoomDecoDetailView).transform.parent.Find("DecorationListView(Clone)").GetComponent<DecorationListView>().isInventoryChanged = true;
            }
        });
    }

    private void CloseBtnClick(GameObject obj)
    {
        // Leaves without submitting; unsaved edits remain only on the objects returned by the copy
        // calls in PassValue.
        Singleton<UIManager>.Instance.BackUI();
    }

    /// <summary>
    /// Instantiates a tag from the tagToggle template, labels it with LanguageHelper.Lang(name) and
    /// maps it to its RoomDeco. The listener is attached before isOn is set, so a tag created
    /// selected triggers MainToggleChanged at once if the template was off.
    /// </summary>
    void CreateRoomTagItem(string name, RoomDeco roomDeco, bool isTrue = false)
    {
        Toggle roomTag = Object.Instantiate((view as RoomDecoDetailView).tagToggle.gameObject.GetComponent<Toggle>(), (view as RoomDecoDetailView).roomTagContent) as Toggle;
        roomTag.transform.Find("Label").GetComponent<Text>().text = LanguageHelper.Lang(name);
        roomDecoToList.Add(roomTag, roomDeco);
        roomTag.onValueChanged.AddListener(MainToggleChanged);
        roomTag.isOn = isTrue;
    }
    /// <summary>
    /// Marks a room tag as current and shows all three panels. During the rebuild,
    /// CreateRoomInfoItem then narrows the main and household panels to their section toggles
    /// before ChangeCaiPos measures them.
    /// </summary>
    private void MainToggleChanged(bool arg0)
    {
        isMainOrAux = true;
        (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive(true);
        (view as RoomDecoDetailView).jdPanel.gameObject.SetActive(true);
        (view as RoomDecoDetailView).auxCaiPanel.gameObject.SetActive(true);
        ToggleChanged(arg0);
    }

    void CreatePubTagItem(string name, PublicDeco publicDeco, bool isTrue = false) {
        Toggle pubTag = Object.Instantiate((view as RoomDecoDetailView).tagToggle.gameObject.GetComponent<Toggle>(), (view as RoomDecoDetailView).roomTagContent) as Toggle;
        // Public tags show the raw name, without LanguageHelper.Lang.
        pubTag.transform.Find("Label").GetComponent<Text>().text = name;
        pubDecoToList.Add(pubTag, publicDeco);
        pubTag.onValueChanged.AddListener(AuxToggleChanged);
        pubTag.isOn = isTrue;
    }
    /// <summary>
    /// Public tags produce only auxiliary rows, since CreatePubRoomInfoItem reads only
    /// PublicDecoItems. The main and household panels are hidden, and isMainOrAux false keeps
    /// FurnitureChanged and ElectricalChanged from reopening them.
    /// </summary>
    private void AuxToggleChanged(bool arg0)
    {
        isMainOrAux = false;
        (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive(false);
        (view as RoomDecoDetailView).jdPanel.gameObject.SetActive(false);
        (view as RoomDecoDetailView).auxCaiPanel.gameObject.SetActive(true);
        ToggleChanged(arg0);
    }

    /// <summary>
    /// Acts only when a tag turns on and ignores the false event. It zeroes all counters and
    /// totals, destroys every row, and rebuilds rows from each tag still on, so two selected tags
    /// show their items together. Selected labels turn black and others white. area ends as the
    /// Area of the last selected tag visited, with public tags visited after room tags.
    /// </summary>
    void ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            mainShowCount = 0;
            auxShowCount = 0;
            jdShowCount = 0;
            mainTolPrice = 0.0f;
            auxTolPrice = 0;
            jdTolPrice = 0;

            ClearCaiItem();
            foreach (KeyValuePair<Toggle, RoomDeco> item in roomDecoToList)
            {
                if (item.Key.isOn)
                {
                    CreateRoomInfoItem(item.Value);
                    area = item.Value.Area;
                    item.Key.transform.Find("Label").GetComponent<Text>().color = Color.black;
                }
                else
                {
                    item.Key.transform.Find("Label").GetComponent<Text>().color = Color.white;
                }

            }
            foreach (KeyValuePair<Toggle, PublicDeco> item in pubDecoToList)
            {
                if (item.Key.isOn)
                {
                    CreatePubRoomInfoItem(item.Value);
                    area = item.Value.Area;
                    item.Key.transform.Find("Label").GetComponent<Text>().color = Color.black;
                }
                else
                {
                    item.Key.transform.Find("Label").GetComponent<Text>().color = Color.white;
                }

            }
            // isAnima false sets positions and sizes directly instead of tweening them.
            ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount, false);
            SetTolDataPanelInfo();
            ChangeItemColor();
        }
    }

    /// <summary>
    /// Section visibility for layout: main and household read their panel's active state, while the
    /// auxiliary check reads the manualMaterial toggle itself.
    /// </summary>
    bool ShowMainPanel() {
        return (view as RoomDecoDetailView).mainCaiPanel.gameObject.activeSelf;
    }
    bool ShowJdPanel()
    {
        return (view as RoomDecoDetailView).jdPanel.gameObject.activeSelf;
    }

    bool ShowAuxPanel() {
        return (view as RoomDecoDetailView).manualMaterial.isOn;
    }

    /// <summary>
    /// 切换风格 辅材是隐藏还是显示
    /// </summary>
    /// <param name="mainCount"></param>
    /// <param name="jdCount"></param>
    /// <param name="auxCount"></param>
    void ChangeCaiPos(int mainCount, int jdCount, int auxCount,bool isAnima = true) {
        // Stacks the main panel, household panel, auxiliary panel and totals panel vertically,
        // then sizes the scroll content to fit. Each count is raised to at least 1, so an empty
        // section still reserves one row. Each offset is rows × row height, plus a 20-unit gap,
        // plus the add-row height. For example, 3 main rows of height 80 with a 60-high add row
        // give jdDiffPannel = -(240 + 20 + 60) = -320. A hidden section contributes 0.
        float diff = 20;
        float height = ((view as RoomDecoDetailView).infoItem as RectTransform).sizeDelta.y;
        RectTransform mainAddNewItem = (view as RoomDecoDetailView).mainAddNewItem as RectTransform;
        RectTransform auxAddNewItem = (view as RoomDecoDetailView).auxAddNewItem as RectTransform;
        RectTransform jdAddNewItem = (view as RoomDecoDetailView).jdAddNewItem as RectTransform;
        Transform mainCaiPanel = (view as RoomDecoDetailView).mainCaiPanel;
        Transform auxCaiPanel = (view as RoomDecoDetailView).auxCaiPanel;
        Transform JdCaiPanel = (view as RoomDecoDetailView).jdPanel;
        if (mainCount < 1)
        {
            mainCount = 1;
        }
        if (jdCount < 1)
        {
            jdCount = 1;
        }

        if (auxCount < 1)
        {
            auxCount = 1;
        }
        // jdDiffPannel comes from the main count and places the household panel; tolDiffPannel
        // comes from the household count; auxDiffPannel comes from the auxiliary count.
        float jdDiffPannel = -mainCount * height - diff - mainAddNewItem.sizeDelta.y;
        float auxDiffPannel = -auxCount * height - diff - auxAddNewItem.sizeDelta.y;
        float tolDiffPannel = -jdCount * height - diff - jdAddNewItem.sizeDelta.y;
        if (!ShowMainPanel())
        {
            jdDiffPannel = 0;
        }
        if (!ShowAuxPanel())
        {
            auxDiffPannel = 0;
        }
        if (!ShowJdPanel())
        {
            tolDiffPannel = 0;
        }
        // The household panel goes at the main offset, the auxiliary panel at main + household,
        // and the totals panel at all three. Content height is the negated sum plus the totals
        // panel height: offsets -320, -180 and -240 with a 200-high totals panel give 940.
        Transform totalDataPanel = (view as RoomDecoDetailView).totalDataPanel;
        RectTransform sizeContent = (view as RoomDecoDetailView).roomDetailContent as RectTransform;
        if (isAnima)
        {
            // Each add row sits just below its section's reserved rows, and each panel is sized to
            // rows plus its add row, so an empty section still leaves space for one row above its
            // add row.
            mainAddNewItem.DOAnchorPosY(-mainCount * height, 0.3f).Play();
            jdAddNewItem.DOAnchorPosY(-jdCount * height, 0.3f).Play();
            auxAddNewItem.DOAnchorPosY(-auxCount * height, 0.3f).Play();
            (mainCaiPanel as RectTransform).DOSizeDelta(new Vector2((mainCaiPanel as RectTransform).sizeDelta.x, mainCount * height + mainAddNewItem.sizeDelta.y), 0.3f).Play();
            (auxCaiPanel as RectTransform).DOSizeDelta(new Vector2((auxCaiPanel as RectTransform).sizeDelta.x, auxCount * height + auxAddNewItem.sizeDelta.y), 0.3f).Play();
            (JdCaiPanel as RectTransform).DOSizeDelta(new Vector2((JdCaiPanel as RectTransform).sizeDelta.x, jdCount * height + jdAddNewItem.sizeDelta.y), 0.3f).Play();
            (JdCaiPanel as RectTransform).DOAnchorPosY(jdDiffPannel, 0.3f).Play();
            (auxCaiPanel as RectTransform).DOAnchorPosY(jdDiffPannel + tolDiffPannel, 0.3f).Play();
            (totalDataPanel as RectTransform).DOAnchorPosY(auxDiffPannel + jdDiffPannel + tolDiffPannel, 0.3f).Play();
            sizeContent.DOSizeDelta(new Vector2(sizeContent.sizeDelta.x, -jdDiffPannel - tolDiffPannel - auxDiffPannel + (totalDataPanel as RectTransform).sizeDelta.y), 0.3f).Play();
        }
        else
        {
            // Same targets, applied immediately instead of through 0.3-second tweens.
            mainAddNewItem.anchoredPosition = new Vector2(mainAddNewItem.anchoredPosition.x, -mainCount * height);
            jdAddNewItem.anchoredPosition = new Vector2(jdAddNewItem.anchoredPosition.x, -jdCount * height);
            auxAddNewItem.anchoredPosition = new Vector2(auxAddNewItem.anchoredPosition.x, -auxCount * height);
            (mainCaiPanel as RectTransform).sizeDelta = new Vector2((mainCaiPanel as RectTransform).sizeDelta.x, mainCount * height + mainAddNewItem.sizeDelta.y);
            (JdCaiPanel as RectTransform).sizeDelta = new Vector2((JdCaiPanel as RectTransform).sizeDelta.x, jdCount * height + jdAddNewItem.sizeDelta.y);
            (auxCaiPanel as RectTransform).sizeDelta = new Vector2((auxCaiPanel as RectTransform).sizeDelta.x, auxCount * height + auxAddNewItem.sizeDelta.y);
            (JdCaiPanel as RectTransform).anchoredPosition = new Vector2((JdCaiPanel as RectTransform).anchoredPosition.x, jdDiffPannel);
            (auxCaiPanel as RectTransform).anchoredPosition = new Vector2((auxCaiPanel as RectTransform).anchoredPosition.x, jdDiffPannel + tolDiffPannel);
            (totalDataPanel as RectTransform).anchoredPosition = new Vector2((totalDataPanel as RectTransform).anchoredPosition.x, jdDiffPannel + auxDiffPannel + tolDiffPannel);
            sizeContent.sizeDelta = new Vector2(sizeContent.sizeDelta.x, -jdDiffPannel - tolDiffPannel - auxDiffPannel + (totalDataPanel as RectTransform).sizeDelta.y);
        }
    }
    /// <summary>
    /// Public tags contribute only auxiliary rows. A null list adds nothing and leaves the
    /// auxiliary labels untouched.
    /// </summary>
    void CreatePubRoomInfoItem(PublicDeco pubRoomDeco) {
        if (pubRoomDeco.PublicDecoItems != null)
        {
            SetAuxInfo(pubRoomDeco.PublicDecoItems);
        }
    }
    /// <summary>
    /// Builds rows for one room's DecoItems, routed by category: containing "家装主材" goes to the main
    /// list, containing "家居用品" to the household list, and any other category gets no row. Every
    /// matching item gets a row object even when hidden, so later filters can reveal it without
    /// rebuilding. A row is counted only when it passes the hide filter, its section toggle is on
    /// and SetMainInfo's SKU check passes.
    /// </summary>
    void CreateRoomInfoItem(RoomDeco roomDeco)
    {
        if (roomDeco.DecoItems != null)
        {
            for (int i = 0; i < roomDeco.DecoItems.Count; i++)
            {
                bool hideOn = (view as RoomDecoDetailView).showHide.isOn;
                if (roomDeco.DecoItems[i].Category.Contains("家装主材"))
                {
                    Transform mainTransform = Object.Instantiate((view as RoomDecoDetailView).infoItem.transform, (view as RoomDecoDetailView).mainContent) as Transform;
                    RoomMainItem roomMainItem = mainTransform.gameObject.AddComponent<RoomMainItem>();
                    roomMainItem.FillItem(roomDeco.DecoItems[i], hideOn, isNewMainItem(roomDeco.DecoItems[i].Category), MainOpenBtnHandle, MainPriceDiffHandle, MainDeleteHandle);
                    // The position set after this branch uses the updated count, so a hidden row
                    // shares the slot of the last shown row, or y = +height when none is shown
                    // yet.
                    if (!roomDeco.DecoItems[i].Hide || hideOn)
                    {
                        if ((view as RoomDecoDetailView).furniture.isOn)
                        {
                            SetMainInfo(roomDeco.DecoItems[i], mainTransform, ref mainTolPrice, ref mainShowCount);

                        }
                        else {
                            mainTransform.gameObject.SetActive(false);
                        }
                        
                    }
                    else
                    {
                        mainTransform.gameObject.SetActive(false);
                    }
                    (mainTransform as RectTransform).anchoredPosition = new Vector2(0, (mainShowCount - 1) * (mainTransform as RectTransform).sizeDelta.y * -1);
                    mainItemList.Add(mainTransform.gameObject);
                }
                else if (roomDeco.DecoItems[i].Category.Contains("家居用品"))
                {
                    Transform jdTransform = Object.Instantiate((view as RoomDecoDetailView).infoItem.transform, (view as RoomDecoDetailView).jdContent) as Transform;
                    RoomMainItem roomMainItem = jdTransform.gameObject.AddComponent<RoomMainItem>();
                    roomMainItem.FillItem(roomDeco.DecoItems[i], hideOn, isNewMainItem(roomDeco.DecoItems[i].Category), MainOpenBtnHandle, MainPriceDiffHandle, MainDeleteHandle);
                    if (!roomDeco.DecoItems[i].Hide || hideOn)
                    {
                        if ((view as RoomDecoDetailView).electrical.isOn)
                        {
                            SetMainInfo(roomDeco.DecoItems[i], jdTransform, ref jdTolPrice, ref jdShowCount);

                        }
                        else
                        {
                            jdTransform.gameObject.SetActive(false);

                        }

                    }
                    else
                    {
                        jdTransform.gameObject.SetActive(false);
                    }
                    (jdTransform as RectTransform).anchoredPosition = new Vector2(0, (jdShowCount - 1) * (jdTransform as RectTransform).sizeDelta.y * -1);
                    JDItemList.Add(jdTransform.gameObject);
                }


            }
            // Only while a room tag is current do the main and household panels follow their
            // section toggles; MainToggleChanged has just shown them.
            if (isMainOrAux)
            {
                (view as RoomDecoDetailView).mainCaiPanel.gameObject.SetActive((view as RoomDecoDetailView).furniture.isOn);
                (view as RoomDecoDetailView).jdPanel.gameObject.SetActive((view as RoomDecoDetailView).electrical.isOn);
            }

            // With several selected rooms the counters keep accumulating across calls, because
            // ToggleChanged zeroes them only once before the loop.
            SetMainPrice(mainShowCount, mainTolPrice);
            SetjdPrice(jdShowCount, jdTolPrice);
        }
        // Room tags may carry auxiliary items too; these join the same auxiliary list as
        // public-area items.
        if (roomDeco.PublicDecoItems != null)
        {
            SetAuxInfo(roomDeco.PublicDecoItems);
        }
    }

    /// <summary>
    /// 设置主材的信息
    /// </summary>
    /// <param name="decoItem">数据</param>
    /// <param name="infoItem">InfoItem</param>
    /// <param name="price">价格</param>
    private void SetMainInfo(DecoItem decoItem, Transform infoItem,ref float price,ref int count)
    {
        // Shows and counts a row only if IsBoolSKU passes, adding Price × Amount by ref; price 199
        // with amount 2 adds 398. Otherwise the row is hidden and nothing is added.
        if (IsBoolSKU(decoItem))
        {
            count++;
            price += decoItem.Price * decoItem.Amount;
            infoItem.gameObject.SetActive(true);
        }
        else
        {
            infoItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True when the item has a non-empty SKU or SKU-only is off; a null item is always false.
    /// </summary>
    bool IsBoolSKU(DecoItem item) {
        if (item != null)
        {
            if (!string.IsNullOrEmpty(item.SKU) || (view as RoomDecoDetailView).showSKU.isOn == false)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Any category containing 临 counts as newly added. Auxiliary items instead need the exact
    /// string "人工辅(临)" in isNewAuxItem.
    /// </summary>
    bool isNewMainItem(string category) {
        if (category.Contains("临")) {
            return true;
        }
        else{
            return false;
        }
    }
    bool isNewAuxItem(string category)
    {
        if (category == "人工辅(临)")
        {
            return true;
        }
        else {
            return false;
        }
    }
    /// <summary>
    /// Removes the item from every selected room tag's DecoItems, and from tempDecoItemList once
    /// per selected tag. Any category not containing "家装主材" is then handled as household goods.
    /// </summary>
    private void MainDeleteHandle(DecoItem decoItem, GameObject ga)
    {
        foreach (Toggle item in roomDecoToList.Keys)
        {
            if (item.isOn)
            {

                roomDecoToList[item].DecoItems.Remove(decoItem);
                tempDecoItemList.Remove(decoItem);
                
            }
        }

        if (decoItem.Category.Contains("家装主材"))
        {
            DeleteHandler(decoItem, ga, mainItemList, ref mainShowCount, ref mainTolPrice);
        }
        else
        {
            DeleteHandler(decoItem, ga, JDItemList, ref jdShowCount, ref jdTolPrice);
        }
        Debug.Log("删除");

    }

    /// <summary>
    /// Takes one row and the item's Price × Amount off the ref counter and total. The row leaves
    /// the list before Destroy so restacking skips it, and the remaining rows animate into place.
    /// </summary>
    void DeleteHandler(DecoItem decoItem, GameObject ga, List<GameObject> itemList, ref int showCount, ref float tolPrice)
    {
        showCount -= 1;
        tolPrice -= decoItem.Price * decoItem.Amount;
        itemList.Remove(ga);
        Object.Destroy(ga);
        ChangeMainInfoItemPos(itemList);
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        // SetMainPrice also refreshes the household labels, so one call covers either section.
        SetMainPrice(mainShowCount, mainTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// Adds the difference reported by a row to its section total: main if the category contains
    /// "家装主材", household otherwise. Only price labels are refreshed; counts and layout stay as they
    /// are.
    /// </summary>
    private void MainPriceDiffHandle(DecoItem decoitem, float diffPrice)
    {

        if (decoitem.Category.Contains("家装主材"))
        {
            mainTolPrice += diffPrice;
            SetMainPrice(mainShowCount, mainTolPrice);
            SetTolDataPanelInfo();
        }
        else
        {
            jdTolPrice += diffPrice;
            SetjdPrice(jdShowCount, jdTolPrice);
            SetTolDataPanelInfo();
        }
    }
    /// <summary>
    /// Appends one row per auxiliary item. A row is shown and counted only when it passes the hide
    /// filter, manualMaterial is on and SKU-only is off. Counters continue from their current
    /// values, so rows from several tags stack in one list.
    /// </summary>
    private void SetAuxInfo(List<PublicDecoItem> pubList)
    {
        for (int i = 0; i < pubList.Count; i++)
        {
            Transform auxTransform = Object.Instantiate((view as RoomDecoDetailView).infoItem.transform, (view as RoomDecoDetailView).auxContent) as Transform;
            RoomAuxItem roomMainItem = auxTransform.gameObject.AddComponent<RoomAuxItem>();
            bool hideOn = (view as RoomDecoDetailView).showHide.isOn;
            roomMainItem.FillItem(pubList[i], hideOn, isNewAuxItem(pubList[i].Category), AuxOpenBtnHandle, AuxPriceDiffHandle, AuxDeleteHandle);
            if (!pubList[i].Hide || hideOn)
            {
                if ((view as RoomDecoDetailView).manualMaterial.isOn)
                {
                    if ((view as RoomDecoDetailView).showSKU.isOn == false)
                    {
                        auxShowCount++;
                        auxTolPrice += pubList[i].Price * pubList[i].Amount;
                        auxTransform.gameObject.SetActive(true);
                    }
                    else
                    {
                        auxTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    auxTransform.gameObject.SetActive(false);
                }
            }
            else {
                auxTransform.gameObject.SetActive(false);
            }
            (auxTransform as RectTransform).anchoredPosition = new Vector2(0, (auxShowCount - 1) * (auxTransform as RectTransform).sizeDelta.y * -1);
            auxItemList.Add(auxTransform.gameObject);
        }
        SetAuxPrice(auxShowCount, auxTolPrice);
    }
    //辅材修改价格的添加
    private void AuxPriceDiffHandle(float diffPrice)
    {
        // Receives no item, because every auxiliary row shares the single auxTolPrice.
        auxTolPrice += diffPrice;
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();

    }
    /// <summary>
    /// 辅材打开和关闭button
    /// </summary>
    /// <param name="pubDecoItem"></param>
    void AuxOpenBtnHandle(PublicDecoItem pubDecoItem)
    {
        // Acts only while show-hidden is off: the item's row and Price × Amount leave the count
        // and total, and the rows restack. With show-hidden on, nothing is recalculated here.
        bool hideOn = (view as RoomDecoDetailView).showHide.isOn;
        if (!hideOn)
        {
            auxShowCount--;
            auxTolPrice -= pubDecoItem.Price * pubDecoItem.Amount;
            ChangeAuxInfoItemPos();
            ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
            SetAuxPrice(auxShowCount, auxTolPrice);
            SetTolDataPanelInfo();
            ChangeItemColor();
        }
    }
    /// <summary>
    /// 主材打开和关闭
    /// </summary>
    /// <param name="decoitem"></param>
    private void MainOpenBtnHandle(DecoItem decoitem)
    {
        // Same rule as AuxOpenBtnHandle for main and household rows, routed by whether the
        // category contains "家装主材".
        bool hideOn = (view as RoomDecoDetailView).showHide.isOn;
        if (!hideOn)
        {
            if (decoitem.Category.Contains("家装主材"))
            {
                OpenBtnInfo(mainItemList, decoitem, ref mainShowCount, ref mainTolPrice);
            }
            else
            {
                OpenBtnInfo(JDItemList, decoitem, ref jdShowCount, ref jdTolPrice);
            }
        }
    }
    /// <summary>
    /// Subtracts one row and Price × Amount from the ref pair, then restacks the list by each row's
    /// active state.
    /// </summary>
    void OpenBtnInfo(List<GameObject> itemList, DecoItem decoitem, ref int showCount, ref float price)
    {
        showCount -= 1;
        price -= decoitem.Price * decoitem.Amount;
        ChangeMainInfoItemPos(itemList);
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// The index counts active rows from -1, so each active row moves to its 0-based slot and an
    /// inactive row moves to the slot of the last active row before it. Active, inactive, active
    /// gives slots 0, 0, 1; an inactive first row gets slot -1, which is y = +height.
    /// </summary>
    void ChangeMainInfoItemPos(List<GameObject> itemList)
    {

        int index = -1;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].activeSelf)
            {
                index += 1;
            }
            (itemList[i].transform as RectTransform).DOAnchorPosY(index * (itemList[i].transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
        }
    }
    /// <summary>
    /// Same restacking over auxItemList.
    /// </summary>
    void ChangeAuxInfoItemPos() {
        int index = -1;
        for (int i = 0; i < auxItemList.Count; i++)
        {
            if (auxItemList[i].activeSelf)
            {
                index += 1;
            }
            (auxItemList[i].transform as RectTransform).DOAnchorPosY(index * (auxItemList[i].transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
        }
    }
    /// <summary>
    /// Each row is reparented to its content's parent before Destroy, because Destroy takes effect
    /// only at the end of the frame. Moving rows out first keeps the content containers free of
    /// them for the rebuild that follows in the same frame.
    /// </summary>
    void ClearCaiItem()
    {
        for (int i = 0; i < mainItemList.Count; i++)
        {
            mainItemList[i].transform.SetParent((view as RoomDecoDetailView).mainContent.parent);
            Object.Destroy(mainItemList[i].gameObject);
        }
        mainItemList.Clear();
        for (int i = 0; i < JDItemList.Count; i++)
        {
            JDItemList[i].transform.SetParent((view as RoomDecoDetailView).jdContent.parent);
            Object.Destroy(JDItemList[i].gameObject); 
        }
        JDItemList.Clear();
        for (int i = 0; i < auxItemList.Count; i++)
        {
            auxItemList[i].transform.SetParent((view as RoomDecoDetailView).auxContent.parent);
            Object.Destroy(auxItemList[i].gameObject);
        }
        auxItemList.Clear();
    }
    /// <summary>
    /// Recomputes every section under the SKU-only filter. When on, only main and household rows
    /// with a non-empty SKU that pass the hide filter stay, every auxiliary row is hidden, and the
    /// three add buttons are hidden. When off, rows are filtered by hide state alone and the add
    /// buttons return.
    /// </summary>
    private void ShowSKUItem(bool isTrue)
    {
        mainShowCount = 0;
        auxShowCount = 0;
        jdShowCount = 0;
        mainTolPrice = 0;
        auxTolPrice = 0;
        jdTolPrice = 0;
        if (isTrue)
        {
            AboutTrueSKU(mainItemList, ref mainShowCount, ref mainTolPrice);
            AboutTrueSKU(JDItemList, ref jdShowCount, ref jdTolPrice);
            AboutTrueAuxSKU(true);
            (view as RoomDecoDetailView).mainAddBtn.gameObject.SetActive(false);
            (view as RoomDecoDetailView).auxAddBtn.gameObject.SetActive(false);
            (view as RoomDecoDetailView).jdAddBtn.gameObject.SetActive(false);
        }
        else
        {
            AbuoutFalseSKU(mainItemList, ref mainShowCount, ref mainTolPrice);
            AbuoutFalseSKU(JDItemList, ref jdShowCount, ref jdTolPrice);
            AboutTrueAuxSKU(false);

            (view as RoomDecoDetailView).mainAddBtn.gameObject.SetActive(true);
            (view as RoomDecoDetailView).auxAddBtn.gameObject.SetActive(true);
            (view as RoomDecoDetailView).jdAddBtn.gameObject.SetActive(true);
        }
        // Sections whose panel is hidden report zero. The auxiliary count needs no such step,
        // because AboutTrueAuxSKU counts only while manualMaterial is on.
        if (!ShowMainPanel())
        {
            mainShowCount = 0;
            mainTolPrice = 0.0f;
        }
        if (!ShowJdPanel())
        {
            jdShowCount = 0;
            jdTolPrice = 0;
        }
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// With SKU-only off, a row is hidden only when show-hidden is off and its item is hidden.
    /// Every other row is shown, stacked and added to the ref total. The section toggle is not
    /// checked here, so the caller clears counts for hidden panels afterwards.
    /// </summary>
    private void AbuoutFalseSKU(List<GameObject> itemList, ref int showCount, ref float TolPrice)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject ga = itemList[i];
            RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
            if (!(view as RoomDecoDetailView).showHide.isOn && roomMainItem.DecoItem.Hide)
            {
                ga.SetActive(false);
            }
            else
            {
                showCount += 1;
                (ga.transform as RectTransform).DOAnchorPosY((showCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1,0.3f).Play();
                ga.SetActive(true);
                TolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;
            }
        }
    }

    /// <summary>
    /// With SKU-only on, rows with a null or empty SKU are hidden first, then the same hide rule as
    /// AbuoutFalseSKU applies.
    /// </summary>
    private void AboutTrueSKU(List<GameObject> itemList, ref int showCount, ref float tolPrice)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject ga = itemList[i];
            RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
            if (string.IsNullOrEmpty(roomMainItem.DecoItem.SKU))
                ga.SetActive(false);
            else
            {
                if (!(view as RoomDecoDetailView).showHide.isOn && roomMainItem.DecoItem.Hide)
                {
                    ga.SetActive(false);
                }
                else
                {
                    showCount += 1;
                    (ga.transform as RectTransform).DOAnchorPosY((showCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1,0.3f).Play();
                    ga.SetActive(true);
                    tolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;
                }
            }
        }
    }
    /// <summary>
    /// With SKU true, every auxiliary row ends hidden. With SKU false, rows that pass the hide
    /// filter are shown and counted only while manualMaterial is on; otherwise they keep their
    /// current active state.
    /// </summary>
    void AboutTrueAuxSKU(bool SKU) {
        for (int i = 0; i < auxItemList.Count; i++)
        {
            GameObject ga = auxItemList[i];
            RoomAuxItem roomAuxItem = ga.transform.GetComponent<RoomAuxItem>();
            if ((view as RoomDecoDetailView).showHide.isOn || (!(view as RoomDecoDetailView).showHide.isOn && !roomAuxItem.PubDecoItem.Hide))
            {
                if (SKU)
                {
                    ga.SetActive(false);
                }
                else
                {
                    if ((view as RoomDecoDetailView).manualMaterial.isOn)
                    {
                        auxShowCount += 1;
                        auxTolPrice += roomAuxItem.PubDecoItem.Amount * roomAuxItem.PubDecoItem.Price;
                        (ga.transform as RectTransform).DOAnchorPosY((auxShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                        ga.SetActive(true);
                    }
                    
                }


            }
            else
            {
                ga.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 显示 隐藏状态的切换
    /// </summary>
    /// <param name="isTrue"></param>
    private void ShowHideItem(bool isTrue)
    {
        // Rebuilds counts when the show-hidden toggle changes. When on, hidden items are revealed:
        // main and household rows depend only on IsBoolSKU, and auxiliary rows only on SKU-only.
        // When off, each row first gets the new state through SetShowHide, then is shown only if
        // GetItemIsHide reports it not hidden. Each list restacks from zero as it goes.
        mainShowCount = 0;
        auxShowCount = 0;
        jdShowCount = 0;
        mainTolPrice = 0;
        auxTolPrice = 0;
        jdTolPrice = 0;
        if (isTrue)
        {

            for (int i = 0; i < mainItemList.Count; i++)
            {
                GameObject ga = mainItemList[i];
                RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
                if (!IsBoolSKU(roomMainItem.DecoItem))
                {
                    ga.SetActive(false);

                }
                else
                {
                    mainShowCount++;
                    (ga.transform as RectTransform).DOAnchorPosY((mainShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                    roomMainItem.SetShowHide(isTrue);
                    ga.SetActive(true);
                    mainTolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;

                }

            }
            for (int i = 0; i < JDItemList.Count; i++)
            {
                GameObject ga = JDItemList[i];
                RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
                //如果是选中是SKUd的话 对比有没有SKU
                //如果没有选中 直接显示
                if (!IsBoolSKU(roomMainItem.DecoItem))
                {
                    ga.SetActive(false);

                }
                else
                {
                    jdShowCount++;
                    (ga.transform as RectTransform).DOAnchorPosY((jdShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                    roomMainItem.SetShowHide(isTrue);
                    ga.SetActive(true);
                    jdTolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;
                }
            }
            for (int i = 0; i < auxItemList.Count; i++)
            {
                GameObject ga = auxItemList[i];
                RoomAuxItem roomMainItem = ga.transform.GetComponent<RoomAuxItem>();
                // Auxiliary rows have no SKU test, so SKU-only hides all of them.
                if ((view as RoomDecoDetailView).showSKU.isOn)
                {
                    ga.SetActive(false);
                }
                else
                {
                    auxShowCount++;
                    (ga.transform as RectTransform).DOAnchorPosY((auxShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                    ga.transform.GetComponent<RoomAuxItem>().SetShowHide(isTrue);
                    ga.SetActive(true);
                    auxTolPrice += roomMainItem.PubDecoItem.Amount * roomMainItem.PubDecoItem.Price;
                }
            }
        }
        
        else
        {
            for (int i = 0; i < mainItemList.Count; i++)
            {
                GameObject ga = mainItemList[i];
                RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
                //如果是选中是SKUd的话 对比有没有SKU
                //如果没有选中 直接显示
                if (!IsBoolSKU(roomMainItem.DecoItem))
                {
                    // Rows failing the SKU test receive false directly, which matches the toggle
                    // value in this branch.
                    roomMainItem.SetShowHide(false);
                    ga.SetActive(false);

                }
                else
                {
                    ga.transform.GetComponent<RoomMainItem>().SetShowHide(isTrue);
                    if (!ga.GetComponent<RoomMainItem>().GetItemIsHide())
                    {
                        mainShowCount++;
                        mainTolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;
                        (ga.transform as RectTransform).DOAnchorPosY((mainShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                        ga.SetActive(true);
                    }
                    else
                    {
                        ga.SetActive(false);
                    }
                }
            }
            for (int i = 0; i < JDItemList.Count; i++)
            {
                GameObject ga = JDItemList[i];
                RoomMainItem roomMainItem = ga.transform.GetComponent<RoomMainItem>();
                //如果是选中是SKUd的话 对比有没有SKU
                //如果没有选中 直接显示
                if (!IsBoolSKU(roomMainItem.DecoItem))
                {
                    roomMainItem.SetShowHide(false);
                    ga.SetActive(false);

                }
                else
                {
                    ga.transform.GetComponent<RoomMainItem>().SetShowHide(isTrue);
                    if (!ga.GetComponent<RoomMainItem>().GetItemIsHide())
                    {
                        jdShowCount++;
                        jdTolPrice += roomMainItem.DecoItem.Amount * roomMainItem.DecoItem.Price;
                        (ga.transform as RectTransform).DOAnchorPosY((jdShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                        ga.SetActive(true);
                    }
                    else
                    {
                        ga.SetActive(false);
                    }
                }
            }
            for (int i = 0; i < auxItemList.Count; i++)
            {
                GameObject ga = auxItemList[i];
                RoomAuxItem roomMainItem = ga.transform.GetComponent<RoomAuxItem>();
                ga.transform.GetComponent<RoomAuxItem>().SetShowHide(isTrue);
                if ((view as RoomDecoDetailView).showSKU.isOn)
                {
                    ga.SetActive(false);

                }
                else
                {
                    if (!ga.GetComponent<RoomAuxItem>().GetItemIsHide())
                    {
                        auxShowCount++;
                        auxTolPrice += roomMainItem.PubDecoItem.Amount * roomMainItem.PubDecoItem.Price;
                        (ga.transform as RectTransform).DOAnchorPosY((auxShowCount - 1) * (ga.transform as RectTransform).sizeDelta.y * -1, 0.3f).Play();
                        ga.SetActive(true);
                    }
                    else
                    {
                        ga.SetActive(false);
                    }
                }
            }


        }

        // Sections whose panel or toggle is off report zero to the labels, though their rows'
        // active states were already set above.
        if (!ShowMainPanel())
        {
            mainShowCount = 0;
            mainTolPrice = 0.0f;
        }
        if (!ShowAuxPanel())
        {
            auxShowCount = 0;
            auxTolPrice = 0;
        }
        if (!ShowJdPanel())
        {
            jdShowCount = 0;
            jdTolPrice = 0;
        }
        ChangeCaiPos(mainShowCount, jdShowCount, auxShowCount);
        SetMainPrice(mainShowCount, mainTolPrice);
        SetAuxPrice(auxShowCount, auxTolPrice);
        SetTolDataPanelInfo();
        ChangeItemColor();
    }
    /// <summary>
    /// The price uses "#0.00", so 1234.5 shows as "¥ 1234.50" and 0 as "¥ 0.00". The count format
    /// comes from mainNum's current text passed through LanguageHelper.ChangeDynamicStr and is
    /// written into jdNum.
    /// </summary>
    void SetjdPrice(int count, float price)
    {
        (view as RoomDecoDetailView).jdPrice.text = "¥ " + price.ToString("#0.00");
        string diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).mainNum.text.ToString());
        (view as RoomDecoDetailView).jdNum.text = string.Format(diffStr, count);
    }

    /// <summary>
    /// 设置主材标题中的信息
    /// </summary>
    /// <param name="count"></param>
    /// <param name="price"></param>
    void SetMainPrice(int count, float price)
    {
        (view as RoomDecoDetailView).mainPrice.text = "¥ " + price.ToString("#0.00");
        // Reads mainNum's current text as the format source before overwriting it. Whatever count
        // and price are passed, this also refreshes the household labels from jdShowCount and
        // jdTolPrice.
        string diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).mainNum.text.ToString());
        (view as RoomDecoDetailView).mainNum.text = string.Format(diffStr, count);
        SetjdPrice(jdShowCount, jdTolPrice);
    }
    void SetAuxPrice(int count, float price)
    {
        (view as RoomDecoDetailView).auxPrice.text = "¥ " + price.ToString("#0.00");
        // The auxiliary count also takes its format from mainNum's text.
        string diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).mainNum.text.ToString());
        (view as RoomDecoDetailView).auxNum.text = string.Format(diffStr, count);
    }
    /// <summary>
    /// 设置统计数据面板的信息
    /// </summary>
    void SetTolDataPanelInfo()
    {
        // Fills the totals panel. The row count is the sum of the three counters, the area comes
        // from the last selected tag, and the price is the sum of the three totals, e.g. 1200 +
        // 300 + 450 = 1950. Each label's current text goes through LanguageHelper.ChangeDynamicStr
        // to give its format.
        string diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).tolNum.text.ToString());
        (view as RoomDecoDetailView).tolNum.text = string.Format(diffStr, auxShowCount + mainShowCount + jdShowCount);

        diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).area.text.ToString());
        (view as RoomDecoDetailView).area.text = string.Format(diffStr, area);

        diffStr = LanguageHelper.ChangeDynamicStr((view as RoomDecoDetailView).price.text.ToString());
        (view as RoomDecoDetailView).price.text = string.Format(diffStr, mainTolPrice + auxTolPrice + jdTolPrice);
    }
    /// <summary>
    /// Delegates to the view's ChangeItemColor once per row list, after counts and positions have
    /// changed.
    /// </summary>
    void ChangeItemColor()
    {
        (view as RoomDecoDetailView).ChangeItemColor(mainItemList);
        (view as RoomDecoDetailView).ChangeItemColor(auxItemList);
        (view as RoomDecoDetailView).ChangeItemColor(JDItemList);
    }
    /// <summary>
    /// Shown-and-counted rows per section. They drive row slots, ChangeCaiPos and the header
    /// labels; the filter handlers reset and rebuild them together.
    /// </summary>
    private int mainShowCount;
    private int jdShowCount;
    private int auxShowCount;

    /// <summary>
    /// Sum of Price × Amount over counted rows per section. Price-difference, open and delete
    /// handlers adjust it between full recounts.
    /// </summary>
    private float mainTolPrice;
    private float jdTolPrice;
    private float auxTolPrice;
    /// <summary>
    /// Area of the last selected tag, shown in the totals panel.
    /// </summary>
    private float area;

    /// <summary>
    /// Maps each tag toggle to the model it edits. Selection is read from the toggle's isOn, and
    /// submit sends every value.
    /// </summary>
    private Dictionary<Toggle, RoomDeco> roomDecoToList = new Dictionary<Toggle, RoomDeco>();
    private Dictionary<Toggle, PublicDeco> pubDecoToList = new Dictionary<Toggle, PublicDeco>();
    /// <summary>
    /// Row objects per section in creation order, hidden rows included; restacking walks them in
    /// this order.
    /// </summary>
    private List<GameObject> mainItemList = new List<GameObject>();
    private List<GameObject> JDItemList = new List<GameObject>();
    private List<GameObject> auxItemList = new List<GameObject>();
    /// <summary>
    /// True after a room tag is selected, false after a public tag; it gates the main and household
    /// panels and their rows.
    /// </summary>
    private bool isMainOrAux = true;

    /// <summary>
    /// Items created by the add buttons, listed once per tag selected at creation, whose temporary
    /// categories EditBtnClick renames.
    /// </summary>
    private List<PublicDecoItem> tempPublicDecoItemList = new List<PublicDecoItem>();
    private List<DecoItem> tempDecoItemList = new List<DecoItem>();
}
