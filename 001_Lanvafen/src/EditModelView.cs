/*
 * The model editing screen. WhenStart finds its tab buttons and panels by path, registers click
 * handlers and the GoRendering event, and maps five tab names to both a ToggleButton and a panel.
 * TagClick handles tab changes, reached from button clicks by GameObject name, from GoRendering
 * and from the delayed GoStyle. Besides swapping the toggle and the panel, it sets the
 * ModelController, the camera's TransformGizmo, the axis object and the ruler for the chosen tab.
 * Closing either prompts first or runs action directly, and OnDestroy deletes the temporary model
 * cache and unregisters the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

public class EditModelView : ViewPresenter
{
    public int goodID=-1;
    #region 事件监听

    GameObject reuploadBtn;             ///<summary> 重新通过浏览器上传型材</summary>
    GameObject basicInfoBtn;            ///<summary> 基本信息页签按钮</summary>
    GameObject productInfoBtn;          ///<summary> 产品信息页签按钮</summary>
    GameObject adjustSizeBtn;           ///<summary> 调整尺寸页签按钮</summary>
    GameObject adjustOrientationBtn;    ///<summary> 调整方向页签按钮</summary>
    GameObject addLightingBtn;          ///<summary> 添加灯光页签按钮</summary>
    GameObject addTypeBtn;              ///<summary> 添加类型页签按钮</summary>
    GameObject saveBtn;                 ///<summary> 保存按钮</summary>

    //基本功能（调整调整/添加元素/提交信息（基本信息/类型信息/创建者信息）/类型（新建类型/灯光选择)）
    GameObject AdjustmentBtn;//调整
    GameObject StyleBtn;//款式
    GameObject InformationBtn;//信息
    GameObject SubmitBtn;//提交

    Transform panelsRoot;               ///<summary> 所有子页签面板的父级节点</summary>
    GameObject basicInfoPanel;          ///<summary> 基本信息页签面板</summary>
    GameObject adjustOrientationPanel;  ///<summary> 调整方向页签面板</summary>
    GameObject addLightingPanel;        ///<summary> 添加灯光页签面板</summary>
    GameObject addTypePanel;            ///<summary> 添加类型页签面板</summary>
    GameObject submitPanle;             ///<summary>提交信息 </summary>
    
    GameObject closeBtn;                 ///<summary> 关闭按钮</summary>


    //更改
    GameObject addElementBtn;// 添加元素按钮
    private TagDropBox tagDropBox;//标签选择下拉框

    /// <summary>
    /// Keys must match the tab buttons' GameObject names, since FunctionTagBtnClick passes
    /// obj.name; dicPanels uses the same five keys.
    /// </summary>
    private Dictionary<string, ToggleButton> togListt = new Dictionary<string, ToggleButton>();

    /// <summary>
    /// 之前点下去的toggle
    /// </summary>
    string oldTog = "Adjustment";
    /// <summary>
    /// AddElement maps to the lighting panel and Style to the type panel.
    /// </summary>
    private Dictionary<string, GameObject> dicPanels = new Dictionary<string, GameObject>();//界面集合

    void OnDisable()
    {
    }
    #endregion
    GameObject addPartPanel;
    /// <summary>
    /// AddListener and AddListElement run in the same call, so no click reaches TagClick before
    /// both maps are filled.
    /// </summary>
    protected override void WhenStart()
    {
        base.WhenStart();

        //找所有的需要的gameobject
        basicInfoPanel = transform.Find("BasicInfoPanel").gameObject;
        closeBtn= transform.Find("FunctionTag/CloseBtn").gameObject;

        AdjustmentBtn= transform.Find("FunctionTag/Adjustment").gameObject;
        addElementBtn = transform.Find("FunctionTag/AddElement").gameObject;
        StyleBtn= transform.Find("FunctionTag/Style").gameObject;
        InformationBtn= transform.Find("FunctionTag/Information").gameObject;
        SubmitBtn= transform.Find("FunctionTag/Submit").gameObject;

        submitPanle= transform.Find("SubmitPanle").gameObject;
        adjustOrientationPanel = transform.Find("AdjustOrientationPanel").gameObject;
        addLightingPanel = transform.Find("AddLightingPanel").gameObject;
        addTypePanel = transform.Find("AddTypePanel").gameObject;
        addPartPanel= transform.Find("AddParts").gameObject;
        addPartPanel.SetActive(false);
        tagDropBox = transform.Find("BasicInfoPanel/TagDropBox").GetComponent<TagDropBox>();

        tagDropBox.FillDropBoxList(0);
        //添加监听
        AddListener();
        AddListElement();

        // Invoke finds GoStyle by its name string and calls it after 0.3 seconds, so renaming that
        // method would stop it from being called.
        Invoke("GoStyle",0.3f);
    }

    void GoStyle()
    {
        // The view switches to the Style tab on its own only in edit mode.
        if (UploadModelManager.Instance.isEdit){
            TagClick("Style");
        }
    }

    void Update()
    {
        // Toggles the parts panel, hidden in WhenStart, when P is pressed in a frame while O is
        // held.
        if (Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.O))
        {
            var vv = addPartPanel.activeInHierarchy;
            addPartPanel.SetActive(!vv);
        }
    }
    void OnDestroy()
    {
        // Deletes the temporary model folder with all its contents; removing the GoRendering
        // listener stops a later event from calling into this destroyed view.
        string file = MJPath.TemporaryCacheFilePath + "Model";
        if (Directory.Exists(file))
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(file);
            directoryInfo.Delete(true);
        }
        UploadModelManager.Instance.CleanObj();
        EventDispatcher.RemoveListener<string>(ModelEventType.GoRendering, GoRendering);
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    void AddListener()
    {
        UIClickListener.Get(closeBtn).ClickHandler += CloseBtnClick;
        // All five tab buttons share FunctionTagBtnClick, which routes by the clicked GameObject's
        // name.
        UIClickListener.Get(addElementBtn).ClickHandler += FunctionTagBtnClick;
        UIClickListener.Get(AdjustmentBtn).ClickHandler += FunctionTagBtnClick;
        UIClickListener.Get(StyleBtn).ClickHandler += FunctionTagBtnClick;
        UIClickListener.Get(InformationBtn).ClickHandler += FunctionTagBtnClick;
        UIClickListener.Get(SubmitBtn).ClickHandler += FunctionTagBtnClick;//Submit
        EventDispatcher.AddListener<string>(ModelEventType.GoRendering, GoRendering);
    }
    void ReplaceBtnClick(GameObject obj)
    {
        // In Map render type an error is shown instead of a file dialog.
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
        {
            HTTPEvents.ErrorHandle(-1,InfoStr.Replace_Main_Texture);
        }
        else
        {
            //此函数会弹出windows窗口          
            //最后一个参数title是文件浏览器窗口的标题，如选择模型文件
            //第二个是过滤的方式，比如选择模型文件格式
            string fn = FileBrowser.OpenFileDialog("模型文件(*.obj,*.unitypackage,*.FBX)\0*.obj;*.unitypackage;*.FBX",
                    "打开");
            // An empty or null path leaves everything unchanged.
            if (!string.IsNullOrEmpty(fn))
            {
                SelectFileCallback(fn);
            }
        }
    }
    /// <summary>
    /// A null load result leaves the current model and view untouched. Otherwise this view is
    /// destroyed first, then the environment and the old model. The new model is prepared (layer,
    /// center, colliders, size, environment, controller) before the view is shown again with -1 as
    /// its argument.
    /// </summary>
    public void SelectFileCallback(string fn)
    {
        GameObject replace = LoadModel.GetModel(fn);
        if (replace == null)
        {
            return;
        }
        else
        {
            UIManager.Instance.DestroyUI(UIType.EditModelView);
            CameraControl.Instance.EnableModelEditorView = false;
            GameObject.DestroyImmediate(MaterialControl.Environment);
            LoadModel.isTexture = true;
            // Destroy is deferred to the end of the frame while the reference is replaced at once,
            // so the following calls already work on the new model.
            GameObject.Destroy(UploadModelManager.Instance.model);
            UploadModelManager.Instance.model = replace;
            UploadModelManager.Instance.SetAsGoodLayer(replace);
            UploadModelManager.Instance.RegulateCenter(replace);

            UploadModelManager.Instance.ClearChildCollider(replace);
            EditModelManager.instance.AddParentCollider(replace);
            // Overwrites the size that AddParentCollider stored just before with the value from
            // UploadModelManager's GetBounds.
            UploadModelManager.Instance.modelSize = UploadModelManager.Instance.GetBounds(replace).size;
            MaterialControl.EnterModelEditorView(UploadModelManager.Instance.model);

            replace.AddComponent<ModelController>();
            UIManager.Instance.ShowUI(UIType.EditModelView, null, new object[] { -1 });
        }
    }
    /// <summary>
    /// Lets other code change tabs by name through the event; the name must be one of the five
    /// keys, or the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    void GoRendering(string tag)
    {
        TagClick(tag);
    }
    void CloseBtnClick(GameObject obj)
    {

        // With isClose false, the user is prompted and action is passed to the message box as a
        // callback; otherwise action runs at once.
        if (!UploadModelManager.Instance.isClose)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Not_Save_Go_Save, MessageInfoStr.Go_To_Save, MessageInfoStr.Direct_Quit, string.Empty, null, action,null);
        }
        else
        {
            action();
        }
    }

    void action()
    {
        // In edit mode the personal view's controller closes the model toggle; the as cast gives
        // null if the registered controller is of another type.
        if (UploadModelManager.Instance.isEdit)
        {
            (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseModelToggle();
        }
        else
        {
            // The if/else simply passes the current isClose value, true or false, to MyGoodView.
            if (UploadModelManager.Instance.isClose)
            {

                UIManager.Instance.ShowUI(UIType.MyGoodView, null, new object[] { true });
            }
            else
            {
                UIManager.Instance.ShowUI(UIType.MyGoodView, null, new object[] { false });
            }
            // The view and the environment are torn down only outside edit mode.
            UIManager.Instance.DestroyUI(UIType.EditModelView);
            CameraControl.Instance.EnableModelEditorView = false;
            GameObject.Destroy(MaterialControl.Environment);
        }
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    void AddListElement()
    {
        //1、调整按钮元素
        togListt.Add("Adjustment", AdjustmentBtn.GetComponent<ToggleButton>());
        togListt.Add("Style", StyleBtn.GetComponent<ToggleButton>());
        togListt.Add("AddElement", addElementBtn.GetComponent<ToggleButton>());
        togListt.Add("Information", InformationBtn.GetComponent<ToggleButton>());
        togListt.Add("Submit", SubmitBtn.GetComponent<ToggleButton>());

        // Starts with the Adjustment toggle on, matching the initial oldTog value.
        togListt[oldTog].IsOn(true);
        //2、模型面板元素
        dicPanels.Add("Information", basicInfoPanel);
        dicPanels.Add("AddElement", addLightingPanel);
        dicPanels.Add("Adjustment",adjustOrientationPanel);
        dicPanels.Add("Submit", submitPanle);
        dicPanels.Add("Style",addTypePanel);
    }

    void FunctionTagBtnClick(GameObject obj)
    {
        // The button's name is the tab key, so the Style button opens "Style".
        TagClick(obj.name);
    }

    void TagClick(String name)
    {
        // Clicking the tab already shown does nothing. For example, going from Adjustment to Style
        // turns off the Adjustment toggle and panel, turns on the Style toggle and the type panel,
        // and runs the final else branch.
        if (oldTog.Equals(name)) return;

        //按钮切换
        togListt[oldTog].IsOn(false);
        togListt[name].IsOn(true);

        //面板切换
        dicPanels[oldTog].SetActive(false);
        dicPanels[name].SetActive(true);

        //记录name
        oldTog = name;
        //调整和配件取消调整
        //配置不同功能的机能

        ModelController controller = UploadModelManager.Instance.model.GetComponent<ModelController>();
        // Needs the model and Camera.main to exist; without a TransformGizmo on the camera, only
        // the ModelController is changed.
        BoxCollider collider = UploadModelManager.Instance.model.GetComponent<BoxCollider>();
        TransformGizmo transformGizmo = Camera.main.GetComponent<TransformGizmo>();

        // Adjustment adds or re-enables the controller, sets the gizmo to rotate the model, and
        // shows the axis object and the ruler.
        if (name.Equals("Adjustment"))
        {
            if (controller == null)
            {
                UploadModelManager.Instance.model.AddComponent<ModelController>();
            }
            else
            {
                controller.enabled = true;
            }
            if (transformGizmo != null)
            {
                // Every branch disables the model's BoxCollider whenever a gizmo exists.
                if (collider != null) collider.enabled = false;
                transformGizmo.enabled = true;
                transformGizmo.target = UploadModelManager.Instance.model.transform;
                transformGizmo.type = TransformType.Rotate;
                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(true);
                }
                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(true);
                }
            }
        }
        else if (name.Equals("AddElement"))
        {
            // AddElement keeps the gizmo on but leaves its target and type as they were, and hides
            // the axis object and the ruler.
            if (controller != null)
            {
                controller.enabled = false;
            }
            if (transformGizmo != null)
            {
                if (collider != null) collider.enabled = false;
                transformGizmo.enabled = true;
                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(false);
                }
                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(false);
                }
            }
        }
        else
        {
            // Style, Information and Submit disable the controller, the gizmo and both helpers.
            if (controller != null)
            {
                controller.enabled = false;
            }
            if (transformGizmo != null)
            {
                if (collider != null) collider.enabled = false;
                transformGizmo.enabled = false;

                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(false);
                }
                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 页签按钮点击
    /// </summary>
    void OnToggleBtnClick(GameObject go)
    {
    }

    /// <summary>
    /// 打开此面板 关闭其他面板
    /// </summary>
    /// <param name="panel"></param>
    void OpenPanel(GameObject panel)
    {
        //点当前已经打开的面板直接return
        if (panel.activeSelf) return;
        //遍历所有的同级面板把他们关闭
        foreach (var item in dicPanels)
        {
            // Every panel in dicPanels is hidden before the given one is shown; the given panel
            // need not be in the map.
            if (item.Value.activeSelf)
                item.Value.SetActive(false);
        }
        //把指定的面板打开
        panel.SetActive(true);
    }
    /// <summary>
    /// 翻新模型按钮事件监听，点击方法
    /// </summary>
    void OnReuploadBtnClick(GameObject go)
    {

    }

    /// <summary>
    /// 添加类型页签点击，事件监听点击方法
    /// </summary>
    void OnAddTypeBtnClick(GameObject go)
    {
        //先把所有打开的面板关了
        for (int i = 0; i < panelsRoot.childCount; i++)
        {
            // Hides every active child of panelsRoot, then turns off each active ToggleButton
            // under RightBar.
            GameObject child = panelsRoot.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                child.SetActive(false);
            }
        }
        //把调整方向的toggle弹起来
        Transform rightBar = transform.Find("RightBar");
        ToggleButton[] array = rightBar.GetComponentsInChildren<ToggleButton>();
        foreach (var item in array)
        {
            if (item.isActive)
            {
                item.IsOn(false);
            }
        }
    }
    private byte[] ConvertToByteStream(string filePath)
    {
        // Reads the whole file into an array sized from the stream length; FileMode.Open throws
        // FileNotFoundException when the file is missing.
        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        fs.Close();
        return bytes;
    }

}
