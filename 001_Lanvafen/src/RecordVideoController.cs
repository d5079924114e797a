/*
 * Runs the video recording screen. It lists the house plan's navigation routes, lets the user add
 * and edit them, and passes speed, eye height, video type, size, encoder and save folder choices
 * to RecordManager. SetView wires the view's buttons, toggles and slider, then builds one
 * ItemPlanView per saved route. Opening a route for editing stores it in curNavway, and from then
 * on the eye slider and speed toggles rewrite every node of that route. Recording and previewing
 * call HideUI in pairs to switch between the planning screen and a bare screen with only an end
 * button. Close ends record control, restores the previous camera view and destroys the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class RecordVideoController : UIController
{
    private Camera roamingViewCamera;
    /// <summary>
    /// The route opened by EditBtnHandle. While it is null, the eye slider and speed toggles only
    /// change RecordManager.
    /// </summary>
    private Navway curNavway;
    private string path;
    public RecordVideoController() : base(UIType.RecordVideoView, UILayer.Back, UIDepth.Forward)
    {
        isJudgeClose = true;
    }
    public override void PassValue(params object[] args)
    {

    }
    protected override void SetView()
    {
        // Nothing is wired and no route items are built without a view. hightToggle is switched on
        // before its listener is added, so the default size is chosen without calling
        // SetModelVideoSize(0) at setup. Both panels start hidden, leaving only the route list
        // visible.
        if (view != null)
        {
            (view as RecordVideoView).recordBtn.onClick.AddListener(RecordBtnOnClcik);
            (view as RecordVideoView).endRecordBtn.onClick.AddListener(EndRecordBtnOnClick);
            (view as RecordVideoView).hightToggle.isOn = true;
            (view as RecordVideoView).vRVideoToggle.onValueChanged.AddListener(VRVideoToggleChanged);
            (view as RecordVideoView).hightToggle.onValueChanged.AddListener(HightToggleChanged);
            (view as RecordVideoView).k2Toggle.onValueChanged.AddListener(K2ToggleChanged);
            (view as RecordVideoView).k4Toggle.onValueChanged.AddListener(K4ToggleChanged);
            (view as RecordVideoView).k8Toggle.onValueChanged.AddListener(K8ToggleChanged);
            (view as RecordVideoView).browseBtn.onClick.AddListener(BrowseBtnOnClick);
            (view as RecordVideoView).openBtn.onClick.AddListener(OpenBtnOnClick);
            (view as RecordVideoView).close.onClick.AddListener(CloseBtnOnClick);
            (view as RecordVideoView).back.AddClickListener(BackBtnOnClick);
            (view as RecordVideoView).f05Toggle.onValueChanged.AddListener(F05ToggleChanged);
            (view as RecordVideoView).f1Toggle.onValueChanged.AddListener(F1ToggleChanged);
            (view as RecordVideoView).f15Toggle.onValueChanged.AddListener(F15ToggleChanged);
            (view as RecordVideoView).f2Toggle.onValueChanged.AddListener(F2ToggleChanged);
            (view as RecordVideoView).eyeSlider.onValueChanged.AddListener(EyeSliderChanged);
            (view as RecordVideoView).createBtn.onClick.AddListener(CreateBtnOnClick);
            (view as RecordVideoView).videoEditorPanel.gameObject.SetActive(false);
            (view as RecordVideoView).recordVideoPanel.gameObject.SetActive(false);
            // With links turned off by the product setting, the view also hides courseText, so no
            // click handler is attached to it.
            if (!ConfigHelper.ProductSetting.DisableLink)
            {
                UIClickListener.Get((view as RecordVideoView).courseText.gameObject).ClickHandler = CourseTextClick;
            }
            (view as RecordVideoView).endPreBtn.onClick.AddListener(EndPreBtnClick);
            (view as RecordVideoView).GPUToggle.onValueChanged.AddListener(GPUToggleChanged);
            (view as RecordVideoView).vrBtnClick.onClick.AddListener(VRBtnClick);
            // Runs after the controls are wired. It also makes sure Plan.Navways is a list, which
            // CreateBtnOnClick and CreateNavway rely on.
            GetNavMeshNodeInfo();
        }
    }

    private void VRBtnClick()
    {
        Application.OpenURL("http://video-guide.example/twjc.html/51");
    }

    /// <summary>
    /// On selects the GPU record model and off selects CPU. The toggle's state when the screen
    /// opens is not pushed until it changes.
    /// </summary>
    private void GPUToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("GPU");
            RecordManager.Instance.SetRecordModel(RecordModel.GPU);
        }
        else
        {
            Debug.Log("CPU");
            RecordManager.Instance.SetRecordModel(RecordModel.CPU);
        }
    }

    private void CourseTextClick(GameObject obj)
    {
        Application.OpenURL("http://video-guide.example/twjc.html/51");
    }

    /// <summary>
    /// Restores the planning UI and editor panel that PreBtnHandle hid, and hides endPreBtn, before
    /// stopping the preview.
    /// </summary>
    private void EndPreBtnClick()
    {
        HideUI(true, false);
        RecordManager.Instance.EndPreview();
    }

    private void GetNavMeshNodeInfo()
    {
        // A plan without routes gets an empty list stored on it, so later Count checks and Add
        // calls have a list to use.
        if (HousePlanHelper.Plan.Navways == null)
        {
            HousePlanHelper.Plan.Navways = new List<Navway>();
        }
        List<Navway> navways = HousePlanHelper.Plan.Navways;
        foreach (Navway navway in navways)
        {
            InstantiateItemPlan(navway);
        }
    }
    /// <summary>
    /// Clones the view's itemPlan template under planGroup and hands the copy this controller's
    /// edit, output and preview handlers.
    /// </summary>
    public void InstantiateItemPlan(Navway navway)
    {
        ItemPlanView tmp = (view as RecordVideoView).itemPlan;
        var itemGO = GameObject.Instantiate(tmp.gameObject, (view as RecordVideoView).planGroup);

        ItemPlanView item = itemGO.GetComponent<ItemPlanView>();
        item.FillInfo(navway, EditBtnHandle, OutBtnHandle, PreBtnHandle);
    }
    /// <summary>
    /// HideUI(false, false) hides the planning UI and the editor panel and shows endPreBtn, which
    /// EndPreBtnClick uses to return.
    /// </summary>
    private void PreBtnHandle()
    {
        HideUI(false, false);
    }
    private void OutBtnHandle()
    {
        (view as RecordVideoView).recordVideoPanel.gameObject.SetActive(true);
        (view as RecordVideoView).videoEditorPanel.gameObject.SetActive(false);
        // The recorder's save folder is RecordManager's current path with a slash appended, while
        // the label shows the path unchanged.
        RockVR.Video.PathConfig.SaveFolder = RecordManager.Instance.curPath + "/";
        (view as RecordVideoView).pathTxt.text = RecordManager.Instance.curPath;
    }
    /// <summary>
    /// curNavway is set first because assigning the slider value or a toggle's isOn fires their
    /// change handlers, and those rewrite the nodes of curNavway.
    /// </summary>
    private void EditBtnHandle(Navway navway)
    {
        curNavway = navway;
        (view as RecordVideoView).recordVideoPanel.gameObject.SetActive(false);
        (view as RecordVideoView).videoEditorPanel.gameObject.SetActive(true);
        // A route with no nodes takes its slider value from the roaming camera's height. Dividing
        // by 2.5 undoes EyeSliderChanged's 250/100: a height of 1.6 gives a slider value of 0.64.
        if (navway.Nodes.Count == 0)
        {
            (view as RecordVideoView).eyeSlider.value = CameraControl.Instance.GetCamera(CameraView.RoamingView).transform.position.y / 2.5f;
            (view as RecordVideoView).f1Toggle.isOn = true;
        }
        if (navway.Nodes.Count > 0)
        {
            (view as RecordVideoView).eyeSlider.value = navway.Nodes[0].Position.Y / 2.5f;
            // The first node's speed divided by RecordManager's base speed picks the toggle. A
            // speed of 3 with a base of 2 gives 1.5 and F15Toggle. A ratio that matches none of
            // the four leaves the toggles as they were.
            float tmpSpeed = navway.Nodes[0].Speed / RecordManager.Instance.Speed;
            if (tmpSpeed == 0.5f)
            {
                (view as RecordVideoView).f05Toggle.isOn = true;
            }
            else if (tmpSpeed == 1f)
            {
                (view as RecordVideoView).f1Toggle.isOn = true;
            }
            else if (tmpSpeed == 1.5f)
            {
                (view as RecordVideoView).f15Toggle.isOn = true;
            }
            else if (tmpSpeed == 2f)
            {
                (view as RecordVideoView).f2Toggle.isOn = true;
            }
        }
    }
    private void CreateBtnOnClick()
    {

        // Creation stops only when the count is exactly five. The message goes through
        // HTTPEvents.ErrorHandle with code -1.
        if (HousePlanHelper.Plan.Navways.Count == 5)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Most_Creaete_Five);
            return;
        }

        var tmp = (view as RecordVideoView).itemPlan.gameObject;
        var itemGO = GameObject.Instantiate(tmp, (view as RecordVideoView).planGroup);

        ItemPlanView item = itemGO.GetComponent<ItemPlanView>();
        // CreateNavway adds the new route to the plan's list before its item is filled, so the
        // next click counts it.
        item.FillInfo(CreateNavway(), EditBtnHandle, OutBtnHandle, PreBtnHandle);

        item.EditBtnClick();




    }
    Navway CreateNavway()
    {
        List<Navway> navways = HousePlanHelper.Plan.Navways;
        Navway way = new Navway();
        way.Name = "新路线";
        way.Nodes = new List<NavNode>();
        navways.Add(way);
        return way;

    }
    private void EyeSliderChanged(float value)
    {
        // Height is 2.5 times the slider value, with a floor of 0.1. A value of 0.8 gives 2.0 and
        // the label 200. A value of 0.02 gives 0.05, which is raised to 0.1, so the label shows
        // 10.
        var m_higth = 250 * value / 100f;
        if (m_higth < 0.1f)
        {
            m_higth = 0.1f;
        }
        RecordManager.Instance.SetCameraHight(new Vector3(0, m_higth, 0));
        // Every node of the edited route takes the new height and keeps its X and Z.
        if (curNavway != null)
        {
            foreach (NavNode node in curNavway.Nodes)
            {
                node.Position = new Vector3(node.Position.X, m_higth, node.Position.Z);
            }
        }
        (view as RecordVideoView).higthText.text = ((int)(m_higth * 100)).ToString();
    }
    /// <summary>
    /// Each node's speed becomes the factor times RecordManager.Speed, the inverse of the ratio
    /// EditBtnHandle reads. With no route open, only the caller's MoveSpeed call has any effect.
    /// </summary>
    void ChangeNavNodeSpeeed(float bel)
    {
        if (curNavway == null)
        {
            return;
        }
        foreach (NavNode item in curNavway.Nodes)
        {
            item.Speed = bel * RecordManager.Instance.Speed;
        }
    }
    /// <summary>
    /// Each of the four speed toggles acts only when switched on; switching one off does nothing.
    /// Each sets RecordManager's move speed and the edited route's node speeds to its own factor.
    /// </summary>
    private void F2ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("速度:2f");
            RecordManager.Instance.MoveSpeed(2f);
            ChangeNavNodeSpeeed(2f);
        }
    }

    private void F15ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("速度:1.5f");
            RecordManager.Instance.MoveSpeed(1.5f);
            ChangeNavNodeSpeeed(1.5f);
        }
    }

    private void F1ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("速度:1f");
            RecordManager.Instance.MoveSpeed(1f);
            ChangeNavNodeSpeeed(1f);
        }
    }

    private void F05ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("速度:0.5f");
            RecordManager.Instance.MoveSpeed(0.5f);
            ChangeNavNodeSpeeed(0.5f);
        }
    }

    private void BackBtnOnClick(GameObject obj)
    {
        Debug.Log("返回");
        Close(true);

    }
    /// <summary>
    /// Back, close and the leave dialog all end here. The order is to end record control, return
    /// the camera to its last view, then destroy this screen.
    /// </summary>
    public void Close(bool easing = true)
    {
        RecordManager.Instance.EndRecordControl();
        CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
        Singleton<UIManager>.Instance.DestroyUI(UIType.RecordVideoView);
    }
    private void CloseBtnOnClick()
    {
        Debug.Log("关闭");
        Close(true);
    }
    /// <summary>
    /// Also runs after every recording ends, to show RecordManager's current path.
    /// </summary>
    public void OpenBtnOnClick()
    {
        Debug.Log("打开文件夹");
        // The desktop's shell opens the folder, as Process.Start(path) does under Unity's runtime.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(RecordManager.Instance.curPath) { UseShellExecute = true });

    }

    private void BrowseBtnOnClick()
    {
        // An empty or null result, as from a cancelled dialog, leaves the current path untouched.
        string folder = FileBrowser.SaveFolderPanel("选择视频存储路径", "", "");

        if (!string.IsNullOrEmpty(folder))
        {
            // curPath and the recorder folder keep a trailing slash, while the label and the path
            // field hold the folder without it.
            RecordManager.Instance.curPath = folder + "/";
            RockVR.Video.PathConfig.SaveFolder = folder + "/";
            (view as RecordVideoView).pathTxt.text = folder;
            path = folder;
        }

        Debug.Log("浏览文件");
    }

    /// <summary>
    /// The four size toggles pass indexes 0 to 3 in the order high, K2, K4, K8, and each acts only
    /// when switched on.
    /// </summary>
    private void K8ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("K8视频");
            RecordManager.Instance.SetModelVideoSize(3);
        }
    }

    private void K4ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("K4视频");
            RecordManager.Instance.SetModelVideoSize(2);
        }
    }

    private void K2ToggleChanged(bool isTrue)
    {
        if (isTrue)
        {

            RecordManager.Instance.SetModelVideoSize(1);
            Debug.Log("K2视频");
        }
    }

    private void HightToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            RecordManager.Instance.SetModelVideoSize(0);
            Debug.Log("高清视频");
        }
    }

    /// <summary>
    /// VR on selects video type 1; off selects 0.
    /// </summary>
    private void VRVideoToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("VR视频");
            RecordManager.Instance.SelectVideoType(1);
        }
        else
        {
            RecordManager.Instance.SelectVideoType(0);
        }
    }

    /// <summary>
    /// HideUI(false, true) hides the planning UI and the record panel and shows endRecordBtn before
    /// recording starts.
    /// </summary>
    private void RecordBtnOnClcik()
    {
        Debug.Log("录制视频");
        HideUI(false, true);
        RecordManager.Instance.StartRecord();  //开始录制
    }
    /// <summary>
    /// Restores the UI and opens the save folder before telling RecordManager to end the recording.
    /// </summary>
    private void EndRecordBtnOnClick()
    {
        Debug.Log("结束录制");
        HideUI(true, true);
        OpenBtnOnClick();
        RecordManager.Instance.EndRecord();
    }
    /// <summary>
    /// Gives the same UI restore and folder opening as the end button, without calling EndRecord.
    /// </summary>
    public void ShowRecordUI()
    {
        HideUI(true, true);
        OpenBtnOnClick();
    }
    public void ShowPreviewUI()
    {
        HideUI(true, false);
    }

    /// <summary>
    /// With isTrue set, the planning side shows and the matching end button hides; false does the
    /// reverse. isRecord chooses whether the record panel and endRecordBtn change or the editor
    /// panel and endPreBtn do. MainView(Clone) is looked up by name as a sibling of this view and
    /// toggled along with the UI manager's top bar.
    /// </summary>
    private void HideUI(bool isTrue, bool isRecord)
    {
        (view as RecordVideoView).videoPlanPanel.gameObject.SetActive(isTrue);
        (view as RecordVideoView).title.gameObject.SetActive(isTrue);
        (view as RecordVideoView).transform.parent.Find("MainView(Clone)").gameObject.SetActive(isTrue);
        Singleton<UIManager>.Instance.uiTop.gameObject.SetActive(isTrue);
        if (isRecord)
        {
            (view as RecordVideoView).endRecordBtn.gameObject.SetActive(!isTrue);
            (view as RecordVideoView).recordVideoPanel.gameObject.SetActive(isTrue);
        }
        else
        {
            (view as RecordVideoView).endPreBtn.gameObject.SetActive(!isTrue);
            (view as RecordVideoView).videoEditorPanel.gameObject.SetActive(isTrue);
        }

    }
    /// <summary>
    /// The dialog's last action closes this screen and then runs the caller's callback, if there is
    /// one.
    /// </summary>
    public override void NeedJudgeView(System.Action callback = null)
    {
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel, MessageInfoStr.Sign_Out, string.Empty, null, () =>
        {
            Close(true);
            if (callback != null)
            {
                callback();
            }
        });
    }
    public override void DestroyView(System.Action callback = null)
    {
        base.DestroyView(callback);
    }
}
