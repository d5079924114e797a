/*
 * A single row in a light list, bound to one Lighting through FillItem, which must run before any
 * selection call because those calls read lighting.Id. Row toggles drive the shared selectList
 * held by CameraControl's lightManageBehaviour. A plain click makes this light the only selection,
 * and LeftControl adds it to or removes it from a multi-selection. Changes reach the rest of the
 * app through EventDispatcher events and the three callbacks passed to FillItem. Toggles are often
 * set from code, so the row detaches its toggle listener first to keep ItemSelected from running
 * again.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class LightManItem : ViewPresenter
{
    /// <summary>
    /// 单选toggle组
    /// </summary>
    public ToggleGroup group;

    /// <summary>
    /// 选择toggle
    /// </summary>
    public Toggle itemToggle;

    /// <summary>
    /// 名字文本
    /// </summary>
    public Text nameText;

    /// <summary>
    /// 灯光类型
    /// </summary>
    public Text type;

    /// <summary>
    /// 显隐切换
    /// </summary>
    public Toggle showTogggle;

    /// <summary>
    /// 定位按钮
    /// </summary>
    public Button locationBtn;

    /// <summary>
    /// 中间提示
    /// </summary>
    public Transform midPanel;

    /// <summary>
    /// Number of lights currently selected across all rows, because every row reads the same list.
    /// </summary>
    public int SelectedCount
    {
        get { return CameraControl.Instance.lightManageBehaviour.selectList.Count; }
    }

    /// <summary>
    /// 中间提示
    /// </summary>
    public Transform midText;

    /// <summary>
    /// 房间名字
    /// </summary>
    public Text roomName;

    public Action<string, bool> selectLightsAction;
    public Action<string, bool> closeOtherAction;
    public Action resetToggleAction;
    /// <summary>
    /// 灯光对象
    /// </summary>
    public Lighting lighting;
    /// <summary>
    /// Child objects are looked up by fixed names, so a prefab missing "Name", "Type",
    /// "ShowToggle", "LocationBtn" or "RoomName" fails here with a null reference.
    /// </summary>
    protected override void WhenAwake()
    {
        itemToggle = transform.GetComponent<Toggle>();
        nameText = transform.Find("Name").GetComponent<Text>();
        type = transform.Find("Type").GetComponent<Text>();
        showTogggle = transform.Find("ShowToggle").GetComponent<Toggle>();
        locationBtn = transform.Find("LocationBtn").GetComponent<Button>();
        roomName = transform.Find("RoomName").GetComponent<Text>();

        locationBtn.onClick.AddListener(LocationBtnClick);
        UIClickListener.Get(gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MouseExit;
        
        itemToggle.onValueChanged.AddListener(ItemToggleChanged);
        
        base.WhenAwake();
    }

    // 初始化的时候移除监听
    public void RemoveAddlisten()
    {
        if (itemToggle != null)
        {
            itemToggle.onValueChanged.RemoveListener(ItemToggleChanged);
        }
    }

    // 还原监听
    public void AddListen()
    {
        if (itemToggle != null)
        {
            itemToggle.onValueChanged.AddListener(ItemToggleChanged);
        }
    }

    /// <summary>
    /// Turns the row on silently. If nothing is selected yet, it asks the other rows to clear and
    /// enables choosing for this id before passing the id to ChangeOneSelect.
    /// </summary>
    public void InitSelectLight(bool isOne)
    {
        RemoveAddlisten();
        if (itemToggle != null)
        {
            itemToggle.isOn = true;
        }

        AddListen();
        if (SelectedCount == 0)
        {
            CameraControl.Instance.lightManageBehaviour.CanChooseLights(lighting.Id);
            if (closeOtherAction != null)
            {
                closeOtherAction(lighting.Id, false);
            }
        }

        if (isOne)
        {
            CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(lighting.Id);
        }
        else
        {
            CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(lighting.Id);
        }
    }

    /// <summary>
    /// Two paths, chosen by whether LeftControl is held: single selection replaces whatever was
    /// selected, while multi-selection only updates this row and reports the change with 1 or 0.
    /// </summary>
    public void ItemSelected(bool arg0,bool isSend = true)
    {
        if (!Input.GetKey(KeyCode.LeftControl))
        {
            midPanel.gameObject.SetActive(false);
            midText.gameObject.SetActive(true);
            // Turning on without Ctrl clears every selection and silently re-checks this row, so
            // only this light stays selected.
            if (arg0)
            {
                CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                RemoveAddlisten();
                if (closeOtherAction != null)
                {
                    closeOtherAction(lighting.Id,false);
                }
                
                itemToggle.isOn = arg0;

                AddListen();
                CameraControl.Instance.lightManageBehaviour.CanChooseLights(lighting.Id);

                CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(lighting.Id);
                if (isSend)
                {
                    EventDispatcher.TriggerEvent(MyEventType.SelectLighting, lighting.Id);
                }
            }
            else
            {
                // With zero or one light selected, turning off simply clears the selection, and it
                // reports this id only when it was the selected one.
                if (SelectedCount < 2)
                {
                    if (CameraControl.Instance.lightManageBehaviour.selectList.Contains(lighting.Id))
                    {
                        if(isSend)
                            EventDispatcher.TriggerEvent(MyEventType.SelectLighting, lighting.Id);
                    }
                    CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                }
                else if(CameraControl.Instance.lightManageBehaviour.selectList.Contains(lighting.Id))
                {
                    // This isOn assignment is not silenced, so it runs ItemSelected(true) through
                    // the listener. For example, with A and B selected, a plain click that unticks
                    // A re-ticks it and leaves only A selected.
                    itemToggle.isOn = true;
                }
                else
                {
                    CameraControl.Instance.lightManageBehaviour.ClearAllSelectLight();
                }
                if (resetToggleAction != null)
                {
                    resetToggleAction();
                }
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                RemoveAddlisten();
                itemToggle.isOn = arg0;
                AddListen();
                // isSelect carries the toggle state as 1 or 0 for the MulSelectLightings event.
                int isSelect = 0;
                if (arg0)
                {
                    isSelect = 1;
                }

                if (arg0)
                {
                    // The first light of a multi-selection also closes the other rows and enables
                    // choosing, just as a single selection does.
                    if (SelectedCount == 0)
                    {
                        if (closeOtherAction != null)
                        {
                            closeOtherAction(lighting.Id, true);
                        }

                        CameraControl.Instance.lightManageBehaviour.CanChooseLights(lighting.Id);
                    }
                }
                if(isSend)
                    EventDispatcher.TriggerEvent(MyEventType.MulSelectLightings, lighting.Id, isSelect);
                CameraControl.Instance.lightManageBehaviour.ChangeOneSelect(lighting.Id);
                // Once more than one light is selected, the middle hint text gives way to the
                // multi-selection panel.
                if (CameraControl.Instance.lightManageBehaviour.selectList.Count > 1)
                {
                    midText.gameObject.SetActive(false);
                    midPanel.gameObject.SetActive(true);
                }
            }
        }
    }
    
    private void ItemToggleChanged(bool arg0)
    {
        ItemSelected(arg0);
    }

    /// <summary>
    /// The row's Image acts as a hover highlight that the mouse turns on when it enters and off
    /// when it leaves.
    /// </summary>
    private void MouseExit(GameObject obj)
    {
        GetComponent<Image>().enabled = false;
    }

    private void MouseEnter(GameObject obj)
    {
        GetComponent<Image>().enabled = true;
    }

    void DeleteBtnClick()
    {
        Debug.Log("删除点击");
        Destroy(transform.gameObject);
    }
    
    void LocationBtnClick()
    {
        Debug.Log("定位点击");
        EventDispatcher.TriggerEvent(MyEventType.SelectLighting, lighting.Id);
    }

    /// <summary>
    /// Power is written to the show toggle before its listener is attached, so filling the row does
    /// not raise SwitchLighting.
    /// </summary>
    public void FillItem(string roomName,Lighting light,Action<string,bool> selectAction,Action<string,bool> closeOtherAction,Action resetToggleAction)
    {
        this.resetToggleAction = resetToggleAction;
        this.closeOtherAction = closeOtherAction;
        selectLightsAction = selectAction;
        lighting = light;
        this.roomName.text = roomName;
        nameText.text = LightType(light);
        showTogggle.isOn = light.Power;
        showTogggle.onValueChanged.AddListener(ShowToggleChanged);
        type.text = LightType(light);
    }
    
    private void ShowToggleChanged(bool arg0)
    {
        EventDispatcher.TriggerEvent(MyEventType.SwitchLighting,lighting.Id,arg0);
    }

    /// <summary>
    /// A Type of 0 yields the point-light label, and any other value yields the spot-light label.
    /// </summary>
    private string LightType(Lighting light)
    {
        if (HousePlanHelper.GetDecorateItem(light.Id).GoodsId == "-1001")
        {
            return (light.Type == 0? "点光源" : "聚光源");
        }
        else
        {
            return (light.Type == 0? "点光源" : "聚光源");
        }
    }

    public void ModifyName(string name)
    {
        nameText.text = name;
        
    }

    /// <summary>
    /// The listener stays attached here, so a real change in state also raises SwitchLighting for
    /// this light.
    /// </summary>
    public void ModifyShow(bool ison)
    {
        showTogggle.isOn = ison;
    }
}
