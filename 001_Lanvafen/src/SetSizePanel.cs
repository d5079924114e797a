/*
 * Unity panel that sets the unit, rotation and shown size of an uploaded model held by
 * UploadModelManager. Choosing a unit rewrites every mesh vertex by the ratio between the old and
 * new unit, and stores the new scale in the manager's IntSize. It then re-centres the model, its
 * attach plane, marker and camera. Each frame, Update turns the combined bounds back into length,
 * width and height in that unit, and also in centimetres on personalGoodsDetail. Rotation is kept
 * in step across the gizmo, slider and input field. Listeners on the input field are removed and
 * re-added so these three do not feed back into each other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 大小调整
/// </summary>
public class SetSizePanel : MonoBehaviour
{
    #region ui参数

    /// <summary>
    /// 比例选择
    /// </summary>
    private Dropdown unitDropdown;

    /// <summary>
    /// 长度
    /// </summary>
    private Text length;

    /// <summary>
    /// 宽度
    /// </summary>
    private Text width;

    /// <summary>
    /// 高度
    /// </summary>
    private Text heigh;

    /// <summary>
    /// 旋转  输入text
    /// </summary>
    private InputField rotationInput;

    /// <summary>
    /// 模型
    /// </summary>
    private Transform model;


    /// <summary>
    /// 旋转滑动
    /// </summary>
    private Slider rotationSlide;
    /// <summary>
    /// Size copied from the manager in InitData and shown by ShowSizeData: x is length, y is
    /// height, z is width.
    /// </summary>
    private Vector3 ModelSize;

    /// <summary>
    /// 绕Y轴旋转90°
    /// </summary>
    private GameObject rotationBtn;

    /// <summary>
    /// Gets the placement hint for the current assist plane type in SetModelData.
    /// </summary>
    private Text explainTx;
    #endregion

    #region 获取比例
    /// <summary>
    /// Index of the unit the meshes are currently scaled to: 0 mm, 1 cm, 2 dm, 3 m. GetMultiple
    /// reads it as the old unit, so it must only change after the vertices are rescaled.
    /// </summary>
    private int currentOptionIndex = 2;
    /// <summary>
    /// mouldType recorded by the last SetModelData; OnEnable compares against it to decide whether
    /// to reposition.
    /// </summary>
    private string OldType = string.Empty;
    /// <summary>
    /// Unit suffix appended to the size texts; set by ShowSizeData and reused by Update.
    /// </summary>
    private string modelCompany;
    /// <summary>
    /// 模型绝对大小单位 （如何通过小于1的系数调整单位）
    /// </summary>
    private float intSize;
    #endregion

    /// <summary>
    /// The model is fetched here because OnEnable runs before Start and SetTrans already needs it
    /// as the gizmo target.
    /// </summary>
    private void Awake()
    {
        model = Singleton<UploadModelManager>.Instance.model.transform;
    }

    

    /// <summary>
    /// IntSize from the previous unit change, used to scale the marker by the ratio new/old; starts
    /// at 1, matching metres.
    /// </summary>
    private float oldSize = 1f;

    /// <summary>
    /// Last bounds size measured in Update; starting at zero forces a measurement on the first
    /// frame.
    /// </summary>
    private Vector3 oldModelSize = Vector3.zero;

    /// <summary>
    /// Each time the panel is shown, the rotate gizmo is re-targeted to the model.
    /// </summary>
    private void OnEnable()
    {
        CameraControl.Instance.EnableBehaviour = true;
        SetTrans();
        // Empty means SetModelData has never run, so there is nothing to compare and no
        // repositioning is done.
        if (string.IsNullOrEmpty(OldType))
        {
            return;
        }
        // Repositioning is only redone when the mould type changed while the panel was hidden.
        if (OldType.Equals(Singleton<UploadModelManager>.Instance.mouldType))
        {
            return;
        }
        SetModelData();


    }
    void Start()
    {
        //显示不同比例的俩表数值
        unitDropdown = transform.Find("Dropdown").GetComponent<Dropdown>();
        // Each size label is the Text under the first child of its row.
        length = transform.Find("Length").GetChild(0).GetComponentInChildren<Text>();
        width = transform.Find("Width").GetChild(0).GetComponentInChildren<Text>();
        heigh = transform.Find("Heigh").GetChild(0).GetComponentInChildren<Text>();
        rotationInput = transform.Find("RotationInput").GetComponentInChildren<InputField>();
        explainTx = transform.Find("Explain").GetComponent<Text>();
        AddInputListener(rotationInput, OnRotationInput);
        rotationSlide = transform.Find("RotationSlider").GetComponentInChildren<Slider>();
        rotationSlide.onValueChanged.AddListener(OnRotationSlide);
        // Slider and input start from the model's current yaw. Setting the slider fires
        // OnRotationSlide, which writes the same yaw into the input.
        rotationSlide.value = model.eulerAngles.y;//获取当前y轴的旋转(初始化)
        rotationInput.text = model.eulerAngles.y.ToString();
        rotationBtn = transform.Find("RotationBtn").gameObject;
        UIClickListener.Get(rotationBtn).ClickHandler += RotationBtnClick;
        // InitData must run before FillOption, because ShowSizeData reads ModelSize.
        InitData();
        FillOption();
        //数据变化时调用
        unitDropdown.onValueChanged.AddListener(OnOptionChanged);
        EventDispatcher.AddListener(ModelEventType.ReplaceModelClick, ReplaceModelClick);
        // Rulers are built and the BoxCollider is switched off only when a model, not another
        // render type, is being edited.
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            SetTrans();
            RulerEstablish();
            BoxCollider bd = model.gameObject.GetComponent<BoxCollider>();
            bd.enabled = false;
        }
        // An Id other than -1 means a saved item is being edited, so its stored rotation is
        // restored.
        if (!Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id.Equals(-1))
        {
            model.transform.eulerAngles = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.Rotation;
        }
    }

    #region trasn组件处理
    /// <summary>
    /// 处理trans
    /// </summary>
    private void SetTrans()
    {
        // The gizmo is looked up on the model editor camera; if it is missing it is added to the
        // main camera instead.
        TransformGizmo transformGizmo = CameraControl.Instance.GetCamera(CameraView.ModelEditorView).GetComponent<TransformGizmo>();
        if (transformGizmo == null)
        {
            transformGizmo = Camera.main.gameObject.AddComponent<TransformGizmo>();

        }
        transformGizmo.isModelOperation = true;
        transformGizmo.type = TransformType.Rotate;
        transformGizmo.enabled = true;
        transformGizmo.target = model;
    }
    #endregion

    #region 创建刻度尺
    //生成刻度尺
    private void RulerEstablish()
    {
        // All rulers are grouped under one object beside the model and handed to the manager as
        // RulerParent.
        GameObject copy = new GameObject();
        copy.name = "RulerParent";
        copy.layer = LayerMask.NameToLayer("Goods");
        Singleton<UploadModelManager>.Instance.RulerParent = copy;
        copy.transform.SetParent(model.transform.parent);
        // Ten Z-axis labels spaced 0.5 units apart and labelled in 50 cm steps, so one unit reads
        // as one metre. For example, i = 1 sits at 0.55 with the label 50cm, and i = 10 sits at
        // 5.05 with the label 500cm.
        for (int i = 1; i < 11; i++)
        {
            GameObject ruler = GameObject.Instantiate(Resources.Load<GameObject>("Model/3DZRuler"));
            ruler.transform.SetParent(copy.transform);
            ruler.layer = LayerMask.NameToLayer("Goods");
            ruler.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
            if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
            {
                // Ceiling rulers sit at y 2.89, just under the 2.9 ceiling height that
                // SetModelData aligns the model's top to.
                ruler.transform.localPosition = new Vector3(-0.25f, 2.89f, 0.05f + i * 0.5f);
                ruler.transform.eulerAngles = new Vector3(-90, 0, 0);
            }
            else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
            {
                ruler.transform.eulerAngles = new Vector3(180f, 0, -180);
                // On the wall the Z ruler runs downward from 1.0 to -3.5 in y, at z -4.9, just in
                // front of the -5 used by SetModelData.
                ruler.transform.localPosition = new Vector3(0.25f, 1.5f - i * 0.5f, -4.9f);
            }
            else
            {
                ruler.transform.localPosition = new Vector3(-0.25f, 0.01f, 0.05f + i * 0.5f);
            }
            ruler.GetComponent<TextMesh>().text = ((i * 50)).ToString() + "cm";
        }
        // Ten X-axis labels, placed like the Z labels but stepping along x.
        for (int i = 1; i < 11; i++)
        {
            GameObject ruler = GameObject.Instantiate(Resources.Load<GameObject>("Model/3DXRuler"));
            ruler.transform.SetParent(copy.transform);
            ruler.layer = LayerMask.NameToLayer("Goods");
            ruler.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
            if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
            {
                ruler.transform.localPosition = new Vector3(0.05f + i * 0.5f, 2.89f, 0.25f);
                ruler.transform.eulerAngles = new Vector3(-90, 0, 90);
            }
            else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
            {
                ruler.transform.localPosition = new Vector3(0.05f + i * 0.5f, 1.7f, -4.9f);
                ruler.transform.eulerAngles = new Vector3(-180, 0, 90);
            }
            else
            {
                ruler.transform.localPosition = new Vector3(0.05f + i * 0.5f, 0.01f, 0.25f);
            }
            ruler.GetComponent<TextMesh>().text = ((i * 50)).ToString() + "cm";
        }
    }
    #endregion
    /// <summary>
    /// 临时
    /// </summary>
    private void InitData()
    {
        model = Singleton<UploadModelManager>.Instance.model.transform;
        ModelSize = Singleton<UploadModelManager>.Instance.modelSize;
    }
    /// <summary>
    /// EventCenter  ReplaceModel类型 
    /// </summary>
    private void ReplaceModelClick()
    {
        InitData();
        FillOption();
    }
    /// <summary>
    /// Y轴旋转90°
    /// </summary>
    /// <param name="obj"></param>
    private void RotationBtnClick(GameObject obj)
    {
        // Snaps the yaw up to the next multiple of 90. For example, 135 gives (1 + 1) * 90 = 180
        // and 300 gives (3 + 1) * 90 = 360.
        var value = ((int)Singleton<UploadModelManager>.Instance.model.transform.eulerAngles.y / 90 + 1) * 90;
        if (value > 360)
        {
            value = value - 360;
        }
        // Writing the text fires OnRotationInput, which does the actual rotation and updates the
        // slider.
        rotationInput.text = value.ToString();
    }

    /// <summary>
    /// 旋转滑动
    /// </summary>
    /// <param name="arg0"></param>
    private void OnRotationSlide(float arg0)
    {
        // The model turns through OnRotationInput, which this text change triggers.
        rotationInput.text = arg0.ToString();
    }




    #region 切割InputField字符串
    /// <summary>
    /// Drops the last character, for example "12.5." becomes "12.5"; a string of one or no
    /// characters becomes empty.
    /// </summary>
    private string DeleteEndChar(string old)
    {
        string newOld = string.Empty;
        int lenght = old.Length;
        if (lenght > 1)
        {
            newOld = old.Substring(0, lenght - 1);
        }
        return newOld;
    }
    #endregion

    /// <summary>
    /// 输入框变化调用
    /// </summary>
    /// <param name="value"></param>
    private void OnRotationInput(string value)
    {
        // Removed while handling, so the slider change below, which writes back into this field
        // through OnRotationSlide, does not call this handler again.
        RemoveInputListener(rotationInput);
        if (IsProbablyFloat(value) == false)
        {
            // Rejected input loses its last typed character. Setting text here does not recurse,
            // because the listener is detached.
            rotationInput.text = DeleteEndChar(value);
        }
        else
        {
            // Only the yaw changes; x and z are kept from the current rotation.
            float number = float.Parse(value);
            rotationSlide.value = number;
            model.eulerAngles = new Vector3(model.eulerAngles.x, number, model.eulerAngles.z);
        }
        AddInputListener(rotationInput, OnRotationInput);
    }

    /// <summary>
    /// 是否是数字
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool IsProbablyFloat(string value)
    {
        // Counts dots: none means the whole string must parse as an int, one means the string with
        // the dot removed must, and more than one is rejected.
        var ch = 0;
        foreach (var item in value)
        {
            if (item == '.')
            {
                ch++;
            }
        }
        if (ch == 0)
        {
            return IsProbablyInt(value);
        }
        else if (ch == 1)
        {
            // Only the dot is removed, so ".5" checks "5" and passes. A sign is left in place, so
            // "-5" also passes.
            string content = value.Replace(".", string.Empty);
            return IsProbablyInt(content);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 是否是整形
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool IsProbablyInt(string value)
    {
        int number = 0;
        // Empty text fails here. Digit strings too long for an int also fail, so very long input
        // is trimmed in OnRotationInput.
        return int.TryParse(value, out number);
    }
    #region 对监听事件做处理（防止模型旋转时,滑动条 input 事件同时被触发）
    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="inputField"></param>
    private void RemoveInputListener(InputField inputField)
    {
        // Only listeners added by code are removed, which here is just OnRotationInput.
        inputField.onValueChanged.RemoveAllListeners();
    }
    private void AddInputListener(InputField inputField, UnityEngine.Events.UnityAction<string> action)
    {
        inputField.onValueChanged.AddListener(action);
    }
    #endregion
    #region 数据改变调用
    private void Update()
    {
        //鼠标点击移除监听
        if (Input.GetMouseButtonDown(0) && !MJInput.AlreadyHitUI)
        {
            // While the gizmo is being dragged in the scene, the input handler is detached. The
            // slider updates below then reach the text without rotating the model a second time.
            RemoveInputListener(rotationInput);
        }
        else if (Input.GetMouseButton(0) && !MJInput.AlreadyHitUI)
        {
            // During a scene drag the slider follows the yaw set by the gizmo.
            rotationSlide.value = model.eulerAngles.y;
        }
        else if (Input.GetMouseButtonUp(0) && !MJInput.AlreadyHitUI)
        {
            rotationSlide.value = model.eulerAngles.y;
            // On release the slider gets the final yaw and input-driven rotation is switched back
            // on.
            AddInputListener(rotationInput, OnRotationInput);
        }
        //计算包围盒
        var bounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        //根据包围盒计算长宽高实际大小
        if (oldModelSize != bounds.size && Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            // World size divided by IntSize gives the size in the chosen unit. For example, 1.5
            // units is 150 cm when IntSize is 0.01, or 1.5 m when IntSize is 1.
            float modelLength = bounds.size.x / Singleton<UploadModelManager>.Instance.IntSize;
            float modelWidth = bounds.size.z / Singleton<UploadModelManager>.Instance.IntSize;
            float modelHeigh = bounds.size.y / Singleton<UploadModelManager>.Instance.IntSize;

            //计算归一化后
            float num = Singleton<UploadModelManager>.Instance.IntSize / 0.01f;

            // Stored dimensions are therefore always whole centimetres: 1.5 m gives (int)(1.5 *
            // 100) = 150. The cast truncates.
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.Length = (int)(modelLength * num);
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.Width = (int)(modelWidth * num);
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.Height = (int)(modelHeigh * num);

            // Kept in x length, y height, z width order for later unit guessing and display.
            Singleton<UploadModelManager>.Instance.modelSize = new Vector3(modelLength, modelHeigh, modelWidth);

            //显示真实大小
            length.text = ((int)modelLength).ToString() + modelCompany;
            width.text = ((int)modelWidth).ToString() + modelCompany;
            heigh.text = ((int)modelHeigh).ToString() + modelCompany;
            //将实际大小赋值
            oldModelSize = bounds.size;
        }
    }
    #endregion

    #region Dropdown
    /// <summary>
    /// 填充Dropdown Item List
    /// </summary>
    private void FillOption()
    {
        // Rebuilds the four options in the index order used by OnOptionChanged and GetEqualNum.
        unitDropdown.ClearOptions();//先移除之前的选项
        // Metres is taken as the starting unit, so the first OnOptionChanged call rescales from
        // metres.
        currentOptionIndex = 3;
        #region 添加数据添加到Dropdown上
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();
        AddOptionItem(optionDatas, "毫米(mm)");
        AddOptionItem(optionDatas, "厘米(cm)");
        AddOptionItem(optionDatas, "分米(dm)");
        AddOptionItem(optionDatas, "米(m)");
        unitDropdown.AddOptions(optionDatas);
        #endregion
        // In edit mode a saved ModelType of 0 restores the saved unit; other types, and new
        // uploads, guess the unit from the size.
        if (!Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id.Equals(-1))//编辑模式
        {
            if (Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.ModelType.Equals(0))
            {
                intSize = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.IntSize;
                int selectType;
                // The saved IntSize is matched by exact float equality; any value that does not
                // match falls back to metres.
                if (intSize.Equals(0.001f))
                {
                    selectType = 0;
                    ShowSizeData("mm");
                }
                else if (intSize.Equals(0.01f))
                {
                    selectType = 1;
                    ShowSizeData("cm");
                }
                else if (intSize.Equals(0.1f))
                {
                    selectType = 2;
                    ShowSizeData("dm");
                }
                else
                {
                    selectType = 3;
                    ShowSizeData("m");
                }
                // Rescales from metres to the saved unit and returns early if that unit is metres.
                // When the dropdown value is set next, OnOptionChanged sees the index already
                // current and does nothing.
                OnOptionChanged(selectType);
                unitDropdown.value = selectType;
                currentOptionIndex = selectType;
            }
            else
            {
                SetModelSize();
            }
        }
        else
        {
            SetModelSize();
        }
    }
    /// <summary>
    /// 设置模型大小
    /// </summary>
    private void SetModelSize()
    {
        // Guesses the source unit from the size: any axis over 1000 means millimetres. The
        // vertices are then multiplied by 1/1000, from metres to mm.
        if (Singleton<UploadModelManager>.Instance.modelSize.x > 1000 || Singleton<UploadModelManager>.Instance.modelSize.y > 1000 || Singleton<UploadModelManager>.Instance.modelSize.z > 1000)
        {
            OnOptionChanged(0);
            unitDropdown.value = 0;
            currentOptionIndex = 0;
            ShowSizeData("mm");
        }
        else if (Singleton<UploadModelManager>.Instance.modelSize.x > 10 || Singleton<UploadModelManager>.Instance.modelSize.y > 10 || Singleton<UploadModelManager>.Instance.modelSize.z > 10)
        {
            // Any axis over 10, but none over 1000, means centimetres, with a vertex multiple of
            // 10/1000 = 0.01.
            OnOptionChanged(1);
            unitDropdown.value = 1;
            currentOptionIndex = 1;
            ShowSizeData("cm");
        }
        else
        {
            // Small models keep their vertices. Only IntSize and the dropdown are set, to m for a
            // missing config or ModelType 0, and to cm otherwise.
            if (Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config == null ||
                Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.ModelType.Equals(0))
            {
                Singleton<UploadModelManager>.Instance.IntSize = 1;
                SetModelData();
                unitDropdown.value = 3;
                currentOptionIndex = 3;
                ShowSizeData("m");//显示单位
            }
            else
            {
                Singleton<UploadModelManager>.Instance.IntSize = 0.01f;
                SetModelData();
                unitDropdown.value = 1;
                currentOptionIndex = 1;
                ShowSizeData("cm");
            }
            // The marker is scaled only here. In the mm and cm branches above, OnOptionChanged
            // already scaled it by IntSize / oldSize.
            Singleton<UploadModelManager>.Instance.positiveObj.transform.localScale *=
                Singleton<UploadModelManager>.Instance.IntSize;//调整小绿标大小
        }
    }
    /// <summary>
    /// 显示赋予后的单位
    /// </summary>
    /// <param name="company"></param>
    private void ShowSizeData(string company)
    {
        // The unit is remembered so that Update keeps the same suffix. The numbers come from
        // ModelSize, truncated to ints.
        modelCompany = company;
        length.text = ((int)ModelSize.x).ToString() + company;
        width.text = ((int)ModelSize.z).ToString() + company;
        heigh.text = ((int)ModelSize.y).ToString() + company;
    }
    /// <summary>
    /// 往Dropdown的list集合中添加内容
    /// </summary>
    /// <param name="list"></param>
    /// <param name="optionContent"></param>
    private void AddOptionItem(List<Dropdown.OptionData> list, string optionContent)
    {
        Dropdown.OptionData optionData = new Dropdown.OptionData(optionContent);
        list.Add(optionData);
    }
    /// <summary>
    /// Dropdown 改变值回调函数
    /// </summary>
    /// <param name="optionIndex"></param>
    private void OnOptionChanged(int optionIndex)
    {
        // Selecting the unit already in use does nothing. This also stops the dropdown value
        // assignments made after a call here from running a second rescale.
        if (currentOptionIndex == optionIndex)
        {
            return;
        }
        if (optionIndex.Equals(0))
        {
            Singleton<UploadModelManager>.Instance.IntSize = 0.001f;
            ShowSizeData("mm");
        }
        else if (optionIndex.Equals(1))
        {
            Singleton<UploadModelManager>.Instance.IntSize = 0.01f;
            ShowSizeData("cm");
        }
        else if (optionIndex.Equals(2))
        {
            Singleton<UploadModelManager>.Instance.IntSize = 0.1f;
            ShowSizeData("dm");
        }
        else
        {
            Singleton<UploadModelManager>.Instance.IntSize = 1;
            ShowSizeData("m");
        }

        //放缩灯光使其不被改变
        for (int i = 0; i < EditModelManager.instance.lightsList.Count; i++)
        {
            // Lights are moved under AiderRoot, keeping their world pose, so the rescale and
            // re-centring of the model do not carry them along.
            EditModelManager.instance.lightsList[i].transform.SetParent(EditModelManager.instance.AiderRoot, true);
        }

        //获取固定面切换前的本地坐标
        GameObject attachModel = Singleton<UploadModelManager>.Instance.model;
        GameObject attachPlane = Singleton<UploadModelManager>.Instance.attachPlane;
        // The attach plane's position in model space is saved on EditModelManager before anything
        // is rescaled.
        EditModelManager.instance.oldLocalPlanePos = attachModel.transform.InverseTransformPoint(attachPlane.transform.position);
        //通过 以mm为单位所需额倍数 放大模型     z * 1000   y* 100  x * 10 w*1 
        float multiple = GetMultiple(optionIndex);
        Debug.Log(multiple);
        // Ratio of new to old IntSize. Going from m to cm gives 0.01 / 1 = 0.01, so the marker
        // shrinks together with the mesh.
        float outIntsize = Singleton<UploadModelManager>.Instance.IntSize / oldSize;
        Singleton<UploadModelManager>.Instance.positiveObj.transform.localScale *=
            outIntsize;//调整小绿标大小

        // Every child mesh is rescaled in its own vertex data. The transforms keep their scale, so
        // a 1.5-unit model in metres becomes 0.015 units. In centimetres Update then still reads
        // it as 1.5.
        MeshFilter[] meshFilters = (attachModel).GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter meshFilterSon in meshFilters)
        {
            // Accessing mesh gives the renderer's own mesh instance, so only this model's meshes
            // are rewritten.
            Vector3[] vertices = meshFilterSon.mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                var v = vertices[i];
                v *= multiple;
                vertices[i] = v;
            }
            meshFilterSon.mesh.vertices = vertices;
            // Bounds are recomputed so that CombineMeshes.GetBounds, the re-centring and Update
            // see the new size.
            meshFilterSon.mesh.RecalculateBounds();
        }

        Singleton<UploadModelManager>.Instance.RegulateCenter(attachModel, true);
        //将模型放缩后的box Collider group包到parent下
        EditModelManager.instance.AddParentCollider(attachModel);

        //将固定面之前的本地坐标反射出来
        attachPlane.transform.position = attachPlane.transform.position * multiple;
        // The attach point is placed again with the same multiple.
        EditModelManager.instance.ReputAttachPoint(multiple);
        SetModelData();
        // Updated only after GetMultiple has used the old index.
        currentOptionIndex = optionIndex;

        // Kept so the next unit change can scale the marker by the ratio from this IntSize.
        oldSize = Singleton<UploadModelManager>.Instance.IntSize;
        //放在最后消除误差
        attachPlane.gameObject.SetActive(false);
    }
    /// <summary>
    /// 设置模型尺寸单位
    /// </summary>
    private void SetModelData()
    {
        //调整位置
        Singleton<UploadModelManager>.Instance.model.transform.position = Vector3.zero;
        // The model is moved to the origin first, so the bounds centre below is its offset from
        // its own position.
        Bounds bound = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        float centerY = Singleton<UploadModelManager>.Instance.model.GetComponent<BoxCollider>().center.y;
        if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
        {

            // Puts the top of the bounds at y 2.9. The top is pos + center.y + size.y / 2, which
            // works out to 2.9.
            model.transform.position = new Vector3(0, -bound.size.y / 2 + 2.9f - bound.center.y, 0);
            explainTx.text = ModelStringConstant.DDDependency;

        }
        else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
        {
            explainTx.text = ModelStringConstant.QMDependency;
            // On the wall the model is held at y 1.5 and pushed toward z -5, offset by its bounds
            // centre and half depth.
            model.transform.position = new Vector3(0, 1.5f, -5 + bound.center.z + bound.size.z / 2);
        }
        else
        {
            // On the floor the model is raised by half its height, less the BoxCollider centre y.
            model.transform.position = new Vector3(0, bound.size.y / 2 - centerY, 0);
            explainTx.text = ModelStringConstant.DMDependency;
        }
        BirdViewBehaviour editModelBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        editModelBehaviour.CorrectPosition(model.transform.position, bound.size);
        editModelBehaviour.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));

        // Recording the type lets OnEnable skip this repositioning while the mould type stays the
        // same.
        OldType = Singleton<UploadModelManager>.Instance.mouldType;
        // The marker sits 70 units in front of the model, scaled by IntSize: 70 in metres, 0.7 in
        // centimetres.
        Singleton<UploadModelManager>.Instance.positiveObj.transform.position = Singleton<UploadModelManager>.Instance.model.transform.position + new Vector3(0, 0, 70) * Singleton<UploadModelManager>.Instance.IntSize;

    }
    /// <summary>
    /// 通过不同类型选择获得相差倍数
    /// </summary>
    /// <param name="newIndex"></param>
    private float GetMultiple(int newIndex)
    {
        // Returns 1 when the unit is unchanged, so the vertices are left as they are.
        float multiple = 1;
        if (currentOptionIndex != newIndex)
        {
            //先计算初始值等于mm时几毫米   米(m) 为例 存放的为1000
            float oldNum = GetEqualNum(currentOptionIndex);
            float newNum = GetEqualNum(newIndex);
            multiple = newNum / oldNum;
        }
        Debug.Log("初始:" + currentOptionIndex + "新：" + newIndex + "结果" + multiple);
        return multiple;
    }
    /// <summary>
    /// 获取当前下标等于mm的尺寸
    /// </summary>
    private float GetEqualNum(int optionIndex)
    {

        // Millimetres per unit: m 1000, dm 100, cm 10, mm 1. Any other index yields 0.
        var equalNum = 0f;
        if (optionIndex == 3)
        {
            equalNum = 1000;
        }
        else if (optionIndex == 2)
        {
            equalNum = 100;
        }
        else if (optionIndex == 1)
        {
            equalNum = 10;
        }
        else if (optionIndex == 0)
        {
            equalNum = 1;
        }
        return equalNum;
    }
    #endregion

}
