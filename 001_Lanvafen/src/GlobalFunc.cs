/*
 * Holds helpers shared by several pages: routing the close button, toggling the goods-replacement
 * page, opening a plan in the editor, quitting with an unsaved-changes check, and resetting pages
 * after logout. NewPlan follows a fixed order. It creates or reuses plan data, initialises its
 * data and raises CreatePlan. It shows the tools, loads 2D data for existing plans and sets the
 * camera. It then shows the main and mini views, toggles 2D drawing, registers the plan and hides
 * the other pages. QuitApplication sets allowQuitting just before Application.Quit runs.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class GlobalFunc {
    public static bool allowQuitting;

    private static UnityAction awo;

    /// <summary>
    /// With no plan open, the close button goes to the home page and clicks the logo that selects its
    /// tab; on the home page it opens search. With a plan open, it returns to the editor.
    /// </summary>
    public void UIPageCloseClick(GameObject go) {

        // Treated as "no plan open" when there is no current plan info or the plan list is empty.
        if (HousePlanHelper.PlanInfo == null || Singleton<MainModel>.Instance.planInfos.Count == 0)
        {
            if (Singleton<UIManager>.Instance.currentUI != UIType.NewRichHomeView)
            {
                Singleton<UIManager>.Instance.HideUI(Singleton<UIManager>.Instance.currentUI);
                Singleton<UIManager>.Instance.ShowUI(UIType.NewRichHomeView);
                (Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).HomeBtnClick();
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
            }
        }
        else
        {
            // With a plan open, returns to the drawing or decorating editor and hides the personal
            // page.
            Singleton<UIManager>.Instance.DrawOrDecorate();
            Singleton<UIManager>.Instance.HideUI(UIType.PurePersonalView);
        }
    } 

    /// <summary>
    /// Works as a toggle: if the replacement page is loaded it is destroyed; otherwise the sort
    /// panel closes and the page opens for goodsid.
    /// </summary>
    public void ReplaceList(string goodsid) {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.ReplaceGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
        }
        else
        {
            (Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView) as NewDecorateSortController).CloseBtnClick();
            Singleton<UIManager>.Instance.ShowUI(UIType.ReplaceGoodsView, null, goodsid);
        }
    }

    /// <summary>
    /// Three cases: a plan given creates from info and plan; neither given creates a blank plan and
    /// takes its info; info alone reuses it. Only the blank case sets isCreate.
    /// </summary>
    public static void NewPlan(HousePlanInfo info = null, HousePlan plan = null, bool go3d = false) {
        bool isCreate = false;

        if (plan != null) {
            HousePlanHelper.Create(info, plan);
        }
        else {
            isCreate = (info == null && plan == null);
            if (isCreate) {
                HousePlanHelper.Create();
                info = HousePlanHelper.PlanInfo;
            }
        }

        Singleton<DataController>.Instance.CheckInit(info.Id);


        EventDispatcher.TriggerEvent(MyEventType.CreatePlan, info.Id);
        Singleton<UIManager>.Instance.ShowUI(UIType.ToolsView);
        if (!isCreate) {
            // Existing plans load their saved 2D data; a blank plan has none.
            HousePlanHelper.Load2DData();
        }
        CameraControl.Instance.SetCameraView(go3d ? CameraView.BirdView : CameraView.LayoutView);
        Singleton<UIManager>.Instance.ShowUI(UIType.MainView);
        Singleton<UIManager>.Instance.ShowUI(UIType.MiniView, null, go3d);

        // Line drawing is enabled only in the 2D layout mode.
        GlobalValue._2DParent.GetComponent<LineDraw>().enabled = !go3d;
        if (!go3d) {
            Singleton<UIManager>.Instance.ShowUI(UIType.DrawView);
        }
        else {
            (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).ResetTogButton();
        }

        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).AddPlan(HousePlanHelper.PlanInfo);
        (Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView) as NewDecorateSortController).CloseBtnClick();
        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
        Singleton<UIManager>.Instance.HideAllNotIncluded();
    }

    public static void QuitApplication(bool forceQuit = false) {
        UnityAction quitAction = () => {
            allowQuitting = true;
            Application.Quit();
        };

        // forceQuit skips both the unsaved-changes check and the confirmation box.
        if (forceQuit) {
            quitAction();
        }
        else 
        {
            List<int> indexs = new List<int>();
            // Loops over planInfos but reads plans, so plans needs at least as many entries.
            for (var i = 0; i < Singleton<MainModel>.Instance.planInfos.Count; i++)
            {
                if (Singleton<MainModel>.Instance.plans[i].Changed)
                {
                    indexs.Add(i);
                }
            }

            // With changed plans, quitAction goes to CloseAllPlan; otherwise a confirmation box
            // runs it on the sign-out button.
            if (indexs.Count > 0)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).CloseAllPlan(quitAction);
            }
            else
            {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Decide_To_Quit, MessageInfoStr.Sign_Out, MessageInfoStr.Cancel, string.Empty, quitAction, null, null);
            }
        }
    }

    public static void LoginOutCallback() {
       
        
        // Clears the cached design list and flags the next visit to fetch it again.
        Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
        Singleton<PersonalModel>.Instance.designList.Clear();
        // The login page itself is kept, since it is shown again at the end.
        if (Singleton<UIManager>.Instance.currentUI != UIType.HomeLoginView) {
            Singleton<UIManager>.Instance.DestroyUI(Singleton<UIManager>.Instance.currentUI);
        }

        Singleton<UIManager>.Instance.DestoryAllTopUI();

        Singleton<UIManager>.Instance.DestroyUI(UIType.NewPurePersonalView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewRichHomeView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.MainView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.MiniView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.ToolsView);
        Singleton<UIManager>.Instance.ShowUI(UIType.BgView);
        Singleton<UIManager>.Instance.ShowUI(UIType.HomeLoginView);
    }
}
