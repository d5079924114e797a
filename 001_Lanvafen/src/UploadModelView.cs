/*
 * Drives a Unity panel where the user picks a two-level category, then selects a local model or
 * image file and turns it into a new good. Startup finds the child objects, wires the click
 * handlers and fills the left grid from the category config. A left click fills the right grid and
 * disables upload. A right click stores category id, layer and render type in the
 * UploadModelManager singleton and enables the upload button. Upload then either sends
 * FBX/unitypackage bytes through APIHelper and registers a personal good, or loads an OBJ or image
 * locally, copies files into the temporary cache's Model folder, binds textures by file-name
 * suffix and opens the edit view.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UploadModelView : PersonalNextView
{
    /// <summary>
    /// Reusable list items, one pool per grid: AddOptionToPool fills a pool and GetOptionFromPool
    /// drains it before any new clone is made.
    /// </summary>
    private readonly List<GameObject> firstItemPool = new List<GameObject>();
    private readonly List<GameObject> secondItemPool = new List<GameObject>();
    private GameObject uploadBtn;
    private Text uploadBtnText;
    private CanvasGroup classifyCanvasGroup;
    private GameObject classifyPopup;
    private Transform firstClassifyGrid;
    private Transform secondClassifyGrid;
    private GameObject firstObj;
    private GameObject secondObj;
    private GameObject oldFirstObj;
    private Transform poolRoot;
    /// <summary>
    /// Text of the current left-hand item; IsRepeatClick compares against it so clicking the same
    /// item again does nothing.
    /// </summary>
    private string firstSelectedName = string.Empty;
    private string secondSelectedName = string.Empty;
    private Text selectedTx;
    /// <summary>
    /// Captured from the left template's second child in WhenStart; SetObjColor restores items to
    /// this tint and highlights the chosen one with TxnewColor.
    /// </summary>
    private Color TxoldColor;
    private Color TxnewColor = Color.blue;
    /// <summary>
    /// Becomes true only after a right-hand item is clicked and is reset by every new left-hand
    /// click; it tints the upload button and gates OnUploadBtnClick.
    /// </summary>
    private bool isUpLoad;
    /// <summary>
    /// Original tint of the upload button, read before SetClick can gray it, so SetClick(true) can
    /// restore it.
    /// </summary>
    private Color oldColor;
    private GameObject closeBtn;
    private Transform moveObj;
    private Transform firstBg;
    private GameObject uploadPanel;
    private GameObject terminationBtn;
    private Text progressTx;

    /// <summary>
    ///     一级分类
    /// </summary>
    private Dictionary<int, SecondLevel> FirstList = new Dictionary<int, SecondLevel>();

    /// <summary>
    /// Id and "first-second" label of the last clicked right-hand item; OnUploadBtnClick copies
    /// them into the manager and AddPersonalGood sends oldID as the category.
    /// </summary>
    private int oldID;
    private string oldSelectTx;

    protected override void WhenStart()
    {
        base.WhenStart();
        moveObj = transform.Find("moveObj");
        uploadBtn = moveObj.Find("UploadBtn").gameObject;
        // Must be read before SetClick runs below, otherwise the saved colour would already be
        // gray.
        oldColor = uploadBtn.GetComponent<Image>().color;
        classifyCanvasGroup = transform.Find("ClassifyPopupWindow").GetComponent<CanvasGroup>();
        uploadBtnText = moveObj.Find("UploadBtn/Text").GetComponent<Text>();

        uploadPanel = transform.Find("UploadPanel").gameObject;
        terminationBtn = uploadPanel.transform.Find("TerminationBtn").gameObject;
        progressTx = uploadPanel.transform.Find("ProgressTx").GetComponent<Text>();

        classifyPopup = transform.Find("ClassifyPopupWindow").gameObject;
        firstClassifyGrid = transform.Find("classification/FirstLevelsBg/Grid");
        firstBg = transform.Find("classification/FirstLevelsBg/firstBg");
        secondClassifyGrid = transform.Find("classification/SecondLevelsBg/Grid");

        firstObj = transform.Find("Template/fisrt").gameObject;
        TxoldColor = firstObj.transform.GetChild(1).GetComponent<RawImage>().color;
        secondObj = transform.Find("Template/second").gameObject;
        selectedTx = transform.Find("SelectedTx").GetComponent<Text>();
        closeBtn = transform.Find("CloseBtn").gameObject;

        UIClickListener.Get(closeBtn).ClickHandler += OnCloseBtnClick;
        UIClickListener.Get(uploadBtn).ClickHandler += OnUploadBtnClick;
        UIClickListener.Get(selectedTx.gameObject).ClickHandler += SelectTxClick;
        classifyPopup.GetComponent<ClassifyPopup>().OnCloseBtnAction += OnClassifyCloseClick;
        classifyPopup.GetComponent<ClassifyPopup>().OnConfirmBtnAction += OnClassifyConfirmClick;
        // Runs once per view; a second call would add the same ids to FirstList again, and
        // Dictionary.Add throws on a duplicate key.
        ShowFirstLevel();
        // isUpLoad is still false here, so the upload button starts gray until a right-hand item
        // is chosen.
        SetClick(isUpLoad);
        UIClickListener.Get(moveObj.Find("OpenUrl1").gameObject).ClickHandler += OnOpenUrlBtnClick;
        UIClickListener.Get(moveObj.Find("OpenUrl").gameObject).ClickHandler += OnOpenUrlBtnClick;
    }

    /// <summary>
    /// Both link buttons share this handler and open the same help page in the system browser.
    /// </summary>
    private void OnOpenUrlBtnClick(GameObject obj)
    {
        Application.OpenURL("http://help.example/jc.html");
    }

    private void Update()
    {
    }

    private void OnCloseBtnClick(GameObject obj)
    {
        // Hides this view first, then shows the goods list view.
        Singleton<UIManager>.Instance.HideUI(UIType.UploadModelView, null);
        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, false);
    }

    /// <summary>
    ///     单击弹出框
    /// </summary>
    /// <param name="obj"></param>
    private void SelectTxClick(GameObject obj)
    {
        // Both grid containers take the opposite of the left container's current state, so a click
        // on the selected-text label shows or hides them together.
        var isShow = firstClassifyGrid.parent.gameObject.activeSelf;
        firstClassifyGrid.parent.gameObject.SetActive(!isShow);
        secondClassifyGrid.parent.gameObject.SetActive(!isShow);
    }

    /// <summary>
    /// Changes only the tint; clicks still reach OnUploadBtnClick, which checks isUpLoad on its
    /// own.
    /// </summary>
    private void SetClick(bool key)
    {
        var image = uploadBtn.GetComponent<Image>();
        if (key)
            image.color = oldColor;
        else
            image.color = Color.gray;
    }

    #region  一级分类栏目 

    /// <summary>
    ///     左边一级分类
    /// </summary>
    private void ShowFirstLevel()
    {
        // Running index across every category's second levels; it becomes the item's name, which
        // OnFirstClassifyBtnClick parses for layout, and it picks the colour cycle position.
        var number = 0;
        for (var i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {
            var oneList = ConfigHelper.Category.Categorys.Find(x =>
                x.Id == ConfigHelper.Category.Categorys[i].Id);
            for (var j = 0; j < oneList.SecondLevels.Count; j++)
            {
                // Every second level of every category becomes one left-hand item, with its icon
                // loaded from Resources by the level's alias.
                var option = GetOptionFromPool(firstItemPool, firstObj);
                option.name = number.ToString();
                option.transform.SetParent(firstClassifyGrid, false);
                option.transform.Find("Text").GetComponent<Text>().text = oneList.SecondLevels[j].Name;
                var alias = oneList.SecondLevels[j].Alias;
                SetCircularColor(number, option.transform.GetChild(0).gameObject);
                option.transform.Find("Image").GetComponent<RawImage>().texture =
                    Resources.Load<Texture>("Textures/NewDecorateSort/" + alias);
                option.GetComponent<ClassifyItem>().id = oneList.SecondLevels[j].Id;
                UIClickListener.Get(option).ClickHandler += OnFirstClassifyBtnClick;
                // Keyed by second-level id so the click handler can find the level's third levels;
                // two levels sharing an id anywhere in the config would make Add throw.
                FirstList.Add(oneList.SecondLevels[j].Id, oneList.SecondLevels[j]);
                number++;
            }
        }

        // Left grid width is fixed at 1302; its height follows the child count.
        SetGridSize(firstClassifyGrid, firstClassifyGrid.childCount, 1302);
    }

    /// <summary>
    ///     设置框颜色
    /// </summary>
    /// <param name="number"></param>
    /// <param name="obj"></param>
    private void SetCircularColor(int number, GameObject obj)
    {
        // Six colours repeat by index; for example number 7 gives 7 % 6 = 1 and so the orange
        // (242,181,121). The red default cannot survive because number is never negative.
        var colorNumber = number % 6;
        var selfColor = Color.red;
        switch (colorNumber)
        {
            case 0:
                selfColor = new Color32(118, 167, 236, 255);
                break;
            case 1:
                selfColor = new Color32(242, 181, 121, 255);
                break;
            case 2:
                selfColor = new Color32(252, 228, 101, 255);
                break;
            case 3:
                selfColor = new Color32(96, 215, 239, 255);
                break;
            case 4:
                selfColor = new Color32(242, 133, 134, 255);
                break;
            case 5:
                selfColor = new Color32(173, 150, 231, 255);
                break;
        }

        obj.GetComponent<Image>().color = selfColor;
    }

    /// <summary>
    ///     设置网格大小
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="count"></param>
    /// <param name="sizeX"></param>
    private void SetGridSize(Transform grid, int count, float sizeX)
    {
        // Height is three units per child, e.g. 12 children give a size of 1302 by 36.
        var size = new Vector2(sizeX, 3 * count);
        grid.GetComponent<RectTransform>().sizeDelta = size;
    }

    /// <summary>
    ///     一级分类
    /// </summary>
    /// <param name="go"></param>
    private void OnFirstClassifyBtnClick(GameObject go)
    {
        // The comparison is by displayed text, so a different item with the same name also counts
        // as a repeat.
        if (IsRepeatClick(firstSelectedName, go)) return;
        var grid = firstClassifyGrid.GetComponent<GridLayoutGroup>();
        var value = int.Parse(go.name);
        var rectTransform = firstBg.GetComponent<RectTransform>();
        // Indices 0 to 8 get the wide 145 spacing, the taller background and the higher right-hand
        // panel; for example name "10" gives 10 / 9 = 1 and takes the compact layout.
        if (value / 9 < 1)
        {
            grid.spacing = new Vector2(0, 145F);
            secondClassifyGrid.parent.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(-35.3F, 325F);
            rectTransform.sizeDelta = new Vector2(1302, 435);
            rectTransform.anchoredPosition = Vector2.zero;
        }
        else
        {
            grid.spacing = new Vector2(0, 0F);
            secondClassifyGrid.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-35.3F, 190F);
            rectTransform.sizeDelta = new Vector2(1302, 290);
            rectTransform.anchoredPosition = new Vector2(0, 72.5F);
        }

        // Shifts the upload area down 145 units on every left click, not only the first.
        moveObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0F, -145F);
        // A new left choice drops the previous right choice: its name is cleared, its items return
        // to the pool and upload is disabled until another right item is clicked.
        secondSelectedName = string.Empty;
        secondClassifyGrid.parent.gameObject.SetActive(true);
        ClearGridChild(secondClassifyGrid, secondItemPool);
        isUpLoad = false;
        SetClick(isUpLoad);
        // The id was set on the item in ShowFirstLevel, so the lookup finds the level whose third
        // levels fill the right grid.
        var twoList = FirstList[go.GetComponent<ClassifyItem>().id];
        for (var i = 0; i < twoList.ThirdLevels.Count; i++)
        {
            var option = GetOptionFromPool(secondItemPool, secondObj);
            option.transform.SetParent(secondClassifyGrid, false);
            option.transform.Find("Text").GetComponent<Text>().text = twoList.ThirdLevels[i].Name;
            // Id, layer and resource type ride on the item so OnSecondClassifyBtnClick can read
            // them without another lookup.
            option.GetComponent<ClassifyItem>().id = twoList.ThirdLevels[i].Id;
            option.GetComponent<ClassifyItem>().layer = twoList.ThirdLevels[i].Layer;
            option.GetComponent<ClassifyItem>().type = twoList.ThirdLevels[i].ResType;
            UIClickListener.Get(option).ClickHandler += OnSecondClassifyBtnClick;
        }

        var myToggleGroup = new MyToggleGroup
            (secondClassifyGrid.GetComponentsInChildren<ToggleButton>());
        SetGridSize(secondClassifyGrid, secondClassifyGrid.childCount, 1302);
        // Stored after the grid is filled; the right-hand label later joins it as "first-second".
        firstSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
        // Tells the manager which second-level category is current.
        Singleton<UploadModelManager>.Instance.SecondId = go.GetComponent<ClassifyItem>().id;
    }

    /// <summary>
    ///     设置文本颜色
    /// </summary>
    /// <param name="obj"></param>
    private void SetObjColor(GameObject obj)
    {
        if (oldFirstObj != null)
        {
            oldFirstObj.transform.Find("Text").GetComponent<Text>().color = TxoldColor;
            oldFirstObj.transform.Find("Image").GetComponent<RawImage>().color = TxoldColor;
            oldFirstObj.transform.GetComponent<Image>().color = TxoldColor;
        }

        obj.transform.Find("Text").GetComponent<Text>().color = TxnewColor;
        obj.transform.Find("Image").GetComponent<RawImage>().color = TxnewColor;
        obj.transform.GetComponent<Image>().color = TxnewColor;
        oldFirstObj = obj;
    }
    #endregion

    #region  二级分类栏目

    /// <summary>
    ///     右边二级分类
    /// </summary>
    /// <param name="go"></param>
    private void OnSecondClassifyBtnClick(GameObject go)
    {
        // Builds the label from both levels, e.g. left "Furniture" and right "Chair" give
        // "Furniture-Chair".
        secondSelectedName = go.transform.Find("Text").GetComponent<Text>().text;
        var txName = firstSelectedName + "-" + secondSelectedName;
        isUpLoad = true;
        SetClick(isUpLoad);

        var layer = go.GetComponent<ClassifyItem>().layer;
        var type = go.GetComponent<ClassifyItem>().type;
        // The resource type decides the render mode and button text: the map type means an image
        // upload, anything else a model upload.
        if (type.Equals(ModelIntConstant.MapResType))
        {
            Singleton<UploadModelManager>.Instance.renderType = RenderType.Map;
            uploadBtnText.text = ModelStringConstant.UploadMap;
        }
        else
        {
            Singleton<UploadModelManager>.Instance.renderType = RenderType.Model;
            uploadBtnText.text = ModelStringConstant.UploadModel;
        }

        Debug.Log(layer);
        // Layer is stored as the mould type and also passed to the manager's assist-plane setup.
        Singleton<UploadModelManager>.Instance.mouldType = layer;
        Singleton<UploadModelManager>.Instance.SetAssistPlaneType(layer);
        oldSelectTx = txName;
        oldID = go.GetComponent<ClassifyItem>().id;
    }

    /// <summary>
    ///     清除网格下的子元素
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="pool"></param>
    private void ClearGridChild(Transform grid, List<GameObject> pool)
    {
        // Count is taken first because childCount shrinks as children move out; index 0 is always
        // used since each pass reparents the current first child away.
        var count = grid.childCount;
        for (var i = 0; i < count; i++)
        {
            // Active toggles are switched off before pooling so a reused item does not arrive
            // already selected.
            if (grid.GetChild(0).GetComponent<ToggleButton>().isActive)
                grid.GetChild(0).GetComponent<ToggleButton>().IsOn(false);
            AddOptionToPool(grid.GetChild(0).gameObject, pool);
        }
    }

    /// <summary>
    ///     将gameobject添加到对象池中
    /// </summary>
    /// <param name="classifyOption"></param>
    /// <param name="pool"></param>
    private void AddOptionToPool(GameObject classifyOption, List<GameObject> pool)
    {
        classifyOption.transform.SetParent(poolRoot, false);
        // The Contains check keeps an object from being pooled twice and later handed out to two
        // callers.
        if (!pool.Contains(classifyOption)) pool.Add(classifyOption);
    }


    /// <summary>
    ///     重复点击相同文本忽略
    /// </summary>
    /// <param name="btnName"></param>
    /// <param name="btn"></param>
    /// <returns>
    ///     bool
    /// </returns>
    private bool IsRepeatClick(string btnName, GameObject btn)
    {
        return btnName == btn.transform.Find("Text").GetComponent<Text>().text;
    }
    #endregion

    #region  上传操作

    /// <summary>
    ///     从对象池中获取可用的 GameObject
    /// </summary>
    /// <param name="pool"></param>
    /// <returns></returns>
    private GameObject GetOptionFromPool(List<GameObject> pool, GameObject obj)
    {
        // Takes the front of the pool, or clones the template when the pool is empty; the caller
        // must reparent and refill the returned object.
        GameObject option = null;
        if (pool.Count > 0)
        {
            option = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            option = Instantiate(obj);
        }

        return option;
    }

    /// <summary>
    ///     点击上传
    /// </summary>
    /// <param name="go"></param>
    private void OnUploadBtnClick(GameObject go)
    {
        // Category and label are written to the manager even when no right-hand item is chosen;
        // only the file dialog is gated by isUpLoad.
        Singleton<UploadModelManager>.Instance.personalGoodsDetail.Category = oldID;
        Singleton<UploadModelManager>.Instance.selectedTx = oldSelectTx;
        if (!isUpLoad) return;

        var fn = string.Empty;
        // The file filter follows the render type set by the last right-hand click: model formats
        // for models, image formats for maps.
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
            fn = FileBrowser.OpenFileDialog("模型文件(*.obj,*.unitypackage,*.FBX)\0*.obj;*.unitypackage;*.FBX", "打开");
        else
            fn = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");

        //打开文件
        if (File.Exists(fn))
        {
            // Size is in MiB, e.g. 60,000,000 bytes give about 57.2 and the upload is refused with
            // an error; files up to 50 pass.
            var file = new FileInfo(fn);
            long fileSize = file.Length;
            var size = fileSize / 1024.0f / 1024.0f;
            if (size > 50)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Model_Big_Upload);
                return;
            }
        }

        // An empty path, as after a cancelled dialog, ends here. FBX or unitypackage paths go
        // straight to the server; anything else is loaded locally behind a waiting indicator that
        // SelectFileCallback ends.
        if (!string.IsNullOrEmpty(fn))
            if (fn.Contains(".FBX") || fn.Contains(".unitypackage") || fn.Contains(".fbx"))
                UpLoadFbx(fn);
            else
                //上传模型
            {
                HTTPEvents.StartWaitingHandle();
                StartCoroutine(SelectFileCallback(fn));
            }
    }

    /// <summary>
    ///     上传Fbx 或者是 Unity 的unitypackage文件
    /// </summary>
    private void UpLoadFbx(string fn)
    {
        // The progress panel is shown with its stop button hidden, and the whole file is read into
        // memory before sending.
        uploadPanel.SetActive(true);
        terminationBtn.SetActive(false);
        var fileData = File.ReadAllBytes(fn);
        var extension = Path.GetExtension(fn);

        // Upload progress arrives as a fraction; 0.456 becomes (int)45.6 = 45, shown as "45%".
        APIHelper.ProgressAction((upload, download) => { progressTx.text = ((int) (upload * 100)) + "%"; });
        APIHelper.UploadGoodsFile(ConfigHelper.WebConfig.AssetPath, fileData, extension, (data, status) =>
        {
            // The panel closes on any status. A status other than OK is already reported by the
            // request layer (MJAPIHelper.Post).
            if (status == HTTPStatus.OK)
            {
                // Only a successful upload registers the returned link as a personal good.
                AddPersonalGood(data.Link);
            }
            uploadPanel.SetActive(false);
        });
    }

    private void AddPersonalGood(string link)
    {
        // The good is registered with an empty picture, the chosen category oldID and the uploaded
        // file link. On success a message box offers continue or return, and this class's action
        // method is passed as one of its callbacks.
        var picData = new byte[0];
        APIHelper.AddPersonalGoods(-1, string.Empty, oldID, 0, 0, 0, 0, string.Empty, 1, 1, string.Empty, picData, link,
            -1, 0, (recordId, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Wait_Upload_Look_Progress,
                        MessageInfoStr.Continue_Uploading, MessageInfoStr.Return_To_Model, string.Empty, null, action,
                        null);

                    Debug.Log(recordId.Id);
                }
            });
    }

    private void action()
    {
        // Hides this view and shows the goods list, passing true.
        this.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.ShowUI(UIType.MyGoodView, null, true);
    }

    private IEnumerator SelectFileCallback(string fn)
    {
        // After a half-second pause, the Model cache folder is emptied. Read-only flags are
        // cleared first so the recursive delete is not blocked by read-only files.
        yield return new WaitForSeconds(0.5f);
        if (Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
        {
            var objectDirInfo = new DirectoryInfo(MJPath.TemporaryCacheFilePath + "/Model");
            var fileInfoList = objectDirInfo.GetFiles("*", SearchOption.AllDirectories);
            for (var i = 0; i < fileInfoList.Length; i++) fileInfoList[i].IsReadOnly = false;
            var dir = new DirectoryInfo(MJPath.TemporaryCacheFilePath + "/Model");
            dir.Delete(true);
        }

        GameObject obj = null;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            // Model path: the OBJ is loaded with textures; the waiting indicator ends either way,
            // and a null model stops the flow with the view left open.
            LoadModel.isTexture = true;
            obj = LoadModel.GetModel(fn);
            HTTPEvents.EndWaitingHandle(true, string.Empty);
            if (obj == null)
            {
                yield break;
            }
            else
            {
                SaveMold(fn);
                // The model must be stored in the manager before SetImage, because SetImage
                // collects materials from the manager's model.
                Singleton<UploadModelManager>.Instance.model = obj;
                SetImage(fn);
                obj.AddComponent<ModelController>();
            }
        }
        else
        {
            HTTPEvents.EndWaitingHandle(true, string.Empty);
            // Image path: a floor prefab is instantiated and the picture is copied into the cache
            // under its MD5 name, then set as the material's main texture. The good's name comes
            // from the file name without extension.
            obj = Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
            Singleton<UploadModelManager>.Instance.model = obj;
            var texture = TextureHelper.LoadTexture(fn);
            var name = AssignMaterial.GetMd5(fn);
            var modelAddress = MJPath.TemporaryCacheFilePath + "/Model/" + name + Path.GetExtension(fn);
            if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
                Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/Model");
            File.Copy(fn, modelAddress, true);
            var fileInfo = new FileInfo(modelAddress);
            fileInfo.IsReadOnly = false;
            var mat = obj.GetComponent<MeshRenderer>().material;
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.Name = Path.GetFileNameWithoutExtension(fn);
            Debug.Log(Singleton<UploadModelManager>.Instance.personalGoodsDetail.Name);
            mat.name = "New Material";
            texture.name = name;
            mat.SetTexture("_MainTex", texture);
        }

        // Both paths meet here: the object gets the goods layer, is recentred, loses child
        // colliders and has its bounds size recorded before the editor and edit view open.
        Singleton<UploadModelManager>.Instance.isEdit = false;
        Singleton<UploadModelManager>.Instance.SetAsGoodLayer(obj);
        Singleton<UploadModelManager>.Instance.RegulateCenter(obj, false);
        Singleton<UploadModelManager>.Instance.ClearChildCollider(obj);
        Singleton<UploadModelManager>.Instance.modelSize = Singleton<UploadModelManager>.Instance.GetBounds(obj).size;
        // Starts the coroutine that hides this view and fades in the classify popup.
        StartCoroutine(ShowClassify());
        MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
        Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id = -1;
        Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, -1);
    }

    private void SaveMold(string path)
    {
        // Copies the OBJ into the cache under its MD5 name and stops if that copy already exists,
        // so the MTL is copied only the first time.
        var info = path.Replace("\\", "/").TrimEnd('/').ToLower();
        var strArray = info.Split('/');
        var length = strArray.Length;
        var objName = AssignMaterial.GetMd5(path) + ".obj";
        var mtlName = Path.ChangeExtension(path, ".mtl");
        var modelAddress = MJPath.TemporaryCacheFilePath + "/Model/" + objName;
        if (File.Exists(modelAddress)) return;
        if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
            Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/Model");
        File.Copy(path, modelAddress, true);
        var fileInfo = new FileInfo(modelAddress);
        fileInfo.IsReadOnly = false;
        if (!File.Exists(mtlName)) return;
        // The MTL keeps the lower-cased source base name up to its first dot; for
        // "C:\A\Chair.v2.obj" the source is "C:\A\Chair.v2.mtl" and the copy is "chair.mtl".
        var mtlAddress = MJPath.TemporaryCacheFilePath + "/Model/" + strArray[length - 1].Split('.')[0] + ".mtl";
        Debug.Log(mtlAddress);
        File.Copy(mtlName, mtlAddress, true);
        var fileInfoMtl = new FileInfo(mtlAddress);
        fileInfoMtl.IsReadOnly = false;
    }

    /// <summary>
    ///     显示选择框
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowClassify()
    {
        // Waits half a second, hides this view, fades the popup in over 0.5 seconds and only then
        // lets the view group receive raycasts.
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        classifyCanvasGroup.DOFade(1f, 0.5f).Play().OnComplete(() => { ViewGroup.blocksRaycasts = true; });
    }

    /// <summary>
    ///     关闭选择框
    /// </summary>
    private void OnClassifyCloseClick()
    {
        // Closing the popup discards the loaded object, relabels the button for a new upload and
        // deactivates the popup after its fade-out.
        Destroy(Singleton<UploadModelManager>.Instance.model);
        Singleton<UploadModelManager>.Instance.model = null;
        uploadBtnText.text = "重新上传";
        classifyCanvasGroup.DOFade(0, 0.5f).Play().OnComplete(() => { classifyPopup.SetActive(false); });
    }

    /// <summary>
    ///     选择框确认事件
    /// </summary>
    /// <param name="classifyId"></param>
    private void OnClassifyConfirmClick(int classifyId)
    {
    }

    #endregion

    #region 贴图

    /// <summary>
    /// Binds image files beside the model to its materials by name: a file "Wood_nor.png" splits
    /// into "Wood" and "nor". If a material keyed "Wood" exists, the normal-map keyword is enabled
    /// and the file loads into _BumpMap. Files with no underscore are skipped.
    /// </summary>
    public void SetImage(string modelPath)
    {
        var models = new Dictionary<string, Material>();
        var path = FolderPath(modelPath);
        AddMaterialList(models, Singleton<UploadModelManager>.Instance.model.transform);
        var names = GetFileName(modelPath);
        for (var i = 0; i < names.Count; i++)
        {
            var tempN = names[i].Split('.')[0];
            var temp = tempN.Split('_');
            var length = temp.Length;
            if (length <= 1)
                continue;
            // Every segment except the last is tried as a material name, so "a_b_main.jpg" feeds
            // _MainTex of both a and b. The suffix is compared lower-cased, the material part as
            // written.
            for (var j = 0; j < length - 1; j++)
                if (models.ContainsKey(temp[j]))
                {
                    var typ = string.Empty;

                    var name = temp[length - 1].ToLower();
                    if (name.Equals("main"))
                    {
                        typ = "_MainTex";
                    }
                    else if (name.Equals("nor"))
                    {
                        models[temp[j]].EnableKeyword("_NORMALMAP");
                        typ = "_BumpMap";
                    }
                    else if (name.Equals("ml"))
                    {
                        models[temp[j]].EnableKeyword("_METALLICGLOSSMAP");
                        typ = "_MetallicGlossMap";
                    }
                    else if (name.Equals("da"))
                    {
                        models[temp[j]].EnableKeyword("_DETAIL_MULX2");
                        typ = "_DetailAlbedoMap";
                    }
                    else if (name.Equals("danor"))
                    {
                        models[temp[j]].EnableKeyword("_DETAIL_MULX2");
                        typ = "_DetailNormalMap";
                    }
                    else if (name.Equals("sp"))
                    {
                        models[temp[j]].EnableKeyword("_SPECGLOSSMAP");
                        typ = "_SpecGlossMap";
                    }
                    else if (name.Equals("em"))
                    {
                        models[temp[j]].EnableKeyword("_EMISSION");
                        typ = "_EmissionMap";
                    }
                    else if (name.Equals("ao"))
                    {
                        typ = "_OcclusionMap";
                    }
                    else
                    {
                        // An unknown suffix skips only this material name and moves on to the next
                        // segment.
                        continue;
                    }

                    LoadTex(path + "/" + names[i], typ, models[temp[j]], names[i]);
                }
        }
    }

    /// <summary>
    /// Returns the lower-cased folder of a path, e.g. "C:\Models\Chair.obj" gives "c:/models".
    /// </summary>
    private string FolderPath(string path)
    {
        var info = path.Replace("\\", "/").TrimEnd('/').ToLower();
        var strArray = info.Split('/');

        var file = strArray[0];
        for (var i = 1; i < strArray.Length - 1; i++) file = file + "/" + strArray[i];
        return file;
    }

    /// <summary>
    ///     加载贴图
    /// </summary>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <param name="mat"></param>
    /// <param name="fileName"></param>
    private void LoadTex(string path, string type, Material mat, string fileName)
    {
        //定义一个贴图
        Texture2D matTex = null;

        //转换为unity需要的格式
        var tPath = "file:///" + path;

        //获取贴图
        var loader = new MJTextureLoader(null, true, null, null);
        // The loader receives a file URL and reports the texture through this callback. The cache
        // key is the MD5 of the path, so the same file loaded again reuses the cached texture.
        matTex = loader[tPath, t =>
            {
                matTex = t;

                var name = AssignMaterial.GetMd5(path);
                if (!Singleton<UploadModelManager>.Instance.TexCache.ContainsKey(name))
                {
                    matTex.name = name;
                    if (type.Equals("_BumpMap") || type.Equals("_DetailNormalMap"))
                    {
                        // Normal and detail-normal maps are rebuilt pixel by pixel into a new
                        // ARGB32 texture: green goes to red, green and blue, and red to alpha. For
                        // example (0.2, 0.7, 0.5, 1) becomes (0.7, 0.7, 0.7, 0.2).
                        var temp = new Texture2D(matTex.width, matTex.height, TextureFormat.ARGB32, true);
                        var color = new Color();
                        var color1 = new Color();
                        for (var width = 0; width < matTex.width; width++)
                        for (var height = 0; height < matTex.height; height++)
                        {
                            color = matTex.GetPixel(width, height);
                            color1.r = color.g;
                            color1.b = color.g;
                            color1.g = color.g;
                            color1.a = color.r;
                            temp.SetPixel(width, height, color1);
                        }

                        temp.Apply();
                        temp.name = name + "_nor";
                        mat.SetTexture(type, temp);
                        matTex = temp;
                    }
                    else
                    {
                        mat.SetTexture(type, matTex);
                    }

                    var subPath = MJPath.TemporaryCacheFilePath + "Model";

                    var newPath = MJPath.TemporaryCacheFilePath + "Model/" + name + Path.GetExtension(path);
                    if (!Directory.Exists(subPath))
                        Directory.CreateDirectory(subPath);
                    // A copy of the source image is kept under its MD5 name, and the texture is
                    // recorded in both the manager's TexCache and Tex dictionaries.
                    File.Copy(path, newPath, true);
                    var fileInfo = new FileInfo(newPath);
                    fileInfo.IsReadOnly = false;
                    if (!Singleton<UploadModelManager>.Instance.TexCache.ContainsKey(name))
                    {
                        Singleton<UploadModelManager>.Instance.TexCache.Add(name, matTex);
                        Singleton<UploadModelManager>.Instance.Tex.Add(name, matTex);
                    }
                }
                else
                {
                    // Already cached: the stored texture is assigned and no file is copied.
                    mat.SetTexture(type, Singleton<UploadModelManager>.Instance.TexCache[name]);
                }
            }, false, Priority.Normal, PlaceHolderType.X1x1];
    }

    /// <summary>
    /// Lists image files in the model's folder and its subfolders. Only names ending exactly in
    /// ".jpg" or ".png" are kept, so upper-case extensions and ".meta" files are left out. Names
    /// are returned without their folder.
    /// </summary>
    private List<string> GetFileName(string path)
    {
        var names = new List<string>();
        var info = path.Replace("\\", "/").TrimEnd('/').ToLower();
        var strArray = info.Split('/');

        var file = strArray[0];
        for (var i = 1; i < strArray.Length - 1; i++) file = file + "/" + strArray[i];
        var name = file;
        if (Directory.Exists(name))
        {
            var objectDirInfo = new DirectoryInfo(name);
            var fileInfoList = objectDirInfo.GetFiles("*", SearchOption.AllDirectories);
            for (var i = 0; i < fileInfoList.Length; i++)
            {
                if (fileInfoList[i].Name.EndsWith(".meta")) continue;
                if (fileInfoList[i].Name.EndsWith(".jpg") || fileInfoList[i].Name.EndsWith(".png"))
                    names.Add(fileInfoList[i].Name);
            }
        }

        return names;
    }

    #region 材质

    private void AddMaterialList(Dictionary<string, Material> meshList, Transform mouldMeshItem)
    {
        // Walks the hierarchy depth-first from the given transform, adding each MeshRenderer's
        // material; the first material found under a given key wins.
        var modelMeshRenderer = mouldMeshItem.GetComponent<MeshRenderer>();
        if (modelMeshRenderer != null) AddMaterial(modelMeshRenderer, meshList);

        for (var j = 0; j < mouldMeshItem.childCount; j++)
        {
            var child = mouldMeshItem.GetChild(j);
            AddMaterialList(meshList, child);
        }
    }

    public void AddMaterial(MeshRenderer checkItemList, Dictionary<string, Material> modelData)
    {
        if (checkItemList.sharedMaterial == null)
            return;
        // Only the shared (first) material is used, keyed by its name up to the first space, e.g.
        // "Wood (Instance)" gives "Wood". Renderers without a material and repeated keys are
        // ignored.
        var name = checkItemList.sharedMaterial.name;
        if (name.Contains(" "))
            name = checkItemList.sharedMaterial.name.Split(' ')[0];
        if (modelData.ContainsKey(name))
            return;
        modelData.Add(name, checkItemList.sharedMaterial);
    }

    #endregion

    #endregion
}
