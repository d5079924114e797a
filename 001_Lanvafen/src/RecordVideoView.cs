/*
 * Holds the controls of the recording screen and fills them on awake by looking up fixed child
 * paths, so RecordVideoController can wire them in SetView. The hierarchy has a title bar, an
 * editor panel with speed toggles and an eye slider, a record panel with type, size, path and GPU
 * controls, and a route list panel. Two end buttons sit at the root. On destroy it clears
 * RecordManager's isCreate flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordVideoView : ViewPresenter
{
    public Transform pathPanel;
    public Transform videoEditorPanel;
    public Transform speedToggles;
    public Toggle f05Toggle;
    public Toggle f1Toggle;
    public Toggle f15Toggle;
    public Toggle f2Toggle;
    public Slider eyeSlider;
    public Text higthText;
    public Transform title;
    public Button close;
    public ImageView back;
    public Transform recordVideoPanel;
    public Transform videoTypePanel;
    public Toggle vRVideoToggle;
    public Transform videoSizePanel;
    public Toggle hightToggle;
    public Toggle k2Toggle;
    public Toggle k4Toggle;
    public Toggle k8Toggle;
    public Button recordBtn;
    public Button endRecordBtn;
    public Text pathTxt;
    public Button browseBtn;
    public Button openBtn;
    public Transform videoPlanPanel;
    public Button vrBtnClick;
    public Text courseText;
    public ItemPlanView itemPlan;
    public Transform planGroup;
    public Button createBtn;
    public Button endPreBtn;
    public Toggle GPUToggle;
    /// <summary>
    /// The public fields are overwritten here from the hierarchy, so any value set on them earlier
    /// is replaced. If a child is renamed, Find returns null and the GetComponent call after it
    /// throws.
    /// </summary>
    protected override void WhenAwake()
    {
        title = transform.Find("Title");
        close = title.Find("Close").GetComponent<Button>();
        back = title.Find("Back").GetComponent<ImageView>();

        videoEditorPanel = transform.Find("VideoEditorPanel");
        speedToggles = videoEditorPanel.Find("SpeedToggles");
        f05Toggle = speedToggles.Find("F05Toggle").GetComponent<Toggle>();
        f1Toggle = speedToggles.Find("F1Toggle").GetComponent<Toggle>();
        f15Toggle = speedToggles.Find("F15Toggle").GetComponent<Toggle>();
        f2Toggle = speedToggles.Find("F2Toggle").GetComponent<Toggle>();
        eyeSlider = videoEditorPanel.Find("EyeSlider").GetComponent<Slider>();
        // The height label is the text inside the slider handle, so the number shown moves with
        // the handle.
        higthText = eyeSlider.transform.Find("Handle Slide Area/Handle/Image/Text").GetComponent<Text>();

        recordVideoPanel = transform.Find("RecordVideoPanel");
        videoTypePanel = recordVideoPanel.Find("VideoTypePanel");
        vrBtnClick = videoTypePanel.Find("VrBtnClick").GetComponent<Button>();
        videoSizePanel = recordVideoPanel.Find("VideoSizePanel");
        vRVideoToggle = videoTypePanel.Find("VRVideoToggle").GetComponent<Toggle>();
        hightToggle = videoSizePanel.Find("HightToggle").GetComponent<Toggle>();
        k2Toggle = videoSizePanel.Find("K2Toggle").GetComponent<Toggle>();
        k4Toggle = videoSizePanel.Find("K4Toggle").GetComponent<Toggle>();
        k8Toggle = videoSizePanel.Find("K8Toggle").GetComponent<Toggle>();
        recordBtn = recordVideoPanel.Find("RecordBtn").GetComponent<Button>();
        // EndRecordBtn and EndPreBtn sit at the root, outside the panels HideUI hides, so they
        // stay visible while recording or previewing.
        endRecordBtn = transform.Find("EndRecordBtn").GetComponent<Button>();
        pathPanel = recordVideoPanel.Find("PathPanel");
        pathTxt = pathPanel.Find("Pathtxt").GetComponent<Text>();
        browseBtn = pathPanel.Find("BrowseBtn").GetComponent<Button>();
        openBtn = pathPanel.Find("OpenBtn").GetComponent<Button>();

        videoPlanPanel = transform.Find("VideoPlanPanel");
        courseText = videoPlanPanel.Find("CourseText").GetComponent<Text>();
        // itemPlan is the template that each route item is cloned from into planGroup.
        itemPlan = videoPlanPanel.Find("ItemPlan").GetComponent<ItemPlanView>();
        planGroup = videoPlanPanel.Find("PlanGroup");
        createBtn = videoPlanPanel.Find("CreateBtn").GetComponent<Button>();
        endPreBtn = transform.Find("EndPreBtn").GetComponent<Button>();
        GPUToggle = recordVideoPanel.Find("GPUToggle").GetComponent<Toggle>();
        // With links disabled, the course text and the VR guide button are hidden; the controller
        // also skips the course text click handler.
        if (ConfigHelper.ProductSetting.DisableLink)
        {
            courseText.gameObject.SetActive(false);
            vrBtnClick.gameObject.SetActive(false);
        }
    }
    private void Update()
    {
        
    }

    protected override void WhenDestroy()
    {
        // isCreate is reset before the base teardown runs.
        RecordManager.Instance.isCreate = false;
        base.WhenDestroy();
    }
}
