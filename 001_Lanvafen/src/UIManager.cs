/*
 * Keeps a registry that maps each UIType to its controller and passes show, hide, destroy,
 * refresh, activate and depth requests to that controller. Init finds UIRoot, builds the four
 * layer containers and the dictionaries. DoInit must follow it, because it registers the
 * controllers and creates the list that EnableAllLoadUI uses. currentUI and each controller's
 * preUI form a back chain: ShowUI links a new screen to the one before it, and HideUI, DestroyUI
 * and BackUI step back along that link. The bulk methods collect types first and act on them after
 * enumerating the registry, and the two mask methods create full-screen overlay objects on first
 * use and reuse them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI管理器
/// </summary>
public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// Root folder under Resources for every load below. GetUI, GetSprite and GetTexture each put
    /// it in front of their own subfolder, so changing it moves all lookups.
    /// </summary>
    public string uiPath = "NewUI/";
    private string spritePath = "Sprites/";
    private string texturePath = "Textures/";
    private string prefabPath = "Prefabs/";

    public RectTransform uiRoot;
    public Transform uiBack;
    public Transform uiMiddle;
    public Transform uiForward;    
    public Transform uiTop;
    public Camera uiCamera;

    public Transform eventSystem;

    /// <summary>
    /// The screen treated as in front for back navigation. UIType.None means no screen has been
    /// shown yet, and in that state BackUI does nothing.
    /// </summary>
    public UIType currentUI;

    public string picturePath;

    /// <summary>
    /// One controller per UIType, filled by RegisterController. Every UI operation looks the type
    /// up here first, and most of them return quietly when it is missing.
    /// </summary>
    private Dictionary<UIType, UIController> uiControllerDic;
    /// <summary>
    /// Caches the ViewPresenter found on each loaded prefab asset, not on a scene instance. GetUI
    /// fills it on demand.
    /// </summary>
    private Dictionary<UIType, ViewPresenter> uiViewDic;
    /// <summary>
    /// Holds the GameObject of each view shown through ShowUI. DestroyUI removes the entry, and
    /// UIViews exposes this same dictionary.
    /// </summary>
    private Dictionary<UIType, GameObject> uiViews;
    // 加载页面Deactive的页面
    private List<UIType> activeUI;
    
    protected override void Init()
    {
        // Expects a root-level "UIRoot" with a direct child "UICamera"; the lookups here throw if
        // either is absent.
        uiRoot = GameObject.Find("/UIRoot").transform as RectTransform;
        uiCamera = uiRoot.Find("UICamera").GetComponent<Camera>();
        eventSystem = uiRoot.Find("EventSystem");
        // Layers are created top first. Each SetLayerParent call inserts at sibling index 2, so
        // the final order is UIBack, UIMiddle, UIForward, UITop, and later siblings draw over
        // earlier ones.
        uiTop = SetLayerParent("UITop");
        uiForward = SetLayerParent("UIForward");
        uiMiddle = SetLayerParent("UIMiddle");
        uiBack = SetLayerParent("UIBack");

        // RoomName and ChiCun are built like layers and then moved under uiBack. Their
        // CanvasGroups stop them from blocking raycasts or taking input, so clicks reach what lies
        // beneath them.
        var roomName = SetLayerParent("RoomName");
        roomName.SetParent(uiBack,false);
        var rnG = roomName.gameObject.AddComponent<CanvasGroup>();
        rnG.blocksRaycasts = false;
        rnG.interactable = false;
        
        var chiChun = SetLayerParent("ChiCun");
        chiChun.SetParent(uiBack,false);
        var CCG = chiChun.gameObject.AddComponent<CanvasGroup>();
        CCG.blocksRaycasts = false;
        CCG.interactable = false;
        // The dictionaries are created here, so RegisterController and every lookup need Init to
        // have run first.
        uiControllerDic = new Dictionary<UIType, UIController>();
        uiViewDic = new Dictionary<UIType, ViewPresenter>();
        uiViews = new Dictionary<UIType, GameObject>();
    }

    /// <summary>
    /// Registers each screen's controller and must run after Init, because it writes into
    /// uiControllerDic. activeUI is created only at the end of this method, so EnableAllLoadUI
    /// cannot be used before this call.
    /// </summary>
    public void DoInit()
    {
        RegisterController(UIType.BgView, new BgController());
        RegisterController(UIType.FileBrowserView, new FileBrowserController());
        RegisterController(UIType.PhotoEditorView, new PhotoEditorController());
        RegisterController(UIType.CaptureEditorView, new CaptureEidtorController());
        RegisterController(UIType.HomeView, new HomeController());
        RegisterController(UIType.RichHomeView, new RichHomeController());
        RegisterController(UIType.HomeLoginView, new HomeLoginController());
        RegisterController(UIType.NormalLoginView, new NormalLoginController());
        RegisterController(UIType.HomeRegisterView, new HomeRegisterController());
        RegisterController(UIType.NormalRegisterView, new NormalRegisterController());
        RegisterController(UIType.SearchView, new SearchController());
        RegisterController(UIType.MainView, new MainController());
        RegisterController(UIType.DrawView, new DrawController());
        RegisterController(UIType.DecorateSortView, new DecorateSortController());
        RegisterController(UIType.DecorateGoodsView, new DecorateGoodsController());
        RegisterController(UIType.MiniView, new MiniController());
        RegisterController(UIType.PurePersonalView, new PurePersonalController());
        RegisterController(UIType.MyDesignView, new MyDesignController());
        RegisterController(UIType.DesignEditorView, new DesignEditorContoller());
        RegisterController(UIType.MyInfoView, new MyInfoController());
        RegisterController(UIType.SetAvatarView, new SetAvatarController());
        RegisterController(UIType.SetNameView, new SetNameController());
        RegisterController(UIType.SetPhoneView, new SetPhoneController());
        RegisterController(UIType.SetPasswordView, new SetPasswordController());
        RegisterController(UIType.AuthenticationView, new AuthenticationController());
        RegisterController(UIType.ChatView, new ChatController());
        RegisterController(UIType.PictureGallerysView, new PictureGallerysController());
        RegisterController(UIType.PictureGallerysItemView, new PictureGallerysItemController());
        RegisterController(UIType.MyGoodView, new GoodsController());
        RegisterController(UIType.MoneyView, new MoneyController());
        RegisterController(UIType.SettingView, new SettingController());
        RegisterController(UIType.FeedbackView, new FeedbackController());
        RegisterController(UIType.FindDesignView, new FindDesignController());
        RegisterController(UIType.PlottingScaleView, new PlottingScaleController());
        RegisterController(UIType.DesignInfoView, new DesignInfoController());
        RegisterController(UIType.ServerContentView, new ServerContentController());
        RegisterController(UIType.EstatesView, new EstatesController());
        RegisterController(UIType.SetSunView, new SetSunController());
        RegisterController(UIType.SetFloorHeightView, new SetFloorHeightController());
        RegisterController(UIType.GuideView, new GuideController());
        RegisterController(UIType.BrandManagerView,new BrandController());
        RegisterController(UIType.BrandApplyView, new BrandApplyController());
        RegisterController(UIType.CreateBrandView, new CreateBrandController());
        RegisterController(UIType.PanoramaTipsView, new PanoramaTipsController());
        RegisterController(UIType.ThreeDHouseTypeImage, new ThreeDHouseTypeController());
        RegisterController(UIType.InfoHandleView, new InfoHandleController());
        RegisterController(UIType.TagManagerView, new TagManagerController());
        RegisterController(UIType.DecorationListView, new DecorationListController());
        RegisterController(UIType.RoomDecoDetailView, new RoomDecoDetailController());
        RegisterController(UIType.EditPlanView, new EditPlanController());
        RegisterController(UIType.PersonalHomeView, new PersonalHomeController());
        RegisterController(UIType.FilterView, new FilterController());
        RegisterController(UIType.FilterIIView, new FilterIIController());
        RegisterController(UIType.ThumbSortingView, new ThumbSortingController());
        RegisterController(UIType.NewMyDesignView, new NewMyDesignController());
        RegisterController(UIType.NewRecycleBinView, new NewRecycleBinController());        
        RegisterController(UIType.UploadModelView, new UploadModelController());
        RegisterController(UIType.EditModelView, new EditModelController());
        RegisterController(UIType.CropToolView, new CropToolController());
        RegisterController(UIType.NewRichHomeView, new NewRichHomeControll());
        RegisterController(UIType.HomeModifyView, new HomeModifyController());
        RegisterController(UIType.NewPurePersonalView, new NewPurePersonalController());
        RegisterController(UIType.Web, new WebController());
        RegisterController(UIType.NewBottomView, new NewBottomController());
        RegisterController(UIType.NewDecorateSortView, new NewDecorateSortController());
        RegisterController(UIType.NewFindDesignView, new NewFindDesignController());
        RegisterController(UIType.NewEstatesView, new NewEstatesController());
        RegisterController(UIType.JoinToolView, new JoinToolController());
        RegisterController(UIType.JoinGoodsView, new JoinGoodsController());
        RegisterController(UIType.NewLayoutWorksView, new NewLayoutWorksController());
        RegisterController(UIType.MenuBarView, new MenuBarController());
        RegisterController(UIType.ToolsView, new ToolsController());
        RegisterController(UIType.ModelDisplayView, new ModelDisplayController());
        RegisterController(UIType.CameraNavView, new CameraNavController());
        RegisterController(UIType.NewTagView, new NewTagController());
        RegisterController(UIType.SampleRoomView, new SampleRoomController());
        RegisterController(UIType.ReplaceGoodsView, new ReplaceGoodsController());
        RegisterController(UIType.SelectTypeView, new SelectTypeController());
        RegisterController(UIType.LightingShowView, new LightingShowController());
        RegisterController(UIType.EnvironmentSettingView, new EnvironmentSettingController());
        RegisterController(UIType.CameraSettingView, new CameraSettingController());
        RegisterController(UIType.LightManageView, new LightManageController());
        RegisterController(UIType.PictureAdjustView, new PictureAdjustController());
        RegisterController(UIType.ShortcutKeyView, new ShortcutKeyController());
        RegisterController(UIType.ReleaseNotesView, new ReleaseNotesController());
        RegisterController(UIType.CheckForUpdateView, new CheckForUpdateController());
        RegisterController(UIType.RecordVideoView, new RecordVideoController());
        RegisterController(UIType.LanguageEntryView, new LanguageEntryController());
        RegisterController(UIType.MultiLanguageView, new MultiLanguageController());
        RegisterController(UIType.CommentView, new CommentController());
        
        activeUI=new List<UIType>();
    }

    /// <summary>
    /// 释放UI
    /// </summary>
    public void Release()
    {
        
    }

    /// <summary>
    /// Creates an empty layer stretched over uiRoot with zero offsets and unit scale, inserted at
    /// sibling index 2.
    /// </summary>
    private Transform SetLayerParent(string layerName)
    {
        GameObject layer = new GameObject(layerName);
        RectTransform rect = layer.AddComponent<RectTransform>();
        rect.SetParent(uiRoot, false);
        rect.SetSiblingIndex(2);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.localScale = Vector3.one;
        return rect;
    }

    public Sprite GetSprite(string spriteName)
    {
        // Sprites are stored as prefabs: this loads "NewUI/Sprites/<name>" as a GameObject and
        // returns its SpriteRenderer's sprite. A missing asset or renderer makes the call throw
        // rather than return null.
        return Resources.Load<GameObject>(uiPath + spritePath + spriteName).GetComponent<SpriteRenderer>().sprite;
    }

    public Texture GetTexture(string texName)
    {
        // Returns null when "NewUI/Textures/<name>" does not exist.
        return Resources.Load<Texture>(uiPath + texturePath + texName);
    }

    /// <summary>
    /// 注册UI控制器,请在程序刚开始初始化时(UIInitController.cs)调用
    /// </summary>
    /// <param name="controller">页面控制器</param>
    public void RegisterController(UIType type, UIController controller)
    {
        // A duplicate type is logged and ignored, so the first registered controller stays.
        if (uiControllerDic.ContainsKey(type))
        {
            Debug.Log("this ui has register: " + System.Enum.GetName(typeof(UIType), type));
        }
        else
        {
            uiControllerDic.Add(type, controller);
        }
    }

    public UIController GetController(UIType type)
    {                        
        if (!uiControllerDic.ContainsKey(type))
        {
            // Unregistered types give null after a log line, so callers must check the result.
            Debug.Log(System.Enum.GetName(typeof(UIType), type) + " not register ");
            return null;
        }

        return uiControllerDic[type];
    }

    /// <summary>
    /// Builds the path from the enum name, so HomeView loads "NewUI/Prefabs/HomeView", and caches
    /// the ViewPresenter of the prefab asset itself. A missing prefab is logged and not cached, so
    /// later calls retry the load. Whatever GetComponent returned is cached as it is.
    /// </summary>
    public ViewPresenter GetUI(UIType type)
    {
        if (!uiViewDic.ContainsKey(type))
        {
            GameObject prefab = Resources.Load<GameObject>(uiPath + prefabPath + System.Enum.GetName(typeof(UIType), type));
            if (!prefab)
            {
                Debug.Log(uiPath + prefabPath + System.Enum.GetName(typeof(UIType), type) + " no exist");
                return null;
            }

            uiViewDic.Add(type, prefab.GetComponent<ViewPresenter>());
        }
        return uiViewDic[type];
    }

    /// <summary>
    /// Exposes the live dictionary, so changes made by callers affect the bookkeeping in ShowUI and
    /// DestroyUI.
    /// </summary>
    public Dictionary<UIType, GameObject> UIViews
    {
        get
        {
            return uiViews;
        }
    }
    public void EnableAllLoadUI(bool enable)
    {
        if (enable)
        {
            // Reactivates only the types saved by the last disable pass, then clears the list so
            // that a second enable does nothing.
            foreach (var type in activeUI)
            {
                ActiveUI(type, enable);
            }
            activeUI.Clear();
        }
        else
        {
            // SetSunView is never deactivated here. Every other controller whose view is in Show
            // state is deactivated and remembered for the enable pass.
            foreach (var ui in uiControllerDic)
            {
                if (ui.Key == UIType.SetSunView)
                    continue;
                if (ui.Value.View && ui.Value.View.state == ViewPresenter.UIState.Show)
                {
                    ActiveUI(ui.Key, enable);
                    activeUI.Add(ui.Key);
                }
            }
        }
    }

    /// <summary>
    /// 展示一个UI
    /// </summary>
    /// <param name="type">UI类型</param>
    /// <param name="param">内容</param>
    public void ShowUI(UIType type, System.Action callback = null, params object[] param)
    {
        // A type registered with a null controller is treated as unregistered.
        if (uiControllerDic.ContainsKey(type) && uiControllerDic[type] != null)
        {
            // Links the new screen back to the current one only when the two differ. Showing the
            // current screen again, or showing from None, keeps the existing preUI.
            if (currentUI != UIType.None && currentUI != type)
            {
                //非返回
                uiControllerDic[type].preUI = currentUI;
            }
            currentUI = type;
            uiControllerDic[type].ShowView(callback, param);
            // This is read after ShowView, which must leave View set. The first show of a type
            // records its GameObject, and later shows leave the entry unchanged.
            if (!uiViews.ContainsKey(type))
            {
                uiViews.Add(type, uiControllerDic[type].View.gameObject);    
            }
        }
        else
        {
            Debug.Log(System.Enum.GetName(typeof(UIType), type) + " not register ");
        }
    }
    
    /// <summary>
    /// For a screen outside the Top layer, this first destroys every non-resident Top screen, then
    /// activates and refreshes the target. A Top screen refreshes without clearing the other Top
    /// screens.
    /// </summary>
    public void Refresh(UIType type)
    {
        if (!uiControllerDic.ContainsKey(type))
            return;
        //刷新时候,把当前的top界面销毁 一级 二级
        if (uiControllerDic[type].GetUIlayer() != UILayer.Top)
        {
            DestoryAllTopUI();  
        }

        uiControllerDic[type].Active(true);
        uiControllerDic[type].Refresh();
    }

    /// <summary>
    /// 隐藏一个UI
    /// </summary>
    /// <param name="type">UI类型</param>
    public void HideUI(UIType type, System.Action callback = null)
    {
        if (!uiControllerDic.ContainsKey(type))
            return;
        // Hiding the current screen moves currentUI back to its preUI. Hiding any other screen
        // leaves currentUI unchanged.
        if (type == currentUI)
        {
            currentUI = uiControllerDic[type].preUI;
        }
        uiControllerDic[type].HideView(callback);
    }

    /// <summary>
    /// 销毁一个UI
    /// </summary>
    /// <param name="type">UI类型</param>
    public void DestroyUI(UIType type, System.Action callback = null)
    {
        if (!uiControllerDic.ContainsKey(type) || uiControllerDic[type]==null)
            return;
        // Makes the same back step as HideUI.
        if (type == currentUI)
        {
            currentUI = uiControllerDic[type].preUI;
        }
        
        // The entry is removed from uiViews before DestroyView is called.
        uiViews.Remove(type);
        uiControllerDic[type].DestroyView(callback);
    }

    /// <summary>
    /// 清除控制器数据
    /// </summary>
    /// <param name="type"></param>
    public void RemoveUI(UIType type)
    {
        // Disposes the controller and unregisters it. After that, ShowUI for this type only logs
        // that it is not registered, until it is registered again.
        if (!uiControllerDic.ContainsKey(type) || uiControllerDic[type] == null)
            return;
        uiControllerDic[type].Dispose();
        uiControllerDic.Remove(type);
    }

    /// <summary>
    /// 激活某个界面
    /// </summary>
    /// <param name="type"></param>
    /// <param name="active"></param>
    public void ActiveUI(UIType type, bool active)
    {
        // The flag goes straight to the controller; unregistered types are ignored.
        if (!uiControllerDic.ContainsKey(type))
            return;
        uiControllerDic[type].Active(active);
    }


    /// <summary>
    /// 逆序返回上一个界面
    /// </summary>
    public void BackUI(params object[] args)
    {
        // currentUI must be registered, because its entry is read with the indexer before any key
        // check. Trace: HomeView is shown, then SearchView, so currentUI is SearchView with preUI
        // HomeView. DestroyUI then sets currentUI to HomeView, and HomeView is shown again with
        // args only if its view is not already in Show state. When ShowUI runs, currentUI already
        // equals HomeView, so HomeView's own preUI is kept.
        if (currentUI == UIType.None || uiControllerDic[currentUI] == null ||
            uiControllerDic[currentUI].preUI == UIType.None)
            return;
        UIType ui = uiControllerDic[currentUI].preUI;
        DestroyUI(currentUI);
        if (!LoadedUI(ui))
        {
            ShowUI(ui, null, args);
        }
    }

    /// <summary>
    /// 调整UI深度
    /// </summary>
    /// <param name="type"></param>
    /// <param name="depth"></param>
    /// <param name="insertIndex"></param>
    public void SetUIDepth(UIType type, UIDepth depth = UIDepth.Forward, int insertIndex = 0)
    {
        // The depth and insert index go to the controller unchanged; unregistered types are
        // ignored.
        if (!uiControllerDic.ContainsKey(type))
            return;
        uiControllerDic[type].SetDepth(depth, insertIndex);
    }

    /// <summary>
    /// 适配装修、制图 锁定装饰小界面 
    /// </summary>
    public void DrawOrDecorate()
    {
        // Collects every non-resident type and destroys them only after enumerating
        // uiControllerDic. DecorateSortView is hidden whether or not it is resident, and if it is
        // non-resident it is then also destroyed.
        List<UIType> uiTypeList = new List<UIType>();
        foreach (var ui in uiControllerDic)
        {
            if (!ui.Value.Resident)
            {
                uiTypeList.Add(ui.Key);
            }
            if (ui.Key == UIType.DecorateSortView)
            {
                HideUI(ui.Key);
            }
        }

        for (int i = 0; i < uiTypeList.Count; i++)
        {
            DestroyUI(uiTypeList[i]);
        }
    }

    public void HideAllNotIncluded()
    {
        // Hides every non-resident screen on the Forward layer without destroying it. Resident
        // screens and other layers are left alone.
        List<UIType> uiTypeList = new List<UIType>();
        foreach (var ui in uiControllerDic)
        {
            if (!ui.Value.Resident && ui.Value.GetUIlayer() == UILayer.Forward)
            {
                uiTypeList.Add(ui.Key);
            }
        }

        for (int i = 0; i < uiTypeList.Count; i++)
        {
            HideUI(uiTypeList[i]);
        }
    }

    public void DestoryAllTopUI()
    {
        // Destroys every non-resident Top-layer screen. Refresh calls this before refreshing a
        // screen that is not on the Top layer.
        List<UIType> uiTypeList = new List<UIType>();
        foreach (var ui in uiControllerDic)
        {
            if (!ui.Value.Resident && ui.Value.GetUIlayer() == UILayer.Top)
            {
                uiTypeList.Add(ui.Key);
            }
        }

        for (int i = 0; i < uiTypeList.Count; i++)
        {
            DestroyUI(uiTypeList[i]);
        }
    }

    /// <summary>
    /// 退出时需要判断
    /// </summary>
    public void IsNeedJudgeClose(System.Action action)
    {
        // If the current screen asks for confirmation, the action runs only through that screen's
        // prompt callback. Otherwise, or when currentUI has no registered controller, it runs at once.
        if (uiControllerDic.ContainsKey(currentUI) && uiControllerDic[currentUI].IsJudgeClose)
        {
            uiControllerDic[currentUI].NeedJudgeView(() => { action(); });
            return;
        }
        action();
    }

    /// <summary>
    /// 全屏mask
    /// </summary>
    /// <param name="mask"></param>
    public void VRUIMask(bool mask)
    {
        // Found by name under uiBack and created once, stretched over the whole layer and carrying
        // an Empty2Raycast component.
        var tran = uiBack.Find("vruiMask");
        if (!tran)
        {
            var rectTran = new GameObject("vruiMask", typeof(RectTransform)).GetComponent<RectTransform>();
            rectTran.SetParent(uiBack,false);
            rectTran.SetAsFirstSibling();
            rectTran.anchorMin = Vector2.zero;
            rectTran.anchorMax = Vector2.one;
            rectTran.offsetMin = Vector2.zero;
            rectTran.offsetMax = Vector2.zero;
            rectTran.localScale = Vector3.one;
            rectTran.gameObject.AddComponent<Empty2Raycast>();
            tran = rectTran;
        }

        if (mask)
        {
            tran.gameObject.SetActive(true);
            // Moved to the first sibling on each show, so it draws behind every other child of
            // uiBack, including RoomName and ChiCun.
            tran.SetAsFirstSibling();
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }
    
    
    /// <summary>
    /// 全屏mask
    /// </summary>
    /// <param name="mask"></param>
    public void UIMask(bool mask)
    {
        // Created and reused in the same way as the VRUIMask object, but under uiRoot.
        var tran = uiRoot.Find("uiMask");
        if (!tran)
        {
            var rectTran = new GameObject("uiMask", typeof(RectTransform)).GetComponent<RectTransform>();
            rectTran.SetParent(uiRoot,false);
            rectTran.SetAsLastSibling();
            rectTran.anchorMin = Vector2.zero;
            rectTran.anchorMax = Vector2.one;
            rectTran.offsetMin = Vector2.zero;
            rectTran.offsetMax = Vector2.zero;
            rectTran.localScale = Vector3.one;
            rectTran.gameObject.AddComponent<Empty2Raycast>();
            tran = rectTran;
        }

        if (mask)
        {
            tran.gameObject.SetActive(true);
            // Moved to the last sibling on each show, so it covers all four layers and anything
            // added to uiRoot after it was created.
            tran.SetAsLastSibling();
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 是否加载
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool LoadedUI(UIType type)
    {
        // True only while the view exists and is in Show state. A hidden or animating view, or a
        // controller with no View, gives false.
        return uiControllerDic.ContainsKey(type) && uiControllerDic[type].View != null &&
               uiControllerDic[type].View.state == ViewPresenter.UIState.Show;
    }
    
    public bool IsHideUI(UIType type)
    {
        // Counterpart of LoadedUI for the Hide state.
        return uiControllerDic.ContainsKey(type) && uiControllerDic[type].View != null &&
               uiControllerDic[type].View.state == ViewPresenter.UIState.Hide;
    }

    public bool UIAnimation()
    {
        foreach (var ui in uiControllerDic)
        {
            // Returns true as soon as any registered view is in Animation state.
            if (ui.Value.View && ui.Value.View.state == ViewPresenter.UIState.Animation)
            {
                return true;
            }
        }

        return false;
    }
}
