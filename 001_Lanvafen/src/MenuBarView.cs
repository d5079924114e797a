/*
 * Wires the top menu bar: the undo, redo, save and clear buttons and the tool group's items call
 * static MenuBarBehaviour actions, and the post-processing button toggles the picture adjustment
 * view. The tool group's switch shows or hides its items, and Update turns the switch off when a
 * mouse release lands outside it, so the items close on an outside click.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuBarView : ViewPresenter {
    private Transform menus, tools;
    private Toggle toolsToggle;
    protected override void WhenAwake() {
        menus = transform.Find("Menus");
        transform.Find("Menus/Undo").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.UnDo(); });
        transform.Find("Menus/Redo").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.ReDo();  });
        transform.Find("Menus/Save").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.Save();  });
        transform.Find("Menus/Clear").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.Clean(); });
        transform.Find("PostProcessing").GetComponentInChildren<Button>().onClick.AddListener(() => {
            // Whether the adjustment view is loaded decides between hide and show, so the one
            // button both opens and closes it.
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView))
                Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);

            else
                Singleton<UIManager>.Instance.ShowUI(UIType.PictureAdjustView);
        });  //点击图片调整图标

        tools = transform.Find("ToolGroup");
        Transform toolItems = tools.Find("Items");
        toolsToggle = tools.Find("Switch").GetComponent<Toggle>();
        toolsToggle.onValueChanged.AddListener((bool isOn) => { toolItems.gameObject.SetActive(isOn); });
        toolItems.Find("Capture").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.CaptureCamera();  });
        toolItems.Find("Panorama").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.CapturePanorama();  });
        toolItems.Find("Info").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.PlanInfo(); });//户型
        toolItems.Find("List").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.DecorateList(); });//供应链表
        toolItems.Find("SaveAs").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.PlanSaveAs(); });
        toolItems.Find("VR").GetComponent<Button>().onClick.AddListener(() => { MenuBarBehaviour.EnterVR(); });
    }

    void Update() {
        // Checked only while the tools are open; on a miss the third callback sets isOn to false,
        // which hides the items through the listener above.
        if (Input.GetMouseButtonUp(0) && toolsToggle.isOn) {
            UIUtility.IsHitUI(toolsToggle.transform, () => { }, () => { toolsToggle.isOn = false; });
        }
    }
}
