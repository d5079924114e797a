/*
 * Records a camera walkthrough of a house model in a Unity scene. Start bakes a nav mesh and
 * attaches a NavMeshAgent to the "Record" object. The user then places nodes through DrawNodes,
 * and MoveTheCamera drives the agent along them while a RockVR capture controller records:
 * VideoCapture in CPU mode, VideoCapturePro in GPU mode. Capture controllers are instantiated from
 * Resources prefabs under the record transform, and when one finishes, Update replaces it with a
 * fresh one. InitCameraValue re-applies the remembered height, frame size, output folder and
 * format to each new controller, and recordModel decides which capture field every method acts on.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using RockVR.Video;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Chooses the capture backend: CPU uses the VideoCapture under the VideoCaptureCtrl prefab, GPU
/// uses the VideoCapturePro under VideoCaptureProCtrl.
/// </summary>
public enum RecordModel
{
    CPU,
    GPU
}

public class RecordManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without a duplicate check, so the last RecordManager to awake is the one
    /// other code reaches.
    /// </summary>
    public  static RecordManager Instance;//全局对象

    

    #region 自定义公布参数
    /// <summary>
    /// Base agent speed; MoveSpeed scales it, and curSpeed keeps the scaled result, e.g. a factor
    /// of 1.5 gives 1.2.
    /// </summary>
    private float speed = 0.8f;//设置默认速度
    private float curSpeed = 0.8f;//当前速度

    #region  GetSetSpped
    public float CurSpeed
    {
        get
        {
            return curSpeed;
        }
        set
        {
            curSpeed = value;
        }
    }
    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }
    #endregion
    private float hight = 0.8f;
    /// <summary>
    /// Last height passed to SetCameraHight, re-applied to every newly created capture controller.
    /// </summary>
    private float curHight = 0.8f;
    #region GetSetHight
    public float  Hight
    {
        get
        {
            return hight;
        }
        set
        {
            hight = value;
        }
    }

    public float CurHight
    {
        get
        {
            return curHight;
        }
        set
        {
            curHight = value;
        }
    }
    #endregion


    #region 动态查询Record对象
    /// <summary>
    /// Reads or writes the output folder of whichever capture component is active; the setter also
    /// stores it in path so the folder survives when the controller is destroyed and recreated.
    /// </summary>
    public String curPath
    {
        get
        {
            switch (recordModel)
            {
                case RecordModel.CPU:
                    return videoCapture.customPathFolder;
                case RecordModel.GPU:
                    return videoCapturePro.customPathFolder;
                default:
                    return videoCapture.customPathFolder;
            }
        }
        set
        {
            path = value;
            switch (recordModel)
            {
                case RecordModel.CPU:
                    videoCapture.customPathFolder = value;
                    break;
                case RecordModel.GPU:
                    videoCapturePro.customPathFolder = value;
                    break;
                default:
                    break;
            }
        }
    }
    #endregion


    #endregion
    /// <summary>
    /// Only Editting is acted on in Update, where a right click ends node drawing.
    /// </summary>
    public RecordStation curRecordStation;//当前录制状态


    /// <summary>
    /// Gates ReNavMeshBuild: Start sets it true after its own bake, so a rebake happens only after
    /// other code sets it false.
    /// </summary>
    public bool isCreate;
    public Transform curView;//当前view界面
    public Texture2D cursor;//鼠标
    public Texture2D cursoradd;//鼠标
    public Texture2D texts;//增加指针常规状态
    

    NavMeshSurface navMeshSurface;//创建烘焙面
    DrawNodes drawNodes;//画点控制器
    NavMeshAgent navMeshAgent;//寻路系统代理
    MoveTheCamera moveTheCamera;//摄像机跟随类
    VideoCapturePro videoCapturePro;//GPU类
    VideoCapture videoCapture;//CPUleix

    /// <summary>
    /// Frame size index (0 to 3) and format flag (0 normal, 1 panorama), remembered so
    /// InitCameraValue can restore them on a new controller.
    /// </summary>
    int curRecord = 0;
    int isVR = 0;



    /// <summary>
    /// Custom output folder; when null or empty, a new controller keeps its own customPathFolder.
    /// </summary>
    public string path;
    public Transform record;
    private Camera topCamera;



    #region CPU 与GPU相关
    Camera recordCamera;
    public RecordModel recordModel;

    public GameObject videoPrefabs;
    public GameObject videoProPrefabs;

    #endregion
    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        // These prefabs are instantiated each time a capture controller is recreated, so they must
        // load before any recreation.
        videoPrefabs= Resources.Load<GameObject>("VideoCaptureCtrl");
        videoProPrefabs = Resources.Load<GameObject>("VideoCaptureProCtrl");

        curRecordStation = RecordStation.None;
        recordModel = RecordModel.CPU;
        cursor = Resources.Load<Texture2D>("Line/Textures/cursor");
        cursoradd = Resources.Load<Texture2D>("Line/Textures/cursoradd");
        record = transform.parent.Find("Record");
        //添加烘焙面组件
        navMeshSurface = transform.Find("NavMeshBuild").gameObject.AddComponent<NavMeshSurface>();
        // -1 has every bit set, and subtracting 1 << 24 clears bit 24, so the bake takes every
        // layer except layer 24.
        navMeshSurface.layerMask = -1 - (1 << 24);
        
        //烘焙面
        NavMeshBuild();

        // The agent goes on the record object, and the MoveTheCamera lookup below reads it from
        // that same object, so this call must come first.
        AddNavMeshAgent();

        recordCamera = record.Find("RecordCamera").GetComponent<Camera>();
        topCamera = transform.parent.Find("Main Camera").GetComponent<Camera>();
        // The first CPU capture is found in the existing scene hierarchy rather than instantiated,
        // matching the CPU model set above.
        videoCapture = record.Find("VideoCaptureCtrl/DedicatedCapture").gameObject.GetComponent<VideoCapture>();
        moveTheCamera= navMeshAgent.gameObject.GetComponent<MoveTheCamera>();
        curView= Singleton<UIManager>.Instance.uiBack.Find("RecordVideoView(Clone)");
        
        isCreate = true;
    }

    /// <summary>
    /// Destroys the parent of the active capture component, which is the root of the instantiated
    /// controller prefab, so the next controller can replace it.
    /// </summary>
    public void DestoryGm()
    {

        switch (recordModel)
        {
            case RecordModel.CPU:
                Destroy(videoCapture.transform.parent.gameObject); //必须要
                break;
            case RecordModel.GPU:
                if (videoCapturePro != null)
                {
                    Destroy(videoCapturePro.transform.parent.gameObject);//必须要
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing when the model is unchanged; otherwise it removes the other backend's
    /// controller and builds one for the new model, which CreateCameraSetValue reads, so
    /// recordModel is assigned first.
    /// </summary>
    public void SetRecordModel(RecordModel recordmod)
    {
        if (recordModel == recordmod)
        {
            return;
        }
        recordModel = recordmod;
        switch (recordmod)
        {
            case RecordModel.CPU:
                if (videoCapturePro != null)
                {
                    Destroy(videoCapturePro.transform.parent.gameObject);
                }
                CreateCameraSetValue();
                break;
            case RecordModel.GPU:
                if (videoCapture != null)
                {
                    Destroy(videoCapture.transform.parent.gameObject);
                }
                CreateCameraSetValue();
                break;
            default:
                break;
        }
    }

    //添加NavMesh代理
    void AddNavMeshAgent()
    {
        //添加组件
        //同一个GameObject上至少要有一个NavMeshAgent组件才能移动
        navMeshAgent = record.gameObject.AddComponent<NavMeshAgent>();
        //设置移动速度
        navMeshAgent.speed = speed;
        // 设置旋转速度
        navMeshAgent.angularSpeed = 30;
        // 设置基础偏移
        navMeshAgent.baseOffset = 0;
    }
    public void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            Debug.Log(videoCapture.status);
            switch (curRecordStation)
            {
                case RecordStation.Editting:
                    EndDrawNodes();
                    break;
                default:
                    break;
            }
        }
        // Polled every frame: once a capture reports FINISH, its status is reset so that FINISH is
        // acted on once, and the used controller is replaced with a configured new one. CPU reads
        // its own component, while GPU reads the shared VideoCaptureCtrlBase.instance.
        switch (recordModel)
            {
                case RecordModel.CPU:
                    if (videoCapture.status == VideoCaptureCtrlBase.StatusType.FINISH)
                    {
                        videoCapture.status = VideoCaptureCtrlBase.StatusType.NOT_START;

                        DestoryGm();
                        CreateCameraSetValue();
                    }
                    break;
                case RecordModel.GPU:
                    if (VideoCaptureCtrlBase.instance.status == VideoCaptureCtrlBase.StatusType.FINISH)
                    {
                        VideoCaptureCtrlBase.instance.status = VideoCaptureCtrlBase.StatusType.NOT_START;

                        DestoryGm();
                        CreateCameraSetValue();
                    }
                    break;
                default:
                    break;
            }


    }



    //添加新创建摄像机脚本挂载
    void CreateCameraSetValue()
    {
        // The new capture field is assigned before InitCameraValue, because SetCameraHight and
        // SetModelVideoSize read that field rather than the argument.
        switch (recordModel)
        {
            case RecordModel.CPU:
                GameObject gmCpu = Instantiate(videoPrefabs, record);
                videoCapture = gmCpu.transform.Find("DedicatedCapture").GetComponent<VideoCapture>();
                InitCameraValue(videoCapture);
                break;
            case RecordModel.GPU:
                GameObject gmGpu = Instantiate(videoProPrefabs, record);
                videoCapturePro = gmGpu.transform.Find("DedicatedCapturePro").GetComponent<VideoCapturePro>();
                InitCameraValue(videoCapturePro);
                // Lets the GPU capture report that 8K was not supported and was lowered to 4K,
                // shown through HTTPEvents.ErrorHandle.
                videoCapturePro.TipAction = TipActionHandle;
                break;
            default:
                break;
        }
    }

    private void TipActionHandle()
    {
        HTTPEvents.ErrorHandle(-1, "显卡不支持8K，已自动转成4K");
        Debug.Log("超过4K");
    }


    //创建完成之后存储
    void InitCameraValue(VideoCaptureBase videoCaptBase)
    {
        // Only the y value is kept, so the capture sits straight above the record origin at the
        // remembered height.
        SetCameraHight(new Vector3(0, curHight, 0));
        SetModelVideoSize(curRecord);
        Debug.Log("路径" + path);
        if (!string.IsNullOrEmpty(path))
        {
            videoCaptBase.customPathFolder = path;
        }
        SelectVideoType(isVR);
    }

    //修改寻路速度
    public void MoveSpeed(float bel)
    {
        // Updates the live agent and the stored value together; a factor of 0.5 gives 0.5 × 0.8 =
        // 0.4.
        navMeshAgent.speed = bel * Speed;
        curSpeed = bel * Speed;
    }

    //修改摄像机高度
    public void SetCameraHight(Vector3 v3)
    {
        // Any model other than CPU is treated as GPU here, so the matching capture field must
        // already exist.
        if (recordModel == RecordModel.CPU)
        {
            videoCapture.transform.localPosition = v3;
        }
        else
        {
            videoCapturePro.transform.localPosition = v3;
        }
        recordCamera.transform.localPosition = v3;
        
        CurHight = v3.y;

        
    }
    /// <summary>
    /// 烘焙
    /// </summary>
    public void NavMeshBuild()
    {
        // GameObject.Find sees only active objects, so "Homes" and "2D" must be active; the plan
        // id picks the current house.
        Transform home = GameObject.Find("Homes").transform.Find(HousePlanHelper.PlanInfo.Id).transform.Find("Walls");
        Transform floor= GameObject.Find("Homes").transform.Find(HousePlanHelper.PlanInfo.Id).transform.Find("Rooms");
        Transform clearRoom = GameObject.Find("2D").transform;
        // Walls, rooms and the 2D root are hidden during the bake so it does not collect them,
        // then shown again afterwards.
        home.gameObject.SetActive(false);
        clearRoom.gameObject.SetActive(false);
        floor.gameObject.SetActive(false);
        // Clears the previous nav mesh data so the rebuild does not stack on top of an old bake.
        navMeshSurface.RemoveData();
        navMeshSurface.BuildNavMesh();
        home.gameObject.SetActive(true);
        clearRoom.gameObject.SetActive(true);
        floor.gameObject.SetActive(true);
    }


    /// <summary>
    ///重新烘焙
    /// </summary>
    public void ReNavMeshBuild()
    {
        // Rebakes only when isCreate has been cleared elsewhere, then marks the bake as done.
        if (!isCreate)
        {
            NavMeshBuild();
            isCreate = true;
        }
    }

    //读取显示点
    public void FillNodes(Navway navway) {
        // Enters editing mode first so a DrawNodes component exists before the saved nodes are
        // loaded into it.
        DrawNodes drawNodes= StartDrawNodes();
        drawNodes.FillNodesInfo(navway);
    }

    #region 画点相关
    /// <summary>
    /// 重新烘焙并可以画点
    /// </summary>
    public DrawNodes StartDrawNodes()
    {
        ReNavMeshBuild();
        // The hotspot (0,25) is the pixel offset from the cursor texture's top-left that counts as
        // the click point.
        Cursor.SetCursor(cursor,new Vector2(0,25), CursorMode.Auto);
        curRecordStation = RecordStation.Editting;
        // Reuses the existing DrawNodes component or adds one; drawNodes is set only here, so
        // recording and preview need this to have run.
        drawNodes = transform.Find("DrawNodes").gameObject.GetComponent<DrawNodes>();
        if (drawNodes == null)
        {
            drawNodes = transform.Find("DrawNodes").gameObject.AddComponent<DrawNodes>();
        }
        return drawNodes;
    }
    public void EndDrawNodes()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        curRecordStation = RecordStation.None;
    }
    #endregion

    #region 录制
    public void StartRecord()
    {
        // Keeps the app updating while unfocused so capture continues; EndRecordHandle turns this
        // off again.
        Application.runInBackground = true;
        ReNavMeshBuild();
        // The agent is disabled while the record object is moved straight to the first node, then
        // re-enabled so it starts from there.
        navMeshAgent.enabled = false;
        curRecordStation = RecordStation.Record;
        InitCameraPostion();
        navMeshAgent.enabled = true;
        drawNodes.gameObject.SetActive(false);
        switch (recordModel)
        {
            case RecordModel.CPU:
                VideoCaptureCtrlBase.instance.StartCapture();//开始录制
                break;
            case RecordModel.GPU:
                VideoCaptureCtrlBase.instance.StartCapture();//开始录制
                break;
            default:
                break;
        }
        //开始摄像机移动
        moveTheCamera.OnStartMove(drawNodes.GetPositon, navMeshAgent, EndRecordHandle);
    }

    private void EndRecordHandle()
    {
        Debug.Log("结束录制");
        Application.runInBackground = false;
        EndRecord();
        RecordVideoController controller = Singleton<UIManager>.Instance.GetController(UIType.RecordVideoView) as RecordVideoController;
        controller.ShowRecordUI();
    }

    public void EndRecord() {
        // Clears the pending move queue so the camera stops following the path; stopping capture
        // later leads to FINISH, which Update handles by rebuilding the controller.
        moveTheCamera.ClearQueue();
        curRecordStation= RecordStation.None;
        switch (recordModel)
        {
            case RecordModel.CPU:
                VideoCaptureCtrlBase.instance.StopCapture();
                break;
            case RecordModel.GPU:
                VideoCaptureCtrlBase.instance.StopCapture();
                break;
            default:
                break;
        }
        if (drawNodes)
        {
            drawNodes.gameObject.SetActive(true);
        }
        topCamera.gameObject.SetActive(true);
        recordCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same teardown as EndRecord, without touching capture.
    /// </summary>
    public void EndPreview()
    {
        moveTheCamera.ClearQueue();
        curRecordStation = RecordStation.None;
        if (drawNodes)
        {
            drawNodes.gameObject.SetActive(true);
        }
        topCamera.gameObject.SetActive(true);
        recordCamera.gameObject.SetActive(false);
    }

    #endregion


    #region 操作录制
    //清除节点
    public void ClearNodes()
    {
        if (drawNodes == null)
        {
            return;
        }
        drawNodes.ClearNodes();
    }

    //选择视频类型
    public void SelectVideoType(int i)
    {
        switch (recordModel)
        {
            case RecordModel.CPU:
                SetModelVideoType(i, videoCapture);
                break;
            case RecordModel.GPU:
                SetModelVideoType(i, videoCapturePro);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 选择视频类型
    /// </summary>
    /// <param name="i">0 正常录制 1 全景录制</param>
    private void SetModelVideoType(int i, VideoCaptureBase videoCap)
    {
        // Any value other than 0 or 1 leaves the format and isVR unchanged; panorama also uses
        // equirectangular projection.
        switch (i)
        {
            case 0:
                Debug.Log("普通视频");
                videoCap.format = VideoCaptureBase.FormatType.NORMAL;
                isVR = 0;
                break;
            case 1:
                Debug.Log("VR视频");
                videoCap.format = VideoCaptureBase.FormatType.PANORAMA;
                videoCap.panoramaProjection = VideoCaptureBase.PanoramaProjectionType.EQUIRECTANGULAR;
                isVR = 1;
                break;
        }
    }

    //选择视频大小
    public void SetModelVideoSize(int i)
    {
        // The index is stored before validation, so an index outside 0 to 3 is remembered but
        // leaves frameSize as it was.
        curRecord = i;
        VideoCaptureBase videoCaptBase;
        if (recordModel == RecordModel.CPU)
        {
            videoCaptBase = videoCapture;
        }
        else
        {
            videoCaptBase = videoCapturePro;
        }

        switch (i)
        {
            case 0:
                Debug.Log("高清视频");
                videoCaptBase.frameSize = VideoCaptureBase.FrameSizeType._1920x1080;
                break;
            case 1:
                Debug.Log("K2视频");
                videoCaptBase.frameSize = VideoCaptureBase.FrameSizeType._2048x1080;
                break;
            case 2:
                Debug.Log("K4视频");
                videoCaptBase.frameSize = VideoCaptureBase.FrameSizeType._3840x2160;
                break;
            case 3:
                Debug.Log("K8视频");
                videoCaptBase.frameSize = VideoCaptureBase.FrameSizeType._7680x4320;
                break;
        }
    }
    //初始化运动摄像机
    void InitCameraPostion() {
        // Reads the first node, so at least one node must be placed before recording or
        // previewing.
        record.transform.position = drawNodes.GetPositon[0];
        recordCamera.gameObject.SetActive(true);
        topCamera.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Follows the recording path without capture, ending in EndMoveHandle and the preview UI.
    /// </summary>
    public void Previewway()
    {
        ReNavMeshBuild();
        navMeshAgent.enabled = false;
        curRecordStation = RecordStation.Preview;
        InitCameraPostion();
        navMeshAgent.enabled = true;
        drawNodes.gameObject.SetActive(false);
        moveTheCamera.OnStartMove(drawNodes.GetPositon, navMeshAgent, EndMoveHandle);
    }

    private void EndMoveHandle()
    {
        EndPreview();
        RecordVideoController controller = Singleton<UIManager>.Instance.GetController(UIType.RecordVideoView) as RecordVideoController;
        controller.ShowPreviewUI();
    }






    #region 重新创建6个
    /// <summary>
    /// 控制状态
    /// </summary>
    public void ReCreateCamera()
    {
        // Destroys by the current model before it is switched to CPU, so the right controller is
        // removed.
        DestoryGm();
        recordModel = RecordModel.CPU;
        GameObject go = Instantiate(videoPrefabs, record);
        // Renames the clone to the prefab name, removing the "(Clone)" suffix Unity adds.
        go.name = videoPrefabs.name;
        videoCapture = go.transform.Find("DedicatedCapture").GetComponent<VideoCapture>();
        if (!string.IsNullOrEmpty(path))
        {
            videoCapture.customPathFolder = path;
        }
        InitCameraValue(videoCapture);
    }
    /// <summary>
    /// 结束控制状态
    /// </summary>
    public void EndRecordControl() {
        // Returns to a fresh CPU controller, removes the placed nodes and leaves editing mode.
        ReCreateCamera();
        ClearNodes();
        EndDrawNodes();
    }
    #endregion
}
