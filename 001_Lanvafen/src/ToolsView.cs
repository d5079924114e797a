/*
 * Runs the editor toolbar. On wake it hooks buttons, toggles, a dropdown, an input field and a
 * slider to ToolsController statics, MenuBarBehaviour actions, UIManager views and ConfigHelper
 * settings. Floor height editing goes through a range check and a confirm dialog before
 * DataController and HousePlanHelper are updated, and RefreshUI re-reads height and area from
 * HousePlanHelper. Each frame, Update closes open panels after clicks and maps Ctrl key
 * combinations to save, save-as, undo and redo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class ToolsView : ViewPresenter
{
    /// <summary>
    /// Found by path in WhenAwake rather than assigned in the inspector, so Update depends on
    /// WhenAwake having run first.
    /// </summary>
    Toggle moreToggle;
    public InputField heightInputField;
    public Toggle copyDrawToggle;
    public CanvasGroup copyDrawPanel;
    public Dropdown unitDropdown;
    public Text roomArea;
    Transform tools;

    public ToolsView()
    {
    }

    protected override void WhenAwake()
    {
        base.WhenAwake();

        // Opening activates the panel before the 0.25 s slide to Y 125 and the fade from 0 to 1.
        // Closing runs the reverse tweens.
        copyDrawToggle.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                copyDrawPanel.gameObject.SetActive(true);
                copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(125, .25f).Play();
                copyDrawPanel.DOFade(1, .25f).ChangeStartValue(0, -1).Play();
                copyDrawToggle.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(0, .25f).Play();
                // Deactivation waits for the fade's OnComplete, so the panel stays visible while
                // it fades out.
                copyDrawPanel.DOFade(0, .25f).ChangeStartValue(1, -1).OnComplete(delegate { copyDrawPanel.gameObject.SetActive(false); }).Play();
                copyDrawToggle.GetComponentInChildren<Text>().color = new Color32(0xB2, 0xB2, 0xB2, 0xFF);
            }
        });
        copyDrawPanel.transform.Find("Upload").GetComponent<Button>().onClick.AddListener(delegate
        {
            ToolsController.UploadCopyDraw();
        });
        copyDrawPanel.transform.Find("Display").GetComponent<Button>().onClick.AddListener(delegate
        {
            ToolsController.ShowCopyDraw();
        });

        // Options are added in ConfigHelper.UnitOptions order, so a dropdown index maps straight
        // back into that list.
        unitDropdown.ClearOptions();
        List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();
        foreach (var item in ConfigHelper.UnitOptions)
        {
            optionsList.Add(new Dropdown.OptionData() { text = item.Name });
        }
        unitDropdown.AddOptions(optionsList);
        // The initial value is set before the listener is attached, so this assignment does not
        // raise SwitchUnit from that listener.
        unitDropdown.value = ConfigHelper.UnitOptions.IndexOf(ConfigHelper.Unit);
        unitDropdown.onValueChanged.AddListener(delegate(int index)
        {
            ConfigHelper.Unit = ConfigHelper.UnitOptions[index];
            EventDispatcher.TriggerEvent(MyEventType.SwitchUnit);
        });

        // Empty input is ignored. float.Parse throws on text that is not a number, because nothing
        // here catches it.
        heightInputField.onEndEdit.AddListener(delegate(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            float height = float.Parse(value);
            if (height != HousePlanHelper.FloorHeight)
            {
                // Accepts 2.5 to 6 inclusive. Out-of-range input shows an error and SetHeight puts
                // back the stored height.
                if (height > 6 || height < 2.5f)
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Height_More_Range);
                    SetHeight(HousePlanHelper.FloorHeight);
                    return;
                }
                // The new height is applied only in the confirm callback. Cancelling restores the
                // stored height in the field.
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(MessageInfoStr.Determine_Floor_Height, height.ToString("f1")),
                                                  "确定", "取消", null, delegate
                                                  {
                heightInputField.text = string.Empty;
                heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
                Singleton<DataController>.Instance.UpdateFloorHeight(height);
                                                      // Set after UpdateFloorHeight, so that call still
                                                      // sees the old value in HousePlanHelper.FloorHeight.
                                                      HousePlanHelper.FloorHeight = height;
                }, delegate
                { SetHeight(HousePlanHelper.FloorHeight); }, null);
            }
            else
            {
                SetHeight(HousePlanHelper.FloorHeight);
            }
        });

        // The slider's value goes straight into the plane's material alpha over a white tint.
        new SliderGroup(copyDrawPanel.transform.Find("Transparency"), 1, 0, 1, delegate(float value)
        {
            ToolsController.ChangeCopyDrawAlpha(value);
        });

        transform.Find("DownTools/Undo").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.UnDo();
        });
        transform.Find("DownTools/Redo").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.ReDo();
        });
        transform.Find("DownTools/Save").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.Save();
        });
        transform.Find("DownTools/SaveAs").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.PlanSaveAs();
        });

        // Acts as a toggle, using whether PictureAdjustView is loaded to choose between hiding and
        // showing it.
        transform.Find("UpTools/Menus/PostProcessing").GetComponentInChildren<Button>().onClick.AddListener(delegate
        {
            if (Singleton<UIManager>.Instance.LoadedUI(UIType.PictureAdjustView))
            {
                Singleton<UIManager>.Instance.HideUI(UIType.PictureAdjustView);
            }
            else
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.PictureAdjustView);
            }
        });

        transform.Find("UpTools/Menus/Capture").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.CaptureCamera();
        });

        transform.Find("UpTools/Menus/DecoList").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.DecorateList();
        });

        transform.Find("UpTools/Menus/VR").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.EnterVR();
        });

        Transform toolItems = transform.Find("UpTools/More/Items");
        moreToggle = transform.Find("UpTools/More/Switch").GetComponent<Toggle>();
        moreToggle.onValueChanged.AddListener(delegate(bool isOn)
        {
            toolItems.gameObject.SetActive(isOn);
        });
        toolItems.Find("Panorama").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.CapturePanorama();
        });
        toolItems.Find("Info").GetComponent<Button>().onClick.AddListener(delegate
        {
            MenuBarBehaviour.PlanInfo();
        });
        toolItems.Find("VideoRecord").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Shows the recording view and then switches the camera to RecordView.
            Singleton<UIManager>.Instance.ShowUI(UIType.RecordVideoView);
            CameraControl.Instance.SwitchCameraView(CameraView.RecordView);
        });
    }

    /// <summary>
    /// Write-only: in 3D the UpTools group is shown and DrawLayout hidden, and in 2D the reverse.
    /// </summary>
    public bool is3DView
    {
        set
        {
            if (value)
            {
                transform.Find("DrawLayout").gameObject.SetActive(false);
                transform.Find("UpTools").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("DrawLayout").gameObject.SetActive(true);
                transform.Find("UpTools").gameObject.SetActive(false);
            }
        }
    }

    public void RefreshUI()
    {
        SetHeight(HousePlanHelper.FloorHeight);
        SetRoomArea(HousePlanHelper.InnerArea());
    }

    /// <summary>
    /// A height of 0 is treated as unset and shows 2.9 without storing it. Any other value is
    /// written back to HousePlanHelper.FloorHeight.
    /// </summary>
    public void SetHeight(float height)
    {
        if (height == 0)
        {
            height = 2.9f;
        }
        else
        {
            HousePlanHelper.FloorHeight = height;
        }
        // The text is cleared so the placeholder shows the value with one decimal, e.g. 3 becomes
        // "3.0m".
        heightInputField.text = string.Empty;
        heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
    }

    public void SetRoomArea(float area)
    {
        // Rounds the area to two decimals, e.g. 12.345 shows as 12.35.
        roomArea.text = string.Format("面积: {0:f2}㎡", area);
    }

    public void Update()
    {
        // Runs on left mouse release, before the input-focus check, so panels still close while a
        // field has focus.
        if (Input.GetMouseButtonUp(0))
        {
            if (copyDrawPanel.gameObject.activeInHierarchy)
            {
                // Clicks checked against the height field and the unit dropdown can switch the
                // copy-draw toggle off, which runs its closing tween.
                UIUtility.IsHitUI(heightInputField.GetComponent<RectTransform>(), delegate { copyDrawToggle.isOn = false; }, delegate { });
                UIUtility.IsHitUI(unitDropdown.GetComponent<RectTransform>(), delegate { copyDrawToggle.isOn = false; }, delegate { });
            }

            if (moreToggle.isOn)
            {
                // Only the second callback closes the list. The first does nothing, so clicks
                // matching the More toggle's transform leave it open.
                UIUtility.IsHitUI(moreToggle.transform, delegate { }, delegate
                {
                    moreToggle.isOn = false;
                });
            }
        }

        // Shortcuts are skipped while an input field has focus, so typing S, Z or Y does not save,
        // undo or redo.
        if (UIUtility.IsFocusOnInputField) return;

        // Only the left Control key is checked.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.S) && !Input.GetKey(KeyCode.LeftShift))
            {
                MenuBarBehaviour.Save();
            }
            // Ctrl+Shift+S is excluded from the plain Ctrl+S check above, so only save-as runs
            // on that frame.
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
            {
                MenuBarBehaviour.PlanSaveAs();
            }
            // Undo and redo shortcuts act only in the layout camera view, while the toolbar
            // buttons call them in any view.
            if (Input.GetKeyDown(KeyCode.Z) && CameraControl.Instance.CurrentView == CameraView.LayoutView)
            {
                MenuBarBehaviour.UnDo();
            }
            if (Input.GetKeyDown(KeyCode.Y) && CameraControl.Instance.CurrentView == CameraView.LayoutView)
            {
                MenuBarBehaviour.ReDo();
            }
        }
    }

    void OnDisable()
    {
    }
}
