/*
 * Switches the main screen between tab pages and tracks the active one in currentTabpage. Create,
 * Selected and Close run their work as a callback given to UIManager.IsNeedJudgeClose. Create runs
 * the caller's action, tears down the current tab through UnSelected, then opens the target tab by
 * showing its views. UnJudgeSelected does the same teardown but brings back views already loaded
 * by raising their depth and refreshing them. Close destroys a tab's resources instead of hiding
 * them and clears currentTabpage only when that tab was active.
 */
using System;
using UnityEngine;

public static class TabpageManager {

    /// <summary>
    /// Shared state read by every switch; it is Home at start and None after the active tab is
    /// closed.
    /// </summary>
    public static Tabpage currentTabpage = Tabpage.Home;

    /// <summary>
    /// Unlike UnJudgeSelected, Create does not skip the switch when tabpage is already current, so
    /// the current tab is torn down and opened again.
    /// </summary>
    public static void Create(Tabpage tabpage, Action action,bool openView = true) {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            if (action != null) {
                action();
            }
            // Teardown must come before setup: when tabpage equals the current tab, the reverse
            // order would leave its camera views and roots disabled.
            UnSelected(currentTabpage);
            switch (tabpage)
            {
                case Tabpage.PlanDesign:
                    {
                        if (HousePlanHelper.PlanRoot)
                        {
                            HousePlanHelper.PlanRoot.gameObject.SetActive(true);
                        }
                        // The 2D parent and back UI layer are enabled unconditionally, while
                        // PlanRoot is checked first because it may be null.
                        GlobalValue._2DParent.gameObject.SetActive(true);
                        Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(true);
                        CameraControl.Instance.EnableDesignView = true;
                        CameraControl.Instance.EnableNavView = true;
                        // The light view is re-enabled only if the picture-adjust panel is loaded
                        // and currently on the light-management page.
                        if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView) 
                            && (Singleton<UIManager>.Instance.GetController(UIType.PictureAdjustView) as PictureAdjustController).curType == UIType.LightManageView) {
                            CameraControl.Instance.EnableLightView = true;
                        }
                        // The design view hides the middle UI layer, which ModelLibrary turns back
                        // on.
                        Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(false);
                        EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign,true);
                    }
                    break;
                case Tabpage.PlanList:
                    {
                        Singleton<UIManager>.Instance.ShowUI(UIType.NewMyDesignView, null);
                    }
                    break;
                case Tabpage.ModelLibrary:
                    {
                        Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(true);
                        // Passing openView as false enters the model library without showing
                        // MyGoodView.
                        if (openView)
                        {
                            Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, true);
                        }
                    }
                    break;
                case Tabpage.Gallery:
                    {
                        Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysView, null);
                    }
                    break;
                case Tabpage.SampleRoom:
                    Singleton<UIManager>.Instance.ShowUI(UIType.SampleRoomView,null);
                    CameraControl.Instance.EnableSampleRoomView = true;
                    break;
                case Tabpage.Web:
                    // Web opens nothing here; only currentTabpage changes.
                    break;
                default:
                    break;
            }
            currentTabpage = tabpage;
        });
    }

    /// <summary>
    /// Selected adds only the caller's action and the IsNeedJudgeClose wrapper around
    /// UnJudgeSelected; the action runs before the switch.
    /// </summary>
    public static void Selected(Tabpage tabpage, Action action = null) {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            if (action != null) {
                action();
            }
            UnJudgeSelected(tabpage);
            
        });
    }

    public static void UnJudgeSelected(Tabpage tabpage)
    {
        // Reselecting the current tab changes nothing, except on Home where all top-layer UI is
        // cleared and the home view is not shown again.
        if (tabpage == currentTabpage)
        {
            if (tabpage == Tabpage.Home)
            {
                Singleton<UIManager>.Instance.DestoryAllTopUI();
            }
            return;
        }
        else {
            UnSelected(currentTabpage);
        }
        switch (tabpage)
        {
            case Tabpage.PlanDesign:
                {
                    HousePlanHelper.PlanRoot.gameObject.SetActive(true);
                    GlobalValue._2DParent.gameObject.SetActive(true);
                    Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(true);
                    CameraControl.Instance.EnableDesignView = true;
                    CameraControl.Instance.EnableNavView = true;
                    if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView)
                        && (Singleton<UIManager>.Instance.GetController(UIType.PictureAdjustView) as PictureAdjustController).curType == UIType.LightManageView) {
                        CameraControl.Instance.EnableLightView = true;
                    }
                    EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, true);              
                    
                }
                break;
            case Tabpage.PlanList:
                {
                    // Views that UnSelected hid are brought back by raising their depth and
                    // refreshing them, instead of calling ShowUI.
                    Singleton<UIManager>.Instance.SetUIDepth(UIType.NewMyDesignView, UIDepth.Forward, 0);
                    Singleton<UIManager>.Instance.Refresh(UIType.NewMyDesignView);
                }
                break;
            case Tabpage.ModelLibrary:
                {
                    Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(true);
                    // The model environment and its camera view are restored only when the
                    // environment object exists; Close destroys it.
                    if (MaterialControl.Environment)
                    {
                        MaterialControl.Environment.SetActive(true);
                        CameraControl.Instance.EnableModelEditorView = true;
                    }
                }
                break;
            case Tabpage.Gallery:
                {
                    Singleton<UIManager>.Instance.SetUIDepth(UIType.PictureGallerysView, UIDepth.Forward, 0);
                    Singleton<UIManager>.Instance.Refresh(UIType.PictureGallerysView);
                }
                break;
            case Tabpage.SampleRoom:
                {
                    // The sample room scene is reactivated; UnSelected only deactivates it, while
                    // Close unloads it.
                    AssetBundleManager.SetActiveScene(true);
                    CameraControl.Instance.EnableSampleRoomView = true;
                }
                break;
            case Tabpage.Web:
                {
                    Singleton<UIManager>.Instance.SetUIDepth(UIType.Web, UIDepth.Forward, 0);
                    Singleton<UIManager>.Instance.Refresh(UIType.Web);
                }
                break;
            // Home, None and any other value fall through to showing the home view.
            default:
                Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView, null);
                break;
        }
        currentTabpage = tabpage;
    }

    /// <summary>
    /// 用于主界面状态切换
    /// </summary>
    /// <param name="tabpage"></param>
    public static void UnSelected(Tabpage tabpage) {
        // Every tab switch first destroys all top-layer UI, before the old tab's own views are
        // hidden.
        Singleton<UIManager>.Instance.DestoryAllTopUI();
        switch (tabpage)
        {
            case Tabpage.PlanDesign:
                {
                    CameraControl.Instance.EnableDesignView = false;
                    CameraControl.Instance.EnableNavView = false;
                    // The light view is always cleared here; setup turns it back on only for the
                    // light-management page.
                    CameraControl.Instance.EnableLightView = false;
                    Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(false);
                    if (HousePlanHelper.PlanRoot)
                    {
                        HousePlanHelper.PlanRoot.gameObject.SetActive(false);
                    }
                    EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign,false);
                    GlobalValue._2DParent.gameObject.SetActive(false);
                }
                break;
            case Tabpage.PlanList:
                {
                    // Views are hidden rather than destroyed, so UnJudgeSelected can later restore
                    // them with SetUIDepth and Refresh.
                    Singleton<UIManager>.Instance.HideUI(UIType.NewMyDesignView, null);
                }
                break;
            case Tabpage.ModelLibrary:
                {
                    Singleton<UIManager>.Instance.uiMiddle.gameObject.SetActive(false);
                    if (MaterialControl.Environment)
                    {
                        MaterialControl.Environment.SetActive(false);
                        CameraControl.Instance.EnableModelEditorView = false;
                    }
                }
                break;
            case Tabpage.Gallery:
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.PictureGallerysView, null);
                }
                break;
            case Tabpage.SampleRoom:
                {
                    AssetBundleManager.SetActiveScene(false);
                    CameraControl.Instance.EnableSampleRoomView = false;
                }
                break;
            case Tabpage.Web:
                {
                    Singleton<UIManager>.Instance.HideUI(UIType.Web, null);
                }
                break;
            case Tabpage.Home:
                Singleton<UIManager>.Instance.HideUI(UIType.NewRichHomeView, null);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Close does not go through UnSelected, so top-layer UI is not cleared and no other tab is
    /// touched.
    /// </summary>
    public static void Close(Tabpage tabpage, Action action = null) {
        Singleton<UIManager>.Instance.IsNeedJudgeClose(() =>
        {
            switch (tabpage)
            {
                case Tabpage.PlanDesign:
                    {
                        CameraControl.Instance.EnableDesignView = false;
                        CameraControl.Instance.EnableNavView = false;
                        CameraControl.Instance.EnableLightView = false;
                        Singleton<UIManager>.Instance.uiBack.gameObject.SetActive(false);
                        HousePlanHelper.PlanRoot.gameObject.SetActive(false);
                        GlobalValue._2DParent.gameObject.SetActive(false);
                        EventDispatcher.TriggerEvent(MyEventType.ActivePlanDesign, false);
                    }
                    break;
                case Tabpage.PlanList:
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.NewMyDesignView, null);
                    }
                    break;
                case Tabpage.ModelLibrary:
                    {
                        // Model library teardown destroys its three views and the environment
                        // object, so a later switch into this tab finds no environment to restore.
                        Singleton<UIManager>.Instance.DestroyUI(UIType.MyGoodView, null);
                        Singleton<UIManager>.Instance.DestroyUI(UIType.EditModelView, null);
                        Singleton<UIManager>.Instance.DestroyUI(UIType.UploadModelView, null);
                        CameraControl.Instance.EnableModelEditorView = false;
                        GameObject.Destroy(MaterialControl.Environment);
                    }
                    break;
                case Tabpage.Gallery:
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.PictureGallerysView, null);
                    }
                    break;
                case Tabpage.SampleRoom:
                    {
                        // The sample room view is only hidden, while the scene itself is unloaded.
                        Singleton<UIManager>.Instance.HideUI(UIType.SampleRoomView, null);
                        CameraControl.Instance.EnableSampleRoomView = false;
                        AssetBundleManager.UnLoadScene();
                    }
                    break;
                case Tabpage.Web:
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.Web, null);
                    }
                    break;
                default:
                    break;
            }

            // currentTabpage becomes None only when the closed tab was active; closing a
            // background tab keeps the current one.
            if (currentTabpage == tabpage)
            {
                currentTabpage = Tabpage.None;
            }

            // The caller's action runs after teardown here, the reverse of Create and Selected.
            if (action != null) {
                action();
            }
        });
    }


}
