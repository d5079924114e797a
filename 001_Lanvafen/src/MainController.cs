/*
 * Runs the main toolbar: a row of plan tabs with an add button, and a decorate menu of toggle
 * buttons. SetView wires all listeners once the view exists. Adding, selecting and deleting plans
 * go through the MainModel singleton, which owns the plan lists, while this controller keeps each
 * tab's index and position in step with them. DeletePlan is guarded by isAnim and finishes with a
 * fade-then-slide tween. When the tween ends it calls EndClose, which CloseAllPlan uses to delete
 * the plans one after another. curSelectItem remembers the highlighted decorate toggle for the
 * close button and the H shortcut.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using System.Linq;
using UnityEngine.Events;

public class MainController: UIController {

    /// <summary>
    /// True while a deletion tween runs; DeletePlan returns early while it is set, so a second
    /// delete cannot reindex the tabs mid-animation.
    /// </summary>
    private bool isAnim;
    /// <summary>
    /// Tab i sits at x = startX + i * space, e.g. 117 + 230 * 1 = 347 for the second tab. The add
    /// button sits one slot past the last tab, shifted by subX: with 2 plans, 117 + 460 - 80 = 497.
    /// </summary>
    private const float startX = 117f;
    private const float space = 230;
    private const float startY = -40.4f;
    private const float subX = -80f;
    /// <summary>
    /// Name of the last decorate toggle handled by GetDecorateMenu; EqualLastTab compares against
    /// it so that a repeat click toggles the panel.
    /// </summary>
    private string lastTapString;
    public GameObject curSelectItem;
    public ToggleButton[] togButton;
    /// <summary>
    /// One-shot callback run at the end of DeletePlan's tween. Each closure CloseAllPlan assigns
    /// clears it before recursing, so it fires once per deletion.
    /// </summary>
    public Action EndClose;
    public bool isOne = true;
    public MainController()
        : base(UIType.MainView, UILayer.Back, UIDepth.Forward) {
        resident = true;
        lastTapString = string.Empty;
    }

    /// <summary>
    /// The first argument must be a bool (the VR flag), or the cast throws; the call is ignored
    /// while the view is not built.
    /// </summary>
    public override void PassValue(params object[] args) {
        if (args != null && args.Length > 0 && view != null) {
            VRViewSet((bool)args[0]);
        }
    }

    protected override void SetView() {
        if (view != null) {
            (view as MainView).planAdd.AddClickListener(PlanAdd);

            togButton = (view as MainView).decorateGroup.childrens;
            // Plain assignment replaces any earlier ClickAction on toggle 3. The loop below adds
            // GetDecorateMenu to every toggle except the last one.
            togButton[3].ClickAction = new Action<GameObject>(GetOneDecorateMenu);
            for (int i = 0; i < togButton.Length - 1; i++) {
                togButton[i].ClickAction += GetDecorateMenu;
            }
            ToggleButton[] planToggles = (view as MainView).planGroup.childrens;
            for (int i = 0; i < planToggles.Length; i++) {
                UIClickListener.Get(planToggles[i].gameObject).ClickHandler += SelectHousePlan;
            }

            List<GameObject> closes = (view as MainView).closes;
            for (int i = 0; i < planToggles.Length; i++) {
                // closes holds one Close child per plan tab in the same order (built in MainView),
                // so closes[i] deletes tab i.
                UIClickListener.Get(closes[i]).ClickHandler = DeletePlanTip;
            }

            // Tabs beyond the current plan count start hidden; AddPlan reactivates them one at a
            // time.
            for (int i = Singleton<MainModel>.Instance.planInfos.Count; i < planToggles.Length; i++) {
                planToggles[i].transform.gameObject.SetActive(false);
            }
            RectTransform addTransform = (RectTransform)(view as MainView).planAdd.transform;
            addTransform.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space + subX, startY);

            (view as MainView).CloseBtn.button.onClick.AddListener(CloseBtnClick);
            // Toggle 3 is the default highlighted item, which CloseBtnClick and GetClick act on.
            curSelectItem = togButton[3].gameObject;
        }
    }

    /// <summary>
    /// Deletes every plan, one per pass, then runs action once none remain. The target is the close
    /// button of the last active tab, or closes[0] if none is active. If the plan has unsaved
    /// changes the user chooses: Save saves, deletes and recurses through ISaveAction's callback,
    /// while Don't Save goes through EndClose. With 2 plans, pass 1 deletes one, its tween ends and
    /// EndClose recurses, pass 2 deletes the other, and pass 3 sees 0 plans, closes the design
    /// toggle and calls action.
    /// </summary>
    public void CloseAllPlan(UnityEngine.Events.UnityAction action = null) {
        (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.PlanDesign);

        if (Singleton<MainModel>.Instance.planInfos.Count == 0) {
            (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseStartDesignToggle();
            if (action != null) action();
        } else {
            ToggleButton[] planToggles = (view as MainView).planGroup.childrens;
            List<GameObject> closes = (view as MainView).closes;
            GameObject go = closes[0];
            for (int i = 0; i < planToggles.Length; i++) {
                if (planToggles[i].isActive) {
                    go = closes[i];
                }
            }
            if (HousePlanHelper.Plan.Changed) {
                MessageBoxView.DisplayWithContent(
                    MessageInfoStr.Prompt,
                    MessageInfoStr.Whether_Save_Plan,
                    MessageInfoStr.Save,
                    MessageInfoStr.Not_Save,
                    string.Empty,
                    () => {
                        MiniMonoBehaviour.Instance.StartCoroutine(ISaveAction(go, () => {
                           CloseAllPlan(action);
                        }));
                    },
                    () => {
                        EndClose = () => {
                            EndClose = null;
                            CloseAllPlan(action);
                        };
                        DeletePlan(go);
                    },
                    null);

            } else {
                EndClose = () => {
                    EndClose = null;
                    CloseAllPlan(action);
                };
                DeletePlan(go);
            }
        }
    }

    public void ShowCloseBtn(bool isTrue) {
        (view as MainView).CloseBtn.gameObject.SetActive(isTrue);
    }

    /// <summary>
    /// Resets the hover color by hand before hiding the button, then clicks curSelectItem again so
    /// that its toggle handler runs a second time.
    /// </summary>
    void CloseBtnClick() {
        if (curSelectItem != null) {
            (view as MainView).CloseBtnMouseExit((view as MainView).CloseBtn.gameObject);
            UIClickListener.Get(curSelectItem).OnClick();
            (view as MainView).CloseBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// true always clicks the current item, so the H key toggles it; false clicks only when the
    /// item is active, so it can only switch it off.
    /// </summary>
    public void GetClick(bool isTrue = true) {
        if (curSelectItem != null) {
            if (isTrue) {
                UIClickListener.Get(curSelectItem).OnClick();
            }
            else {
                if (curSelectItem.GetComponent<ToggleButton>().isActive)
                    UIClickListener.Get(curSelectItem).OnClick();
            }
        }
    }

    /// <summary>
    /// Unhooks PlanAdd before the base teardown; with no view nothing happens, and the callback is
    /// not invoked.
    /// </summary>
    public override void DestroyView(Action callback = null) {
        if (view != null) {
            (view as MainView).planAdd.RemoveClickListener(PlanAdd);
            base.DestroyView(callback);
        }
    }

    /// <summary>
    /// Restores the non-VR toolbar layout before the base hide.
    /// </summary>
    public override void HideView(Action callback = null) {
        VRViewSet(false);
        base.HideView(callback);
    }

    /// <summary>
    /// VR mode hides the plan tabs and pins the toolbar by its top-left corner. x is half the UI
    /// root's width minus the first child's anchored x, e.g. root 1920 and child x 300 gives 960 -
    /// 300 = 660. Non-VR mode stretches it across the top at height 70 and y = subX (-80). It also
    /// makes sure MainView is loaded at back depth.
    /// </summary>
    public void VRViewSet(bool isVR) {
        if (!isVR) {
            if (!UIManager.Instance.LoadedUI(UIType.MainView)) {
                UIManager.Instance.ShowUI(UIType.MainView);
                UIManager.Instance.SetUIDepth(UIType.MainView, UIDepth.Back);
            }
        }

        (view as MainView).housePlans.parent.gameObject.SetActive(!isVR);

        RectTransform rt = (view as MainView).MyTransform;
        if (isVR) {
            rt.pivot = new Vector2(0, 1);
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = new Vector2(0, 1);

            float x = UIManager.Instance.uiRoot.rect.width * 0.5f - (rt.GetChild(0) as RectTransform).anchoredPosition.x;
            rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
        }
        else {
            rt.pivot = new Vector2(0.5f, 1);
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = Vector2.one;
            rt.anchoredPosition = new Vector2(0, subX);
            rt.sizeDelta = new Vector2(0, 70f);
        }
    }

    /// <summary>
    /// Does nothing while a line is being drawn. In VR view it closes DecorateSortView instead of
    /// opening PurePersonalView.
    /// </summary>
    void Personal(GameObject go) {
        if (LineDraw.State != DrawState.none) {
            return;
        }
        if (CameraControl.Instance.CurrentView == CameraView.VRView) {
            (UIManager.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Close();
            return;
        }
        UIManager.Instance.ShowUI(UIType.PurePersonalView);
    }

    public void ForceResetDecorateMenu() {
        ResetTogButton();
        InitToggleGroupColor();
    }

    public void ResetTogButton() {
        (view as MainView).decorateGroup.ResetButton();
    }

    /// <summary>
    /// Dims every toggle's Icon and Text children to alpha 90/255 (about 0.35); the selected toggle
    /// is then set back to opaque white. Each toggle needs both children, or Find returns null and
    /// GetComponent throws.
    /// </summary>
    void InitToggleGroupColor() {
        for (int i = 0; i < togButton.Length; i++) {
            togButton[i].transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 90f / 255);
            togButton[i].transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 90f / 255);
        }
    }

    public void GetDecorateMenu(int index) {
        (view as MainView).decorateGroup.childrens[index].OnClick();
    }

    /// <summary>
    /// Selects toggle 3 in code, with highlight and curSelectItem, without running
    /// GetOneDecorateMenu's panel logic.
    /// </summary>
    public void SelectOneMenu() {
        ForceResetDecorateMenu();
        togButton[3].IsOn(true);
        togButton[3].transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        togButton[3].transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
        curSelectItem = togButton[3].gameObject;
    }

    /// <summary>
    /// Ignored in VR view. After highlighting toggle 3: if DrawView is loaded and visible it is
    /// hidden and toggle 3 is turned off again, so a second click closes it. If DrawView is hidden
    /// or not loaded, MiniView is sent false instead.
    /// </summary>
    void GetOneDecorateMenu(GameObject go) {
        if (CameraControl.Instance.CurrentView == CameraView.VRView) {
            return;
        }

        ShowCloseBtn(false);
        (view as MainView).decorateGroup.ResetButton();
        InitToggleGroupColor();
        togButton[3].IsOn(true);
        curSelectItem = go;
        go.transform.Find("Icon").GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        go.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 1f);
        (UIManager.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController).CloseBtnClick();
        if (UIManager.Instance.LoadedUI(UIType.DrawView)) {
            if (UIManager.Instance.IsHideUI(UIType.DrawView)) {
                UIManager.Instance.GetController(UIType.MiniView).PassValue(false);
            }
            else {
                UIManager.Instance.HideUI(UIType.DrawView);
                togButton[3].IsOn(false);
            }
        }
        else {
            UIManager.Instance.GetController(UIType.MiniView).PassValue(false);
        }
    }

    /// <summary>
    /// The checks run first. If rooms overlap or the plan has no rooms, an error is shown and the
    /// menu falls back to toggle 3. Otherwise the clicked toggle is highlighted. Clicking the same
    /// tab again flips NewDecorateSortView's visibility; hiding it in VR view also hides MainView.
    /// A different tab either passes its name to the already loaded panel or opens the panel with
    /// the name as its argument.
    /// </summary>
    void GetDecorateMenu(GameObject go) {
        UIManager.Instance.HideUI(UIType.PictureAdjustView);
        (UIManager.Instance.GetController(UIType.ReplaceGoodsView) as ReplaceGoodsController).CloseBtnClick();
        if (Singleton<DataGenerator>.Instance.PolygonInPolygon()) {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            (view as MainView).decorateGroup.ResetButton();
            togButton[3].IsOn(true);
            return;
        }
        if (HousePlanHelper.Plan.Rooms.Count == 0) {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
            (view as MainView).decorateGroup.ResetButton();
            togButton[3].IsOn(true);
            return;
        }
        ShowCloseBtn(false);
        curSelectItem = go;
        InitToggleGroupColor();
        go.transform.Find("Icon").GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        go.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 1f);
        if (CameraControl.Instance.CurrentView == CameraView.LayoutView) {
            UIManager.Instance.GetController(UIType.MiniView).PassValue(true);
        }
        bool index = EqualLastTab(go.name);
        if (index) {
            if (UIManager.Instance.IsHideUI(UIType.NewDecorateSortView)) {
                UIManager.Instance.ShowUI(UIType.NewDecorateSortView);
            }
            else {
                UIManager.Instance.HideUI(UIType.NewDecorateSortView);
                if (CameraControl.Instance.CurrentView == CameraView.VRView) {
                    UIManager.Instance.HideUI(UIType.MainView);
                }
            }
        }
        else {
            if (UIManager.Instance.LoadedUI(UIType.NewDecorateSortView)) {
                UIManager.Instance.GetController(UIType.NewDecorateSortView).PassValue(go.name);
            }
            else {
                UIManager.Instance.ShowUI(UIType.NewDecorateSortView, null, go.name);
            }
        }
    }

    /// <summary>
    /// Returns true only for a repeat of the stored name; otherwise it stores the name. The
    /// sequence "A","A","B","A" gives false, true, false, false. The name is never cleared, so a
    /// reopened panel keeps counting as a repeat.
    /// </summary>
    bool EqualLastTab(string tab) {
        if (lastTapString == tab) {
            return true;
        }
        lastTapString = tab;
        return false;
    }

    /// <summary>
    /// Ignored while drawing. go is never read, which is why MainView's Ctrl+N shortcut can pass
    /// null.
    /// </summary>
    public void PlanAdd(GameObject go) {
        if (LineDraw.State != DrawState.none) {
            return;
        }
        UIManager.Instance.ShowUI(UIType.SelectTypeView);
    }

    /// <summary>
    /// Clicking the tab that is already selected, or clicking while drawing, does nothing.
    /// </summary>
    void SelectHousePlan(GameObject go) {
        if (LineDraw.State != DrawState.none) {
            return;
        }
        int index = go.GetComponent<ToggleButton>().index;
        if (Singleton<MainModel>.Instance.selectIndex == index) {
            return;
        }
        Singleton<MainModel>.Instance.SelectPlan(index);
    }

    public void UpdatePlanName(int index) {
        (view as MainView).planGroup.childrens[index].text.text = Singleton<MainModel>.Instance.planInfos[index].Name;
    }

    /// <summary>
    /// The model is appended first, so count - 1 is the new plan's index, and that index also picks
    /// the housePlans child to reuse. OnClick at the end makes the new tab the selected one.
    /// </summary>
    public void AddPlan(HousePlanInfo plan) {
        Singleton<MainModel>.Instance.AddPlan(plan);
        int index = Singleton<MainModel>.Instance.planInfos.Count - 1;
        Transform housePlans = (view as MainView).housePlans;
        housePlans.GetChild(index).gameObject.SetActive(true);
        ToggleButton toggle = housePlans.GetChild(index).GetComponent<ToggleButton>();
        toggle.index = index;
        toggle.text.text = Singleton<MainModel>.Instance.planInfos[index].Name;
        (toggle.transform as RectTransform).anchoredPosition = new Vector2(startX + index * space, startY);
        RectTransform addTransform = (RectTransform)(view as MainView).planAdd.transform;
        addTransform.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space + subX, startY);
        toggle.OnClick();
    }

    /// <summary>
    /// go is a Close button, so its parent is the tab. The tab is clicked before the
    /// unsaved-changes check, then the plan is deleted directly or after the chosen save.
    /// </summary>
    void DeletePlanTip(GameObject go) {
        go.transform.parent.GetComponent<ToggleButton>().OnClick();

        if (HousePlanHelper.Plan.Changed) {
            MessageBoxView.DisplayWithContent(
                MessageInfoStr.Prompt,
                MessageInfoStr.Whether_Save_Plan,
                MessageInfoStr.Save,
                MessageInfoStr.Not_Save,
                string.Empty,
                () => {
                    MiniMonoBehaviour.Instance.StartCoroutine(ISaveAction(go));
                },
                () => {
                    DeletePlan(go);
                },
                null);
        } else {
            DeletePlan(go);
        }
    }

    /// <summary>
    /// Waits one second, then saves. Only a successful save deletes the plan and runs action; after
    /// a failure neither happens.
    /// </summary>
    IEnumerator ISaveAction(GameObject go,System.Action action = null)
    {
        yield return new WaitForSeconds(1);
        MenuBarBehaviour.Save(-1, (bool success) => {
            if (success) {
                DeletePlan(go);
                if (action != null) action();
            }
        });
    }

    /// <summary>
    /// The CloseAB call and the PictureAdjustView teardown run before the guards, so they happen
    /// even when the deletion is refused.
    /// </summary>
    void DeletePlan(GameObject go) {
        Singleton<WallManager>.Instance.CloseAB();
        UIManager.Instance.DestroyUI(UIType.PictureAdjustView);

        if (LineDraw.State != DrawState.none) {
            return;
        }
        if (isAnim) {
            return;
        }

        int index = go.transform.parent.GetComponent<ToggleButton>().index;
        // Indexes outside the model's plan list are rejected before isAnim is set, so a refused
        // call leaves no lock behind.
        if (index < 0 || index >= Singleton<MainModel>.Instance.planInfos.Count) return;
        isAnim = true;

        bool select = false;
        if (Singleton<MainModel>.Instance.selectIndex == index) {
            select = true;
        }

        Transform planRoot = GlobalValue.PlanRoot.Find(Singleton<MainModel>.Instance.planInfos[index].Id);
        if (planRoot) {
            GameObject.Destroy(planRoot.gameObject);
        }

        // model
        Singleton<MainModel>.Instance.DeletePlan(index, select);
        // GetComponentsInChildren without includeInactive skips hidden tabs, so list positions
        // match plan indices. Tabs after the removed one get their index lowered by one.
        List<ToggleButton> buttons = new List<ToggleButton>(((view as MainView).housePlans).GetComponentsInChildren<ToggleButton>());
        ToggleButton button = buttons[index];
        buttons.RemoveAt(index);
        for (int i = index; i < buttons.Count; i++) {
            buttons[i].index = i;
        }

        // If the deleted plan was selected, the first remaining tab is clicked to select a
        // replacement.
        if (select) {
            if (buttons.Count > 0) {
                buttons[0].OnClick();
            }
        }

        CanvasGroup group = button.transform.GetComponent<CanvasGroup>();
        // Fades over 0.3 s, then hides the tab and restores its alpha so it can be reused. The
        // remaining tabs slide to their new slots over 0.5 s. isAnim is cleared and EndClose fires
        // only when the add button's slide completes.
        group.DOFade(0, 0.3f).OnComplete(() => {
            // With three tab children this is the last slot, which keeps hidden tabs after the
            // visible ones for AddPlan's GetChild(count - 1).
            button.transform.SetSiblingIndex(2);
            button.transform.gameObject.SetActive(false);
            group.alpha = 1;
            for (int i = index; i < buttons.Count; i++) {
                (buttons[i].transform as RectTransform).DOAnchorPos(new Vector2(startX + i * space, startY), 0.5f).Play();
            }
            RectTransform planAdd = (RectTransform)(view as MainView).planAdd.transform;
            planAdd.DOAnchorPos(new Vector2(startX + buttons.Count * space + subX, startY), 0.5f).OnComplete(() => {
                isAnim = false;
                
                if (Singleton<MainModel>.Instance.planInfos.Count == 0) {
                    Debug.Log("关闭标签");
                    (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseStartDesignToggle();
                }

                if (EndClose != null) EndClose();
            }).Play();
        }).Play();
    }
}
