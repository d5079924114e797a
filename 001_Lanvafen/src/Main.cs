/*
 * A Unity behaviour that owns the global view state and drives per-frame input. Awake sets the
 * first state and silences Unity logging. Start registers the ambient-brightness listener and the
 * camera-switch callback, and OnReturn removes both. Each Update works out Is2DView from the tab
 * page, view state and open UI, then polls hot keys, so HotKeyManager sees this frame's value.
 * When the camera finishes switching, the new CameraView is cast to ViewState and sent to a
 * handler that sets the picking layers, the 2D flag and the plan's render state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;


public class Main : MonoBehaviour
{
    /// <summary>
    /// Set from CameraView by integer cast, so each camera view maps to the ViewState with the same
    /// underlying value.
    /// </summary>
    public static ViewState CurState = default(ViewState);
    public static bool Is2DView;

    static ViewState CacheViewState;


    [Header("测试:")]
    public bool Independent;
    public ViewState LastState;
    #region 生命周期

    void Awake()
    {
        CurState = ViewState.VFirInterface;
        Is2DView = true;
        // Turns off all Debug.Log output, including the logs in Undo and SwitchViewState.
        Debug.unityLogger.logEnabled = false;
    }
    void Start()
    {
        UIInit();
    }
    void Update()
    {

        // 3D is reported only on the three design tabs, outside layout view, while the
        // camera-navigation or decorate-sort UI is showing; every other case counts as 2D.
        if (TabpageManager.currentTabpage == Tabpage.PlanDesign
            || TabpageManager.currentTabpage == Tabpage.SampleRoom
            || TabpageManager.currentTabpage == Tabpage.ModelLibrary)
        {
            if (CurState != ViewState.VLayoutView)
            {
                if (Singleton<UIManager>.Instance.currentUI == UIType.CameraNavView ||
                Singleton<UIManager>.Instance.currentUI == UIType.NewDecorateSortView)
                {
                    Is2DView = false;
                }
                else
                {
                    Is2DView = true;
                }
            }
            else
            {
                Is2DView = true;
            }
        }
        else
        {
            Is2DView = true;
        }

        // Runs after Is2DView is updated, so the hot keys check this frame's view.
        HotKeyManager.HotKey();

        // Ctrl plus a right-button press drops a cube at the picked point, parented to this
        // object, with a component looked up by type name.
        if (Input.GetMouseButtonDown(1) && Input.GetKey(KeyCode.LeftControl))
        {
            Vector3 point = PickerManager.RayHit().point;
            GameObject gb = GameObject.CreatePrimitive(PrimitiveType.Cube);
            gb.transform.position = point;
            gb.AddComponent(System.Type.GetType("TestItemComponent"));
            gb.transform.parent = transform;
        }

        if (Input.GetKeyDown("p"))
        {
            // P toggles the operation scheme, and any nonzero value goes back to 0.
            if (Global.OperationScheme == 0)
            {
                Global.OperationScheme = 1;
            }
            else
            {
                Global.OperationScheme = 0 ;
            }
        }
    }


    #endregion

    #region 初始化
    void UIInit()
    {
        if (GameObject.Find("UIRoot"))
        {
            GameObject.Find("UIRoot").transform.position = new Vector3(0, 0, 100);
        }

        //环境亮度监听事件
        EventDispatcher.AddListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);
        CameraControl.Instance.OnEndSwitchCamera += SwitchViewState;
        ISingleton<PlansManager>.Instance.UIInit();
        
    }
    void OnReturn()
    {
        EventDispatcher.RemoveListener<float>(MyEventType.ChangeAmbientBrightness, LightManager.SetAmbient);
        CameraControl.Instance.OnEndSwitchCamera -= SwitchViewState;
        ISingleton<PlansManager>.Instance.OnReturn();
    }
    #endregion

    #region 状态处理
    IEnumerator SwitchRenderState(bool isin)
    {
        PickerManager.LayerMask = ~513;
        // The coordinate camera is reset only when not in layout view.
        if (GameobjectManager.Instance != null && CurState != ViewState.VLayoutView)
        {
            CoordManager.SetCoordinateCamera(0);
        }

        // Waits frame by frame until a plan is loaded before switching its render state.
        while (ISingleton<PlansManager>.Instance.curplan == null)
        {
            yield return null;
        }

        Common.CurPlan.SwitchRenderState(CurState);
    }
    //浏览
    void BrowView()
    {
        if (Is2DView)
        {
            Is2DView = false;
        }

        StartCoroutine(SwitchRenderState(false));
    }
    //第一人称视角
    void FirstView()
    {
        StartCoroutine(SwitchRenderState(true));
    }
    //上帝视角
    void SwitchTopView()
    {
        StartCoroutine(SwitchRenderState(false));
        Is2DView = true;

        PickerManager.LayerMask = ~513;
    }

    //空中视角
    void SwitchBottom()
    {
        Is2DView = true;
        // Picking is limited to layer 14.
        PickerManager.LayerMask = 1 << 14;
    }

    //近距离状态
    void SwitchCloseUp(bool enable)
    {
        if (enable)
        {
            // Close-up picks whatever the main camera renders, clears the selection and sets the
            // sun intensity to 0; leaving close-up restores the default mask and the plan's sun
            // intensity.
            PickerManager.LayerMask = Camera.main.cullingMask;
            InputManager.Instance.PickObjectClear();
            LightManager.Instance.SetSunLightness(CurState, 0);
        }
        else
        {
            PickerManager.LayerMask = ~513;
            Common.CurPlan.SetSunIntensity();
        }
    }


    //2D
    void Switch2DView()
    {
        Is2DView = true;
        StartCoroutine(SwitchRenderState(true));
    }

    //VR视角
    void SwitchVrView()
    {
        InputManager.Instance.PickObjectClear();
    }

    //录屏模式
    void SwitchRecordView()
    {
        InputManager.Instance.PickObjectClear();
    }

    void FirstState()
    {
        CurState = Is2DView ? ViewState.VLayoutView : ViewState.VCloseUpView;
    }
    #endregion

    // 观察者函数
    void SwitchViewState(CameraView lastview, CameraView currentview)
    {
        // Once the state is mobile view, camera-switch events are ignored, so the state stays
        // mobile.
        if (CurState == ViewState.VMobileView)
        {
            return;
        }
        CurState = (ViewState)currentview;
        // LastState is an instance field, so it records the previous view on this component and
        // shows in the inspector.
        LastState = (ViewState)lastview;
        SwitchViewState(CurState);
    }

    void SwitchViewState(ViewState _VState)
    {
        Debug.Log(CurState);
        // Paving and close-up share the close-up handler, and any state not listed does nothing.
        switch (_VState)
        {
            case ViewState.VOverlook:
                BrowView();
                break;
            case ViewState.VFspView:
                FirstView();
                break;
            case ViewState.VTopView:
                SwitchTopView();
                break;
            case ViewState.VBottomView:
                SwitchBottom();
                break;
            case ViewState.VPavingView:
            case ViewState.VCloseUpView:
                SwitchCloseUp(true);
                break;
            case ViewState.VLayoutView:
                Switch2DView();
                break;
            case ViewState.VVrView:
                SwitchVrView();
                break;
            case ViewState.VRecordView:
                SwitchRecordView();
                break;
            default:
                break;
        }
    }
}
