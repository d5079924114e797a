/*
 * Finds the plan tabs under "PlanBg/HousePlans" and the decorate toggles under
 * "MenuBg/DecorateMenu", wraps each set in a MyToggleGroup, and collects each tab's "Close" child
 * in tab order for MainController's parallel indexing. It also drives the close button's hover
 * colors and the keyboard shortcuts each frame.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainView : ViewPresenter {

    public RawImageView logo;
    public ImageView planAdd;
    public MyToggleGroup planGroup;
    public MyToggleGroup decorateGroup;
    public List<GameObject> closes;
    public Transform housePlans;
    public ToggleButton[] buttons;
    public ButtonView CloseBtn;
    protected override void WhenAwake() {
        housePlans = m_transform.Find("PlanBg/HousePlans");
        // true includes inactive tabs, so hidden plan slots are still grouped and get a close
        // entry.
        ToggleButton[] toggles = housePlans.GetComponentsInChildren<ToggleButton>(true);
        planGroup = new MyToggleGroup(toggles);

        closes = new List<GameObject>();
        for (int i = 0; i < planGroup.childrens.Length; i++) {
            closes.Add(planGroup.childrens[i].transform.Find("Close").gameObject);
        }
        Transform decorateMenu = m_transform.Find("MenuBg/DecorateMenu");
        toggles = decorateMenu.GetComponentsInChildren<ToggleButton>(true);
        decorateGroup = new MyToggleGroup(toggles);
        buttons = decorateGroup.childrens;

        UIClickListener.Get(CloseBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
        UIClickListener.Get(CloseBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;
    }

    public void Update() {
        KeyCodeControll();
    }

    /// <summary>
    /// Skipped while an input field has focus. H toggles the current decorate item; Ctrl+N opens
    /// new-plan selection.
    /// </summary>
    public void KeyCodeControll() {
        if (UIUtility.IsFocusOnInputField)
            return;
        if (Input.GetKeyDown(KeyCode.H)) {
            (UIManager.Instance.GetController(UIType.MainView) as MainController).GetClick(true);
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.N)) {
            (UIManager.Instance.GetController(UIType.MainView) as MainController).PlanAdd(null);
        }
    }

    void CloseBtnMouseEnter(GameObject obj) {
        // Hover tint; CloseBtnMouseExit restores white, and MainController calls it directly
        // before hiding the button.
        obj.transform.Find("Button/Background").GetComponent<Image>().color = new Color(0, 0.29803923f, 1, 1);
    }

    public void CloseBtnMouseExit(GameObject obj) {
        obj.transform.Find("Button/Background").GetComponent<Image>().color = Color.white;
    }
}
