/*
 * Shows the house plan's lights as rows in two scroll lists, normal and virtual, and keeps each
 * row in step with its 3D light icon, which lightManageBehaviour in CameraControl manages.
 * OnInitEnable subscribes to ModifyLighting, builds one row per light from HousePlanHelper.Plan
 * and restores the current selection, and OnInitDisable reverses these steps. ModifyLigthHandle
 * takes add, remove, power, name, move and select changes, chosen by an integer code. Update picks
 * light icons with a raycast, clears the selection when an empty spot is clicked, and dims
 * unrelated rows while LeftControl is held. The alignment buttons and drag-to-create only raise
 * EventDispatcher events.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 灯光管理
/// </summary>
public class LightManageView : ViewPresenter
{
    /// <summary>
    /// WhenAwake finds the fields from topPanel to toggleList by child path, so any values set on
    /// them beforehand are replaced. The al* buttons are not looked up there, so they must already
    /// be set when WhenAwake runs.
    /// </summary>
    public Transform topPanel;
    public Transform bottomPanel, midPanel, midText;
    public Transform topToggleList;
    public Toggle lightToggle, virLightToggle;
    public ScrollRect norScrollView;
    public Transform norContent;
    public ScrollRect virScrollView;
    public Transform virContent;
    public Toggle[] toggleList;
    public Button addBtn;
    public Texture2D addtexture;
    public Button addShootBtn;
    public Texture2D addShoottexture;
    /// <summary>
    /// Keys are light ids and are also the row node names set in CreateItem. Update looks up rows
    /// by the name of the hit collider, so icon colliders on the Light layer must carry the same
    /// ids.
    /// </summary>
    public Dictionary<string, LightManItem> lightingDict = new Dictionary<string, LightManItem>();//物品dict
    public Transform item;
    /// <summary>
    /// Created in WhenAwake and advanced each frame by this view's Update. Its end-drag callback is
    /// ImageEndDrag.
    /// </summary>
    public DragPanel dragItem;
    public Button alLeftBtn, alCenterBtn, alRightBtn, alTopBtn, alMiddleBtn, alBottomBtn, alHorBtn, alVerBtn;
    public bool isEnter;//鼠标是否在面板内
    /// <summary>
    /// Set true by a mouse press while the pointer is over topPanel, and cleared by any left or
    /// right button release.
    /// </summary>
    public bool isMove;
    /// <summary>
    /// Shared by HitIsValid and the Coords raycast in Update. Reading HitIsValid overwrites it as a
    /// side effect.
    /// </summary>
    private RaycastHit hit;
    private Vector3 lastMouseDown;
    /// <summary>
    /// 射线是否有效
    /// </summary>
    private bool HitIsValid
    {
        // True only when the pointer is over UI under this view and a 200-unit ray from
        // LightManageViewCamera hits the Light layer. Because of short-circuiting, the raycast
        // runs only after the UI check passes.
        get
        {
            return UIUtility.IsHitUI(transform) &&
            Physics.Raycast(CameraControl.Instance.LightManageViewCamera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << (LayerMask.NameToLayer("Light")));
        }
    }
    //关闭时不显示
    public List<LightManItem> noSelectList;
    /// <summary>
    /// The lookups must keep this order, because midPanel, midText, the scroll views and the add
    /// buttons are found under bottomPanel, and the two toggles under topToggleList. The add
    /// buttons are the children named 0 and 1 of VirScrollView.
    /// </summary>
    protected override void WhenAwake()
    {
        topPanel = transform.Find("TopPanel");
        bottomPanel = transform.Find("BottomPanel");
        midPanel = bottomPanel.transform.Find("MidPanel");
        midText = bottomPanel.transform.Find("MidText");
        topToggleList = bottomPanel.transform.Find("TopToggleList");
        lightToggle = topToggleList.Find("LightToggle").GetComponent<Toggle>();
        virLightToggle = topToggleList.Find("VirLightToggle").GetComponent<Toggle>();
        norScrollView = bottomPanel.Find("NorScrollView").GetComponent<ScrollRect>();
        norContent = norScrollView.transform.Find("Viewport/Content");
        virScrollView = bottomPanel.Find("VirScrollView").GetComponent<ScrollRect>();
        virContent = virScrollView.transform.Find("Viewport/Content");
        item = bottomPanel.Find("Item");
        addBtn = bottomPanel.Find("VirScrollView/0").GetComponent<Button>();
        addShootBtn = bottomPanel.Find("VirScrollView/1").GetComponent<Button>();
        addtexture = addBtn.transform.Find("Image").GetComponent<Image>().sprite.texture;
        addShoottexture = addShootBtn.transform.Find("Image").GetComponent<Image>().sprite.texture;
        toggleList = topToggleList.transform.GetComponentsInChildren<Toggle>();
        lightToggle.onValueChanged.AddListener(LightToggleChanged);
        virLightToggle.onValueChanged.AddListener(VirLightToggleChanged);
        addBtn.onClick.AddListener(AddBtnClick);
        addShootBtn.onClick.AddListener(AddShootBtnClick);
        dragItem = new DragPanel(m_transform, Direction.Honrizontal, false);
        dragItem.OnEndDrag = ImageEndDrag;
        UIClickListener.Get(topPanel.gameObject).MouseEnterHandler = TopPanelMouseEnter;
        UIClickListener.Get(topPanel.gameObject).MouseExitHandler = TopPanelMouseExit;
        alLeftBtn.onClick.AddListener(AlLeftBtnClick);
        alCenterBtn.onClick.AddListener(AlCenterBtnClick);
        alRightBtn.onClick.AddListener(AlRightBtnClick);
        alTopBtn.onClick.AddListener(AlTopBtnClick);
        alMiddleBtn.onClick.AddListener(AlMiddleBtnClick);
        alBottomBtn.onClick.AddListener(AlBottomBtnClick);
        alHorBtn.onClick.AddListener(AlHorBtnClick);
        alVerBtn.onClick.AddListener(AlVerBtnClick);
        // onValueChanged is already hooked at this point, so a change here calls
        // VirLightToggleChanged(false), which does nothing.
        virLightToggle.isOn = false;
        ShowLightView();
        base.WhenAwake();
    }

    /// <summary>
    /// Turning lightToggle on after Awake runs LightToggleChanged(true) if it was off. That shows
    /// the normal list and refreshes the toggle backgrounds.
    /// </summary>
    private void Start()
    {
        lightToggle.isOn = true;
    }
    /// <summary>
    /// Each alignment button only raises AlignType with one AlignType value; listeners of that
    /// event do the actual arranging.
    /// </summary>
    private void AlVerBtnClick()
    {
        Debug.Log("AlVerBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.DistributeVertically);
    }

    private void AlHorBtnClick()
    {
        Debug.Log("AlHorBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.DistributeHorizontally);
    }

    private void AlBottomBtnClick()
    {
        Debug.Log("AlBottomBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignBottom);
    }

    private void AlMiddleBtnClick()
    {
        Debug.Log("AlMiddleBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignMiddle);
    }

    private void AlTopBtnClick()
    {
        Debug.Log("AlTopBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignTop);
    }

    private void AlRightBtnClick()
    {
        Debug.Log("AlRightBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignRight);
    }

    private void AlCenterBtnClick()
    {
        Debug.Log("AlCenterBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignCenter);
    }

    private void AlLeftBtnClick()
    {
        Debug.Log("AlLeftBtnClick");
        EventDispatcher.TriggerEvent(MyEventType.AlignType, AlignType.AlignLeft);
    }

    private void TopPanelMouseExit(GameObject obj)
    {
        isEnter = false;
    }

    private void TopPanelMouseEnter(GameObject obj)
    {
        isEnter = true;
    }



    /// <summary>
    /// Undoes AddBtnMouseEnter: the button, its Image child and its Text go back to white and the
    /// bg child is hidden. The object must have an Image, a child named Image, a Text and a child
    /// named bg.
    /// </summary>
    private void AddBtnMouseExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = Color.white;
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
        obj.transform.GetComponentInChildren<Text>().color = Color.white;
        obj.transform.Find("bg").gameObject.SetActive(false);
    }

    private void AddBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("bg").gameObject.SetActive(true);
        obj.GetComponent<Image>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
        obj.transform.GetComponentInChildren<Text>().color = new Color(50 / 255f, 50 / 255f, 50 / 255f);
    }

    /// <summary>
    /// Type codes: 1 adds a row for a new light, 2 removes the row and its icon, 3 updates power, 4
    /// updates the name, 5 repositions all icons, and 6 passes a '_'-joined id string to
    /// ChangeSelectToggles. Any other code is ignored. Codes 2 to 4 do nothing for ids without a
    /// row.
    /// </summary>
    private void ModifyLigthHandle(string id, int type)
    {
        switch (type)
        {
            case 1:
                Lighting lighting = HousePlanHelper.GetLighting(id);
                CreateItem(HousePlanHelper.GetRoomByGoodsId(id), lighting);
                break;
            case 2:
                if (lightingDict.ContainsKey(id))
                {
                    // Destroy takes effect only at the end of the frame, so the row is first moved
                    // under uiBack to take it out of the scroll content at once.
                    lightingDict[id].transform.SetParent(Singleton<UIManager>.Instance.uiBack);
                    Destroy(lightingDict[id].gameObject);
                    lightingDict.Remove(id);
                    CameraControl.Instance.lightManageBehaviour.DestroyLight(id);
                }
                break;
            case 3: //修改亮度
                lighting = HousePlanHelper.GetLighting(id);
                if (lightingDict.ContainsKey(id))
                {
                    lightingDict[id].ModifyShow(lighting.Power);
                }
                break;
            case 4:     //修改名称
                lighting = HousePlanHelper.GetLighting(id);
                if (lightingDict.ContainsKey(id))
                {
                    lightingDict[id].ModifyName(lighting.Name);
                }
                break;
            case 5:    //移动

                CameraControl.Instance.lightManageBehaviour.UpdateLightsPosition();
                break;
            case 6:
                ChangeSelectToggles(id);
                break;
        }
    }

    /// <summary>
    /// The dragged object's name must parse as an int, otherwise int.Parse throws a
    /// FormatException.
    /// </summary>
    private void ImageEndDrag(GameObject obj)
    {
        EventDispatcher.TriggerEvent(MyEventType.CreateLighting, int.Parse(obj.name));
    }

    private void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            if (isEnter)
                isMove = true;
        }

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            isMove = false;
        }

        //射线拾取
        if (Input.GetMouseButtonUp(0) && !MJInput.HasDrag)
        {
            if (HitIsValid)
            {
                // If the hit collider's name is not a key in lightingDict, this lookup throws
                // KeyNotFoundException.
                lightingDict[hit.collider.name].itemToggle.isOn = !lightingDict[hit.collider.name].itemToggle.isOn;
            }
            else
            {
                Camera camera = CameraControl.Instance.GetCamera(CameraView.BirdView);
                if (!Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 200f, 1 << LayerMask.NameToLayer("Coords")))
                {
                    if (Input.GetKey(KeyCode.LeftControl))
                    {
                        return;
                    }
                    bool isUIArea = UIUtility.IsHitUI(Singleton<UIManager>.Instance.uiRoot);
                    if (isUIArea)
                    {
                        // When the pointer is over UI, the clear-and-reset work is handed to
                        // UIUtility.IsHitUI as a callback for topPanel. Unlike the scene branch
                        // below, it first reports the current selection through
                        // SendCloseLightEvent.
                        UIUtility.IsHitUI(topPanel,
                        () => { SendCloseLightEvent(); CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight(); ResetToggleHandle(); });
                    }
                    else
                    {
                        CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                        ResetToggleHandle();
                    }
                }
            }
        }

        // While LeftControl is held, each row in noSelectList fades to 0.24 alpha, stops taking
        // input and has its light hidden through HideOtherLight. Releasing the key undoes all
        // three.
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            foreach (var item in noSelectList)
            {
                item.GetComponent<CanvasGroup>().alpha = 0.24f;
                item.GetComponent<Toggle>().interactable = false;
                CameraControl.Instance.lightManageBehaviour.HideOtherLight(item.lighting.Id, false);
            }
        }

        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            foreach (var item in noSelectList)
            {
                item.GetComponent<CanvasGroup>().alpha = 1f;
                item.GetComponent<Toggle>().interactable = true;
                CameraControl.Instance.lightManageBehaviour.HideOtherLight(item.lighting.Id, true);
            }
        }

        // More than one child under uiTop is taken to mean another panel covers this view, so the
        // light view is disabled. Each branch writes EnableLightView only while parentTra is
        // active, or inactive, respectively.
        if (Singleton<UIManager>.Instance.uiTop.childCount > 1)
        {
            if (CameraControl.Instance.lightManageBehaviour.parentTra.gameObject.activeSelf)
            {
                CameraControl.Instance.EnableLightView = false;
            }
        }
        else
        {
            if (!CameraControl.Instance.lightManageBehaviour.parentTra.gameObject.activeSelf)
            {
                CameraControl.Instance.EnableLightView = true;
            }
        }

    }

    /// <summary>
    /// With one selected light, SelectLighting is raised with its id. With several,
    /// MulSelectLightings is raised with an empty id and 0. With none, no event is raised.
    /// </summary>
    private void SendCloseLightEvent()
    {
        if (CameraControl.Instance.lightManageBehaviour.selectList.Count == 1)
        {
            EventDispatcher.TriggerEvent(MyEventType.SelectLighting, CameraControl.Instance.lightManageBehaviour.selectList[0]);
        }
        else if (CameraControl.Instance.lightManageBehaviour.selectList.Count > 1)
        {
            EventDispatcher.TriggerEvent(MyEventType.MulSelectLightings, string.Empty, 0);
        }
    }

    /// <summary>
    /// Starts a drag image at the button, using its icon texture. The drop is handled by
    /// ImageEndDrag.
    /// </summary>
    private void AddShootBtnClick()
    {
        dragItem.CreateImage(addShootBtn.transform as RectTransform, addShoottexture, 100);
    }

    private void AddBtnClick()
    {
        dragItem.CreateImage(addBtn.transform as RectTransform, addtexture, 100);
    }

    /// <summary>
    /// Only the on transition acts; the other toggle's on handler covers the off state. The virtual
    /// list becomes visible at x = 369 and the normal list drops to alpha 0 without moving.
    /// </summary>
    private void VirLightToggleChanged(bool arg0)
    {
        if (arg0)
        {
            virScrollView.GetComponent<CanvasGroup>().alpha = 1f;
            (virScrollView.transform as RectTransform).anchoredPosition = new Vector2(369, 0);
            norScrollView.GetComponent<CanvasGroup>().alpha = 0f;
            ChangeToggleList();
        }
    }

    private void LightToggleChanged(bool arg0)
    {
        if (arg0)
        {
            virScrollView.GetComponent<CanvasGroup>().alpha = 0f;
            (virScrollView.transform as RectTransform).anchoredPosition = new Vector2(-369, 0);
            norScrollView.GetComponent<CanvasGroup>().alpha = 1f;
            ChangeToggleList();
        }
    }

    /// <summary>
    /// Replaces lightingDict with an empty map, then creates rows room by room in plan order. Rows
    /// that already exist are destroyed only by ClearContent.
    /// </summary>
    private void ShowInventory(HousePlan decolist)
    {
        lightingDict = new Dictionary<string, LightManItem>();
        for (int i = 0; i < decolist.Rooms.Count; i++)
        {
            fillContent(decolist.Rooms[i]);
        }
    }

    private void fillContent(Room room)
    {

        List<Lighting> lightingList = HousePlanHelper.GetLightings(room.Id);
        for (int i = 0; i < lightingList.Count; i++)
        {
            CreateItem(room, lightingList[i]);
        }
    }


    /// <summary>
    /// Creates the light icon before the row. A decorate item with GoodsId "-1001" goes to the
    /// virtual list, and any other to the normal list. A duplicate id makes Dictionary.Add throw
    /// after the icon and row already exist.
    /// </summary>
    private void CreateItem(Room room, Lighting lightting)
    {
        CameraControl.Instance.lightManageBehaviour.CreateLightIcon(lightting.Id, lightting.Type);
        Transform node = null;
        if (HousePlanHelper.GetDecorateItem(lightting.Id).GoodsId == "-1001")
        {
            node = Instantiate(item, virContent);
        }
        else
        {
            node = Instantiate(item, norContent);
        }
        node.name = lightting.Id;
        node.gameObject.SetActive(true);
        LightManItem light_item = node.gameObject.GetComponent<LightManItem>();
        light_item.FillItem(room.Name, lightting, SelectLightHandle, CloseOtherToggleHandle, ResetToggleHandle);
        lightingDict.Add(lightting.Id, light_item);
    }

    /// <summary>
    /// Shows midText instead of midPanel, empties noSelectList and brings every row back to full
    /// alpha and interactable. Toggle on/off states are left as they are.
    /// </summary>
    private void ResetToggleHandle()
    {
        midPanel.gameObject.SetActive(false);
        midText.gameObject.SetActive(true);
        noSelectList.Clear();
        foreach (LightManItem item in lightingDict.Values)
        {
            item.GetComponent<CanvasGroup>().alpha = 1f;
            item.GetComponent<Toggle>().interactable = true;
        }
    }

    /// <summary>
    /// Rebuilds noSelectList. Every row except id is switched off, and rows not returned by
    /// GetLightingsByAttachId(id) are added to the list, dimmed only when isShow. Example: rows A,
    /// B and C, id A, attached [B]: B and C are switched off, and only C joins the list.
    /// </summary>
    private void CloseOtherToggleHandle(string id, bool isShow)
    {
        noSelectList = new List<LightManItem>();
        List<Lighting> associatedLightingList = HousePlanHelper.GetLightingsByAttachId(id);
        foreach (string item in lightingDict.Keys)
        {
            if (item != id)
            {
                // The toggle is switched off between the row's RemoveAddlisten and AddListen
                // calls, the same bracket ChangeToggleIson uses, so keep these three calls in this
                // order.
                lightingDict[item].GetComponent<LightManItem>().RemoveAddlisten();
                lightingDict[item].GetComponent<Toggle>().isOn = false;
                lightingDict[item].GetComponent<LightManItem>().AddListen();
                bool isHasId = false;
                for (int k = 0; k < associatedLightingList.Count; k++)
                {
                    if (item == associatedLightingList[k].Id)
                    {
                        isHasId = true;
                        break;
                    }
                }
                if (!isHasId)
                {
                    if (isShow)
                    {
                        lightingDict[item].GetComponent<CanvasGroup>().alpha = 0.24f;
                        lightingDict[item].GetComponent<Toggle>().interactable = false;
                    }
                    noSelectList.Add(lightingDict[item]);
                }
            }
        }
    }

    /// <summary>
    /// 右侧控制面板
    /// </summary>
    /// <param name="id"></param>
    private void SelectLightHandle(string id, bool isTrue)
    {
        // A row toggle change becomes MulSelectLightings with the id and 1 when checked, or 0 when
        // unchecked.
        if (isTrue)  //添加
        {
            EventDispatcher.TriggerEvent(MyEventType.MulSelectLightings, id, 1);
        }
        else
        {
            EventDispatcher.TriggerEvent(MyEventType.MulSelectLightings, id, 0);
        }
    }


    public void ShowLightView()
    {
        CameraControl.Instance.OpenLightView(true);
    }

    /// <summary>
    /// Each toggle under topToggleList, both list toggles included, shows its Background child only
    /// while it is on.
    /// </summary>
    private void ChangeToggleList()
    {
        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].isOn)
            {
                toggleList[i].transform.Find("Background").gameObject.SetActive(true);
            }
            else
            {
                toggleList[i].transform.Find("Background").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// id must be a key in lightingDict, otherwise KeyNotFoundException is thrown. The toggle is
    /// set between RemoveAddlisten and AddListen.
    /// </summary>
    public void ChangeToggleIson(string id, bool isOn)
    {
        lightingDict[id].RemoveAddlisten();
        lightingDict[id].itemToggle.isOn = isOn;
        lightingDict[id].AddListen();
    }

    /// <summary>
    /// Destroys every row under both contents, leaving lightingDict untouched. ShowInventory
    /// replaces the dictionary on the next enable.
    /// </summary>
    public void ClearContent()
    {
        foreach (Transform item in norContent)
        {
            Destroy(item.gameObject);
        }
        foreach (Transform item in virContent)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Unsubscribes, closes the light view and destroys all light icons.
    /// </summary>
    protected override void WhenDestroy()
    {
        EventDispatcher.RemoveListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        CameraControl.Instance.OpenLightView(false);
        CameraControl.Instance.lightManageBehaviour.DestoryAllLight();
    }

    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }




    /// <summary>
    /// Order matters: rows must exist in lightingDict before OnStartGetSelectLight looks up the
    /// chosen object's ids.
    /// </summary>
    public void OnInitEnable()
    {
        EventDispatcher.AddListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        ShowInventory(HousePlanHelper.Plan);
        //选中物品显示灯光开关
        OnStartGetSelectLight();
    }

    /// <summary>
    /// Undoes OnInitEnable: destroys the rows, resets noSelectList, unsubscribes, disables the
    /// light view and destroys all icons.
    /// </summary>
    public void OnInitDisable()
    {
        ClearContent();
        noSelectList = new List<LightManItem>();
        EventDispatcher.RemoveListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
        CameraControl.Instance.EnableLightView = false;
        CameraControl.Instance.lightManageBehaviour.DestoryAllLight();
    }

    /// <summary>
    /// 启动时获取灯光里的选中物品
    /// </summary>
    private void OnStartGetSelectLight()
    {
        GameObject choicedObj = DataManager.GetChoicedObj();
        if (choicedObj != null)
        {
            List<string> idList = new List<string>();
            // If the chosen object is itself a light, only it is selected; otherwise its children
            // are taken as a group of lights, and only child names that are keys in lightingDict
            // are kept.
            if (lightingDict.ContainsKey(choicedObj.name))
            {
                idList.Add(choicedObj.name);
            }
            else
            {
                foreach (Transform item in choicedObj.transform)
                {
                    if (lightingDict.ContainsKey(item.name))
                        idList.Add(item.name);
                }
            }
            // Several ids switch to the multi-select panel and call InitSelectLight(false) on each
            // row, while a single id calls InitSelectLight(true). Example: a chosen group whose
            // three children include two lights yields two ids, so it takes the multi path.
            if (idList.Count > 1)
            {
                midPanel.gameObject.SetActive(true);
                midText.gameObject.SetActive(false);
                foreach (string item in idList)
                {
                    lightingDict[item].InitSelectLight(false);
                }
            }
            else if (idList.Count == 1)
            {
                // Unity's overloaded == makes a destroyed row compare equal to null, so such a row
                // is skipped.
                if (lightingDict[idList[0]] != null)
                {
                    lightingDict[idList[0]].InitSelectLight(true);
                }
            }
        }
    }
    /// <summary>
    /// 右侧方向键改变开关
    /// </summary>
    /// <param name="lightStr"></param>
    public void ChangeSelectToggles(string lightStr)
    {
        // Ids are split on '_'. Ids without a row, or already in selectList, are skipped. Every
        // other id gets ItemSelected with its toggle state inverted. Example: "a_b" with a
        // unselected and off gives ItemSelected(true, false) for a.
        string[] idList = lightStr.Split('_');
        for (int i = 0; i < idList.Length; i++)
        {
            if (lightingDict.ContainsKey(idList[i]))
            {
                if (!CameraControl.Instance.lightManageBehaviour.selectList.Contains(idList[i]))
                {
                    lightingDict[idList[i]].ItemSelected(!lightingDict[idList[i]].itemToggle.isOn, false);
                }
            }
        }
    }

}
