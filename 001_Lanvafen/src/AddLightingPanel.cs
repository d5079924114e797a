/*
 * Lets the user place, select, move and delete interactive elements on an uploaded model: particle
 * effects, lights, and video screens that either float on a new plane or replace an object already
 * in the model. Start finds the UI, wires its listeners, and rebuilds the elements stored in the
 * shared ModelConfig, creating one thumbnail per stored entry. Update then drives placement: after
 * an add button is clicked, an icon follows the mouse, and a left click raycasts into the Goods
 * layer to place the element, first asking for confirmation when its type differs from the
 * existing elements. The lists elements and items stay index-aligned, each thumbnail is named with
 * its index, and oldSelectItem and Mouldelement track the current selection. OnEnable and
 * OnDisable show or hide the elements, and OnDisable writes their transforms and light or video
 * settings back into the config.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElementType = ElementDataReduction.ElementType;
public class AddLightingPanel : MonoBehaviour
{
    /// <summary>
    /// URL given to every VideoPlayer that AddTv creates, and saved as VideoUrl for each TV element
    /// when OnDisable serializes the config.
    /// </summary>
    private string tv_Url = ElementConstant.TV_ONE;
    #region UI
    private GameObject model;//模型
    private Transform addTVPanel;//添加tv界面
    private Transform firePanel;

    private GameObject pointLightBtn;//点光按钮
    private GameObject spotLightBtn;//聚光按钮

    private GameObject switchBtn;//开关按钮

    private PaletteSubView paletteSubView;

    private Slider intensitySlider;
    private InputField intensityInputField;
    private Slider rangeSlider;
    private InputField rangeInputField;
    private Slider spotAngleSlider;
    private InputField spotAngleInputField;
    private GameObject createLightBtn;
    private ElementType elementType;//添加物体的类型 
    private ElementType oldElementType;//原物体的类型 
    private string elementName = string.Empty;//添加物体名称
    private Transform waterPanel; //添加水火烟
    private Transform lightingPanel;//添加灯光
    private Transform lightingInfo;//灯光信息界面
    /// <summary>
    /// Thumbnail buttons in the element grid, in the same order as elements, so index i in one list
    /// matches index i in the other. Each item's name is its index as a string, which
    /// ElementBtnClick and CloseBtnClick parse back into an index.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();//要素组件
    /// <summary>
    /// Cached settings per light object, which SetType uses to reapply color, intensity and range
    /// after a type change. Only OnCreateLightClick adds entries; the Set* helpers still change the
    /// Light itself when an object has no entry.
    /// </summary>
    private Dictionary<GameObject, LightInfo> dicLightInfo = new Dictionary<GameObject, LightInfo>();//光线信息集合

    /// <summary>
    /// Holds a light's settings. The type defaults to Directional, so the first SetType call to
    /// Point or Spot gets past its same-type early return.
    /// </summary>
    private class LightInfo
    {
        public bool isOn;
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity;
        public float range;
        public float spotAngle;
    }
    /// <summary>
    /// Index of the selected thumbnail and element, or -1 before anything is selected; while it is
    /// negative the Delete key does nothing.
    /// </summary>
    private int oldSelectItem = -1; //选中物体的
    private GameObject rotitionBtn;//旋转按钮
    private GameObject positionBtn;//移动按钮
    private GameObject scaleBtn;//缩放按钮
    private RectTransform rawRect; //显示标志的图片
    #endregion

    private GameObject tvObj;//被点击的tv
    private TransformGizmo gizmo;//操作指示器

    private Camera goodsCamera;// UI摄像机 暂时写死
    private Light lightSprict;//灯光属性

    /// <summary>
    /// Null until InitData runs in Start, and an empty list when the config restores nothing.
    /// </summary>
    private List<GameObject> elements;//场景中要素集合
    private Transform modellingGrid;
    private GameObject selectedLight;
    /// <summary>
    /// The Space key reads this element's active state to decide whether to show or hide all
    /// elements.
    /// </summary>
    private GameObject Mouldelement;//选中的物体

    private GameObject lightBtn;//灯光按钮
    private GameObject modellingBtn;//建模按钮
    private Transform modellingPanel;//建模界面

    private GameObject item;//预设
    private Transform elemnetGrid;//要素组件 父级
    private ModelConfig modelConfig;
    private Sprite selectSprite;
    private Transform bg;

    /// <summary>
    /// World point of the last placement click, or Vector3.zero when the click hit nothing on the
    /// Goods layer; SetParsetn treats zero as "place at the model's local origin".
    /// </summary>
    private Vector3 point;

    /// <summary>
    /// Set while a message box waits for an answer; Update returns before handling clicks until a
    /// callback clears it.
    /// </summary>
    private bool isUiClick;//鼠标点击ui避免生成要素
    private List<ElementInfo> elementInfos = new List<ElementInfo>();//移动模式下的要素集合

    /// <summary>
    /// Maps the name of a video element to the original model object it stands in for; whenever the
    /// copy is shown the original is hidden, and the other way round.
    /// </summary>
    private Dictionary<string, GameObject> tvActives = new Dictionary<string, GameObject>();//替换tv集合

    private void Awake()
    {
        // Runs before Start, so the shared detail always has a config by the time InitData and
        // OnDisable use modelConfig, and both work on the same object.
        goodsCamera = CameraControl.Instance.GetCamera(CameraView.ModelEditorView);//这里写死，确定从什么相机拿
        if (UploadModelManager.Instance.personalGoodsDetail.Config == null)
        {
            UploadModelManager.Instance.personalGoodsDetail.Config = new ModelConfig();
        }
        modelConfig = UploadModelManager.Instance.personalGoodsDetail.Config;
    }

    private void OnEnable()
    {
        EditModelManager.instance.OnTypeViewOpen();
        int refLayer = LayerMask.NameToLayer("DM");//反射
        int mirrorLayer = LayerMask.NameToLayer("QM");//镜子
        int doorLayer = LayerMask.NameToLayer("DD");//自动门
        int goodsLayer = LayerMask.NameToLayer("Goods");//商品

        int defaultLayer = LayerMask.NameToLayer("Default");//默认
        // Each layer adds its own bit to the mask; for example layers 0 and 8 give 1 + 256 = 257.
        // OnDisable narrows the mask back to the Goods layer alone.
        goodsCamera.cullingMask = (1 << defaultLayer) + (1 << doorLayer) + (1 << refLayer) + (1 << mirrorLayer) + (1 << goodsLayer);//反射

        gizmo = goodsCamera.gameObject.GetComponent<TransformGizmo>();
        if (gizmo == null)
        {
            gizmo = Camera.main.gameObject.AddComponent<TransformGizmo>();
        }

        gizmo.enabled = true;
        gizmo.isModelOperation = false;
        gizmo.type = TransformType.Move;//操作类型
        // OnEnable runs before Start on the first activation, so elements is still null then and
        // the gizmo gets no target; on later activations the restored elements are shown again.
        if (elements != null && elements.Count > 0)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                // A video element whose name lacks "Tv1" is a copy standing in for an original
                // model object, so that original is hidden to avoid showing both.
                if (elements[i].GetComponent<UnityEngine.Video.VideoPlayer>() && elements[i].name.Contains("Tv1") == false)
                {
                    elements[i].SetActive(true);
                    if (tvActives.ContainsKey(elements[i].name))
                    {
                        tvActives[elements[i].name].SetActive(false);
                    }
                }
                else
                {
                    elements[i].SetActive(true);
                }
            }
            gizmo.target = Mouldelement.transform;//操作目标
        }
        else
        {
            gizmo.target = null;
        }
    }

    private void OnDisable()
    {
        // Relies on Start having run, because elements is only assigned in InitData.
        if (elements.Count > 0)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i].GetComponent<UnityEngine.Video.VideoPlayer>() && elements[i].name.Contains("Tv1") == false)
                {
                    elements[i].SetActive(false);
                    if (tvActives.ContainsKey(elements[i].name))
                    {
                        tvActives[elements[i].name].SetActive(true);
                    }
                }
                else
                {
                    elements[i].SetActive(false);
                }
            }
        }
        int goodsLayer = LayerMask.NameToLayer("Goods");//商品
        gizmo.enabled = false;
        goodsCamera.cullingMask = 1 << goodsLayer;//只现在商品
        elementInfos.Clear();
        // Rebuilds the saved element list from the live objects, using local transforms relative
        // to their parent.
        for (int i = 0; i < elements.Count; i++)
        {
            ElementInfo elementInfo = new ElementInfo();
            elementInfo.InteractionElementName = elements[i].name;
            elementInfo.InteractionElementPos = elements[i].transform.localPosition;
            elementInfo.InteractionElementSca = elements[i].transform.localScale;
            elementInfo.InteractionElementRot = elements[i].transform.localEulerAngles;

            // The stored type is oldElementType, the type of the elements now present. For lights
            // the name saved is the light type string such as "Point" or "Spot" rather than the
            // object name, a cookie name is kept only for non-point lights that have one, and the
            // angle only for spot lights.
            if (oldElementType.Equals(ElementType.Lighting))
            {
                Light light = elements[i].GetComponent<Light>();
                elementInfo.InteractionElementName = light.type.ToString();
                elementInfo.LightRange = light.range;
                elementInfo.LightIntensity = light.intensity;
                elementInfo.LightColor = light.color;
                if (light.type.Equals(LightType.Point) == false && light.cookie != null)
                {
                    elementInfo.LightCookie = light.cookie.name;
                }
                if (light.type.Equals(LightType.Spot))
                {
                    elementInfo.LightAngle = light.spotAngle;
                }
            }
            else if (oldElementType.Equals(ElementType.TV))
            {
                elementInfo.VideoUrl = tv_Url;
            }
            elementInfos.Add(elementInfo);
        }
        // Replaces both the type and the element list in the shared config, so what is saved
        // matches what is in the scene.
        modelConfig.InteractionElementType = oldElementType.ToString();
        modelConfig.InteractionElementInfo = elementInfos;
    }

    private void Start()
    {
        model = UploadModelManager.Instance.model;
        lightingInfo = transform.Find("LightingInfo");
        lightBtn = lightingInfo.Find("Light").gameObject;
        elemnetGrid = transform.Find("Elements/scrollView/Grid");
        item = transform.Find("prefab/item").gameObject;
        scaleBtn = transform.Find("operationType/scaleBtn").gameObject;
        rotitionBtn = transform.Find("operationType/rotitionBtn").gameObject;
        positionBtn = transform.Find("operationType/positionBtn").gameObject;
        bg = lightingInfo.Find("Bg");
        modellingPanel = lightingInfo.Find("modellingBg");
        modellingBtn = lightingInfo.Find("modelling").gameObject;
        modellingGrid = modellingPanel.Find("modelScroll/Grid");
        colorInput = bg.Find("PalettePanel/HexColorValue").GetComponent<InputField>();

        switchBtn = lightingInfo.Find("Switch/Btn").gameObject;
        paletteSubView = lightingInfo.GetComponentInChildren<PaletteSubView>();
        paletteSubView.OnValueChange += OnColorChanged;
        intensitySlider = bg.Find("Brightness").GetComponentInChildren<Slider>();
        intensityInputField = bg.Find("Brightness").GetComponentInChildren<InputField>();
        rangeSlider = bg.Find("Range").GetComponentInChildren<Slider>();
        rangeInputField = bg.Find("Range").GetComponentInChildren<InputField>();
        spotAngleSlider = bg.Find("Angle").GetComponentInChildren<Slider>();
        spotAngleInputField = bg.Find("Angle").GetComponentInChildren<InputField>();
        waterPanel = transform.Find("AddElementPanel/Bg/waterTx");
        lightingPanel = transform.Find("AddElementPanel/Bg/lampTx");
        addTVPanel = transform.Find("AddElementPanel/Bg/TVTx");
        firePanel = transform.Find("AddElementPanel/Bg/fireTx");
        rawRect = transform.Find("ElementImage").GetComponent<RectTransform>();
        rawRect.gameObject.SetActive(false);
        // AddListener runs before InitData, so the slider value changes made while restoring a
        // light fire the slider handlers and fill the matching input fields.
        AddListener();
        InitData();

    }

    /// <summary>
    /// 初始化tv
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="modelConfig"></param>
    /// <returns></returns>
    private Dictionary<string, GameObject> GetTvs(GameObject obj, ModelConfig modelConfig)
    {
        // For a TV config, maps each stored name plus "(Clone)" to the object of that name found
        // in the model, so the key can match the name Unity gives an instantiated copy. Other
        // configs yield an empty map, and Dictionary.Add throws if two entries give the same key.
        Dictionary<string, GameObject> tvs = new Dictionary<string, GameObject>();
        if (modelConfig.InteractionElementType.Equals(ElementType.TV.ToString()))
        {
            for (int i = 0; i < modelConfig.InteractionElementInfo.Count; i++)
            {
                ElementInfo elementInfo = modelConfig.InteractionElementInfo[i];
                GameObject go = ElementDataReduction.GetElemetObj(obj.transform, elementInfo.InteractionElementName);//获得建模中的对象
                if (go != null)
                {
                    tvs.Add(elementInfo.InteractionElementName + "(Clone)", go);
                }
            }
        }
        return tvs;
    }

    /// <summary>
    /// 数据还原
    /// </summary>
    private void InitData()
    {
        // When nothing is restored, the method returns with an empty list before building
        // tvActives, layers or thumbnails.
        elements = ElementDataReduction.DataReduction(modelConfig, model, true, false);//生成好数据然后把需要的返回出来
        if (elements == null)
        {
            elements = new List<GameObject>();
            return;
        }
        tvActives = GetTvs(model, modelConfig);//查看是否为tv并且初始化
        // The first restored element becomes the selection and the gizmo target, matching the
        // thumbnail preselected below.
        gizmo.target = elements[0].transform;//操作目标
        Mouldelement = elements[0];
        // The saved type string sets oldElementType; for lights the lighting panel opens and shows
        // the first light's settings.
        if (modelConfig.InteractionElementType.Equals(ElementType.Lighting.ToString()))
        {
            oldElementType = ElementType.Lighting;
            lightingInfo.gameObject.SetActive(true);
            selectedLight = Mouldelement;
            lightSprict = Mouldelement.GetComponent<Light>();
            SetColor(Mouldelement, lightSprict.color);
            LightShowInfo(lightSprict);

        }
        else if (modelConfig.InteractionElementType.Equals(ElementType.TV.ToString()))
        {
            oldElementType = ElementType.TV;
        }
        else
        {
            oldElementType = ElementType.Other;
        }
        // Every element and all its children move to the Goods layer, so the editing camera's mask
        // and the Goods-only raycasts in Update include them.
        for (int i = 0; i < elements.Count; i++)
        {
            GameObject element = elements[i];
            element.layer = LayerMask.NameToLayer("Goods");//商品
            Transform[] transforms = element.GetComponentsInChildren<Transform>();
            foreach (Transform trans in transforms)
            {
                trans.gameObject.layer = LayerMask.NameToLayer("Goods");//商品
            }
        }
        // Builds one thumbnail per stored ElementInfo; only the first gets its selection marker
        // (child 0) turned on.
        for (int i = 0; i < modelConfig.InteractionElementInfo.Count; i++)
        {
            GameObject go = GameObject.Instantiate(item);//生成预设
            go.transform.SetParent(elemnetGrid);
            if (i == 0)
            {
                go.transform.GetChild(0).gameObject.SetActive(true);//第一个默认选中
                oldSelectItem = 0;
            }
            else
            {
                go.transform.transform.GetChild(0).gameObject.SetActive(false);
            }
            // The grid width grows by 140 per element; for example 3 elements give a width of 420.
            elemnetGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(140 * elements.Count, 122.7f);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UIClickListener.Get(go).ClickHandler += ElementBtnClick;
            UIClickListener.Get(go.transform.GetChild(1).gameObject).ClickHandler += CloseBtnClick;
            go.name = i.ToString();
            items.Add(go);
            // The icon name is the text before the first '(', so "Tv1(Clone)" loads "Tv1"; when no
            // sprite of that name exists the Tv1 icon is used.
            string elementTempName = modelConfig.InteractionElementInfo[i].InteractionElementName.Split('(')[0];
            Sprite spr = Resources.Load<Sprite>("EditModel/element/" + elementTempName); //设置图标
            if (spr == null)
            {
                spr = Resources.Load<Sprite>("EditModel/element/Tv1"); //设置图标2
            }
            go.GetComponent<Image>().sprite = spr;
        }



    }


    /// <summary>
    /// 添加监听事件
    /// </summary>
	private void AddListener()
    {
        //水火烟
        for (int i = 0; i < waterPanel.childCount; i++)
        {
            // The water and fire panels share AddWaterBtnClick, so both produce ElementType.Other,
            // and the clicked button's name becomes the prefab name that AddElement loads.
            GameObject wsyBtn = waterPanel.GetChild(i).gameObject;
            UIClickListener.Get(wsyBtn).ClickHandler += AddWaterBtnClick;
        }
        //灯光
        for (int i = 0; i < lightingPanel.childCount; i++)
        {
            GameObject wsyBtn = lightingPanel.GetChild(i).gameObject;
            UIClickListener.Get(wsyBtn).ClickHandler += AddLightingBtnClick;
        }
        //tv
        for (int i = 0; i < addTVPanel.childCount; i++)
        {
            GameObject btn = addTVPanel.GetChild(i).gameObject;
            UIClickListener.Get(btn).ClickHandler += AddTVClick;
        }
        //火焰
        for (int i = 0; i < firePanel.childCount; i++)
        {
            GameObject btn = firePanel.GetChild(i).gameObject;
            UIClickListener.Get(btn).ClickHandler += AddWaterBtnClick;
        }
        //点击集合
        for (int i = 0; i < modellingGrid.childCount; i++)
        {
            GameObject btn = modellingGrid.GetChild(i).gameObject;
            UIClickListener.Get(btn).ClickHandler += CookieClick;
        }
        AddIntensitySliderListener();//灯光强度
        AddRangeSliderListener();//照射范围
        AddSpotAngleSliderListener();//照射角度
        intensityInputField.onEndEdit.AddListener(IntensityInputFieldEndEdit);//灯光强度
        rangeInputField.onEndEdit.AddListener(RangeInputFieldEndEdit);//照射范围
        spotAngleInputField.onEndEdit.AddListener(AngleInputFieldEndEdit);//照射角度

        UIClickListener.Get(switchBtn).ClickHandler += SwitchBtnClick;//开关灯
        UIClickListener.Get(rotitionBtn).ClickHandler += RotitionBtnClick;//旋转按钮
        UIClickListener.Get(scaleBtn).ClickHandler += ScaleBtnClick;//缩放按钮
        UIClickListener.Get(positionBtn).ClickHandler += PositionBtnClick;//移动按钮
        UIClickListener.Get(modellingBtn).ClickHandler += ModellingBtnClick;//建模按钮
        UIClickListener.Get(lightBtn).ClickHandler += LightBtnClick;//按钮

        // Typing a hex color applies it to Mouldelement, which therefore has to contain a Light
        // component.
        colorInput.onEndEdit.AddListener(OnMainColorInputEndEdit);
    }

    InputField colorInput;
    private void OnMainColorInputEndEdit(string arg0)
    {
        var color = HexToRGB(arg0);
        paletteSubView.InitByColor(color);
        SetColor(Mouldelement, color);
    }

    private Color HexToRGB(string hex)
    {
        // Adds the '#' the parser expects, so "FF8000" is read as "#FF8000"; any text that fails
        // to parse gives white.
        if (UnityEngine.ColorUtility.TryParseHtmlString("#" + hex, out var c))
        {
            return c;
        }
        else
        {
            return new Color(1, 1, 1);
        }
    }

    #region 添加物体
    /// <summary>
    /// 设置移动模式
    /// </summary>
    /// <param name="obj"></param>

    private void PositionBtnClick(GameObject obj)
    {
        gizmo.type = TransformType.Move;
    }

    /// <summary>
    /// 缩放模式
    /// </summary>
    /// <param name="obj"></param>

    private void ScaleBtnClick(GameObject obj)
    {
        gizmo.type = TransformType.Scale;
    }

    /// <summary>
    /// 旋转模式
    /// </summary>
    /// <param name="obj"></param>

    private void RotitionBtnClick(GameObject obj)
    {
        gizmo.type = TransformType.Rotate;
    }
    /// <summary>
    /// 切换贴图
    /// </summary>
    /// <param name="obj"></param>

    private void CookieClick(GameObject obj)
    {
        // Puts the clicked thumbnail's texture on lightSprict, the Light of the most recently
        // selected or restored light; OnDisable saves only the cookie's name.
        lightSprict.cookie = obj.GetComponent<RawImage>().texture;
    }
    /// <summary>
    /// 灯光
    /// </summary>
    /// <param name="obj"></param>

    private void LightBtnClick(GameObject obj)
    {
        // The light settings panel (bg) and the cookie grid (modellingPanel) are shown one at a
        // time, with the two toggle buttons kept opposite.
        obj.GetComponent<ToggleButton>().IsOn(true);
        modellingBtn.GetComponent<ToggleButton>().IsOn(false);
        bg.gameObject.SetActive(true);
        modellingPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 建模面板
    /// </summary>
    /// <param name="obj"></param>

    private void ModellingBtnClick(GameObject obj)
    {
        obj.GetComponent<ToggleButton>().IsOn(true);
        lightBtn.GetComponent<ToggleButton>().IsOn(false);
        bg.gameObject.SetActive(false);
        modellingPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 开关按钮
    /// </summary>

    private void SwitchBtnClick(GameObject obj)
    {
        // Ignored while the lighting panel is hidden. Child 0 of the switch is its "on" marker;
        // its state is flipped and the new state is applied to every element, not only the
        // selected light.
        if (lightingInfo.gameObject.activeInHierarchy == false)
        {
            return;
        }
        GameObject on = obj.transform.GetChild(0).gameObject;
        bool isCheck = on.activeInHierarchy;
        on.SetActive(!isCheck);
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].SetActive(!isCheck);
        }
    }
    /// <summary>
    /// 添加水火烟的点击
    /// </summary>
    /// <param name="obj"></param>

    private void AddWaterBtnClick(GameObject obj)
    {
        // Arms an add: a non-None elementType makes Update follow the mouse with this button's
        // icon and place the element on the next left click.
        SetElementImage(true, obj);
        elementType = ElementType.Other;
        isUiClick = false;
        elementName = obj.name;

    }
    /// <summary>
    /// 添加灯光的点击
    /// </summary>
    /// <param name="obj"></param>

    private void AddLightingBtnClick(GameObject obj)
    {
        SetElementImage(true, obj);
        elementType = ElementType.Lighting;
        isUiClick = false;
        elementName = obj.name;
    }
    /// <summary>
    /// 添加tv的点击
    /// </summary>
    /// <param name="obj"></param>

    private void AddTVClick(GameObject obj)
    {
        SetElementImage(true, obj);
        isUiClick = false;
        elementType = ElementType.TV;
        elementName = obj.name;
    }

    /// <summary>
    /// 添加要素
    /// </summary>
    private void AddElement(Vector3 point, string name)
    {
        // The prefab path is built from the button name; the position comes from the point field
        // through SetParsetn.
        GameObject water = GameObject.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + name));
        Transform[] transforms = water.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transforms)
        {
            trans.gameObject.layer = LayerMask.NameToLayer("Goods");//商品
        }
        SetParsetn(water.transform);
        gizmo.target = water.transform;//操作目标
        Mouldelement = water;
        elements.Add(water);
        AddItem();
    }
    /// <summary>
    /// 添加tv
    /// </summary>
    /// <param name="point"></param>

    private void AddTv(Vector3 point, GameObject tv = null)
    {

        GameObject tvObj = null;
        if (tv == null)
        {
            // New plane path: an AssistPlane named "Tv1", scaled to 0.16 by 0.09 and turned 90
            // degrees about X.
            tvObj = GameObject.Instantiate(Resources.Load<GameObject>("EditModel/AssistPlane"));
            tvObj.name = "Tv1";
            SetParsetn(tvObj.transform);
            tvObj.transform.localScale = new Vector3(0.16f, 0.09f, 0.1f);
            tvObj.transform.eulerAngles = new Vector3(90f, 0, 0);
            gizmo.target = tvObj.transform;//操作目标
        }
        else
        {
            // Copy path: duplicates the clicked model object with its local transform, gives it a
            // new Standard material and the same name, and hides the original. tvActives remembers
            // the original under that shared name so deleting or hiding the copy brings it back.
            tvObj = GameObject.Instantiate(tv);
            if (tvActives.ContainsKey(tv.name) == false)
            {
                tvActives.Add(tv.name, tv);
            }
            tvObj.transform.parent = tv.transform.parent;
            tvObj.transform.localPosition = tv.transform.localPosition;
            tvObj.transform.localScale = tv.transform.localScale;
            tvObj.transform.localEulerAngles = tv.transform.localEulerAngles;
            tvObj.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
            tvObj.name = tv.name;
            tv.SetActive(false);
        }
        tvObj.layer = LayerMask.NameToLayer("Goods");//商品
        // Plays tv_Url on a loop by overriding the object's renderer material, with sound routed
        // to a newly added AudioSource.
        var video = tvObj.AddComponent<UnityEngine.Video.VideoPlayer>();
        video.source = UnityEngine.Video.VideoSource.Url;
        video.isLooping = true;
        video.renderMode = UnityEngine.Video.VideoRenderMode.MaterialOverride;
        video.url = tv_Url;
        video.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
        video.SetTargetAudioSource(video.audioTrackCount, tvObj.AddComponent<AudioSource>());
        Mouldelement = tvObj;
        elements.Add(tvObj);
        AddItem();
    }
    /// <summary>
    /// 设置位置
    /// </summary>
    /// <param name="elementModel"></param>
    private void SetParsetn(Transform elementModel)
    {
        // A hit point is used as a world position nudged 0.01 along Z; for example a hit at (1, 2,
        // 3) gives (1, 2, 3.01). SetParent keeps that world position by default, while the zero
        // case puts the element at the model's local origin.
        if (point != Vector3.zero)
        {
            elementModel.transform.position = point + new Vector3(0, 0, 0.01f);
            elementModel.transform.SetParent(model.transform);


        }
        else
        {
            elementModel.transform.SetParent(model.transform);
            elementModel.transform.localPosition = point;
        }
    }


    /// <summary>
    /// 显示隐藏图标
    /// </summary>
    /// <param name="select"></param>
    private void SetElementImage(bool select, GameObject obj = null)
    {
        // Passing null for obj keeps the previous sprite, so calls that only hide or show the icon
        // leave it unchanged.
        if (obj != null)
        {
            selectSprite = obj.GetComponent<Image>().sprite;
            rawRect.GetComponent<Image>().sprite = selectSprite;
        }
        rawRect.gameObject.SetActive(select);
        if (select == true)
        {
            Vector2 mousepos = Input.mousePosition;
            // Maps mouse pixels onto a 2048 by 1536 space centered on zero. On a 1920 by 1080
            // screen a mouse at (960, 540) gives x = 960 / 1920 * 2048 - 1024 = 0 and y = 0 plus
            // half the icon height, so the icon sits just above the cursor.
            rawRect.anchoredPosition = new Vector2(mousepos.x / Screen.width * 2048 - 1024, mousepos.y / Screen.height * 1536 - 768 + rawRect.sizeDelta.y / 2f);
        }
    }
    #endregion
    /// <summary>
    /// 属性面板的值改变时,更改图标位置
    /// </summary>
    private void Update()
    {

        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (elements.Count > 0)
            {
                // Every element takes the opposite of the selected element's state, and each
                // original that a copy stands in for takes the selected element's state;
                // SwitchBtnClick then flips the switch marker and, when the lighting panel is
                // shown, sets the elements again from that marker.
                bool b = Mouldelement.activeInHierarchy;
                for (int i = 0; i < elements.Count; i++)
                {
                    elements[i].SetActive(!b);
                    if (tvActives.ContainsKey(elements[i].name))
                    {
                        tvActives[elements[i].name].SetActive(b);
                    }
                }
                SwitchBtnClick(switchBtn);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Delete))
        {
            if (oldSelectItem < 0)
                return;
            CloseElement(oldSelectItem);
        }
        // While an add is armed the icon follows the mouse every frame, even while a prompt is
        // pending.
        if (!elementType.Equals(ElementType.None))
        {
            Vector2 mousepos = Input.mousePosition;
            rawRect.anchoredPosition = new Vector2(mousepos.x / Screen.width * 2048 - 1024, mousepos.y / Screen.height * 1536 - 768 + rawRect.sizeDelta.y / 2f);

            // This is set while a prompt is pending, so extra clicks do not
            // place more elements.
            if (isUiClick)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {

                if (rawRect.gameObject.activeInHierarchy)
                {
                    SetElementImage(false);
                }
                // The first raycast hits any layer. The branch below needs both a hit and a Goods
                // hit within 100 units, and keeps the Goods object in tvObj as the candidate for a
                // video copy.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit);
                if (hit.collider != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("Goods")))
                {
                    tvObj = hit.collider.gameObject;
                    point = hit.point;
                    // A type different from the existing elements opens a confirmation with action
                    // and CloseAdd as its two callbacks, and isUiClick holds off further
                    // placements until one of them runs.
                    if (oldElementType != elementType && elements.Count > 0)
                    {
                        isUiClick = true;
                        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Element_Inequality, MessageInfoStr.Replace_ALL, MessageInfoStr.Cancel_Add, string.Empty, action, CloseAdd);
                        return;
                    }
                    else
                    {
                        SetElement(point);
                    }
                }
                else if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("Goods")) == false)
                {
                    // Nothing on the Goods layer was hit, so the element goes to the model's local
                    // origin and tvObj is cleared, which makes a TV add always create a new plane.
                    point = Vector3.zero;
                    if (oldElementType != elementType && elements.Count > 0)
                    {
                        isUiClick = true;
                        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Element_Inequality, MessageInfoStr.Replace_ALL, MessageInfoStr.Cancel_Add, string.Empty, action, CloseAdd);
                        return;
                    }
                    else
                    {
                        tvObj = null;
                        SetElement(point);
                    }

                }
            }

        }
        // Releasing the right mouse button cancels an armed add at any time.
        if (Input.GetMouseButtonUp(1))
        {
            CloseAdd();         
        }
    }

    void CloseAdd()
    {
        UnityEngine.Debug.Log(222222222);
        // Also the cancel callback of the replace prompt, so it clears isUiClick as well as
        // disarming.
        isUiClick = false;
        SetElementImage(false);
        elementType = ElementType.None;
    }


    /// <summary>
    /// 添加物体
    /// </summary>
    private void SetElement(Vector3 point)
    {
        // The type is committed before anything is created, so later clicks compare against it.
        oldElementType = elementType;
        if (oldElementType.Equals(ElementType.TV))
        {
            lightingInfo.gameObject.SetActive(false);
            // With a clicked Goods object the choice between a new plane (NewObj) and playing on
            // that object (OldObj) is asked after a short delay, and isUiClick stays set until one
            // of those runs. elementType stays TV until AddItem resets it.
            if (tvObj != null)
            {
                isUiClick = true;
                StartCoroutine(Delayed());
            }
            else
            {
                AddTv(point);
            }
        }
        else if (oldElementType.Equals(ElementType.Lighting))
        {
            AddLight(point, elementName);
            lightingInfo.gameObject.SetActive(true);
            selectedLight = Mouldelement;
            lightSprict = Mouldelement.GetComponent<Light>();
            SetColor(Mouldelement, lightSprict.color);
            LightShowInfo(lightSprict);

        }
        else
        {
            lightingInfo.gameObject.SetActive(false);
            AddElement(point, elementName);//添加要素
        }
    }

    /// <summary>
    /// 添加灯
    /// </summary>
    /// <param name="type"></param>
    private void AddLight(Vector3 point, string elementName)
    {
        // Every light starts from the same prefab. "Spotlight" becomes a spot light with range
        // 100, turned 90 degrees about X so its forward axis points down; "pointLight" becomes a
        // point light; any other name keeps the prefab's type.
        GameObject light = GameObject.Instantiate(Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/lightpoint"));
        light.layer = LayerMask.NameToLayer("Goods");//商品
        SetParsetn(light.transform);
        Light lightSprict = light.GetComponent<Light>();
        if (elementName.Equals("Spotlight"))
        {
            lightSprict.type = LightType.Spot;
            lightSprict.range = 100;
            light.transform.eulerAngles = new Vector3(90, 0, 0);
        }
        else if (elementName.Equals("pointLight"))
        {
            lightSprict.type = LightType.Point;
        }
        // The number is the count before adding, so with two elements present the new light is
        // named "lightpoint2".
        light.name = "lightpoint" + elements.Count;
        gizmo.target = light.transform;//操作目标
        Mouldelement = light;
        elements.Add(light);
        AddItem();
    }

    /// <summary>
    /// 延时
    /// </summary>
    private IEnumerator Delayed()
    {
        yield return new WaitForSeconds(0.2f);
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Whether_Create_Plane, MessageInfoStr.Create_Plane, MessageInfoStr.Direct_Playback, string.Empty, NewObj, OldObj);//是否替换

    }

    /// <summary>
    /// 添加item
    /// </summary>
    private void AddItem()
    {
        // Called after elements.Add, so elements.Count - 1 is the new element's index; after the
        // fourth element the item is named "3" and oldSelectItem becomes 3. The new thumbnail is
        // selected and the previous one deselected.
        GameObject go = GameObject.Instantiate(item);//生成预设
        go.transform.SetParent(elemnetGrid);
        go.transform.GetChild(0).gameObject.SetActive(true);
        if (oldSelectItem != -1 && items.Count > 0)
        {
            items[oldSelectItem].transform.GetChild(0).gameObject.SetActive(false);
        }
        elemnetGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(140 * elements.Count, 122.7f);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UIClickListener.Get(go).ClickHandler += ElementBtnClick;
        UIClickListener.Get(go.transform.GetChild(1).gameObject).ClickHandler += CloseBtnClick;
        go.name = (elements.Count - 1).ToString();
        oldSelectItem = elements.Count - 1;
        items.Add(go);
        // selectSprite is the icon of the add button that armed this placement.
        go.GetComponent<Image>().sprite = selectSprite;
        if (rawRect.gameObject.activeInHierarchy)
        {
            SetElementImage(false);
        }
        // Disarms the add, so Update stops tracking the mouse and placing elements.
        elementType = ElementType.None;
    }

    /// <summary>
    /// 创建要素
    /// </summary>
    private void OldObj()
    {
        isUiClick = false;
        // Makes the video copy of the clicked model object at the stored point instead of a new
        // plane.
        AddTv(point, tvObj);
    }

    /// <summary>
    /// 创建要素
    /// </summary>
    private void NewObj()
    {
        isUiClick = false;
        AddTv(point);

    }

    /// <summary>
    /// 关闭按钮的点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void CloseBtnClick(GameObject obj)
    {
        // The close button is child 1 of a thumbnail, and the thumbnail's name is its index.
        int id = int.Parse(obj.transform.parent.name);
        CloseElement(id);
    }
    /// <summary>
    /// 关闭要素
    /// </summary>
    /// <param name="id"></param>
    private void CloseElement(int id)
    {
        // Ids past the end are ignored. When the removed element was Mouldelement, the last
        // remaining element takes its place.
        if (id > elements.Count - 1)
        {
            return;
        }
        GameObject element = elements[id];
        elements.Remove(element);
        if (Mouldelement == element && elements.Count > 0)
        {
            Mouldelement = elements[elements.Count - 1];
        }
        // Removing a video copy shows the original it replaced again.
        if (element.GetComponent<UnityEngine.Video.VideoPlayer>())
        {
            if (tvActives.ContainsKey(element.name))
            {
                tvActives[element.name].SetActive(true);
            }

            GameObject.Destroy(element);
        }
        else
        {
            GameObject.Destroy(element);
        }
        // The thumbnail at the same index is removed and the rest are renamed to their new
        // indices; removing id 1 from "0", "1", "2" leaves "0", "1".
        GameObject item = items[id];
        items.Remove(item);
        GameObject.Destroy(item);
        for (int i = 0; i < elements.Count; i++)
        {
            items[i].name = i.ToString();
        }
        // When the selected element was removed, the last one becomes selected; the gizmo keeps
        // its old target when the removed element was a video or "Tv1" element. With nothing left
        // the type resets to None, so the next add needs no confirmation.
        if (oldSelectItem.Equals(id))
        {
            if (elements.Count > 0)
            {
                oldSelectItem = elements.Count - 1;
                if (element.GetComponent<UnityEngine.Video.VideoPlayer>() || element.name.Contains("Tv1"))
                {

                }
                else
                {
                    gizmo.target = elements[oldSelectItem].transform;
                }

                items[oldSelectItem].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                lightingInfo.gameObject.SetActive(false);
                oldElementType = ElementType.None;
                gizmo.target = null;
            }
        }
        else if (id < oldSelectItem)//只需判断小于的情况，大于的情况无须改变
        {
            // Removing an element before the selection shifts the selection down by one; selection
            // 3 with id 1 removed becomes 2.
            oldSelectItem -= 1;
        }
    }


    /// <summary>
    /// 要素点击板块
    /// </summary>
    /// <param name="obj"></param>
    private void ElementBtnClick(GameObject obj)
    {
        int id = int.Parse(obj.name);
        // Clicking the already selected thumbnail deselects it, clears the gizmo and hides the
        // lighting panel, while oldSelectItem still records the id.
        bool isCheck = obj.transform.GetChild(0).gameObject.activeInHierarchy;
        if (isCheck)
        {
            obj.transform.GetChild(0).gameObject.SetActive(false);
            gizmo.target = null;//操作目标
            lightingInfo.gameObject.SetActive(false);
        }
        else
        {

            // Deselects the previous thumbnail by grid child index, which works because the grid
            // children stay in the same order as items.
            elemnetGrid.GetChild(oldSelectItem).GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(0).gameObject.SetActive(true);
            gizmo.target = elements[id].transform;//操作目标
            Mouldelement = elements[id];
            // Only elements with a Light open the lighting panel and become selectedLight.
            lightSprict = Mouldelement.GetComponent<Light>();
            if (lightSprict != null)
            {
                lightingInfo.gameObject.SetActive(true);
                selectedLight = Mouldelement;
                SetColor(Mouldelement, lightSprict.color);
                LightShowInfo(lightSprict);
            }
        }
        oldSelectItem = id;
    }
    void action()
    {
        // Replace-all callback: removes every element and its thumbnail from the end, showing
        // originals that video copies stood in for, then places the pending element at the stored
        // point. With items cleared, AddItem skips deselecting the old oldSelectItem.
        for (int i = elements.Count - 1; i > -1; i--)
        {
            if (elements[i].GetComponent<UnityEngine.Video.VideoPlayer>())
            {
                if (tvActives.ContainsKey(elements[i].name))
                {
                    tvActives[elements[i].name].SetActive(true);
                }
                GameObject.Destroy(elements[i]);
            }
            else
            {
                GameObject.Destroy(elements[i]);
            }
            GameObject go = items[i];
            GameObject.Destroy(go);
        }
        elements.Clear();
        items.Clear();
        isUiClick = false;
        SetElement(point);
    }

    private void OnCreateLightClick(GameObject go)
    {
        LightType lightType = GetCreatingLightType();
        // Only point or spot lights can be created this way; with no light type chosen an error is
        // reported and nothing is made.
        if (lightType != LightType.Point && lightType != LightType.Spot)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Select_LightType);
            return;
        }

        GameObject lightGo = GameObject.Instantiate(EditModelManager.instance.lamp);
        lightGo.transform.SetParent(model.transform, true);
        lightGo.transform.position = model.transform.position;
        Vector3 size = EditModelManager.instance.GetSize(model);
        // The lamp is lifted from the model's position by the model's height as returned by
        // GetSize.
        lightGo.transform.position = lightGo.transform.position + new Vector3(0, size.y, 0);
        UploadModelManager.Instance.SetAsGoodLayer(lightGo);
        EditModelManager.instance.lightsList.Add(lightGo);

        LightInfo lightInfo = new LightInfo();
        // Registering the lamp before calling SetType gives SetType the cache entry it reads.
        dicLightInfo.Add(lightGo, lightInfo);

        if (lightType == LightType.Point)
        {
            SetType(lightGo, LightType.Point);
            HideSpotAngleBar();
        }
        if (lightType == LightType.Spot)
        {
            SetType(lightGo, LightType.Spot);
            ShowSpotAngleBar();
            SetAngle(lightGo, spotAngleSlider.value);
        }

        // The new light takes the current palette color and slider values.
        SetColor(lightGo, paletteSubView.color);
        SetIntensity(lightGo, intensitySlider.value);
        SetRange(lightGo, rangeSlider.value);

    }


    private void OnPointLightBtnClick(GameObject go)
    {
        if (selectedLight != null)
        {
            SetType(selectedLight, LightType.Point);
        }
    }

    private void OnSpotLightBtnClick(GameObject go)
    {
        if (selectedLight != null)
        {
            SetType(selectedLight, LightType.Spot);
        }

    }

    private void OnColorChanged(Color color)
    {
        if (selectedLight != null)
        {
            SetColor(selectedLight, color);
        }
    }
    /// <summary>
    /// 灯光强度改变
    /// </summary>
    /// <param name="value"></param>
    private void OnIntensitySliderChanged(float value)
    {
        // Mirrors the slider into the input field, so a value of 2.5 shows "2.5", even when no
        // light is selected.
        if (selectedLight != null)
        {
            SetIntensity(selectedLight, value);
        }
        intensityInputField.text = value.ToString();
    }

    private void OnRangeSliderChanged(float value)
    {
        if (selectedLight != null)
        {
            SetRange(selectedLight, value);
        }
        rangeInputField.text = value.ToString();
    }

    private void OnSpotAngleSliderChanged(float value)
    {
        // The angle field is filled only through SetAngle, so with no selected light it keeps its
        // old text.
        if (selectedLight != null)
        {
            SetAngle(selectedLight, value);
        }
    }
    /// <summary>
    /// 输入框设置强度
    /// </summary>
    /// <param name="value"></param>
    private void IntensityInputFieldEndEdit(string value)
    {
        float res = 0f;
        // Text that does not parse is ignored. A parsed value goes to the light as typed, while
        // the slider clamps it to its own range.
        if (float.TryParse(value, out res))
        {
            if (selectedLight != null)
            {
                SetIntensity(selectedLight, res);
            }
            intensityInputField.text = value.ToString();
        }
    }

    /// <summary>
    /// 范围
    /// </summary>
    /// <param name="value"></param>
    private void RangeInputFieldEndEdit(string value)
    {
        float res = 0f;
        if (float.TryParse(value, out res))
        {
            if (selectedLight != null)
            {
                SetRange(selectedLight, res);
            }
           rangeInputField.text = value.ToString();
        }
    }

    /// <summary>
    /// 角度
    /// </summary>
    /// <param name="value"></param>
    private void AngleInputFieldEndEdit(string value)
    {
        float res = 0f;
        if (float.TryParse(value, out res))
        {
            if (selectedLight != null)
            {
                SetAngle(selectedLight, res);
            }
            spotAngleInputField.text = value.ToString();
        }
    }

    /// <summary>
    /// Each Add/Remove pair attaches or detaches the same handler on one slider.
    /// </summary>
    private void AddIntensitySliderListener()
    {
        intensitySlider.onValueChanged.AddListener(OnIntensitySliderChanged);
    }

    private void RemoveIntensitySliderListener()
    {
        intensitySlider.onValueChanged.RemoveListener(OnIntensitySliderChanged);
    }

    private void AddRangeSliderListener()
    {
        rangeSlider.onValueChanged.AddListener(OnRangeSliderChanged);
    }
    private void RemoveRangeSliderListener()
    {
        rangeSlider.onValueChanged.RemoveListener(OnRangeSliderChanged);
    }
    private void AddSpotAngleSliderListener()
    {
        spotAngleSlider.onValueChanged.AddListener(OnSpotAngleSliderChanged);
    }
    private void RemoveSpotAngleSliderListener()
    {
        spotAngleSlider.onValueChanged.RemoveListener(OnSpotAngleSliderChanged);
    }

    private void HideSpotAngleBar()
    {
        spotAngleInputField.gameObject.SetActive(false);
        spotAngleSlider.gameObject.SetActive(false);
    }

    private void ShowSpotAngleBar()
    {
        spotAngleInputField.gameObject.SetActive(true);
        spotAngleSlider.gameObject.SetActive(true);
    }

    /// <summary>
    /// Angle controls are hidden for non-spot types, and the spot branch does not show them again.
    /// </summary>
    private void SetLight(Light light, LightType type, Color color, float intensity, float range, float spotAngle)
    {
        light.type = type;
        light.color = color;

        light.intensity = intensity;
        light.range = range;
        intensitySlider.value = intensity;
        rangeSlider.value = range;

        if (type == LightType.Spot)
        {
            spotAngleSlider.value = spotAngle;
            light.spotAngle = spotAngle;
        }
        else
        {
            HideSpotAngleBar();
        }


    }

    private void SetType(GameObject lightObject, LightType type)
    {
        LightInfo lightInfo = null;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            lightInfo = dicLightInfo[lightObject];
        }
        // Expects the object to have a dicLightInfo entry. The same type returns at once;
        // otherwise the cached color, intensity and range are reapplied, so a type change keeps
        // the light's recorded settings.
        if (lightInfo.type == type)
        {
            return;
        }
        lightInfo.type = type;

        Light light = lightObject.GetComponentInChildren<Light>();
        light.type = type;
        light.color = lightInfo.color;
        light.intensity = lightInfo.intensity;
        light.range = lightInfo.range;

        if (type == LightType.Point)
        {
            HideSpotAngleBar();
        }
        else
        {
            // Switching to spot shows the angle controls and loads the cached angle into the
            // light, field and slider.
            ShowSpotAngleBar();
            light.spotAngle = lightInfo.spotAngle;
            spotAngleInputField.text = lightInfo.spotAngle.ToString();
            spotAngleSlider.value = lightInfo.spotAngle;
        }
    }

    private void SetSwitch(GameObject lightObject, bool isOn)
    {
        // Turns only the Light component on or off, not the GameObject.
        lightObject.GetComponentInChildren<Light>().enabled = isOn;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].isOn = isOn;
        }
    }

    private void SetColor(GameObject lightObject, Color color)
    {
        // Uses the first Light on the object or its children; the cache is updated only for
        // objects registered in dicLightInfo.
        lightObject.GetComponentInChildren<Light>().color = color;
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].color = color;
        }
    }

    private void SetIntensity(GameObject lightObject, float intensity)
    {
        // Keeps the light, slider and input field in step from one call, which is why the slider
        // and field handlers route through here.
        lightObject.GetComponentInChildren<Light>().intensity = intensity;
        intensitySlider.value = intensity;
        intensityInputField.text = intensity.ToString();

        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].intensity = intensity;
        }
    }

    private void SetRange(GameObject lightObject, float range)
    {
        lightObject.GetComponentInChildren<Light>().range = range;
        rangeSlider.value = range;
        rangeInputField.text = range.ToString();

        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].range = range;
        }
    }

    private void SetAngle(GameObject lightObject, float spotAngle)
    {
        lightObject.GetComponentInChildren<Light>().spotAngle = spotAngle;
        spotAngleSlider.value = spotAngle;
        spotAngleInputField.text = spotAngle.ToString();
        if (dicLightInfo.ContainsKey(lightObject))
        {
            dicLightInfo[lightObject].spotAngle = spotAngle;
        }
    }

    private LightType GetCreatingLightType()
    {
        // If both toggles are active, point wins; Directional means no type was chosen.
        if (pointLightBtn.GetComponentInChildren<ToggleButton>().isActive)
        {
            return LightType.Point;
        }
        if (spotLightBtn.GetComponentInChildren<ToggleButton>().isActive)
        {
            return LightType.Spot;
        }
        return LightType.Directional;
    }

    /// <summary>
    /// 显示灯光信息
    /// </summary>
    /// <param name="light"></param>
    private void LightShowInfo(Light light)
    {
        // Callers set selectedLight before calling this, so the slider changes here, passed on by
        // the slider listeners, write the same values back to that light. For non-spot lights the
        // angle slider is set to 0 and its group is made non-interactive.
        paletteSubView.InitByColor(light.color);
        var canvasGroup = spotAngleInputField.transform.parent.GetComponent<CanvasGroup>();
        rangeSlider.value = light.range;
        intensitySlider.value = light.intensity;
        if (light.type.Equals(LightType.Spot))
        {
            spotAngleSlider.value = light.spotAngle;
            canvasGroup.interactable = true;
        }
        else
        {
            spotAngleSlider.value = 0;
            canvasGroup.interactable = false;
        }
    }
}
