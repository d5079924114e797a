/*
 * Switches between child camera views, found by matching CameraView names, with an animated blend
 * between them, and sizes the navigation map and light management panels to a layout.
 * SwitchCameraView hides the old view and copies its camera into easingCamera. CameraEasing then
 * blends that camera toward the target, and CameraEasingFinished shows the target, records
 * LastView and CurrentView, raises OnEndSwitchCamera and lifts the UI mask. Update blocks camera
 * input while a press starts over UI, watches for a long run of low frame rate to show a
 * performance warning, and handles the Escape and Alt+V shortcuts for VR.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.XR;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Both events pass the view being left first and the view being entered second.
/// </summary>
public delegate void SwitchCameraView(CameraView lastView, CameraView currentView);

public class CameraControl : MonoBehaviour
{
    #region Field
    /// <summary>
    /// Set when a switch finishes; Escape and Alt+V in VR return to this view.
    /// </summary>
    public CameraView LastView;
    /// <summary>
    /// Switching away from BirdView skips the easing animation, and SetCameraView does not
    /// deactivate the BirdView child.
    /// </summary>
    public CameraView CurrentView = CameraView.BirdView;
    public CameraView DefaultView;

    // 容绘相机，用于容绘背景过滤
    public Camera easingCamera;

    /// <summary>
    /// True while the CameraEasing coroutine runs; a new switch that starts during this time first
    /// completes the pending one.
    /// </summary>
    bool easing = false;

    // 切换视角相关兄弟对象
    Transform viewObject;
    /// <summary>
    /// The CameraBehaviour of the active view, reassigned whenever a view is activated; drag input
    /// and the enable flags act on it.
    /// </summary>
    CameraBehaviour cameraBehaviour;
    bool alreadyHitUI = false;

    // 切换视角前
    public event SwitchCameraView OnStartSwitchCamera;

    // 切换视角后
    public event SwitchCameraView OnEndSwitchCamera;
    #endregion

    public NavigationViewBehaviour navBehaviour;
    public LightManageBehaviour lightManageBehaviour;

    // 导航相机
    public Camera NavViewCamera
    {
        get
        {
            return navBehaviour.navCamera;
        }
    }

    public Camera LightManageViewCamera
    {
        get
        {
            return lightManageBehaviour.myCamera;
        }
    }

    // 可用相机控制
    bool enableBehaviour = true;
    public bool EnableBehaviour
    {
        set
        {
            enableBehaviour = value;
            if (cameraBehaviour)
            {
                // Both setters compute the same expression, so either flag can block input:
                // setting EnableBehaviour to true while a press over UI is held still leaves the
                // behaviour disabled.
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    // 已点击UI
    bool AlreadyHitUI
    {
        set
        {
            alreadyHitUI = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    //是否显示导航图
    private bool enableNavView = false;
    private bool openNavView = false;

    /// <summary>
    /// 打开关闭动画
    /// </summary>
    public bool OpenNavView
    {
        set
        {
            openNavView = value;
            // The grandparent of the nav camera is shown only when both enableNavView and
            // openNavView are true.
            var go = NavViewCamera.transform.parent.parent.gameObject;
            go.SetActive(enableNavView && openNavView);
            // Tweens the panel offset to 0 when opening or 420 when closing over 0.25 seconds,
            // even while the panel object is inactive.
            DOTween.To(() => navBehaviour.Offset,
                       myValue => navBehaviour.Offset = myValue,
                       openNavView ? 0 : 420,
                       0.25f).Play();
        }
    }

    // 导航图是否可用
    public bool EnableNavView
    {
        set
        {
            // The flag is stored only when a nav camera exists, so a call without one leaves the
            // earlier value in place.
            if (NavViewCamera)
            {
                enableNavView = value;
                var go = NavViewCamera.transform.parent.parent.gameObject;
                go.SetActive(enableNavView && openNavView);
            }
        }
    }

    private bool openLightView = false;
    /// <summary>
    /// 打开关闭灯光管理视图
    /// </summary>
    /// <param name="open"></param>
    public void OpenLightView(bool open)
    {
        if (LightManageViewCamera != null)
        {
            openLightView = open;
            GameObject go = LightManageViewCamera.transform.parent.parent.gameObject;
            // Opening copies the camera's current orthographic size into the behaviour and resets
            // its offset to 0.
            if (open)
            {
                go.SetActive(true);
                lightManageBehaviour.OrthographicSize = lightManageBehaviour.myCamera.orthographicSize;
                lightManageBehaviour.Offset = 0;
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    // 灯光管理画布是否可用
    public bool EnableLightView
    {
        set
        {
            if (LightManageViewCamera)
            {
                // The value is not stored, so a later OpenLightView(true) activates the panel
                // whatever was passed here.
                bool enableLight = value;
                var go = LightManageViewCamera.transform.parent.parent.gameObject;
                go.SetActive(enableLight && openLightView);
            }
        }
    }

    public bool EnableDesignView
    {
        set
        {
            // Acts on whichever view viewObject currently refers to, so it only has an effect
            // after a switch has set viewObject.
            if (viewObject)
            {
                viewObject.gameObject.SetActive(value);
                if (value) cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();
            }
        }
    }

    // 模型编辑视角是否可用
    public bool EnableModelEditorView
    {
        set
        {
            // Looks up the child by its fixed name and throws if that child is absent.
            transform.Find("ModelEditorView").gameObject.SetActive(value);
            if (value) cameraBehaviour = transform.Find("ModelEditorView").GetComponentInChildren<CameraBehaviour>();
        }
    }

    // 样板间视角是否可用
    public bool EnableSampleRoomView
    {
        set
        {
            transform.Find("SampleRoomView").gameObject.SetActive(value);
            if (value) cameraBehaviour = transform.Find("SampleRoomView").GetComponentInChildren<CameraBehaviour>();
        }
    }

    static CameraControl instance;
    public static CameraControl Instance
    {
        get { return instance; }
    }

    public void CorrectCamera(Vector3 layoutCenter, Vector3 wanderCenter, Vector3 roomCenter, Vector2 layoutSize)
    {
        // The four layout views are positioned from the layout centre and size; the roaming and VR
        // views below use the wander and room centres.
        GetCameraBehaviour(CameraView.BirdView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.TopView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.LayoutView).CorrectPosition(layoutCenter, layoutSize);
        GetCameraBehaviour(CameraView.BottomView).CorrectPosition(layoutCenter, layoutSize);

        GetCameraBehaviour(CameraView.RoamingView).CorrectPosition(wanderCenter, roomCenter);
        GetCameraBehaviour(CameraView.VRView).CorrectPosition(wanderCenter, roomCenter);

        CorrectNavView(layoutCenter, layoutSize);
        CorrectLightView(layoutCenter, layoutSize);
    }

    public void CorrectNavView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        // The layout's world x and z go into the camera's local x and y, and its local z is kept.
        NavViewCamera.transform.localPosition = new Vector3(layoutCenter.x, layoutCenter.z, NavViewCamera.transform.localPosition.z);
        // Half of the larger side plus one unit of margin on each side; for example, a 20 by 12
        // layout gives (20 + 2) / 2 = 11, and an empty layout gives 10.
        NavViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10 : ((layoutSize.x > layoutSize.y ? layoutSize.x : layoutSize.y) + 2) / 2;
        // Scales relative to the default size of 10, so a size of 11 gives a sector scale of 1.1
        // and a background scale of 2.2 times (1.0791667, 1, 1).
        navBehaviour.sector.transform.localScale = Vector3.one * NavViewCamera.orthographicSize / 10;
        navBehaviour.background.transform.position = new Vector3(layoutCenter.x, -1, layoutCenter.z);
        navBehaviour.background.transform.localScale = NavViewCamera.orthographicSize * 2 / 10 * new Vector3(1.0791667f, 1, 1);
    }

    public void CorrectLightView(Vector3 layoutCenter, Vector2 layoutSize)
    {
        // The light view uses the same size rule as the nav view after its behaviour positions
        // itself.
        lightManageBehaviour.FixPosition(layoutCenter, layoutSize);

        LightManageViewCamera.orthographicSize = layoutSize == Vector2.zero ? 10 : ((layoutSize.x > layoutSize.y ? layoutSize.x : layoutSize.y) + 2) / 2;
    }

    /// <summary>
    /// 获得制定相机配置对象
    /// </summary>
    /// <param name="cameraView"></param>
    /// <returns></returns>
    public CameraBehaviour GetCameraBehaviour(CameraView cameraView)
    {
        // Relies on each view child being named exactly as the enum value; the true argument also
        // finds components under inactive views.
        return transform.Find(cameraView.ToString()).GetComponentInChildren<CameraBehaviour>(true);
    }

    public CameraParameter GetCameraParameter(CameraView cameraView)
    {
        return GetCameraBehaviour(cameraView).Parameter;
    }

    public Camera GetCamera(CameraView cameraView)
    {
        return transform.Find(cameraView.ToString()).GetComponentInChildren<Camera>(true);
    }

    /// <summary>
    /// 获得和设置场景相机参数
    /// </summary>
    public Dictionary<CameraBehaviour, CameraParameter> CameraParameters
    {
        get
        {
            // The getter covers every CameraBehaviour under this object, active or not; the setter
            // only changes the keys it is given.
            var cameras = transform.GetComponentsInChildren<CameraBehaviour>(true);
            var retValue = new Dictionary<CameraBehaviour, CameraParameter>();
            foreach (var item in cameras)
            {
                retValue.Add(item, item.Parameter);
            }
            return retValue;
        }
        set
        {
            foreach (var item in value)
            {
                item.Key.Parameter = item.Value;
            }
        }
    }

    void Awake()
    {
        // The static instance is the most recently awakened CameraControl.
        instance = this;
    }

    /// <summary>
    /// Sets enabled on every component of type T below this object, including inactive ones, and
    /// returns the value it applied.
    /// </summary>
    bool SwitchCameraEffect<T>(bool isOn) where T : MonoBehaviour
    {
        T[] components = GetComponentsInChildren<T>(true);
        foreach (var item in components)
        {
            item.enabled = isOn;
        }
        return isOn;
    }

    #region pc和vr模式的切换
    float deltaTime = 0.0f;
    float totalTime; //总时间
    bool nonTips = false; //警告停止显示

    void Update()
    {
        #region 触碰UI检测
        if (Input.GetMouseButtonDown(0) || Input.mouseScrollDelta != Vector2.zero)
        {
            // Checked only on a press or scroll; the touch test uses the first finger's id when
            // the mouse test fails.
            AlreadyHitUI = EventSystem.current && (EventSystem.current.IsPointerOverGameObject() 
                || Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId));
        }

        // Released on mouse up, or when the first touch ends or is cancelled, so input comes back
        // after the gesture.
        if (Input.GetMouseButtonUp(0) || Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            AlreadyHitUI = false;
        }

        #endregion
        if (!nonTips)
        {
            // Exponential moving average of the frame time with 10% weight; an average of 0.25
            // seconds gives 4 fps, which is below 5, so slow time accumulates.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            if (1 / deltaTime < 5) //小于5帧记时
            {
                totalTime += Time.deltaTime;
            }
            else
            {//如果正常帧到达不报
                totalTime = 0;
            }

            // After 30 seconds of accumulated slow frames, and with no message box already open,
            // the current view is hidden while the prompt shows.
            if (totalTime > 30 && !MessageBoxView.Instance.gameObject.activeSelf)
            {//如果弹出提示
                totalTime = 0;
                if (viewObject)
                {
                    viewObject.gameObject.SetActive(false);
                }

                //更新提示信息
                MessageBoxView.DisplayWithContent("性能警告", "您的机器标准达不到最低配置要求，可能无法正常使用！", "继续使用",
                    EnvironmentHelper.Quality == Quality.Low ? string.Empty : "低品质运行", "关闭软件", () =>
                    { if (viewObject) viewObject.gameObject.SetActive(true); nonTips = true; },
                    () => { if (viewObject) viewObject.gameObject.SetActive(true); EnvironmentHelper.SetQuality(Quality.Low); },
                    () => GlobalFunc.QuitApplication(true));
            }
        }


        // Escape leaves VR only, returning to the view used before it.
        if (Input.GetKeyDown(KeyCode.Escape) && CurrentView == CameraView.VRView)
        {
            this.SwitchCameraView(LastView);
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.V))
        {
            // Alt+V enters VR from BirdView or RoamingView and leaves VR back to LastView; other
            // views ignore it.
            if (CurrentView == CameraView.BirdView || CurrentView == CameraView.VRView
                || CurrentView == CameraView.RoamingView)
            {//如果原来是全局俯瞰，转回漫游视角，或者从VR相机切换回来
                if (CurrentView != CameraView.VRView)
                {
                    this.SwitchCameraView(CameraView.VRView);
                }
                else
                {
                    this.SwitchCameraView(LastView);
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// 触摸板双指场景漫游视线控制
    /// </summary>
    /// <param name="offset">视线偏移量</param>
    public void OnDragOffset(Vector2 offset)
    {
        // The offset is scaled by frame time times 10 so the speed does not depend on frame rate.
        cameraBehaviour.Move(offset * Time.deltaTime * 10);
    }

    #region 设置摄像机视角
    /// <summary>
    /// 切换摄像机视角
    /// </summary>
    /// <param name="targetView">目标视角</param>
    public void SwitchCameraView(CameraView targetView)
    {
        //如果目标视角与当前视角一致，则不操作
        if (targetView != CurrentView)
            SwitchCameraView(CurrentView, targetView);
    }
    #region 升级新代码
    /// <summary>
    /// Switches at once without easing, UI mask or the VR device check, and raises the start and
    /// end events back to back.
    /// </summary>
    public void SetCameraView(CameraView targetView)
    {
        if (targetView == CurrentView)
            return;//如果是设置相同视角，直接exit
        CameraView lastView = CurrentView;
        CameraView currentView = targetView;

        if (lastView != CameraView.BirdView)
        {
            Transform last = this.transform.Find(lastView.ToString());
            last.gameObject.SetActive(false);
        }
        viewObject = this.transform.Find(targetView.ToString());
        viewObject.gameObject.SetActive(true);
        cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();

        LastView = lastView;
        CurrentView = currentView;

        var NavObj = NavViewCamera.GetComponent<NavigationViewBehaviour>().sector;
        // The nav sector marker is shown only when the new view's camera is perspective.
        if (viewObject.GetComponentInChildren<Camera>().orthographic)
        {
            NavObj.SetActive(false);
        }
        else
        {
            NavObj.SetActive(true);
        }

        if (OnStartSwitchCamera != null) OnStartSwitchCamera(lastView, currentView);
        if (OnEndSwitchCamera != null) OnEndSwitchCamera(lastView, currentView);
    }
    #endregion
    /// <summary>
    /// 切换摄像机视角
    /// </summary>
    /// <param name="lastView">原来的视角</param>
    /// <param name="currentView">目标视角</param>
    void SwitchCameraView(CameraView lastView, CameraView currentView)
    {
        // Background running is turned off when leaving VR and on when entering it; entering VR
        // without a loaded XR device reports an error and returns before any view changes.
        if (lastView == CameraView.VRView) Application.runInBackground = false;
        if (currentView == CameraView.VRView)
        {
            if (string.IsNullOrEmpty(XRSettings.loadedDeviceName))
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.No_VR_Setting);
                return;
            }
            Application.runInBackground = true;
        }

        // 操作前
        Singleton<UIManager>.Instance.UIMask(true);
        // Start listeners run before any object is hidden or shown.
        if (OnStartSwitchCamera != null)
            OnStartSwitchCamera(lastView, currentView);

        // An interrupted switch is completed at once to the view viewObject points to, parsed back
        // from its name, without the end event; that view becomes the new starting point, and the
        // mask is set again because completion cleared it.
        if (easing)
        {
            StopAllCoroutines();
            CameraEasingFinished(lastView, (CameraView)System.Enum.Parse(typeof(CameraView), viewObject.name), true);
            lastView = CurrentView;
            Singleton<UIManager>.Instance.UIMask(true);
        }
        Camera currentCamera;
        // Leaving BirdView completes at once without animation.
        if (lastView == CameraView.BirdView)
        {
            viewObject = transform.Find(currentView.ToString());
            CameraEasingFinished(lastView, currentView);
            currentCamera = viewObject.GetComponentInChildren<Camera>();
        }
        else
        {
            // 取出对象
            Transform lastController = transform.Find(lastView.ToString());
            viewObject = transform.Find(currentView.ToString());
            Camera lastCamera = lastController.GetComponentInChildren<Camera>(true);
            // Includes inactive cameras, because the target view is not active yet.
            currentCamera = viewObject.GetComponentsInChildren<Camera>(true)[0];

            // The old view is hidden so that only the easing camera renders during the blend.
            lastController.gameObject.SetActive(false);

            // 启动动态效果
            easingCamera.CopyFrom(lastCamera);
            // A solid clear and the target's culling mask make the blend show what the target
            // camera will render.
            easingCamera.clearFlags = CameraClearFlags.SolidColor;
            easingCamera.cullingMask = currentCamera.cullingMask;
            easingCamera.transform.position = lastCamera.transform.position;
            easingCamera.transform.rotation = lastCamera.transform.rotation;
            easingCamera.gameObject.SetActive(true);
            easing = true;

            // Steps of 0.02 per fixed update take about 50 steps to pass 1.
            StartCoroutine(CameraEasing(easingCamera, currentCamera, 0.02f, () =>
            {
                CameraEasingFinished(lastView, currentView);
            }));
        }

        // The nav sector follows the target camera's projection type, as in SetCameraView.
        var NavObj = NavViewCamera.GetComponent<NavigationViewBehaviour>().sector;
        if (currentCamera.orthographic)
        {
            NavObj.SetActive(false);
        }
        else
        {
            NavObj.SetActive(true);
        }
    }

    void CameraEasingFinished(CameraView lastView, CameraView currentView, bool stop = false)
    {
        // With stop set, the end event is skipped for a switch that was cut short; the UI mask is
        // lifted in every case.
        easing = false;
        easingCamera.gameObject.SetActive(false);
        viewObject.gameObject.SetActive(true);
        cameraBehaviour = viewObject.GetComponentInChildren<CameraBehaviour>();

        LastView = lastView;
        CurrentView = currentView;

        if (OnEndSwitchCamera != null && !stop) OnEndSwitchCamera(lastView, currentView);

        Singleton<UIManager>.Instance.UIMask(false);
    }

    IEnumerator CameraEasing(Camera _easingCamera, Camera _currentCamera, float deltaTime, System.Action endNotify)
    {
        // Waits one frame before reading the target camera's projection and pose.
        yield return null;

        Matrix4x4 projectionMatrix = _currentCamera.projectionMatrix;
        Vector3 position = _currentCamera.transform.position;
        Vector3 eulerAngle = _currentCamera.transform.eulerAngles;

        Matrix4x4 proMatrixValue = new Matrix4x4();
        Matrix4x4 proMatrix = _easingCamera.projectionMatrix;

        float elapsedTime = 0;
        while (elapsedTime <= 1)
        {
            // The factor elapsedTime * 1.5 is clamped by Mathf.Lerp, so the projection reaches the
            // target when elapsedTime is about 0.67; only these six entries are set and the others
            // stay zero.
            proMatrixValue.m00 = Mathf.Lerp(proMatrix.m00, projectionMatrix.m00, elapsedTime * 1.5f);
            proMatrixValue.m11 = Mathf.Lerp(proMatrix.m11, projectionMatrix.m11, elapsedTime * 1.5f);
            proMatrixValue.m22 = Mathf.Lerp(proMatrix.m22, projectionMatrix.m22, elapsedTime * 1.5f);
            proMatrixValue.m23 = Mathf.Lerp(proMatrix.m23, projectionMatrix.m23, elapsedTime * 1.5f);
            proMatrixValue.m32 = Mathf.Lerp(proMatrix.m32, projectionMatrix.m32, elapsedTime * 1.5f);
            proMatrixValue.m33 = Mathf.Lerp(proMatrix.m33, projectionMatrix.m33, elapsedTime * 1.5f);
            _easingCamera.projectionMatrix = proMatrixValue;

            // Each step lerps from the camera's current pose by a growing factor, so the motion
            // starts slowly and closes in faster toward the end.
            _easingCamera.transform.rotation = Quaternion.Lerp(_easingCamera.transform.rotation, Quaternion.Euler(eulerAngle), elapsedTime);
            _easingCamera.transform.position = Vector3.Lerp(_easingCamera.transform.position, position, elapsedTime);
            elapsedTime += deltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The final values are set exactly so that no lerp remainder is left before endNotify
        // runs.
        _easingCamera.projectionMatrix = projectionMatrix;
        _easingCamera.transform.rotation = Quaternion.Euler(eulerAngle);
        _easingCamera.transform.position = position;

        endNotify();
    }

    IEnumerator YiledEnd(CameraView lastView, CameraView currentView)
    {
        // Raises the end event one frame after the call.
        yield return null;
        OnEndSwitchCamera(lastView, currentView);
    }
    #endregion
}
