/*
 * Shows a summary of the item being uploaded (name, access level, category, tags, brand,
 * dimensions, cache folder size and the selected style) and submits it to the server. On enable it
 * scans the local cache folder, reconciles the texture files with the server's list in
 * UploadModelManager, and writes MaterialInfo.json before building the style buttons. A submit
 * first uploads a zipped asset folder with progress, then uploads each changed style thumbnail in
 * turn, then registers the goods record with AddGoods. UploadSucced then resets the shared state
 * for the next round. Most of the shared state lives in the UploadModelManager singleton and in
 * fields such as strModel, Md5List, fileNameList, zipPath and isPack.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SubmitPanle : MonoBehaviour {
    private Text infoNameTx, fileSizeTx, infoSizeTx, infoBrandTx, infoJurisdictionTx, infoClassificationTx, infoTagTx, SpeedTx;
    private Text styleNameTx, styleTx, stylePriceTx, styleToneTx, styleSkuTx;
    public MaterialDto materialDto;
    private GameObject SubmitBtn;
    private Transform StyleGrid;
    private GameObject StyleBtn;
    private string fileNameList = string.Empty;
    private string zipPath;
    /// <summary>
    /// Server link of the uploaded asset package (or the existing AssetsDir), handed to AddGoods.
    /// It is distinct from the local zip paths held in method variables.
    /// </summary>
    private PersonalGoodsDetail addGoodsDto;
    /// <summary>
    /// Index of the next thumbnail in idList. Each UpLoadTx callback advances it, and it returns to
    /// 0 when the chain ends or fails.
    /// </summary>
    private int second = 0;
    /// <summary>
    /// Texture file names (jpg, png, tga) found in the cache folder by GetFileName and pruned by
    /// ContrastPicture.
    /// </summary>
    private List<string> imageList = new List<string>();
    /// <summary>
    /// Changed style thumbnails keyed 0..n-1, so UpLoadTx can walk them in order using second.
    /// </summary>
    private Dictionary<int, Texture2DInfo> idList = new Dictionary<int, Texture2DInfo>();
    /// <summary>
    /// Non-image file names, plus the kept images, that end up as the Files list in
    /// MaterialInfo.json and later as the manager's fileList.
    /// </summary>
    private List<string> Md5List = new List<string>();
    /// <summary>
    /// Passed to AddPersonalGoods. The upload paths set it to 0 when there is no Model folder to
    /// zip.
    /// </summary>
    private int isPack = 1;
    private Scrollbar slide;
    private ModelInfo model = new ModelInfo();
    /// <summary>
    /// Name of the cache subfolder for this item: "Model" for a new item, otherwise the item id.
    /// UploadSucced switches it to the new id.
    /// </summary>
    private string strModel;
    /// <summary>
    /// Used as a set of texture names referenced by any material; key and value are the same
    /// string.
    /// </summary>
    private Dictionary<string, string> matTexture = new Dictionary<string, string>();
    private Color oldColor;
    /// <summary>
    /// isClick gates the submit button; isFirst becomes true after the first successful submit in
    /// this panel's lifetime.
    /// </summary>
    private bool isClick = true, isFirst = false;
    private GameObject prompt;
    /// <summary>
    /// Takes the shared DTOs from UploadModelManager, so edits made here (Id, Config) are seen by
    /// other users of the manager. A missing Config is created before anything reads
    /// addGoodsDto.Config.ModelType.
    /// </summary>
    private void Awake()
    {
        materialDto = Singleton<UploadModelManager>.Instance.materialDto;
        addGoodsDto = Singleton<UploadModelManager>.Instance.personalGoodsDetail;
        if(addGoodsDto.Config == null)
            addGoodsDto.Config = new ModelConfig();
        // An Id of -1 marks an item not yet saved on the server, so its files live in the "Model"
        // cache folder.
        if (addGoodsDto.Id.Equals(-1))
        {
            strModel = "Model";
        }
        else {
            strModel = addGoodsDto.Id.ToString();
        }
        infoNameTx = transform.Find("infoNameTx").GetComponent<Text>();
        fileSizeTx = transform.Find("fileSizeTx").GetComponent<Text>();
        infoSizeTx = transform.Find("infoSizeTx").GetComponent<Text>();
        infoBrandTx = transform.Find("infoBrandTx").GetComponent<Text>();
        stylePriceTx = transform.Find("stylePriceTx").GetComponent<Text>();
        slide = transform.Find("Scrollbar").GetComponent<Scrollbar>();
        // The scrollbar size doubles as the upload progress bar, from 0 to 1.
        slide.size = 0f;
        prompt = transform.Find("Prompt").gameObject;
        prompt.SetActive(false);
        infoJurisdictionTx = transform.Find("infoJurisdictionTx").GetComponent<Text>();
        infoClassificationTx = transform.Find("infoClassificationTx").GetComponent<Text>();
        infoTagTx = transform.Find("infoTagTx").GetComponent<Text>();
        styleNameTx = transform.Find("styleNameTx").GetComponent<Text>();
        styleTx = transform.Find("styleTx").GetComponent<Text>();
        styleToneTx = transform.Find("styleToneTx").GetComponent<Text>();
        styleSkuTx = transform.Find("styleSkuTx").GetComponent<Text>();

        SpeedTx = transform.Find("SpeedTx").GetComponent<Text>();
        SpeedTx.text = "0%";
        SubmitBtn = transform.Find("Submit").gameObject;
        oldColor = SubmitBtn.GetComponent<Image>().color;
        StyleGrid = transform.Find("Styles/Grid");
        StyleBtn = transform.Find("Style").gameObject;

        // Listeners are registered once here and the event listener is removed in OnDestroy, so
        // they persist across disable and enable.
        AddListeren();
    }
    /// <summary>
    /// Scales a stored dimension by the configured unit factor and divides by 100. For example, a
    /// factor of 10 and a length of 250 give 250 * 10 / 100 = 25.
    /// </summary>
    private float GetSize(int value)
    {
        float sizeValue = value * ConfigHelper.Unit.Factor / 100;
        return sizeValue;
    }
    /// <summary>
    /// Called on every enable, so the labels reflect the manager's current category, tags, brand
    /// and style.
    /// </summary>
    private void ShowInfo()
    {
        infoNameTx.text = addGoodsDto.Name.CutString(20, true);
        // Access level 3 shows the public label; any other value shows the confidential label.
        if (addGoodsDto.AccessLevel.Equals(3))
        {
            infoJurisdictionTx.text = "公开";
        }
        else
        {
            infoJurisdictionTx.text = "保密";
        }
        infoClassificationTx.text = Singleton<UploadModelManager>.Instance.selectedTx;
        infoTagTx.text = Singleton<UploadModelManager>.Instance.tags;
        infoBrandTx.text = Singleton<UploadModelManager>.Instance.BrandName;
        infoSizeTx.text = GetSize(addGoodsDto.Length).ToString() + "*" + GetSize(addGoodsDto.Width).ToString() + "*" + GetSize(addGoodsDto.Height).ToString() + " " + ConfigHelper.Unit.Unit;
        // The size shown is the whole cache folder for this item, counted recursively. 1048576 is
        // 1024 * 1024, so 3,145,728 bytes prints as "3.00M".
        if (Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + strModel)) {
            DirectoryInfo folder = new DirectoryInfo(MJPath.TemporaryCacheFilePath + "/" + strModel);
            float length = DirectorySize(folder);
            fileSizeTx.text = (length / 1048576f).ToString("f2") + "M";
        }
        else
            fileSizeTx.text = "0M";

        // With no styles the style labels are blanked and the method returns early, so the
        // oldFactor assignment below is skipped.
        if (materialDto.Styles == null)
        {
            styleNameTx.text = string.Empty;
            styleTx.text =string.Empty;
            stylePriceTx.text = string.Empty;
            styleToneTx.text = string.Empty;
            styleSkuTx.text = string.Empty;
            return;
        }
        // Only the key equal to the manager's StyleId fills the labels. If no key matches, the
        // labels keep their previous text.
        foreach (var index in materialDto.Styles.Keys)
        {
            if (index.Equals(Singleton<UploadModelManager>.Instance.StyleId))
            {
                styleNameTx.text = materialDto.Styles[index].Name;
                var style = ConfigHelper.Category.Styles.Find(x => x.Id.Equals(materialDto.Styles[index].StyleTypeId));
                if (style != null)
                {
                    styleTx.text = style.Name;
                }
                else
                {
                    styleTx.text = string.Empty;
                }
                var colorType = ConfigHelper.Category.Colors.Find(x => x.Id.Equals(materialDto.Styles[index].ColorTypeId));
                if (colorType != null)
                {
                    styleToneTx.text = colorType.Name;
                }
                else
                {
                    styleToneTx.text = string.Empty;
                }
                styleSkuTx.text = materialDto.Styles[index].SKU;
                // Prices are shown with the yuan suffix appended to the raw number.
                stylePriceTx.text = materialDto.Styles[index].Price.ToString() + "元";
            }
        }
        // Remembers the factor the size text was built with.
        oldFactor = ConfigHelper.Unit.Factor;
    }
    /// <summary>
    /// Sums file lengths in bytes for the folder and, through recursion, every subfolder.
    /// </summary>
    long DirectorySize(DirectoryInfo df)
    {
        long dfsize = 0;
        FileInfo[] fileinfo = df.GetFiles();
        foreach (FileInfo info in fileinfo)
        {
            dfsize += info.Length;
        }

        DirectoryInfo[] dinfo = df.GetDirectories();
        foreach (DirectoryInfo path in dinfo)
        {
            dfsize += DirectorySize(path);
        }

        return dfsize;
    }
    /// <summary>
    /// Clearing the joined name list makes each enable rebuild it from a fresh scan.
    /// </summary>
    private void OnDisable()
    {
        fileNameList = string.Empty;
    }
    /// <summary>
    /// Reuses child buttons already under the grid and instantiates new ones from the Style
    /// template while there are more styles than children. Each button is named after its style
    /// key, and StyleBtnClick reads that name back as the id.
    /// </summary>
    void InitList()
    {
        int index = 0;
        foreach (var item in materialDto.Styles.Keys)
        {
            GameObject g;
            if (materialDto.Styles.Count > StyleGrid.childCount)
            {
                g = Instantiate(StyleBtn);
                g.transform.SetParent(StyleGrid);
                g.transform.localScale = Vector3.one;
                g.transform.localPosition = Vector3.zero;
            }
            else
            {
                g = StyleGrid.GetChild(index).gameObject;
            }
            g.name = item.ToString();
            index++;
            // Styles without a rendered thumbnail in styleTexList keep whatever texture the button
            // already had.
            if (Singleton<UploadModelManager>.Instance.styleTexList.ContainsKey(item))
            {
                Texture2D t = Singleton<UploadModelManager>.Instance.styleTexList[item].Tex;
                g.GetComponent<RawImage>().texture = t;
            }
            // Checking for an existing UIClickListener keeps a reused button from getting the
            // handler a second time on later enables.
            if (g.GetComponent<UIClickListener>() == null)
            {
                UIClickListener.Get(g).ClickHandler += StyleBtnClick;
            }
        }
        RectTransform recTf = StyleGrid.GetComponent<RectTransform>();
        // Each button is given 128 units of width, so 4 styles make the grid 512 wide for
        // scrolling.
        recTf.sizeDelta = new Vector2(128 * materialDto.Styles.Count, recTf.sizeDelta.y);
    }
    void StyleBtnClick(GameObject obj)
    {
        string styleId = obj.name;
        StyleSwitch(styleId);
    }
    /// <summary>
    /// Records the chosen style in the manager, applies its materials to the shared model, then
    /// fills the labels the same way ShowInfo does. The id must be a key of materialDto.Styles, or
    /// the indexer throws.
    /// </summary>
    void StyleSwitch(string id)
    {
        Singleton<UploadModelManager>.Instance.StyleId = id;
        AssignMaterial.MatToModel(Singleton<UploadModelManager>.Instance.model.transform, materialDto.Styles[id], Singleton<UploadModelManager>.Instance.Tex, Singleton<UploadModelManager>.Instance.myMats, () => { }, 11, false);
        styleNameTx.text = materialDto.Styles[id].Name;
        var style = ConfigHelper.Category.Styles.Find(x => x.Id.Equals(materialDto.Styles[id].StyleTypeId));
        if (style != null)
        {
            styleTx.text = style.Name;
        }
        else
        {
            styleTx.text = string.Empty;
        }
        var colorType = ConfigHelper.Category.Colors.Find(x => x.Id.Equals(materialDto.Styles[id].ColorTypeId));
        if (colorType != null)
        {
            styleToneTx.text = colorType.Name;
        }
        else
        {
            styleToneTx.text = string.Empty;
        }
        styleSkuTx.text = materialDto.Styles[id].SKU;
        stylePriceTx.text = materialDto.Styles[id].Price.ToString() + "元";
    }
    void AddListeren()
    {
        UIClickListener.Get(SubmitBtn).ClickHandler += SubmitBtnClick;
        EventDispatcher.AddListener(MyEventType.SwitchUnit, SwitchUnit);
    }
    /// <summary>
    /// Raised through EventDispatcher whenever the unit changes, and can fire while the panel is
    /// disabled.
    /// </summary>
    void SwitchUnit()
    {
        // Rebuilds the size text. GetSize already applies the current unit factor.
        infoSizeTx.text = GetSize(addGoodsDto.Length).ToString() + "*" + GetSize(addGoodsDto.Width).ToString() + "*" + GetSize(addGoodsDto.Height).ToString() + " " + ConfigHelper.Unit.Unit;
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
    }
    /// <summary>
    /// The order matters. GetFileName fills imageList and Md5List, ContrastPicture prunes them and
    /// may stage new files, and SaveMatJson then writes Md5List as Files. Without styles, none of
    /// the file work runs.
    /// </summary>
    void OnEnable()
    {
        isClick = true;
        SetClick(isClick);
        ShowInfo();
        if (materialDto.Styles == null)
        {
            return;
        }
        // ModelInfo.json is written only for a new obj-based model of ModelType 0. It goes into
        // the "Model" folder, so it is zipped with the package.
        if (strModel == "Model" && Singleton<UploadModelManager>.Instance.FbxInfo.isObj) {
            if(addGoodsDto.Config.ModelType.Equals(0))
                SaveModelJson();
        }
            
        GetFileName();
        ContrastPicture();
        SaveMatJson();
        InitList();
    }
    /// <summary>
    /// Only tints the button; the actual blocking is done by the isClick check in SubmitBtnClick.
    /// </summary>
    void SetClick(bool key)
    {
        Image image = SubmitBtn.GetComponent<Image>();
        if (key)
        {
            image.color = oldColor;
        }
        else
        {
            image.color = Color.gray;
        }
    }
    /// <summary>
    /// Refuses to submit until every style has a thumbnail, and offers to jump to style rendering
    /// instead. isClick is cleared before uploading so repeated clicks are ignored. Only
    /// UploadSucced or a later OnEnable turns it back on.
    /// </summary>
    void SubmitBtnClick(GameObject obj)
    {
        if (!isClick)
        {
            return;
        }
        else {
            if (materialDto.Styles == null)
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Set_Style_Effect);
                return;
            }
            if (Singleton<UploadModelManager>.Instance.styleTexList.Count < materialDto.Styles.Count) {
                MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Before_Saving_Upload_Image, MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, styleAction);
                return;
            }
            isClick = false;
            SetClick(isClick);
            // An edit entry of 1 means the first submit goes through the copy path. After a
            // success isFirst is set, so later submits use UpLoadModel.
            if (Singleton<UploadModelManager>.Instance.EditEntry.Equals(1) && !isFirst)
            {
                UpLoadCopyModel();
            }
            else
            {
                UpLoadModel();
            }
        }
    }
    /// <summary>
    /// Copy path. It zips the "Model" folder when it exists; otherwise it sends null bytes with
    /// isPack 0 and shows full progress at once. Unlike UpLoadModel, AssetsDir goes in the fifth
    /// argument of UploadGoodsAssets and the fourth is empty.
    /// </summary>
    void UpLoadCopyModel()
    {
        byte[] bytes=null;
        string ZipPath = string.Empty;
        if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
        {
            isPack = 0;
            slide.size = 1;
            SpeedTx.text = "100%";
        }
        else
        {
            ZipUtility.CreateZip(MJPath.TemporaryCacheFilePath + "/" + "Model", MJPath.TemporaryCacheFilePath + "/" + "Model" + ".zip");
            ZipPath = MJPath.TemporaryCacheFilePath + "/" + "Model" + ".zip";
            bytes = File.ReadAllBytes(ZipPath);
            string path = MJPath.TemporaryCacheFilePath + "Model";
            if (Directory.Exists(path))
            {
                DirectoryInfo tempFilePath = new DirectoryInfo(path);
                FileInfo[] fileInfo = tempFilePath.GetFiles("*", SearchOption.AllDirectories);
                for (int i = 0; i < fileInfo.Length; i++)
                {
                    File.Delete(path + "/" + fileInfo[i].Name);
                }
                Directory.Delete(path);
            }
            // Maps the upload fraction to the bar and a truncated percentage, so 0.473 shows as
            // 47%.
            APIHelper.ProgressAction((upload, download) =>
            {
                slide.size = upload;
                SpeedTx.text = ((int)(upload * 100)).ToString() + "%";
            });
        }
        
        APIHelper.UploadGoodsAssets(ConfigHelper.WebConfig.AssetPath, bytes, fileNameList, string.Empty, Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir, (r, s) =>
        {
            // Only a zero status continues the chain. On failure the button stays disabled until
            // the panel is enabled again.
            if (s == 0)
            {
                if (File.Exists(ZipPath))
                    File.Delete(ZipPath);
                zipPath = r.Link;
                ImageUpLoad();
            }
        });
    }
    /// <summary>
    /// For a saved item, the "Model" folder holds only the files that ContrastPicture found new. If
    /// it is absent, nothing is uploaded and the existing AssetsDir is reused as the link. For a
    /// new item, the whole "Model" folder is the package.
    /// </summary>
    void UpLoadModel()
    {
        string ZipPath;
        if (strModel != "Model")
        {
            if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
            {
                isPack = 0;
                if (!string.IsNullOrEmpty(Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir))
                {
                    zipPath = Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir;
                }
                ImageUpLoad();
                slide.size = 1;
                SpeedTx.text = "100%";
                return;
            }
            ZipUtility.CreateZip(MJPath.TemporaryCacheFilePath + "/" + "Model", MJPath.TemporaryCacheFilePath + "/" + "Model" + ".zip");
            ZipPath = MJPath.TemporaryCacheFilePath + "/" + "Model" + ".zip";
            string path = MJPath.TemporaryCacheFilePath + "Model";
            if (Directory.Exists(path))
            {
                DirectoryInfo tempFilePath = new DirectoryInfo(path);
                FileInfo[] fileInfo = tempFilePath.GetFiles("*", SearchOption.AllDirectories);
                for (int i = 0; i < fileInfo.Length; i++)
                {
                    File.Delete(path + "/" + fileInfo[i].Name);
                }
                Directory.Delete(path);
            }
        }
        else
        {
            if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
            {
                isPack = 0;
                if (!string.IsNullOrEmpty(Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir))
                {
                    zipPath = Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir;
                }
                ImageUpLoad();
                slide.size = 1;
                SpeedTx.text = "100%";
                return;
            }
            ZipUtility.CreateZip(MJPath.TemporaryCacheFilePath + "/" + strModel, MJPath.TemporaryCacheFilePath + "/" + strModel + ".zip");
            ZipPath = MJPath.TemporaryCacheFilePath + "/" + strModel + ".zip";
        }
        byte[] bytes = File.ReadAllBytes(ZipPath);
        // A null AssetsDir is replaced with an empty string before it is passed to the upload
        // call.
        if (Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir == null)
        {
            Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir = string.Empty;
        }
        APIHelper.ProgressAction((upload, download) =>
        {
            slide.size = upload;
            SpeedTx.text = ((int)(upload * 100)).ToString() + "%";
        });
        APIHelper.UploadGoodsAssets(ConfigHelper.WebConfig.AssetPath, bytes, fileNameList, Singleton<UploadModelManager>.Instance.personalGoodsDetail.AssetsDir, string.Empty, (r, s) =>
        {
            if (s == 0)
            {
                // The local zip is removed only after a successful upload; the returned link
                // becomes zipPath for AddGoods.
                File.Delete(ZipPath);
                zipPath = r.Link;
                ImageUpLoad();
            }
        });
    }
    /// <summary>
    /// Collects the thumbnails flagged IsUpdata into idList, indexed from 0. It also stamps each
    /// entry with its style key, which UpLoadTx uses to find the style whose Thumb to set. With
    /// nothing changed it goes straight to AddGoods.
    /// </summary>
    void ImageUpLoad()
    {
        int index = 0;
        foreach (var item in Singleton<UploadModelManager>.Instance.styleTexList.Keys)
        {
            if (Singleton<UploadModelManager>.Instance.styleTexList[item].IsUpdata)
            {
                // The ContainsKey check leaves an index that is already filled untouched instead
                // of throwing on Add.
                if (!idList.ContainsKey(index))
                    idList.Add(index, Singleton<UploadModelManager>.Instance.styleTexList[item]);
                Singleton<UploadModelManager>.Instance.styleTexList[item].Name = item;
                index++;
            }
        }
        if (idList.Count == 0)
        {
            AddGoods(zipPath);
        }
        else {
            UpLoadTx(idList[second]);
        }
    }
    /// <summary>
    /// Confirm action of the missing-thumbnail prompt: asks the rendering flow to open the Style
    /// step.
    /// </summary>
    void styleAction()
    {
        EventDispatcher.TriggerEvent<string>(ModelEventType.GoRendering, "Style");
    }
    /// <summary>
    /// Builds the style list sent with the record; Name and SKU are copied only when they are
    /// non-empty. It reads back the MaterialInfo.json that SaveMatJson wrote on enable, so that
    /// file must exist by now.
    /// </summary>
    void AddGoods(string path)
    {
        List<GoodsStyle> goodsStyle = new List<GoodsStyle>();
        foreach (var item in materialDto.Styles.Keys)
        {
            GoodsStyle goods = new GoodsStyle();
            goods.Id = materialDto.Styles[item].Id;
            if (!string.IsNullOrEmpty(materialDto.Styles[item].Name))
            {
                goods.Name = materialDto.Styles[item].Name;
            }
            if (!string.IsNullOrEmpty(materialDto.Styles[item].SKU))
            {
                goods.SKU = materialDto.Styles[item].SKU;
            }
            goods.Parts = materialDto.Styles[item].Parts;
            goods.Price = materialDto.Styles[item].Price;
            goods.StyleTypeId = materialDto.Styles[item].StyleTypeId;
            goods.ColorTypeId = materialDto.Styles[item].ColorTypeId;
            goods.Thumb = materialDto.Styles[item].Thumb;
            goodsStyle.Add(goods);
        }
        int length = addGoodsDto.Length, width = addGoodsDto.Width;
        // For mould types "MD" and "CK", length and width are swapped before sending. addGoodsDto
        // keeps its own values.
        if (Singleton<UploadModelManager>.Instance.mouldType.Equals("MD") || Singleton<UploadModelManager>.Instance.mouldType.Equals("CK"))
        {
            int num = length;
            length = width;
            width = num;
        }
        string MaterialJsonDto = MJLitJson.JsonMapper.ToJson(goodsStyle);
        string materialPath = MJPath.TemporaryCacheFilePath + "/MaterialInfo.json";
        byte[] matbytes = File.ReadAllBytes(materialPath);
        APIHelper.DoWaiting();
        int goodId = -1;
        // On the copy path the source id goes out as goodId and FbxInfo.id is set to -1, so the
        // record is created as a new item.
        if (Singleton<UploadModelManager>.Instance.EditEntry.Equals(1) && !isFirst)
        {
            goodId = Singleton<UploadModelManager>.Instance.FbxInfo.id;
            Singleton<UploadModelManager>.Instance.FbxInfo.id = -1;
        }
        APIHelper.AddPersonalGoods(Singleton<UploadModelManager>.Instance.FbxInfo.id, addGoodsDto.Name, addGoodsDto.Category, length, width, addGoodsDto.Height, addGoodsDto.BrandId, addGoodsDto.Tags, addGoodsDto.AccessLevel, isPack, MaterialJsonDto, matbytes, zipPath, goodId, addGoodsDto.AllowCopying, (r, s) =>
        {
            if (s == 0)
            {
                // This check runs before UploadSucced overwrites FbxInfo.id. While the id is still
                // -1, the initial materials stored under "-1" are re-registered under the new
                // record id.
                if (Singleton<UploadModelManager>.Instance.InitialMat.ContainsKey("-1")&&Singleton<UploadModelManager>.Instance.FbxInfo.id.Equals(-1))
                {
                    Singleton<UploadModelManager>.Instance.InitialMat.Remove("-1");
                    Singleton<UploadModelManager>.Instance.GetInitialMat(r.Id.ToString(), Singleton<UploadModelManager>.Instance.model.transform);
                }
                UploadSucced(r);
                imageList.Clear();
            }
        });
    }
    /// <summary>
    /// Clearing IsUpdata means the next submit re-uploads only thumbnails changed after this point.
    /// </summary>
    void UploadSucced(RecordId r)
    {
        foreach (var item in Singleton<UploadModelManager>.Instance.styleTexList.Keys)
        {
            Singleton<UploadModelManager>.Instance.styleTexList[item].IsUpdata = false;
        }
        // fileList becomes the server-side file set for the next comparison in ContrastPicture,
        // taken from Md5List, the Files entry that went up with this submit.
        string[] texs = Md5List.ToArray();
        if (Singleton<UploadModelManager>.Instance.fileList == null)
            Singleton<UploadModelManager>.Instance.fileList = new List<string>();
        else
            Singleton<UploadModelManager>.Instance.fileList.Clear();
        for (int i = 0; i < texs.Length; i++)
        {
            Singleton<UploadModelManager>.Instance.fileList.Add(texs[i]);
        }
        // Stores the new id in the DTO and the manager. Setting isFirst sends later submits down
        // the normal update path.
        Singleton<UploadModelManager>.Instance.isClose = true;
        addGoodsDto.Id = r.Id;
        Singleton<UploadModelManager>.Instance.FbxInfo.id = r.Id;
        isFirst = true;
        // Both cache folders are deleted, and strModel then points at the id folder, so the next
        // enable scans that folder instead of "Model".
        if (Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + strModel))
        {
            DirectoryInfo filePath = new DirectoryInfo(MJPath.TemporaryCacheFilePath + "/" + strModel);
            filePath.Delete(true);
        }
        if (Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + "Model"))
        {
            DirectoryInfo filePath = new DirectoryInfo(MJPath.TemporaryCacheFilePath + "/" + "Model");
            filePath.Delete(true);
        }
        strModel = r.Id.ToString();
        // In edit mode, shows the prompt and attaches an EditPollingState to the UI root to poll
        // the new record by id.
        if (Singleton<UploadModelManager>.Instance.isEdit) {
            prompt.SetActive(true);
            EditPollingState eps = Singleton<UIManager>.Instance.uiRoot.gameObject.AddComponent<EditPollingState>();
            eps.PollingState(r.Id);
        }
        isClick = true;
        SetClick(isClick);
    }
    /// <summary>
    /// First drops every cached image whose name before the first dot is not a texture referenced
    /// by any material: it deletes the file and removes it from imageList and the server list. For
    /// a saved item, any kept file missing from the server list is copied into "Model" for upload
    /// and added to that list. The server list then becomes Md5List and fileNameList.
    /// </summary>
    void ContrastPicture()
    {
        List<string> chartletList = Singleton<UploadModelManager>.Instance.fileList;
        matTexture.Clear();
        GetImageName();
        // Walks backwards so that removing an entry does not shift the indexes still to be
        // visited. For example, "wood.png" is kept only if some material names "wood".
        for (int i = imageList.Count - 1; i > -1; i--)
        {
            if (!matTexture.ContainsKey(imageList[i].Split('.')[0]))
            {
                if (chartletList != null)
                {
                    for (int j = 0; j < chartletList.Count; j++)
                    {
                        if (imageList[i].Split('.')[0].Equals(chartletList[j]))
                        {
                            chartletList.Remove(chartletList[j]);
                        }
                    }
                }
                File.Delete(MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + imageList[i]);
                imageList.Remove(imageList[i]);
            }
        }

        // Md5List already holds the non-image names from GetFileName; the surviving images are
        // appended here.
        Md5List.AddRange(imageList);
        if (strModel != "Model")
        {
            for (int i = 0; i < Md5List.Count; i++)
            {
                if (chartletList != null)
                {
                    for (int j = 0; j < chartletList.Count; j++)
                    {
                        if (Md5List[i].Equals(chartletList[j]))
                        {
                            break;
                        }
                        // A name counts as new only when the scan reaches the last server entry
                        // without a match.
                        if (j.Equals(chartletList.Count - 1))
                        {
                            if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + "Model"))
                            {
                                Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/" + "Model");
                            }
                            if (File.Exists(MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + Md5List[i]))
                            {
                                File.Copy(MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + Md5List[i], MJPath.TemporaryCacheFilePath + "/" + "Model" + "/" + Md5List[i], true);
                            }
                            chartletList.Add(Md5List[i]);
                        }
                    }
                }
            }
            // Drops server image entries that no material references. The test is a substring
            // match on jpg, png or tga in the lowercased name.
            for (int i = chartletList.Count - 1; i > -1; i--)
            {
                string str = chartletList[i].ToLower();
                if (str.Contains("jpg") || str.Contains("png") || str.Contains("tga"))
                {
                    if (!matTexture.ContainsKey(str.Split('.')[0]))
                    {
                        chartletList.Remove(chartletList[i]);
                    }
                }
            }
            Md5List = new List<string>(chartletList);
            if (chartletList.Count > 0)
            {
                // The final list is joined with underscores, so ["a.fbx", "b.png"] becomes
                // "a.fbx_b.png".
                fileNameList = chartletList[0];
                for (int i = 1; i < chartletList.Count; i++)
                {
                    fileNameList = fileNameList + "_" + chartletList[i];
                }
            }
        }

    }
    /// <summary>
    /// Gathers every texture name used by any material of any style into matTexture, for
    /// ContrastPicture to test against.
    /// </summary>
    void GetImageName()
    {
        foreach (var item in materialDto.Styles.Values)
        {
            foreach (var material in item.Materials)
            {
                AddImageName(material.BumpMap);
                AddImageName(material.DetailAlbedoMap);
                AddImageName(material.DetailNormalMap);
                AddImageName(material.EmissionMap);
                AddImageName(material.MetallicGlossMap);
                AddImageName(material.OcclusionMap);
                AddImageName(material.ParallaxMap);
                AddImageName(material.SpecGlossMap);
                AddImageName(material.MainTex);
            }
        }
    }
    /// <summary>
    /// Skips null or empty names and duplicates, so each texture name appears once.
    /// </summary>
    void AddImageName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (matTexture.ContainsKey(name))
        {
            return;
        }
        matTexture.Add(name, name);
    }
    /// <summary>
    /// Written to the cache root, not into the zipped folder, and uploaded separately as bytes by
    /// AddGoods. Files is taken from Md5List, so ContrastPicture must have run first.
    /// </summary>
    public void SaveMatJson()
    {
        MaterialInfoDto materialInfoDto = new MaterialInfoDto();
        materialInfoDto.Styles = new List<StyleMatList>();
        foreach (var item in materialDto.Styles.Values)
        {
            StyleMatList  styleMatList= new StyleMatList();
            styleMatList.Id = item.Id;
            styleMatList.Materials = item.Materials;
            materialInfoDto.Styles.Add(styleMatList);
        }

        materialInfoDto.Files = Md5List;
        materialInfoDto.Center = Singleton<UploadModelManager>.Instance.attachPlane.transform.position;
        materialInfoDto.Rotation = Singleton<UploadModelManager>.Instance.model.transform.eulerAngles;
        materialInfoDto.IntSize = Singleton<UploadModelManager>.Instance.IntSize;
        materialInfoDto.ModelType = addGoodsDto.Config.ModelType;
        if (addGoodsDto.Config != null) {
            materialInfoDto.InteractionElementType = addGoodsDto.Config.InteractionElementType;
            materialInfoDto.InteractionElementInfo = addGoodsDto.Config.InteractionElementInfo;
        }
        // Model render type stores the manager's modelSize; otherwise the model's local scale is
        // stored.
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            materialInfoDto.Size = Singleton<UploadModelManager>.Instance.modelSize;
        }
        else
        {
            materialInfoDto.Size = Singleton<UploadModelManager>.Instance.model.transform.localScale;
        }
        string materialInfoJson = MJLitJson.JsonMapper.ToJson(materialInfoDto);
        string filePath = MJPath.TemporaryCacheFilePath + "/";
        string jsonPath = filePath + "MaterialInfo.json";
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
        File.WriteAllText(jsonPath, materialInfoJson, System.Text.Encoding.UTF8);
    }
    /// <summary>
    /// Rebuilds both lists from all files under the item's cache folder, including subfolders,
    /// using bare file names. .meta files are skipped, and extensions are compared in lower case
    /// but the names are stored as found. Every other file name is also joined with underscores
    /// into fileNameList.
    /// </summary>
    void GetFileName()
    {
        Md5List.Clear();
        imageList.Clear();
        string path = MJPath.TemporaryCacheFilePath + "/" + strModel;
        if (Directory.Exists(path))
        {
            DirectoryInfo tempFilePath = new DirectoryInfo(path);
            FileInfo[] fileInfo = tempFilePath.GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < fileInfo.Length; i++)
            {
                string name = fileInfo[i].Name.ToLower();
                if (name.EndsWith(".meta"))
                {
                    continue;
                }
                else if (name.EndsWith(".jpg") || name.EndsWith(".png") || name.EndsWith(".tga"))
                {
                    imageList.Add(fileInfo[i].Name);
                }
                else {
                    Md5List.Add(fileInfo[i].Name);
                }
                if (i == 0)
                {                    
                    fileNameList =  fileInfo[i].Name;
                }
                else
                {
                    fileNameList = fileNameList + "_" + fileInfo[i].Name;
                }
            }
        }
    }
    /// <summary>
    /// Uploads one thumbnail as PNG-encoded bytes, then calls itself for the next index from the
    /// callback, so the uploads run one at a time. With 3 thumbnails, second reaches 1, 2, then 3,
    /// which equals the count and triggers AddGoods.
    /// </summary>
    void UpLoadTx(Texture2DInfo texinfo)
    {
        byte[] fileBytes = texinfo.Tex.EncodeToPNG();
        APIHelper.UploadFile(fileBytes, "jpg", (r, s) =>
         {
             second++;
             if (s == 0)
             {
                 materialDto.Styles[texinfo.Name].Thumb = r.Link;
                 if (second.Equals(idList.Count))
                 {
                     second = 0;
                     idList.Clear();
                     AddGoods(zipPath);
                 }
                 else
                 {
                     UpLoadTx(idList[second]);
                 }

             }
             else
             {
                 second = 0;
                 idList.Clear();
             }
         });
    }
    /// <summary>
    /// Captures the model's placement, rotation, size and render type with Unity's JsonUtility. The
    /// file goes into the item's own cache folder, so it is zipped with the package.
    /// </summary>
    public void SaveModelJson()
    {
        model.Center = Singleton<UploadModelManager>.Instance.attachPlane.transform.position;
        model.Rotation = Singleton<UploadModelManager>.Instance.model.transform.eulerAngles;
        model.IntSize = Singleton<UploadModelManager>.Instance.IntSize;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Model))
        {
            model.ModelSize = Singleton<UploadModelManager>.Instance.modelSize;
        }
        else
        {
            model.ModelSize = Singleton<UploadModelManager>.Instance.model.transform.localScale;
        }
        model.renderType = (int)Singleton<UploadModelManager>.Instance.renderType;
        string materialInfoJson =JsonUtility.ToJson(model);
        string filePath = MJPath.TemporaryCacheFilePath + "/" + strModel + "/";
        string jsonPath = filePath + "ModelInfo.json";
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
        File.WriteAllText(jsonPath, materialInfoJson, System.Text.Encoding.UTF8);
    }
    /// <summary>
    /// Assigned only at the end of ShowInfo, which is skipped when there are no styles.
    /// </summary>
    private float oldFactor;
}
