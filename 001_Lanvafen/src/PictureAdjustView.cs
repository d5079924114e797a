/*
 * Runs a side panel with four tabs (environment, filter, light management and camera settings).
 * Each tab's toggle shows its own child panel through UIManager and hides the other panels listed
 * in viewList. WhenAwake finds the toggles and wires their handlers. WhenStart then turns the
 * environment tab on, so its handler opens the first panel. curSelectUI is the shared state: the
 * toggle handlers skip a tab that is already selected, ShowSelectView updates it, and
 * RemoveLightManage, Hide and Show read it to disable or re-open the light management controller.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PictureAdjustView : ViewPresenter {
    //主题
    public Transform top;
    //环境
    public Toggle evEffectToggle;
    //滤镜
    public Toggle filterToggle;
    //灯光管理
    public Toggle lightManToggle;
    //相机设置
    public Toggle cameraSetToggle;
    public Button close;
    /// <summary>
    /// Filled in WhenAwake with every Toggle found under Top, and used by ChangeToggleTextColor to
    /// recolor their labels.
    /// </summary>
    public Toggle[] toggleList;
    public UIType curSelectUI;
    

    private List<UIType> viewList;

    /// <summary>
    /// The order of this list is the order in which ShowSelectView hides and shows panels and
    /// WhenDestroy destroys them. A type missing from it is never shown or destroyed by this view.
    /// </summary>
    public PictureAdjustView()
    {
        List<UIType> tempList = new List<UIType>();
        tempList.Add(UIType.LightManageView);
        tempList.Add(UIType.CameraSettingView);
        tempList.Add(UIType.EnvironmentSettingView);
		tempList.Add(UIType.FilterIIView);
        viewList = tempList;
    }



    protected override void WhenAwake()
    {
        top = m_transform.Find("Top");
        evEffectToggle = m_transform.Find("Top/EvEffectToggle").GetComponent<Toggle>();
        filterToggle = m_transform.Find("Top/FilterToggle").GetComponent<Toggle>();
        lightManToggle = m_transform.Find("Top/LightManToggle").GetComponent<Toggle>();
        cameraSetToggle = m_transform.Find("Top/CameraSetToggle").GetComponent<Toggle>();
        close = m_transform.Find("Close").GetComponent<Button>();

        evEffectToggle.onValueChanged.AddListener(EvEffectToggleChanged);
        filterToggle.onValueChanged.AddListener(FilterToggleChanged);
        lightManToggle.onValueChanged.AddListener(LightManToggleChanged);
        cameraSetToggle.onValueChanged.AddListener(CameraSetToggleChanged);
        close.onClick.AddListener(CloseBtnClick);

        // Gathered from Top so that the label recoloring covers every tab placed there, not only
        // the four fields found above.
        toggleList = top.GetComponentsInChildren<Toggle>();

        base.WhenAwake();
    }

    private void CloseBtnClick()
    {
        Hide();

    }

    protected override void WhenStart()
    {
        // Setting isOn to true raises onValueChanged if the toggle was off. That event reaches
        // EvEffectToggleChanged and opens the environment panel as the first selection.
        evEffectToggle.isOn = true;
        base.WhenStart();
    }

    private void EvEffectToggleChanged(bool arg0)
    {
        // Only the turn-on event counts. The turn-off event of the previously selected toggle
        // passes false and is ignored, and reselecting the current panel does nothing.
        if (arg0 && curSelectUI != UIType.EnvironmentSettingView)
        {
            Debug.Log("环境效果");
            // Runs before ShowSelectView, so curSelectUI still names the panel being left; if that
            // is the light panel, its controller gets disabled.
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.EnvironmentSettingView);

        }
    }

    private void FilterToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.FilterIIView)
        {
            Debug.Log("滤镜");
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.FilterIIView);
        }
    }

    private void LightManToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.LightManageView)
        {
            Debug.Log("灯光管理");
            // No RemoveLightManage call is needed here, because the condition above already
            // ensures curSelectUI is not the light panel.
            ChangeToggleTextColor();
            ShowSelectView(UIType.LightManageView);

            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OpenLightView();
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitEnable();
        }
    }


    private void CameraSetToggleChanged(bool arg0)
    {
        if (arg0 && curSelectUI != UIType.CameraSettingView)
        {
            Debug.Log("相机设置");
            RemoveLightManage();
            ChangeToggleTextColor();
            ShowSelectView(UIType.CameraSettingView);
        }
    }


    private void ShowSelectView(UIType uitye)
    {
        for (int i = 0; i < viewList.Count; i++)
        {
            if (viewList[i] != uitye)
            {
                Singleton<UIManager>.Instance.HideUI(viewList[i]);
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(viewList[i]);
                // Finds the instance that UIManager placed under uiBack by its Unity clone name,
                // e.g. "CameraSettingView(Clone)". It moves that instance under this panel,
                // keeping its world position, then sets its anchored x to 0 while keeping y.
                Transform pa = Singleton<UIManager>.Instance.uiBack.transform.Find(uitye + "(Clone)");
                if (pa)
                {
                    pa.SetParent(m_transform, true);
                    (pa as RectTransform).anchoredPosition = new Vector2(0, (pa as RectTransform).anchoredPosition.y);
                }
                // Set only when the requested type is in viewList; otherwise every listed panel is
                // hidden and curSelectUI keeps its old value.
                curSelectUI = uitye;

            }
        }
    }

    private void ChangeToggleTextColor()
    {
        for (int i = 0; i < toggleList.Length; i++)
        {
            // Runs after the toggle's isOn has already changed, so the newly selected tab gets
            // black text and every other tab white.
            if (toggleList[i].isOn)
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color = Color.black;
            }
            else
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color = Color.white;
            }
        }
    }


    /// <summary>
    /// Must be called while curSelectUI still holds the old selection; it does nothing unless the
    /// light panel was the selected one.
    /// </summary>
    public void RemoveLightManage()
    {
        if (curSelectUI == UIType.LightManageView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();
        }
    }

    public override void Hide(Action callback = null)
    {
        // Slides to x = -370 over 0.3 seconds, keeping y; Show slides to x = 370, so these are the
        // panel's hidden and shown positions.
        HideTween = m_transform.DOAnchorPos(new Vector2(-370, m_transform.anchoredPosition.y), 0.3f);

        // Closes the camera light view and, when the light tab is selected, disables its
        // controller before the base hide runs.
        CameraControl.Instance.OpenLightView(false);

        if (curSelectUI == UIType.LightManageView)
        {
            (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();

        }

        base.Hide(callback);
    }

	public override void Show (Action callback = null) {

        //标签不可点击
        (Singleton<UIManager>.Instance.GetController(UIType.MainView) as MainController).GetClick(false);

        // curSelectUI is kept across Hide, so reopening shows the last chosen panel again.
        if (curSelectUI != UIType.None)
        {
            Singleton<UIManager>.Instance.ShowUI(curSelectUI);
        }



        ShowTween = m_transform.DOAnchorPos(new Vector2(370, m_transform.anchoredPosition.y), 0.3f);

        base.Show(() => {
            Debug.Log("移动结束");
            // Re-opens and re-enables the light controller that Hide disabled, when light
            // management was the last selected tab.
            if(curSelectUI == UIType.LightManageView)
            {
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OpenLightView();
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitEnable();


            }

        });
    }

    protected override void WhenDestroy()
    {

        // Destroys every listed child panel through UIManager, then disables the light controller
        // only if LightManageView is still loaded.
        for (int i = 0; i < viewList.Count; i++)
        {
            Singleton<UIManager>.Instance.DestroyUI(viewList[i]);
        }

        if (Singleton<UIManager>.Instance.LoadedUI(UIType.LightManageView))
        {
                (Singleton<UIManager>.Instance.GetController(UIType.LightManageView) as LightManageController).OnInitDisable();

        }
        base.WhenDestroy();
    }

}
