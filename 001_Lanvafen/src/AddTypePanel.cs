/*
 * Drives the Unity panel that edits the materials and per-style settings of an uploaded model.
 * Each style is a GUID-keyed MaterialList in the shared materialDto, and its MaterialInfo entries
 * hold a snapshot of every material found on the model. Awake takes shared dictionaries from
 * UploadModelManager. Start finds the widgets, wires the listeners, then either creates a first
 * style (goods Id -1) or loads the existing ones, builds the material list and selects its first
 * entry. Selecting a material (list click or scene raycast in Update) sets `selected`, fills the
 * widgets through ShowMatInfo and snapshots it through CacheMaterialInfo for Reset; widget
 * handlers then write straight into `selected`, and GetMaterial copies that live state back into
 * the style data before a style is switched, added or the panel is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Ray = UnityEngine.Ray;
using Shader = UnityEngine.Shader;
using Slider = UnityEngine.UI.Slider;

/// <summary>
/// Start looks up its widgets by fixed child paths under this object, so a renamed or moved child
/// makes the matching Find return null and Start throws. Awake needs UploadModelManager.Instance to
/// exist already, because all shared state is read from it there.
/// </summary>
public class AddTypePanel : MonoBehaviour {
    #region Enums
    /// <summary>
    /// Tags the colour swatch that the palette is editing; CacheColorBtn stores it per swatch and
    /// OnPaletteValueChanged switches on it to choose the material property.
    /// </summary>
    enum ColorType {
        None,
        MainColor,
        SpecularColor,
        EmissionColor,
    }

    /// <summary>
    /// CacheMaterialInfo derives this from alpha (below 1 gives Transparent, otherwise Opaque), and
    /// OnAlphaInputChanged compares selectedRenderingMode against it before changing the blend
    /// mode.
    /// </summary>
    enum RenderingMode {
        None,
        Opaque,
        Transparent
    }
    #endregion

    #region Widget fields
    /// <summary>
    /// Template cloned once per texture found in the CommonUsedTexture resources folder by
    /// ShowCommonUsedMat.
    /// </summary>
    private GameObject commonUsedTexture;

    private InputField styleName;
    private InputField SKU;
    private InputField priceInput;
    /// <summary>
    /// Parent of the common-material tiles; ShowCommonUsedMat sets its width to 80 per tile.
    /// </summary>
    private Transform grid;
    /// <summary>
    /// Colour picker panel shared by the three colour swatches; Update hides it on a mouse press
    /// and UnCheck hides it together with the material panel.
    /// </summary>
    private GameObject palette;
    private PaletteSubView paletteSubView;
    /// <summary>
    /// Both this background and metalCheck call OnSpecularCheckClick, which tells them apart by the
    /// GameObject name "SpecularCheck".
    /// </summary>
    private GameObject specularCheckBg;
    private GameObject specularCheck;
    private GameObject resetBtn;
    private InputField alphaInput;
    private Slider alphaSlider;
    private InputField smoothInput;
    private Slider smoothSlider;
    private Slider AoSlider;
    private Image mainColorBtn;
    private InputField mainColorInput;
    /// <summary>
    /// Each upload button has a child named "RawImage" for its preview; SetBtnTexture,
    /// IsDisplayDelect and CloseTextureClick rely on that child, and CloseTextureClick also relies
    /// on the button's GameObject name.
    /// </summary>
    private GameObject uploadMainTexture;
    private Text specularOrMetallicity;
    private Image specularColorBtn;
    private InputField specularInput;
    private GameObject uploadSpecularOrMetallicityTexture;
    private InputField metallicityInput;
    private Slider metallicitySlider;
    private InputField normalInput;
    private GameObject uploadNormalTexture;
    private InputField aoInput;
    private GameObject uploadAOTexture;
    private Image selfLuminusColorBtn;
    private InputField selfLuminusInput;
    private GameObject uploadSelfLuminusTexture;
    private GameObject uploadDetailMainTexture;
    private GameObject uploadDetailNormalTexture;
    private GameObject addBtn;
    private InputField detailNormalInput;
    private InputField mainXTillingInput;
    private InputField mainYTillingInput;
    private InputField mainXOffsetInput;
    private InputField mainYOffsetInput;
    private InputField detailXTillingInput;
    private InputField detailYTillingInput;
    private InputField detailXOffsetInput;
    private InputField detailYOffsetInput;
    #endregion

    /// <summary>
    /// Folder name under MJPath.TemporaryCacheFilePath into which picked and loaded textures are
    /// copied: "Model" for new goods, the goods Id as text when editing.
    /// </summary>
    private string strModel;
    /// <summary>
    /// Key of the current style in materialDto.Styles, moldMatList, styleTexList and styleList; it
    /// is mirrored into UploadModelManager.Instance.StyleId whenever a style is created or clicked.
    /// </summary>
    private string idStyle;
    /// <summary>
    /// True once the current style has a thumbnail; EstablishStyle refuses to create another style
    /// while it is false, and every capture or image pick sets it back to true.
    /// </summary>
    private bool isAdd;
    
    private Transform styleGrid;
    private Transform colorGrid;
    private GameObject progressObj;
    private GameObject infoEditorBtn;
    private GameObject delectStyleBtn;
    private Transform infoEditor;

    /// <summary>
    /// The Material currently edited. It is a shared material taken from the model's renderers, so
    /// every change shows on all meshes that use it. Null until the first selection.
    /// </summary>
    private Material selected;
    /// <summary>
    /// Snapshot taken by CacheMaterialInfo each time a material is shown; the Reset helpers restore
    /// from it.
    /// </summary>
    private MatInfo selectedInitialInfo;
    private RenderingMode selectedRenderingMode;
    private GameObject operatingBtn;
    /// <summary>
    /// Style whose MaterialInfo list AddStyle copies into a new style; StyleBtnClick sets it to the
    /// style being left and AddStyle to the style just created.
    /// </summary>
    private string oldID = string.Empty;
    private Transform Styles;
    private Transform StylesGrid;
    private GameObject StyleImage;
    private Transform renderingPanel;
    private GameObject preservationBtn;
    private GameObject LocalUploadBtn;
    private Transform stylePanle;
    private Transform materialPanel;
    private GameObject renderingImage;
    private GameObject addRenderingBtn;
    private GameObject renderingBtnImage;
    /// <summary>
    /// Style id, then material name, to MeshMatInfo. The Material objects come from the same model
    /// for every style, so styles share them; each style's look lives in its MaterialInfo data,
    /// which AssignMaterial.MatToModel applies on a style switch.
    /// </summary>
    private Dictionary<string, Dictionary<string, MeshMatInfo>> moldMatList = new Dictionary<string, Dictionary<string, MeshMatInfo>>();
    /// <summary>
    /// Texture cache shared with UploadModelManager.Tex, keyed by the file's MD5 text (with "_nor"
    /// appended for normal maps); MatToModel and LoadMatTexture read from it.
    /// </summary>
    private Dictionary<string, Texture2D> listTex;
    /// <summary>
    /// Thumbnail per style id, shared with the manager; each new capture or pick replaces the entry
    /// and marks it with IsUpdata = true.
    /// </summary>
    private Dictionary<string, Texture2DInfo> styleTexList;
    private Transform materialListGrid;
    private GameObject materialObj;
    private GameObject metalCheck;
    private GameObject closeTexture;
    private GameObject oldTextureBtn;
    /// <summary>
    /// Keyed by the swatch GameObject; tells OnPaletteValueChanged which Image, which hex input and
    /// which property the palette colour goes to.
    /// </summary>
    private Dictionary<GameObject, ColorBtnInfo> dicColorBtnInfo = new Dictionary<GameObject, ColorBtnInfo>();
    /// <summary>
    /// Keyed by the upload button; records which texture slot the next picked file is applied to.
    /// </summary>
    private Dictionary<GameObject, UploadTextureInfo> dicUploadBtnInfo = new Dictionary<GameObject, UploadTextureInfo>();
    private PersonalGoodsDetail personalGoodsDetail;
    private MaterialDto materialDto;
    /// <summary>
    /// Keyed by the last '_'-separated part of a common texture's name; the preset material with
    /// the same last part supplies the values.
    /// </summary>
    private Dictionary<string, CommonUsedMaterialInfo> dicCommonUsedMat = new Dictionary<string, CommonUsedMaterialInfo>();
    /// <summary>
    /// Style id to its thumbnail button under StylesGrid.
    /// </summary>
    private Dictionary<string, GameObject> styleList = new Dictionary<string, GameObject>();
    /// <summary>
    /// Material name to its list toggle. Update and MaterialBtnClick only select materials that
    /// have an entry here.
    /// </summary>
    private Dictionary<string, ToggleButton> matsToggle = new Dictionary<string, ToggleButton>();
    private GameObject closeBtn;
    private GameObject leftBtn;
    private GameObject rightBtn;
    public ToggleButton infoToggle;
    /// <summary>
    /// Name of the material whose list toggle is on; empty means no toggle is on.
    /// </summary>
    private string initMat = string.Empty;
    private GameObject oldStyleBtn;
    /// <summary>
    /// Child name to GameObject for the style-category grid; the names are parsed as integers by
    /// StyleGridClick, so they must be numeric.
    /// </summary>
    private Dictionary<string, GameObject> styleItemList = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> colorItemList = new Dictionary<string, GameObject>();
    /// <summary>
    /// Name of the category toggle currently on in each grid, empty when none, so only one toggle
    /// per grid stays on.
    /// </summary>
    private string styleItem = string.Empty;
    private string colorItem = string.Empty;
    /// <summary>
    /// Whether the flashing highlight is on for `selected`; clicking the selected material again in
    /// the scene flips it.
    /// </summary>
    private bool isSelect;
    /// <summary>
    /// Material name to the library or private material last applied to it; GetMaterial writes it
    /// into MatBundle and MatBundleId, then clears it.
    /// </summary>
    private Dictionary<string, MatBundleInfo> matQuote;
    /// <summary>
    /// Each renderer name is appended once per slot holding the material, so a renderer using the
    /// same material in two slots appears twice; GetMaterial stores this list as
    /// MaterialInfo.MeshInfo.
    /// </summary>
    public class MeshMatInfo {
        public Material mat;
        public List<string> meshName;
    } 
    /// <summary>
    /// Material name to the GameObjects rendering it, used only for highlighting. It only grows:
    /// EditModel calls AddMaterialList once per style, so each object is listed once per style.
    /// </summary>
    public Dictionary<string, List<GameObject>> meshList = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Texture slots of one material held by reference; the normal slots are typed Texture2D and
    /// are filled with `as` casts, so a texture of another type is stored as null.
    /// </summary>
    class MaterialTexture {
        public Texture mainTexture;
        public Texture metallicityTexture;
        public Texture specularTexture;
        public Texture2D normalTexture;
        public Texture aoTexture;
        public Texture emissionTexture;
        public Texture detailMainTexture;
        public Texture2D detailNormalTexture;
    }

    /// <summary>
    /// SelectTextureCallback reads textureType, which CacheTextureInfo sets just before the file
    /// dialog opens.
    /// </summary>
    class UploadTextureInfo {
        public Texture texture;
        public TextureType textureType;
        public string texturePath = string.Empty;
    }

    class ColorBtnInfo {
        public Image colorImage;
        public ColorType colorType;
        public InputField colorInput;
    }

    /// <summary>
    /// Values read from one preset material; specular presets keep a colour, metallic ones a
    /// metallic value, and both keep smoothness.
    /// </summary>
    class CommonUsedMaterialInfo {
        public bool isSpecular;
        public float smooth;
        private float metallicity;
        private Color specularColor;

        /// <summary>
        /// Reads as 0 for specular presets whatever was stored, so callers may read it without
        /// checking isSpecular.
        /// </summary>
        public float Metallcity {
            get {
                if (isSpecular) {
                    return 0f;
                }
                return metallicity;
            }
            set {
                metallicity = value;
            }
        }

        /// <summary>
        /// Reads as opaque white for metallic presets.
        /// </summary>
        public Color SpecularColor {
            get {
                if (isSpecular) {
                    return specularColor;
                }
                return new Color(1, 1, 1, 1);
            }
            set {
                specularColor = value;
            }
        }
    }

    /// <summary>
    /// Value copy of every panel setting plus texture references, built by CacheMaterialInfo and
    /// read by the Reset helpers.
    /// </summary>
    class MatInfo {
        public MaterialTexture materialTexture;
        public bool isSpecular;
        public float alphaValue;
        public float smoothValue;
        public Color mainColor;
        public Color specularColor;
        public float metallicity;
        public float normal;
        public float ao;
        public Color emissionColor;
        public RenderingMode renderingMode;
        public float detailNormal;
        public Vector2 mainTilling;
        public Vector2 mainOffset;
        public Vector2 detailTilling;
        public Vector2 detaillOffset;
        /// <summary>
        /// The "firstly" arguments become the main tiling and offset, the "secondary" ones the
        /// detail tiling, offset and normal scale.
        /// </summary>
        public MatInfo(MaterialTexture matTex, bool isSpecular, float alphaValue, float smoothValue, Color baseColor,
                       Color specularColor, float metallicityValue, float normalValue, float aoValue, Color selfLuminusColor,
                       RenderingMode renderingMode,Vector2 firstlyTilling, Vector2 firstlyDisplacement,
                       Vector2 secondaryTilling, Vector2 secondaryDisplacement,float secondaryNormalValue) {
            this.materialTexture = matTex;
            this.isSpecular = isSpecular;
            this.alphaValue = alphaValue;
            this.smoothValue = smoothValue;
            this.mainColor = baseColor;
            this.specularColor = specularColor;
            this.metallicity = metallicityValue;
            this.normal = normalValue;
            this.ao = aoValue;
            this.emissionColor = selfLuminusColor;
            this.renderingMode = renderingMode;
            this.mainTilling = firstlyTilling;
            this.mainOffset = firstlyDisplacement;
            this.detailTilling = secondaryTilling;
            this.detaillOffset = secondaryDisplacement;
            this.detailNormal = secondaryNormalValue;
        }
    }
    /// <summary>
    /// Registers each non-null material slot of every renderer under mouldMeshItem in both meshList
    /// and modelMats. GetComponentsInChildren is called without includeInactive, so inactive
    /// children are skipped. Entries are keyed by material name, so two distinct materials with the
    /// same name share the entry made for the first one; for example two renderers each with a
    /// material named "Wood" add both renderer names under one key.
    /// </summary>
    public void AddMaterialList(Dictionary<string, MeshMatInfo> modelMats, Transform mouldMeshItem) {
        var renderers = mouldMeshItem.GetComponentsInChildren<Renderer>();
        foreach (var item in renderers) {
            // sharedMaterials gives the materials the renderer shares, so later edits through
            // `selected` change every renderer using them.
            Material[] meshMats = item.sharedMaterials;

            if (meshMats == null) {
                continue;
            }

            if (meshMats.Length.Equals(0)) {
                continue;
            }

            // Empty slots are skipped, so a renderer with slots [A, null, B] registers A and B
            // only.
            for (int j = 0; j < meshMats.Length; j++) {
                if (meshMats[j] == null) {
                    continue;
                }

                // The material name is the key everywhere in this class, including the list
                // buttons and MaterialInfo.Name.
                string matName = meshMats[j].name;
                if (!meshList.ContainsKey(matName)) {
                    List<GameObject> list = new List<GameObject>();
                    list.Add(item.gameObject);
                    meshList.Add(matName, list);
                } else {
                    meshList[matName].Add(item.gameObject);
                }

                // The MeshMatInfo keeps the first Material met with this name; later ones only add
                // mesh names.
                if (modelMats.ContainsKey(matName)) {
                    modelMats[matName].meshName.Add(item.name);
                } else {
                    MeshMatInfo mat = new MeshMatInfo();
                    mat.meshName = new List<string>();
                    mat.meshName.Add(item.name);
                    mat.mat = meshMats[j];
                    modelMats.Add(matName, mat);
                }
            }
        }
    }

    /// <summary>
    /// Turns flashing on for every object using matName and off for every object using oldName;
    /// pass an empty string to skip either half. If matName is given but not in meshList, the
    /// method returns before the oldName half runs.
    /// </summary>
    private void SetHighlight(string matName, string oldName = null) {
        if (meshList == null) {
            return;
        }

        // The same two steps repeat for oldName below, with FlashingOff and a disabled component.
        if (!string.IsNullOrEmpty(matName)) {
            if (!meshList.ContainsKey(matName)) {
                return;
            }
            for (int i = 0; i < meshList[matName].Count; i++) {
                GameObject item = meshList[matName][i];
                // Stops at the first destroyed object, so objects listed after it are not changed.
                if (item == null) {
                    break;
                }

                var highlight = item.GetComponent<HighlightableObject>();
                if (highlight == null) {
                    // The highlight component is added on first use and kept afterwards, only
                    // enabled and disabled.
                    highlight = item.AddComponent<HighlightableObject>();
                }

                // Channels are written on a 0–255 scale and divided by 255, giving (1, about
                // 0.235, about 0.039, 1).
                Color initColor = new Color(255f, 60f, 10f, 255f);
                initColor = initColor / 255f;
                highlight.enabled = true;
                highlight.FlashingOn(initColor, initColor);
            }
        }

        // Runs only when the matName half did not return early.
        if (!string.IsNullOrEmpty(oldName)) {
            if (!meshList.ContainsKey(oldName)) {
                return;
            }
            for (int i = 0; i < meshList[oldName].Count; i++) {
                GameObject item = meshList[oldName][i];
                if (item == null) {
                    break;
                }

                var highlight = item.GetComponent<HighlightableObject>();
                if (highlight == null) {
                    highlight = item.AddComponent<HighlightableObject>();
                }

                highlight.FlashingOff();
                highlight.enabled = false;
            }
        }
    }

    /// <summary>
    /// Single-renderer variant of AddMaterialList that reads only the renderer's first shared
    /// material and stores the same entries in meshList and modelData.
    /// </summary>
    public void AddMaterial(MeshRenderer checkItemList, Dictionary<string, MeshMatInfo> modelData) {
        if (checkItemList.sharedMaterial == null) {
            return;
        }

        string matName = checkItemList.sharedMaterial.name;
        if (!meshList.ContainsKey(matName)) {
            List<GameObject> list = new List<GameObject>();
            list.Add(checkItemList.gameObject);
            meshList.Add(matName, list);
        } else {
            meshList[matName].Add(checkItemList.gameObject);
        }

        if (modelData.ContainsKey(matName)) {
            modelData[matName].meshName.Add(checkItemList.name);
        } else {
            MeshMatInfo mat = new MeshMatInfo();
            mat.mat = checkItemList.sharedMaterial;
            mat.meshName = new List<string>();
            mat.meshName.Add(checkItemList.name);
            modelData.Add(matName, mat);
        }
    }

    /// <summary>
    /// Runs before Start and OnEnable. The dictionaries are the manager's own instances, so entries
    /// added here are visible to the manager.
    /// </summary>
    private void Awake() {
        materialDto = UploadModelManager.Instance.materialDto;
        personalGoodsDetail = UploadModelManager.Instance.personalGoodsDetail;
        styleTexList = UploadModelManager.Instance.styleTexList;
        listTex = UploadModelManager.Instance.Tex;
        matQuote = UploadModelManager.Instance.MatQuote;
    }

    /// <summary>
    /// Order matters: the widgets must be found before AddListener wires them, and the style and
    /// material lists must exist before ShowInfoMatsList selects the first material.
    /// </summary>
    void Start() {
        materialPanel = transform.Find("MaterialPanel");
        myMatsPanel = materialPanel.Find("MyModelMat").gameObject;
        progressObj = transform.Find("ModelDownload").gameObject;
        closeBtn = materialPanel.Find("Close").gameObject;
        closeTexture = materialPanel.Find("DelectTextureBtn").gameObject;
        metalCheck = materialPanel.Find("MetalCheck").gameObject;
        materialListGrid = transform.Find("MaterialList/Grid");
        materialObj = materialPanel.Find("Templates/mat_0").gameObject;
        Styles = transform.Find("StylePanle/Styles");
        StylesGrid = Styles.Find("Grid");
        StyleImage = transform.Find("StylePanle/StyleImage_1").gameObject;
        stylePanle = transform.Find("StylePanle");
        leftBtn = stylePanle.Find("leftBtn").gameObject;
        rightBtn = stylePanle.Find("rightBtn").gameObject;
        addBtn = stylePanle.Find("AddBtn").gameObject;
        styleName = stylePanle.Find("InfoEditor/StyleName").GetComponent<InputField>();
        SKU = stylePanle.Find("InfoEditor/SKUInput").GetComponent<InputField>();
        priceInput = stylePanle.Find("InfoEditor/priceInput").GetComponent<InputField>();
        infoEditorBtn = stylePanle.Find("InfoEditorBtn").gameObject;
        infoToggle = infoEditorBtn.transform.Find("DownUpBtn").GetComponent<ToggleButton>();
        delectStyleBtn = stylePanle.Find("DelectStyleBtn").gameObject;
        addRenderingBtn = stylePanle.Find("AddRenderingBtn").gameObject;
        infoEditor = stylePanle.Find("InfoEditor");
        styleGrid = infoEditor.Find("StyleView/Grid");
        colorGrid = infoEditor.Find("ColorView/Grid");
        renderingPanel = transform.Find("RenderingPanel");
        renderingBtnImage = stylePanle.Find("AddRenderingImage").gameObject;
        renderingBtnImage.SetActive(false);
        preservationBtn = transform.Find("RenderingPanel/preservationBtn").gameObject;
        LocalUploadBtn = transform.Find("RenderingPanel/LocalUpload").gameObject;
        renderingImage = transform.parent.Find("RenderingImage").gameObject;
        commonUsedTexture = materialPanel.Find("Templates/Material").gameObject;
        grid = materialPanel.Find("CommonTextureScrollview/Grid");
        Transform advanced = materialPanel.Find("Advanced");
        palette = transform.Find("PalettePanel").gameObject;
        paletteSubView = palette.GetComponent<PaletteSubView>();
        specularCheckBg = materialPanel.Find("SpecularCheck").gameObject;
        specularCheck = specularCheckBg.transform.Find("Check").gameObject;
        resetBtn = materialPanel.Find("ResetBtn").gameObject;
        alphaInput = materialPanel.Find("AlphaInput").GetComponent<InputField>();
        alphaSlider = materialPanel.Find("AlphaSlider").GetComponent<Slider>();
        smoothInput = materialPanel.Find("SmoothInput").GetComponent<InputField>();
        smoothSlider = materialPanel.Find("SmoothSlider").GetComponent<Slider>();
        AoSlider = materialPanel.Find("AoSlider").GetComponent<Slider>();
        mainColorBtn = materialPanel.Find("BaseColorBtn").GetComponent<Image>();
        mainColorInput = materialPanel.Find("BaseColorInput").GetComponent<InputField>();
        uploadMainTexture = materialPanel.Find("UploadBaseTexture").gameObject;
        specularOrMetallicity = materialPanel.Find("Title/SpecularColor").GetComponent<Text>();
        specularColorBtn = materialPanel.Find("SpecularColorBtn").GetComponent<Image>();
        specularInput = materialPanel.Find("SpecularColorInput").GetComponent<InputField>();
        uploadSpecularOrMetallicityTexture = materialPanel.Find("UploadSpecularOrMetallicityTexture").gameObject;
        metallicityInput = materialPanel.Find("MetallicInput").GetComponent<InputField>();
        metallicitySlider = materialPanel.Find("MetallicSlider").GetComponent<Slider>();
        normalInput = advanced.Find("NormalInput").GetComponent<InputField>();
        uploadNormalTexture = advanced.Find("UploadNormalTexture").gameObject;
        aoInput = advanced.Find("AOInput").GetComponent<InputField>();
        uploadAOTexture = advanced.Find("UploadAOTexture").gameObject;
        selfLuminusColorBtn = advanced.Find("SelfLuminusColorBtn").GetComponent<Image>();
        selfLuminusInput = advanced.Find("SelfLuminusInput").GetComponent<InputField>();
        uploadSelfLuminusTexture = advanced.Find("UploadSelfLuminusTexture").gameObject;
        uploadDetailMainTexture = advanced.Find("UploadSecondaryBaseTexture").gameObject;
        uploadDetailNormalTexture = advanced.Find("UploadSecondaryNormalTexture").gameObject;
        detailNormalInput = advanced.Find("SecondaryNormalInput").GetComponent<InputField>();
        mainXTillingInput = advanced.Find("BaseTilling/X/XInput").GetComponent<InputField>();
        mainYTillingInput = advanced.Find("BaseTilling/Y/YInput").GetComponent<InputField>();
        mainXOffsetInput = advanced.Find("BaseDisplacement/X/XInput").GetComponent<InputField>();
        mainYOffsetInput = advanced.Find("BaseDisplacement/Y/YInput").GetComponent<InputField>();
        detailXTillingInput = advanced.Find("SecondaryTilling/X/XInput").GetComponent<InputField>();
        detailYTillingInput = advanced.Find("SecondaryTilling/Y/YInput").GetComponent<InputField>();
        detailXOffsetInput = advanced.Find("SecondaryDisplacement/X/XInput").GetComponent<InputField>();
        detailYOffsetInput = advanced.Find("SecondaryDisplacement/Y/YInput").GetComponent<InputField>();

        // AddListener also runs DisableAddImage and GetMyMat, which need the fields assigned
        // above.
        AddListener();
        leftBtn.SetActive(false);
        rightBtn.SetActive(false);
        // Id -1 marks goods that are being created. The style table is replaced, AddStyle makes
        // one GUID style (no copy, since the table is empty) and the model's materials are
        // registered under it. Existing goods go through EditModel instead.
        if (personalGoodsDetail.Id.Equals(-1)) {
            strModel = "Model";
            materialDto.Styles = new Dictionary<string, MaterialList>();
            AddStyle();
            // The template is renamed to the new style id before AddStyleBtn clones it, so the
            // clone and the template carry the same name.
            StyleImage.name = idStyle;
            AddStyleBtn(-1);  
            if (!moldMatList.ContainsKey(idStyle)) {
                Dictionary<string,MeshMatInfo>  mesh = new Dictionary<string, MeshMatInfo>();
                moldMatList.Add(idStyle, mesh);
            }

            // Common material tiles are built only for new goods; in edit mode dicCommonUsedMat
            // stays empty.
            ShowCommonUsedMat();
            UploadModelManager.Instance.GetInitialMat(personalGoodsDetail.Id.ToString(),
                                                      UploadModelManager.Instance.model.transform);

            // Registers the model's materials under the new style so ShowInfoMatsList has entries
            // to list.
            AddMaterialList(moldMatList[idStyle],UploadModelManager.Instance.model.transform);
            // AddStyleBtn does not set oldStyleBtn when it is still null, so the first thumbnail
            // in the grid is taken as the current one here.
            oldStyleBtn = StylesGrid.GetChild(0).gameObject;
        } else {
            EditModel();
        }

        // Needs idStyle set and moldMatList[idStyle] filled by either branch above.
        ShowInfoMatsList();
        infoEditor.gameObject.SetActive(false);
        // Needs `selected`, which ShowInfoMatsList has just set.
        InitTexture();
    }

    /// <summary>
    /// Builds one toggle per material of the current style, wires each to MaterialBtnClick, then
    /// selects the material of the first list child: it is highlighted, shown, snapshotted and its
    /// toggle turned on. With no materials, GetChild(0) throws.
    /// </summary>
    private void ShowInfoMatsList() {
        int a = 1;
        foreach (string key in moldMatList[idStyle].Keys) {
            GameObject obj = Instantiate<GameObject>(materialObj);
            obj.name = key;
            obj.transform.SetParent(materialListGrid);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // Labels read as a fixed prefix and a running number from 1, in the dictionary's key
            // order.
            obj.transform.GetChild(0).GetComponent<Text>().text = "材质" + a;
            ++a;
            ToggleButton toggle = obj.GetComponent<ToggleButton>();
            toggle.IsOn(false);
            matsToggle.Add(key, toggle);
            UIClickListener.Get(obj).ClickHandler += MaterialBtnClick;
        }

        // Grid height is 160 per material, for example 5 materials give a height of 800.
        RectTransform materialListGridRect = materialListGrid.GetComponent<RectTransform>();
        materialListGridRect.sizeDelta = new Vector2(materialListGridRect.sizeDelta.x,
                                                     moldMatList[idStyle].Count * 160);
        isSelect = true;
        // selected comes from the first list child's name, so the first listed material is
        // selected on open.
        selected = moldMatList[idStyle][materialListGrid.GetChild(0).name].mat;
        SetHighlight(selected.name);
        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
        MatClick(initMat, selected.name);
        materialPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads existing goods: current style from the manager, thumbnails from styleTexList, a
    /// material registry per style, and the info fields from the current style's data.
    /// materialDto.Styles must already contain idStyle, or the final lookups throw.
    /// </summary>
    private void EditModel() {
        addRenderingBtn.SetActive(false);
        // strModel becomes the goods Id, so textures go to a folder per goods item.
        idStyle = UploadModelManager.Instance.StyleId;
        strModel = personalGoodsDetail.Id.ToString();
        AddStyleBtn(personalGoodsDetail.Id);
        Debug.Log(personalGoodsDetail.Styles.Count);
        // Scroll arrows appear once there are more than three styles, the same limit used in
        // AddStyleBtn.
        if (personalGoodsDetail.Styles.Count > 3) {
            leftBtn.SetActive(true);
            rightBtn.SetActive(true);
        }
        for (int i = 0; i < personalGoodsDetail.Styles.Count; i++) {
            if (!moldMatList.ContainsKey(personalGoodsDetail.Styles[i].Id)) {
                Dictionary<string,MeshMatInfo> mesh = new Dictionary<string, MeshMatInfo>();
                moldMatList.Add(personalGoodsDetail.Styles[i].Id, mesh);
                // Each style gets its own dictionary, but the Material objects are the same model
                // materials for all styles.
                AddMaterialList(moldMatList[personalGoodsDetail.Styles[i].Id], UploadModelManager.Instance.model.transform);
            }
        }

        // Only the current style's thumbnail shows its selection mark (child 0); all others are
        // hidden.
        for (int j = 0; j < StylesGrid.childCount; j++) {
            if (StylesGrid.GetChild(j).name.Equals(idStyle)) {
                oldStyleBtn = StylesGrid.GetChild(j).gameObject;
                oldStyleBtn.transform.GetChild(0).gameObject.SetActive(true);
            } else {
                StylesGrid.GetChild(j).GetChild(0).gameObject.SetActive(false);
            }
        }
        // oldID is the first style in the goods data, not necessarily the current one; AddStyle
        // copies from it if a new style is created before any style click.
        oldID = personalGoodsDetail.Styles[0].Id;

        renderingBtnImage.SetActive(true);
        isAdd = true;
        // Existing styles already count as having a thumbnail; isAdd was set true just above
        // whether or not an image is found here.
        if (styleTexList.ContainsKey(idStyle)) {
            renderingBtnImage.GetComponent<RawImage>().texture = styleTexList[idStyle].Tex;
        }

        // Assigning the input texts below fires their change handlers, which write the same values
        // back into the current style.
        InitColorName(materialDto.Styles[idStyle].ColorTypeId);
        InitStyleName(materialDto.Styles[idStyle].StyleTypeId);
        styleName.text = materialDto.Styles[idStyle].Name;
        SKU.text = materialDto.Styles[idStyle].SKU;
        priceInput.text = materialDto.Styles[idStyle].Price.ToString();
    }

    /// <summary>
    /// Creates the moldMatList entry for the new idStyle and fills it with the MeshMatInfo entries
    /// of the first style the enumeration visits; the break stops after that one style. The entries
    /// are shared references, so both styles point at the same mesh-name lists. Must run after
    /// AddStyle has set the new idStyle, and throws if that key already exists.
    /// </summary>
    private void CopyData(){
        Dictionary<string, MeshMatInfo> mesh = new Dictionary<string, MeshMatInfo>();
        moldMatList.Add(idStyle, mesh);
        // Only the first key is used, because of the break at the end of the loop body.
        foreach (string key1 in moldMatList.Keys) {
            foreach (string key in moldMatList[key1].Keys) {
                moldMatList[idStyle].Add(key, moldMatList[key1][key]);
            }
            break;
        }
    }

    /// <summary>
    /// 新建一个款式
    /// </summary>
    /// <param name="data"></param>
    private void EstablishStyle(GameObject obj) {
        // A new style needs the current one to have a thumbnail first; otherwise an error message
        // is shown and nothing changes.
        if (!isAdd) {
            HTTPEvents.ErrorHandle(-1, InfoStr.Screenshots_Or_Uploads);
            return;
        }

        // Saves the live materials into the current style before AddStyle replaces idStyle and
        // copies the MaterialInfo list of the style named by oldID.
        this.GetMaterial(idStyle);
        // Clears the info inputs and category toggles while idStyle still names the old style.
        AddInitData();
        AddStyle();
        // Runs after AddStyle so the material registry is created under the new id.
        CopyData();
        AddStyleBtn(-1);
        isAdd = false;
        addRenderingBtn.SetActive(true);
        renderingBtnImage.SetActive(false);
        InitTexture();
    }
    /// <summary>
    /// 款式缩略图添加按钮
    /// </summary>
    /// <param name="data"></param>
    private void AddStyleBtn(int id) {
        // Count is read before any button is added; the grid width is 60 per style, for example 4
        // styles give 240, and the arrows appear once there are more than 3.
        int defaultCorrespondCount = materialDto.Styles.Count;
        if (defaultCorrespondCount > 3) {
            leftBtn.SetActive(true);
            rightBtn.SetActive(true);

        }
        // StylesGridRect is also the parent for the new buttons below.
        RectTransform StylesGridRect = StylesGrid.GetComponent<RectTransform>();
        StylesGridRect.sizeDelta = new Vector2(60 * defaultCorrespondCount, StylesGridRect.sizeDelta.y);

        // With a real goods Id, one button is built per thumbnail in styleTexList; with -1, a
        // single blank, selected button is built for the current style.
        if (!id.Equals(-1)) {
            foreach (string key in styleTexList.Keys) {
                GameObject obj = Instantiate<GameObject>(StyleImage);
                UIClickListener.Get(obj).ClickHandler += StyleBtnClick;
                obj.name = key;
                obj.GetComponent<RawImage>().texture = styleTexList[key].Tex;
                obj.transform.SetParent(StylesGridRect, true);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                styleList.Add(key, obj);
            }
        } else {
            GameObject obj = Instantiate<GameObject>(StyleImage);
            // Moves the selection mark from the previous button to the new one; on the first call
            // oldStyleBtn is null and Start assigns it afterwards.
            if(oldStyleBtn != null) {
                oldStyleBtn.transform.GetChild(0).gameObject.SetActive(false);
                oldStyleBtn = obj;
            }
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.name = idStyle;
            UIClickListener.Get(obj).ClickHandler += StyleBtnClick;
            obj.GetComponent<RawImage>().texture = null;
            obj.transform.SetParent(StylesGridRect, true);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // Add throws if the id already has a button.
            styleList.Add(idStyle, obj);
        }

        // Hides the template, the capture panel and the thumbnail image button, so a new style
        // shows no thumbnail until one is captured or picked.
        renderingBtnImage.SetActive(false);
        renderingPanel.gameObject.SetActive(false);
        StyleImage.SetActive(false);
    }
    /// <summary>
    /// Empties the info inputs and turns off the category toggles recorded in colorItem and
    /// styleItem, then forgets both names.
    /// </summary>
    private void AddInitData(){
        styleName.text = string.Empty;
        SKU.text = string.Empty;
        priceInput.text = string.Empty;
        if (!string.IsNullOrEmpty(colorItem)) {
            colorItemList[colorItem].GetComponent<Toggle>().isOn = false;
        }

        if (!string.IsNullOrEmpty(styleItem)) {
            styleItemList[styleItem].GetComponent<Toggle>().isOn = false;
        }
        colorItem = string.Empty;
        styleItem = string.Empty;
    }

    /// <summary>
    /// Wires every panel widget. The upload, colour and local-upload buttons are given their click
    /// handler by assignment, which replaces any handler already on those listeners; the others are
    /// added with +=.
    /// </summary>
    private void AddListener() {
        UIClickListener.Get(uploadMainTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadMainTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadSpecularOrMetallicityTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadSpecularOrMetallicityTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadNormalTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadNormalTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadAOTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadAOTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadSelfLuminusTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadSelfLuminusTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadDetailMainTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadDetailMainTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(uploadDetailNormalTexture).MouseEnterHandler += EnterHandler;
        UIClickListener.Get(uploadDetailNormalTexture).MouseExitHandler += ExitHandler;
        UIClickListener.Get(closeTexture).ClickHandler += CloseTextureClick;
        closeTexture.SetActive(false);

        UIClickListener.Get(leftBtn).ClickHandler += LeftBtnClick;
        UIClickListener.Get(closeBtn).ClickHandler += CloseClick;
        UIClickListener.Get(rightBtn).ClickHandler += RightBtnClick;
        UIClickListener.Get(metalCheck).ClickHandler += OnSpecularCheckClick;
        

        UIClickListener.Get(StyleImage).ClickHandler += StyleBtnClick;
        UIClickListener.Get(addRenderingBtn).ClickHandler += AddRenderingBtnClick;
        UIClickListener.Get(specularCheckBg).ClickHandler += OnSpecularCheckClick;
        UIClickListener.Get(resetBtn).ClickHandler += OnResetBtnClick;
        UIClickListener.Get(addBtn).ClickHandler += EstablishStyle;
        UIClickListener.Get(preservationBtn).ClickHandler += PreservationBtnClick;
        UIClickListener.Get(infoEditorBtn).ClickHandler += InfoEditorBtnClick;
        UIClickListener.Get(delectStyleBtn).ClickHandler += DelectStyleBtnClick;

        // Only the click handlers are replaced here; the enter and exit handlers added above stay.
        UIClickListener.Get(uploadMainTexture).ClickHandler = OnUploadMainTextureBtnClick;
        UIClickListener.Get(uploadSpecularOrMetallicityTexture).ClickHandler = OnUploadSpecularTextureBtnClick;
        UIClickListener.Get(uploadNormalTexture).ClickHandler = OnUploadNormalTextureBtnClick;
        UIClickListener.Get(uploadAOTexture).ClickHandler = OnUploadAOTextureBtnClick;
        UIClickListener.Get(uploadSelfLuminusTexture).ClickHandler = OnUploadEmissionTextureBtnClick;
        UIClickListener.Get(uploadDetailMainTexture).ClickHandler = OnUploadDetailMainTextureBtnClick;
        UIClickListener.Get(uploadDetailNormalTexture).ClickHandler = OnUploadDetailNormalTextureBtnClick;
        UIClickListener.Get(mainColorBtn.gameObject).ClickHandler = OnMainColorImageClick;
        UIClickListener.Get(specularColorBtn.gameObject).ClickHandler = OnSpecularColorImageClick;
        UIClickListener.Get(selfLuminusColorBtn.gameObject).ClickHandler = OnEmissionColorImageClick;
        UIClickListener.Get(LocalUploadBtn).ClickHandler = OnAgainRenderingClick;
        UIClickListener.Get(renderingBtnImage).ClickHandler += AddRenderingBtnClick;

        // These listeners run on every text change, so each keystroke updates the style data or
        // the material at once.
        AddInputListener(SKU, OnSKUInput);
        AddInputListener(priceInput, OnPriceInput);
        AddInputListener(alphaInput, OnAlphaInputChanged);
        AddInputListener(smoothInput, OnSmoothInputChanged);
        AddInputListener(metallicityInput, OnMetallicityInputChanged);
        AddInputListener(normalInput, OnNormalInputChanged);
        AddInputListener(aoInput, OnAOInputChanged);
        AddInputListener(detailNormalInput, OnDetailNormalInputChanged);
        AddInputListener(mainXTillingInput, OnMainTillingXInputChanged);
        AddInputListener(mainYTillingInput, OnMainTillingYInputChanged);
        
        AddInputListener(mainXOffsetInput, OnMainOffsetXInputChanged);
        AddInputListener(mainYOffsetInput, OnMainOffsetYInputChanged);
        AddInputListener(detailXTillingInput, OnDetailTillingXInputChanged);
        AddInputListener(detailYTillingInput, OnDetailTillingYInputChanged);
        AddInputListener(detailXOffsetInput, OnDetailOffsetXInputChanged);
        AddInputListener(detailYOffsetInput, OnDetailOffsetYInputChanged);

        AddInputListener(styleName, styleNameInputChanged);

        alphaSlider.onValueChanged.AddListener(OnAlphaSliderChanged);
        smoothSlider.onValueChanged.AddListener(OnSmoothSliderChanged);
        AoSlider.onValueChanged.AddListener(OnAoSliderChanged);
        metallicitySlider.onValueChanged.AddListener(OnMetallicitySliderChanged);

        paletteSubView.OnValueChange += OnPaletteValueChanged;
        // Hex inputs apply only when editing ends, so partially typed colours are never parsed.
        mainColorInput.onEndEdit.AddListener(OnMainColorInputEndEdit);
        specularInput.onEndEdit.AddListener(OnSpecularColorInputEndEdit);
        selfLuminusInput.onEndEdit.AddListener(OnEmissionColorInputEndEdit);
        

        // Removed in OnDestroy; the material-library event is handled separately in OnEnable and
        // OnDisable.
        EventDispatcher.AddListener<string>(ModelEventType.GoRendering, GoRendering);

        
        // Grid child names become dictionary keys and are later parsed as integers.
        foreach (Transform transform in styleGrid) {
            styleItemList.Add(transform.name, transform.gameObject);
            UIClickListener.Get(transform.gameObject).ClickHandler += StyleGridClick;
        }

        foreach (Transform transform in colorGrid) {
            colorItemList.Add(transform.name, transform.gameObject);
            UIClickListener.Get(transform.gameObject).ClickHandler += ColorGridClick;
        }

        infoEditor.gameObject.SetActive(false);
        // Run last, after every widget field has been found in Start.
        DisableAddImage();
        GetMyMat();
    }

    /// <summary>
    /// Rejected text loses its last character. The listener is not removed here, so setting
    /// priceInput.text runs this handler again with the shorter text; for example "12a" becomes
    /// "12", which is then stored as price 12.
    /// </summary>
    private void OnPriceInput(string value) {
        if (!IsProbablyFloat(value)) {
            // Empty text is also rejected, since IsProbablyFloat("") is false; DeleteEndChar("")
            // returns "", so the handler ends without writing a price.
            priceInput.text = DeleteEndChar(value);
        } else {
            float floatValue = 0;
            float.TryParse(value, out floatValue);
            materialDto.Styles[idStyle].Price = floatValue;
        }
    }

    /// <summary>
    /// 跳到截图界面
    /// </summary>
    /// <param name="obj"></param>
    private void GoRendering(string obj) {
        OpenShot();
    }
    /// <summary>
    /// 删除自己上传的贴图
    /// </summary>
    /// <param name="obj"></param>
    private void CloseTextureClick(GameObject obj) {
        // Acts on oldTextureBtn, the upload button last hovered in EnterHandler. It clears the
        // preview, shows the button's frame again, then clears the material slot chosen by the
        // button's GameObject name.
        RawImage image = oldTextureBtn.transform.Find("RawImage").GetComponent<RawImage>();
        oldTextureBtn.GetComponent<Image>().enabled = true;
        string name = image.texture.name;
        image.texture = null;
        image.gameObject.SetActive(false);
        switch (oldTextureBtn.name) {
            // 基础贴图
            case "UploadBaseTexture":
                selected.SetTexture("_MainTex", null);
                break;
            // 高光贴图
            case "UploadSpecularOrMetallicityTexture":
                // Metallic materials keep the map in _MetallicGlossMap and every other shader in
                // _SpecGlossMap; turning the keyword off stops the shader sampling that map.
                if (selected.shader.name.Equals("Standard")) {
                    selected.SetTexture("_MetallicGlossMap", null);
                    selected.DisableKeyword("_METALLICGLOSSMAP");
                } else {
                    selected.SetTexture("_SpecGlossMap", null);
                    selected.DisableKeyword("_SPECGLOSSMAP");
                }

                break;
            // 环境遮罩贴图
            case "UploadAOTexture":
                selected.SetTexture("_OcclusionMap", null);
                break;
            // 自发光贴图
            case "UploadSelfLuminusTexture":
                selected.SetTexture("_EmissionMap", null);
                // The emission keyword is turned off only when the emission colour's blue channel
                // is below 0.5; for example (1, 1, 0) turns it off, while (0, 0, 1) keeps emission
                // on without the map.
                if (selected.GetColor("_EmissionColor").b < 0.5f) {
                    selected.DisableKeyword("_EMISSION");
                    
                    
                }
                    
                break;
            // 细节主贴图
            case "UploadSecondaryBaseTexture":
                selected.SetTexture("_DetailAlbedoMap", null);
                selected.DisableKeyword("_DETAIL_MULX2");
                break;
            // 细节法线贴图
            case "UploadSecondaryNormalTexture":
                selected.SetTexture("_DetailNormalMap", null);
                break;
            // 法线贴图
            case "UploadNormalTexture":
                selected.SetTexture("_BumpMap", null);
                selected.DisableKeyword("_NORMALMAP");
                break;
            default:
                break;
        }

        closeTexture.SetActive(false);
    }

    /// <summary>
    /// 删除当前显示自己上传的贴图
    /// </summary>
    /// <param name="obj"></param>
    private void ExitHandler(GameObject obj) {
        // Hides the delete button only for upload buttons that show a preview.
        if (!IsDisplayDelect(obj)) {
            return;
        }

        closeTexture.SetActive(false);
    }
    /// <summary>
    /// 当前鼠标移入到自己上传的贴图里面显示删除按钮
    /// </summary>
    /// <param name="obj"></param>
    private void EnterHandler(GameObject obj) {
        // One delete button is shared by every upload button: it is reparented under the hovered
        // button, placed at its local origin, and the button is remembered for CloseTextureClick.
        if (!IsDisplayDelect(obj)) {
            return;
        }

        closeTexture.SetActive(true);
        oldTextureBtn = obj;
        closeTexture.transform.SetParent(obj.transform);
        RectTransform rect = obj.GetComponent<RectTransform>();
        Vector2 size = rect.sizeDelta;

        closeTexture.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// True when the button's "RawImage" child shows a texture; throws if that child is not found.
    /// </summary>
    private bool IsDisplayDelect(GameObject obj) {
        RawImage image = obj.transform.Find("RawImage").GetComponent<RawImage>();
        if (image.texture == null) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 材质向右切换
    /// </summary>
    /// <param name="obj"></param>
    private void RightBtnClick(GameObject obj) {

    }
    /// <summary>
    /// 材质向左切换
    /// </summary>
    /// <param name="obj"></param>
    private void LeftBtnClick(GameObject obj) {

    }

    /// <summary>
    /// 点击材质另存为
    /// </summary>
    /// <param name="obj"></param>
    private void OnSaveAsBtnClick(GameObject obj) {
        // Exports the selected material as a library package: its saved MaterialInfo becomes
        // MatLibrary.json in a cache folder named after the material, the referenced textures are
        // copied in, and the folder is zipped next to it. It reads the data stored by the last
        // GetMaterial, not the live material, and stops after the first entry with a matching
        // name.
        if (!materialDto.Styles.ContainsKey(idStyle)) {
            HTTPEvents.ErrorHandle(-1, InfoStr.Screenshots_In_Save);
            return;
        }

        // The style must already be saved, or an error message is shown and nothing is written.
        for (int i = 0; i < materialDto.Styles[idStyle].Materials.Count; i++) {
            if (materialDto.Styles[idStyle].Materials[i].Name.Equals(selected.name)) {
                MaterialInfo materialInfo = materialDto.Styles[idStyle].Materials[i];
                // MeshInfo and the other MaterialInfo fields are serialized as they stand.
                string materialText = JsonMapper.ToJson(materialInfo);
                string zipFile = MJPath.TemporaryCacheFilePath + "/" + selected.name + "/";
                string filename = zipFile + "MatLibrary.json";
                if (!Directory.Exists(zipFile)) {
                    Directory.CreateDirectory(zipFile);
                }
                File.WriteAllText(filename, materialText, Encoding.UTF8);
                CopyImage(materialInfo);
                ZipUtility.CreateZip(MJPath.TemporaryCacheFilePath + "/" + selected.name,
                                     MJPath.TemporaryCacheFilePath + "/" + selected.name + ".zip");
                break;
            }
        }
    }

    /// <summary>
    /// Looks up the saved texture names in the strModel folder by base name and copies the main,
    /// detail albedo, metallic, specular and detail normal files.
    /// </summary>
    private void CopyImage(MaterialInfo materialInfo) {
        string matImageFile = MJPath.TemporaryCacheFilePath + "/" + strModel;
        Dictionary<string, string> fileList = GetFileName(matImageFile);
        if (IsFileExist(materialInfo.MainTex, fileList)) {
            CopyFile(fileList[materialInfo.MainTex]);
        }
        if (IsFileExist(materialInfo.DetailAlbedoMap, fileList)) {
            CopyFile(fileList[materialInfo.DetailAlbedoMap]);
        }
        if (IsFileExist(materialInfo.MetallicGlossMap, fileList)) {
            CopyFile(fileList[materialInfo.MetallicGlossMap]);
        }
        if (IsFileExist(materialInfo.SpecGlossMap, fileList)) {
            CopyFile(fileList[materialInfo.SpecGlossMap]);
        }
        if (IsFileExist(materialInfo.DetailNormalMap, fileList)) {
            CopyFile(fileList[materialInfo.DetailNormalMap]);
        }
    }

    /// <summary>
    /// Overwrites a file of the same name in the export folder.
    /// </summary>
    private void CopyFile(string name) {
        string fromPath = MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + name;
        string savePath = MJPath.TemporaryCacheFilePath + "/" + selected.name + "/" + name;
        File.Copy(fromPath, savePath, true);
    }

    /// <summary>
    /// Maps base name to file name for every .jpg and .png below fullPath, recursively, skipping
    /// .meta files; for example "ab12_nor.png" gives key "ab12_nor". The key is the text before the
    /// first '.', and two files with the same key make Add throw. A folder that does not exist
    /// gives an empty map.
    /// </summary>
    private Dictionary<string, string> GetFileName(string fullPath) {
        Dictionary<string, string> fileList = new Dictionary<string, string>();
        if (Directory.Exists(fullPath)) {
            DirectoryInfo dir = new DirectoryInfo(fullPath);
            FileInfo[] files = dir.GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++) {
                if (files[i].Name.EndsWith(".meta")) {
                    continue;
                }

                // EndsWith is case-sensitive here, so ".PNG" files are not listed.
                if (files[i].Name.EndsWith(".jpg") || files[i].Name.EndsWith(".png")) {
                    fileList.Add(files[i].Name.Split('.')[0], files[i].Name);
                }
            }
        }
        return fileList;
    }
    /// <summary>
    /// 重新渲染
    /// </summary>
    private void OnAgainRenderingClick(GameObject obj) {
        // An empty path means the dialog was cancelled, so nothing changes.
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path)) {
            SelectFileCallback(path);
        }
    }

    /// <summary>
    /// 判断是否禁用本地文件功能 禁止则使用逻辑不可用按钮
    /// </summary>
    private void DisableAddImage() {
        // With no config the upload buttons stay enabled; a ModelType of 1 or edit mode disables
        // them.
        if (personalGoodsDetail.Config == null) {
            return;
        }

        if (personalGoodsDetail.Config.ModelType.Equals(1) || UploadModelManager.Instance.isEdit) {
            DisableBtn();
        }
    }

    /// <summary>
    /// Turning off raycastTarget stops clicks and hover events reaching the buttons'
    /// UIClickListener, and a non-interactable Button is added to each.
    /// </summary>
    private void DisableBtn() {
        List<GameObject> list = new List<GameObject>();
        list.Add(uploadMainTexture);
        list.Add(uploadSpecularOrMetallicityTexture);
        list.Add(uploadNormalTexture);
        list.Add(uploadAOTexture);
        list.Add(uploadSelfLuminusTexture);
        list.Add(uploadDetailMainTexture);
        list.Add(uploadDetailNormalTexture);
        for (int i = 0; i < list.Count; i++) {
            Image image = list[i].GetComponent<Image>();
            // The Image stays visible; only its pointer events stop.
            image.raycastTarget = false;
            Button button = list[i].AddComponent<Button>();
            button.interactable = false;
        }
    }

    /// <summary>
    /// Uses a picked image as the style thumbnail instead of a capture. The image is scaled to
    /// 512×512, the materials are saved without triggering an automatic capture, the thumbnail
    /// entry is replaced and marked for upload, the buttons are updated and isAdd becomes true.
    /// </summary>
    private void SelectFileCallback(string path) {
        // Bilinear scaling to a fixed 512×512, so images of other aspect ratios are stretched.
        Texture2D tex2D = TextureHelper.ScaleTextureBilinear(TextureHelper.LoadTexture(path),512, 512);

        // isShoot = true skips AutoScreenshot, which would otherwise overwrite the thumbnail
        // picked here.
        GetMaterial(idStyle, true);
        renderingImage.GetComponent<RawImage>().texture = tex2D;
        if (styleTexList.ContainsKey(idStyle)) {
            styleTexList.Remove(idStyle);
        }
        Texture2DInfo info = new Texture2DInfo();
        info.Tex = tex2D;
        info.IsUpdata = true;
        styleTexList.Add(idStyle, info);
        styleList[idStyle].GetComponent<RawImage>().texture = tex2D;
        renderingBtnImage.SetActive(true);
        renderingBtnImage.GetComponent<RawImage>().texture = tex2D;
        isAdd = true;
        renderingPanel.gameObject.SetActive(false);
    }

    private IEnumerator LoadRenderingImage(string path) {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone) {
            yield return null;
        }

        if (www.error != null) {
            yield break;
        }
    }
    /// <summary>
    /// 材质库材质点击
    /// </summary>
    /// <param name="obj"></param>
    private void MatLibraryClick(string path, int id, Material material) {
        // Copies the library material into `selected` and records its source under the material's
        // name, replacing any earlier record; GetMaterial writes that record into the style data
        // on the next save. Showing and caching afterwards makes Reset return to the library look
        // rather than the earlier one.
        AssignMaterial.MatToMat(selected, material);
        if (matQuote.ContainsKey(selected.name)) {
            matQuote.Remove(selected.name);
        }

        MatBundleInfo info = new MatBundleInfo();
        info.Id = id;
        info.Path = path;
        // Keyed by material name, so only the last library choice per material is kept until
        // GetMaterial clears the map.
        matQuote.Add(selected.name, info);

        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
    }

    /// <summary>
    /// The name is appended to the cache path with no separator, so it must start with one; for
    /// example "/lib.zip" extracts to ".../lib", the text before the first '.'. MatLibrary.json is
    /// then read and its textures are loaded into `selected`.
    /// </summary>
    private void UnZip(string _filename) {
        ZipUtility.Unzip(MJPath.TemporaryCacheFilePath + _filename,
                         MJPath.TemporaryCacheFilePath + _filename.Split('.')[0]);

        string tt =
            File.ReadAllText(MJPath.TemporaryCacheFilePath + _filename.Split('.')[0] + "/MatLibrary.json");
        MaterialInfo materialInfo = JsonMapper.ToObject<MaterialInfo>(tt);

        LoadMatLibraryImage(materialInfo, MJPath.TemporaryCacheFilePath + _filename.Split('.')[0]);

        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
    }

    /// <summary>
    /// Loads the same five texture slots that CopyImage exports, each only when its name is set and
    /// a file with that base name exists.
    /// </summary>
    private void LoadMatLibraryImage(MaterialInfo matInfo, string zipName) {
        string MatLibraryPath = zipName;
        string path = MatLibraryPath + "/";
        Dictionary<string, string> fileList = GetFileName(MatLibraryPath);
        if (IsFileExist(matInfo.MainTex, fileList)) {
            LoadMatTexture(path + fileList[matInfo.MainTex], "_MainTex", fileList[matInfo.MainTex]);
        }

        if (IsFileExist(matInfo.DetailAlbedoMap, fileList)) {
            LoadMatTexture(path + fileList[matInfo.DetailAlbedoMap], "_DetailAlbedoMap", fileList[matInfo.DetailAlbedoMap]);
        }

        if (IsFileExist(matInfo.MetallicGlossMap, fileList)) {
            LoadMatTexture(path + fileList[matInfo.MetallicGlossMap], "_MetallicGlossMap",
                           fileList[matInfo.MetallicGlossMap]);
        }
        if (IsFileExist(matInfo.SpecGlossMap, fileList)) {
            LoadMatTexture(path + fileList[matInfo.SpecGlossMap], "_SpecGlossMap", fileList[matInfo.SpecGlossMap]);
        }
        if (IsFileExist(matInfo.DetailNormalMap, fileList)) {
            LoadMatTexture(path + fileList[matInfo.DetailNormalMap], "_DetailNormalMap",
                           fileList[matInfo.DetailNormalMap]);
        }
    }

    /// <summary>
    /// Clears the main, detail and gloss-map slots, choosing the gloss slot by shader; no shader
    /// keywords are changed.
    /// </summary>
    private void DelectTexture() {
        selected.SetTexture("_MainTex", null);
        selected.SetTexture("_DetailNormalMap", null);
        selected.SetTexture("_DetailAlbedoMap", null);
        if (selected.shader.name.Equals("Standard")) {
            selected.SetTexture("_MetallicGlossMap", null);
        } else {
            selected.SetTexture("_SpecGlossMap", null);
        }
    }

    /// <summary>
    /// Null or empty names count as not found.
    /// </summary>
    private bool IsFileExist(string name, Dictionary<string, string> fileList) {
        bool isContains = false;
        if (!string.IsNullOrEmpty(name)) {
            isContains = fileList.ContainsKey(name);
        }

        return isContains;
    }

    /// <summary>
    /// Sets one texture slot of `selected` from a file. A texture already cached under the file's
    /// base name is used directly. Otherwise the loader's callback hashes the file, converts it for
    /// normal slots, names the texture by the hash, caches it and copies the file into the strModel
    /// folder under that hash. Files this class writes into that folder are named by the hash, so
    /// exported library files hit the cache by base name.
    /// </summary>
    private void LoadMatTexture(string path, string type, string fileName) {
        string name = fileName.Split('.')[0];
        // The cache key is the base name of the file, not a fresh hash.
        if (listTex.ContainsKey(name)) {
            selected.SetTexture(type, listTex[name]);
        } else {
            Texture2D matTex = null;
            string text = "file:///" + path;
            MJTextureLoader loader = new MJTextureLoader(null, true, null, null);
            // The callback sets matTex itself, so the texture assigned to the material and cached
            // is the one passed to the callback.
            matTex = loader[text,
                            t => {
                                string md = GetMd5(path);
                                matTex = t;
                                // Matches "_DetailNormalMap", the only normal slot loaded here;
                                // the "_nor" suffix keeps the converted texture apart from a plain
                                // copy of the same file.
                                if (type.Contains("Nor")) {
                                    matTex = ToNormalMap(matTex);
                                    md = md + "_nor";
                                }

                                selected.SetTexture(type, matTex);
                                matTex.name = md;
                                if (!listTex.ContainsKey(matTex.name)) {
                                    listTex.Add(matTex.name, matTex);
                                }
                                // Target name is the hash plus the extension after the first '.',
                                // for example "ab12.png".
                                string localPath = MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + md +
                                                   "." + fileName.Split('.')[1];
                                if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + strModel)) {
                                    Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/" + strModel);
                                }
                                File.Copy(path, localPath, true);
                                FileInfo fileInfo = new FileInfo(localPath);
                                fileInfo.IsReadOnly = false;
                            }, false, Priority.Normal, PlaceHolderType.X1x1];
        }

        // Runs after both branches, with the slot name and the material.
        AssignMaterial.TypeSetKey(type, selected);
    }
    /// <summary>
    /// 下载压缩文件并保存到本地缓存
    /// </summary>
    /// <param name="path"></param>
    /// <param name="_filename"></param>
    /// <returns></returns>
    private IEnumerator LoadZipFile(string path, string _filename, Action action) {
        // Downloads a package with a progress bar and writes it into the cache folder, then calls
        // action. On a download error the bar is hidden and action is never called.
        progressObj.SetActive(true);
        Image progressImage = progressObj.transform.Find("Progress").GetComponent<Image>();
        Text progressTx = progressImage.transform.Find("Value").GetComponent<Text>();
        WWW www = new WWW(path);

        while (!www.isDone) {
            progressImage.fillAmount = www.progress;
            // Progress is truncated to a whole percent, for example 0.456 shows "45%".
            progressTx.text = ((int)(www.progress * 100)).ToString() + "%";
            yield return null;
        }
        if (www.error != null) {
            progressObj.SetActive(false);
            yield break;
        }

        progressImage.fillAmount = 1;
        progressTx.text = "100%";
        progressObj.SetActive(false);
        byte[] bytes = www.bytes;
        int lenth = bytes.Length;

        string filePath = MJPath.TemporaryCacheFilePath;

        if (!Directory.Exists(filePath)) {
            Directory.CreateDirectory(filePath);
        }
        CreateFile(filePath, _filename, bytes, lenth);
        if (action != null) {
            action();
        }
    }

    /// <summary>
    /// An existing file is left untouched, so a package already in the cache is never rewritten.
    /// </summary>
    private void CreateFile(string path, string name, byte[] assetbundle, int length) {
        Stream stream;
        FileInfo fileInfo = new FileInfo(path + "/" + name);

        // Only a new file is created; the early return skips the write.
        if (!fileInfo.Exists) {
            stream = fileInfo.Create();
        } else {
            return;
        }

        stream.Write(assetbundle, 0, length);
        stream.Close();
        stream.Dispose();
    }

    /// <summary>
    /// sku 输入变更
    /// </summary>
    /// <param name="value"></param>
    private void OnSKUInput(string value) {
        // Each keystroke is stored on the current style; idStyle must be a key of
        // materialDto.Styles.
        materialDto.Styles[idStyle].SKU = value;
    }

    private void styleNameInputChanged(string value) {
        materialDto.Styles[idStyle].Name = value;
    }

    #region 初始化材质信息

    /// <summary>
    /// 材质环境光遮蔽强度滑块变更 更新材质面板输入框
    /// </summary>
    /// <param name="value"></param>
    private void OnAoSliderChanged(float value) {
        // Setting the text runs OnAOInputChanged, which applies the value to the material, so the
        // slider reaches the material through the input field.
        aoInput.text = value.ToString();
    }

    /// <summary>
    /// 颜色分类点击
    /// </summary>
    /// <param name="obj"></param>
    private void ColorGridClick(GameObject obj) {
        // Grid child names must be integers, or int.Parse throws. The category name is the text of
        // child 1, and the previously chosen toggle is turned off before the new one turns on.
        string name = obj.name;
        materialDto.Styles[idStyle].ColorTypeId = int.Parse(name);
        materialDto.Styles[idStyle].ColorTypeName = obj.transform.GetChild(1).GetComponent<Text>().text;
        if (string.IsNullOrEmpty(colorItem)) {
            colorItemList[name].GetComponent<Toggle>().isOn = true;
            colorItem = name;
        } else {
            colorItemList[colorItem].GetComponent<Toggle>().isOn = false;
            colorItemList[name].GetComponent<Toggle>().isOn = true;
            colorItem = name;
        }
    }

    private void StyleGridClick(GameObject obj) {
        string name = obj.name;
        materialDto.Styles[idStyle].StyleTypeId = int.Parse(name);
        materialDto.Styles[idStyle].StyleTypeName = obj.transform.GetChild(1).GetComponent<Text>().text;
        if (string.IsNullOrEmpty(styleItem)) {
            styleItemList[name].GetComponent<Toggle>().isOn = true;
            styleItem = name;
        } else {
            styleItemList[styleItem].GetComponent<Toggle>().isOn = false;
            styleItemList[name].GetComponent<Toggle>().isOn = true;
            styleItem = name;
        }
    }

    /// <summary>
    /// Moves the highlight from the old material to the clicked one, unless it is the same
    /// material. Clicking a button whose name has no toggle stops after the highlight and isSelect
    /// update.
    /// </summary>
    private void MaterialBtnClick(GameObject obj) {
        if (selected == null) {
            SetHighlight(obj.name);
        } else if (!obj.name.Equals(selected.name)) {
            SetHighlight(obj.name, selected.name);
        }
        isSelect = true;
        if (!matsToggle.ContainsKey(obj.name)) {
            return;
        }
        materialPanel.gameObject.SetActive(true);
        MatClick(initMat, obj.name);
        selected = moldMatList[idStyle][obj.name].mat;
        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
    }

    /// <summary>
    /// 材质切换显示
    /// </summary>
    /// <param name="obj"></param>
    private void MatClick(string oldName, string newName) {
        // Keeps exactly one list toggle on. Clicking the material already in initMat just turns
        // its toggle on again; otherwise the previous toggle is turned off and the new name is
        // recorded. oldName is not read.
        if (newName.Equals(initMat)) {
            matsToggle[newName].IsOn(true);
            return;
        } else {
            if (initMat.Equals(string.Empty)) {
                initMat = newName;
            } else {
                matsToggle[initMat].IsOn(false);
                initMat = newName;
            }

            if (matsToggle.ContainsKey(newName)) {
                matsToggle[newName].IsOn(true);
            }
        }
    }
    /// <summary>
    /// 样式点击
    /// </summary>
    /// <param name="obj"></param>
    private void StyleBtnClick(GameObject obj) {
        // Switching styles saves the live materials into the current style first, then applies the
        // clicked style's MaterialInfo data to the shared model materials and refreshes the panel.
        if (oldStyleBtn.Equals(obj)) {
            return;
        }
        
        
        // Must run before idStyle changes, or the edits would be saved under the clicked style.
        GetMaterial(idStyle);

        obj.transform.GetChild(0).gameObject.SetActive(true);
        oldStyleBtn.transform.GetChild(0).gameObject.SetActive(false);

        oldStyleBtn = obj;
        oldID = idStyle;
        idStyle = obj.name;
        UploadModelManager.Instance.StyleId = idStyle;
        // The Material objects are shared by all styles, so this call is what makes the model show
        // the clicked style.
        AssignMaterial.MatToModel(UploadModelManager.Instance.model.transform, materialDto.Styles[idStyle],
                                  listTex,UploadModelManager.Instance.myMats, () => { }, 11,false);
        StyleSwitch();
    }

    /// <summary>
    /// Finds the colour-category child whose name equals the id, stores its label on the current
    /// style and makes it the only toggle on. With no matching child, the previous toggle stays on.
    /// </summary>
    private void InitColorName(int id) {
        string name = id.ToString();
        foreach (Transform transform in colorGrid) {

            if (transform.name.Equals(name)) {
                materialDto.Styles[idStyle].ColorTypeName = transform.GetChild(1).GetComponent<Text>().text;
                if (string.IsNullOrEmpty(colorItem)) {
                    colorItemList[transform.name].GetComponent<Toggle>().isOn = true;
                    colorItem = transform.name;
                } else {
                    colorItemList[colorItem].GetComponent<Toggle>().isOn = false;
                    colorItemList[transform.name].GetComponent<Toggle>().isOn = true;
                    colorItem = transform.name;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Same steps as InitColorName for the style-category grid.
    /// </summary>
    private void InitStyleName(int id) {
        string name = id.ToString();
        foreach (Transform transform in styleGrid) {
            if (transform.name.Equals(name)) {
                materialDto.Styles[idStyle].StyleTypeName = transform.GetChild(1).GetComponent<Text>().text;
                if (string.IsNullOrEmpty(styleItem)) {
                    styleItemList[transform.name].GetComponent<Toggle>().isOn = true;
                    styleItem = transform.name;
                } else {
                    styleItemList[styleItem].GetComponent<Toggle>().isOn = false;
                    styleItemList[transform.name].GetComponent<Toggle>().isOn = true;
                    styleItem = transform.name;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 截图按钮
    /// </summary>
    /// <param name="obj"></param>
    private void AddRenderingBtnClick(GameObject obj) {
        OpenShot();
    }

    /// <summary>
    /// Opens the capture panel and frames the model: the camera is centred on the combined bounds
    /// at 1.5 times their size and set to a fixed angle pair chosen by render type.
    /// </summary>
    public void OpenShot() {
        renderingPanel.gameObject.SetActive(true);
        BirdViewBehaviour behaviour =
            CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        Bounds birdViewBounds = CombineMeshes.GetBounds(UploadModelManager.Instance.model);
        // For bounds of size (2, 1, 2) the framing size is (3, 1.5, 3).
        behaviour.CorrectPosition(birdViewBounds.center, birdViewBounds.size * 1.5f);
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map)) {
            behaviour.EulerAnglesNonDamping(new Vector2(-180, 90));
        } else {
            behaviour.EulerAnglesNonDamping(new Vector2(-142, 18));
        }

        // The flashing highlight is turned off so it does not show in the capture.
        if (selected != null) {
            SetHighlight(string.Empty, selected.name);
        }
    }

    /// <summary>
    /// 渲染截取缩略图
    /// </summary>
    /// <param name="obj"></param>
    private void PreservationBtnClick(GameObject obj) {
        // Confirms a capture: highlight off, style saved, thumbnail captured, panel closed.
        // `selected` must be set.
        isSelect = false;
        SetHighlight(string.Empty, selected.name);
        // isShoot = true skips AutoScreenshot, since a capture follows at once.
        GetMaterial(idStyle,true);
        CropViewEventHandler();
        renderingPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 截取渲染区域生成款式缩略图
    /// </summary>
    public void CropViewEventHandler() {
        // Renders the main camera into a screen-sized render texture with a clear background,
        // reads a region into a 512×512 ARGB32 texture, and makes that the current style's
        // thumbnail. Bloom, colour grading and antialiasing in the loaded profile are turned off
        // for the render and set back to enabled afterwards.
        Texture2D screenShot = null;
        Camera activeCamera = Camera.main;
        PostProcessingProfile profile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");
        profile.bloom.enabled = false;
        profile.colorGrading.enabled = false;
        profile.antialiasing.enabled = false;
        RectTransform rectTransform = renderingImage.GetComponent<RectTransform>();

        // The region is derived from the preview image: its anchored position moved down 77.5,
        // then shifted by a quarter of its size less 65 and 50.
        Vector2 screenCoord = rectTransform.anchoredPosition - new Vector2(0, 77.5f);
        Vector2 outputSize = rectTransform.sizeDelta;
        // For anchoredPosition (100, 200) and sizeDelta (512, 512): screenCoord is (100, 122.5)
        // and the region is x 163, y 200.5, 512 by 512.
        Rect regionToCapture = new Rect(screenCoord.x + outputSize.x / 4f - 65, screenCoord.y + outputSize.y / 4f - 50, outputSize.x, outputSize.y);
        // The render target matches the screen, so ReadPixels reads the region inside the rendered
        // image.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 32);

        // A clear background leaves the area outside the model transparent in the ARGB32
        // thumbnail; the colour is restored after the render.
        Color backgroundColor = activeCamera.backgroundColor;
        activeCamera.backgroundColor = Color.clear;
        activeCamera.targetTexture = renderTexture;
        activeCamera.Render();

        //相机背景图为渲染模型以外的选取区域，动态的渲染目标相机Render到renderTexture后Read像素点。
        RenderTexture.active = renderTexture;
        screenShot = new Texture2D(512, 512, TextureFormat.ARGB32, false);
        //这里512的目的是产生UI上合适尺寸的缩略图
        screenShot.ReadPixels(regionToCapture, 0, 0);
        screenShot.Apply();
        activeCamera.targetTexture = null;
        activeCamera.backgroundColor = backgroundColor;
        RenderTexture.active = null;
        Destroy(renderTexture);
        GlobalValue.ToggleGrid(true);
        profile.bloom.enabled = true;
        profile.colorGrading.enabled = true;
        profile.antialiasing.enabled = true;
        //款式缩略图
        renderingImage.GetComponent<RawImage>().texture = screenShot;
        // The old thumbnail entry is replaced and marked for upload; the thumbnail button is
        // updated only when the style has one.
        if (styleTexList.ContainsKey(idStyle)) {
            styleTexList.Remove(idStyle);
        }

        Texture2DInfo texInfo = new Texture2DInfo();
        texInfo.Tex = screenShot;
        texInfo.IsUpdata = true;
        styleTexList.Add(idStyle, texInfo);
        if (styleList.ContainsKey(idStyle)) {
            styleList[idStyle].GetComponent<RawImage>().texture = screenShot;
        }

        renderingBtnImage.SetActive(true);
        renderingBtnImage.GetComponent<RawImage>().texture = screenShot;
        isAdd = true;
        addRenderingBtn.SetActive(false);
    }

    private IEnumerator CaptureScreenshotNormal(Rect rect) {
        Texture2D screenShot = new Texture2D(512, 512, TextureFormat.RGB24, false);
        // Waiting for the end of the frame lets ReadPixels read the finished frame from the
        // screen.
        yield return new WaitForEndOfFrame();
        //产生一个矩形区域
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        renderingImage.GetComponent<RawImage>().texture = screenShot;
        if (styleTexList.ContainsKey(idStyle)) {
            styleTexList.Remove(idStyle);
        }

        Texture2DInfo texInfo = new Texture2DInfo();
        texInfo.Tex = screenShot;
        texInfo.IsUpdata = true;
        styleTexList.Add(idStyle, texInfo);
        styleList[idStyle].GetComponent<RawImage>().texture = screenShot;
        renderingBtnImage.SetActive(true);
        renderingBtnImage.GetComponent<RawImage>().texture = screenShot;
        GetMaterial(idStyle);
        isAdd = true;
    }

    /// <summary>
    /// 删除款式
    /// </summary>
    /// <param name="obj"></param>
    private void DelectStyleBtnClick(GameObject obj) {
        // The last remaining style cannot be deleted; an error message is shown.
        if (materialDto.Styles.Count.Equals(1)) {
            HTTPEvents.ErrorHandle(-1, InfoStr.Save_One_Style);
            return;
        }

        // The arrow check uses the count before the removal below.
        if (materialDto.Styles.Count <= 3)
        {
            leftBtn.SetActive(false);
            rightBtn.SetActive(false);
        }
        materialDto.Styles.Remove(idStyle);
        foreach (Transform transform in StylesGrid) {
            if (transform.name.Equals(idStyle)) {
                Destroy(transform.gameObject);
                break;
            }
        }
        styleTexList.Remove(idStyle);
        

        // The first remaining key in dictionary order becomes the current style, and oldID follows
        // it.
        foreach (string key in materialDto.Styles.Keys) {
            idStyle = key;
            oldID = idStyle;
            break;
        }

        for (int i = 0; i < StylesGrid.childCount; i++) {
            if (StylesGrid.GetChild(i).name.Equals(idStyle)) {
                StylesGrid.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
                oldStyleBtn = StylesGrid.GetChild(i).gameObject;
                break;
            }
        }
        styleName.text = materialDto.Styles[idStyle].Name;
        SKU.text = materialDto.Styles[idStyle].SKU;
        priceInput.text = materialDto.Styles[idStyle].Price.ToString();

        InitColorName(materialDto.Styles[idStyle].ColorTypeId);
        InitStyleName(materialDto.Styles[idStyle].StyleTypeId);
        // With a stored thumbnail the style counts as captured and the thumbnail button shows it.
        if (styleTexList.ContainsKey(idStyle)) {
            isAdd = true;
            addRenderingBtn.SetActive(false);
            renderingBtnImage.SetActive(true);
            renderingBtnImage.GetComponent<RawImage>().texture = styleTexList[idStyle].Tex;
        }
        // Applies the new current style's data to the shared model materials.
        AssignMaterial.MatToModel(UploadModelManager.Instance.model.transform, materialDto.Styles[idStyle],
                                  listTex,UploadModelManager.Instance.myMats, () => { }, 11,false);
    }
    /// <summary>
    /// 信息编辑展开
    /// </summary>
    /// <param name="first"></param>
    private void InfoEditorBtnClick(GameObject obj) {
        // Toggles the info editor and keeps the arrow toggle in step with it.
        bool isActive = infoEditor.gameObject.activeSelf;
        infoEditor.gameObject.SetActive(!isActive);
        infoToggle.IsOn(!isActive);
    }
    private GameObject myMatsPanel;
    private GameObject privateMat;
    /// <summary>
    /// Builds one button per private material in the manager's list, previewing its _MainTex; the
    /// button name is the list index so MyMayClick can parse it back. The panel and its opener
    /// start hidden.
    /// </summary>
    void GetMyMat() {
        privateMat = materialPanel.Find("privateMat").gameObject;
        UIClickListener.Get(privateMat).ClickHandler += PrivateMatBtnClick;
        privateMat.SetActive(false);
        List<Material> mats = UploadModelManager.Instance.myMats;
        int count = mats.Count;
        GameObject item = myMatsPanel.transform.Find("Item").gameObject;
        Transform grid = myMatsPanel.transform.Find("Viewport/Content");
        for (int i = 0; i < count; i++) {
            GameObject temp = Instantiate(item);
            Material mat = UploadModelManager.Instance.myMats[i];
            temp.transform.SetParent(grid);
            // The index name is how MyMayClick finds the material again.
            temp.name = i.ToString();
            temp.GetComponent<RawImage>().texture = mat.GetTexture("_MainTex");
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            UIClickListener.Get(temp).ClickHandler += MyMayClick;
        }

        myMatsPanel.gameObject.SetActive(false);
    }

    void PrivateMatBtnClick(GameObject obj) {
        bool isOnAnctive = myMatsPanel.gameObject.activeInHierarchy;
        myMatsPanel.gameObject.SetActive(!isOnAnctive);
    }

    /// <summary>
    /// Copies the private material into `selected` and records it in matQuote with Id -1 and the
    /// list index as its path.
    /// </summary>
    void MyMayClick(GameObject obj) {
        int index = int.Parse(obj.name);
        Material mat = UploadModelManager.Instance.myMats[index];
        AssignMaterial.MatToMat(selected, mat);
        if (matQuote.ContainsKey(selected.name)) {
            matQuote.Remove(selected.name);
        }

        MatBundleInfo info = new MatBundleInfo();
        // Id -1 separates private materials from library ones in the saved data.
        info.Id = -1;
        info.Path = obj.name;
        matQuote.Add(selected.name, info);

        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
    }

    /// <summary>
    /// Leaving the panel turns off the highlight, saves the current style (which may trigger an
    /// automatic capture) and stops listening for library clicks.
    /// </summary>
    private void OnDisable() {
        if (selected != null) {
            SetHighlight(string.Empty, selected.name);
        }
        // idStyle must still name a style here, or GetMaterial returns without saving.
        GetMaterial(idStyle);
        EventDispatcher.RemoveListener<string, int, Material>(ModelEventType.MatLibraryClick, MatLibraryClick);
    }

    private void OnDestroy() {
        EventDispatcher.RemoveListener<string>(ModelEventType.GoRendering, GoRendering);
    }

    /// <summary>
    /// Runs on every enable, including the first, which comes before Start. It hides the manager's
    /// helper objects and, when another view changed the manager's StyleId, selects that style here
    /// and refreshes the panel.
    /// </summary>
    private void OnEnable() {
        EditModelManager.instance.OnTypeViewOpen();
        EventDispatcher.AddListener<string, int, Material>(ModelEventType.MatLibraryClick, MatLibraryClick);
        UploadModelManager.Instance.positiveObj.SetActive(false);
        if (UploadModelManager.Instance.RulerParent != null) {
            UploadModelManager.Instance.RulerParent.SetActive(false);
        }

        // On the first enable idStyle is still null, so the method returns before touching widgets
        // that Start has not found yet.
        if (string.IsNullOrEmpty(UploadModelManager.Instance.StyleId) || string.IsNullOrEmpty(idStyle)) {
            return;
        }

        if (idStyle.Equals(UploadModelManager.Instance.StyleId)) {
            return;
        }

        idStyle = UploadModelManager.Instance.StyleId;

        for (int i = 0; i < StylesGrid.childCount; i++) {
            if (StylesGrid.GetChild(i).name.Equals(idStyle)) {
                GameObject styleBtn = StylesGrid.GetChild(i).gameObject;
                styleBtn.transform.GetChild(0).gameObject.SetActive(true);
                oldStyleBtn.transform.GetChild(0).gameObject.SetActive(false);

                oldStyleBtn = styleBtn;
                oldID = idStyle;
                break;
            }
        }
        StyleSwitch();
    }
    /// <summary>
    /// 材质右上角信息
    /// </summary>
    private void StyleSwitch() {
        // Refreshes the thumbnails, info fields and category toggles from the current style, then
        // the material panel if a material is selected. It does not apply materials to the model;
        // callers do that with MatToModel when needed.
        if (!materialDto.Styles.ContainsKey(idStyle)) {
            return;
        }

        // Without a stored thumbnail the previous images stay on screen.
        if (styleTexList.ContainsKey(idStyle)) {
            renderingImage.GetComponent<RawImage>().texture = styleTexList[idStyle].Tex;
            renderingBtnImage.GetComponent<RawImage>().texture = styleTexList[idStyle].Tex;
        }

        styleName.text = materialDto.Styles[idStyle].Name;
        SKU.text = materialDto.Styles[idStyle].SKU;
        priceInput.text = materialDto.Styles[idStyle].Price.ToString();

        InitStyleName(materialDto.Styles[idStyle].StyleTypeId);
        InitColorName(materialDto.Styles[idStyle].ColorTypeId);

        if (selected == null) {
            return;
        }

        ShowMatInfo(selected);
        CacheMaterialInfo(selected);
    }
    #endregion
    #region 材质操作

    private void Update() {
        // P pressed while O is held toggles the private-material opener, which GetMyMat hid.
        if (Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.O)) {
            bool isOnAnctive = privateMat.activeInHierarchy;
            privateMat.SetActive(!isOnAnctive);
        }

        // Calls UIUtility.IsHitUI with the palette and a callback that hides it.
        if (Input.GetMouseButtonDown(0)) {
            UIUtility.IsHitUI(palette.transform, null, () => palette.SetActive(false));
        }

        // Only a click that did not hit UI and moved less than 10 in drag offset selects in the
        // scene.
        if (Input.GetMouseButtonUp(0) && !MJInput.AlreadyHitUI && MJInput.DragOffset < 10) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);

            // The ray must hit something on any layer, and then hit an object on the "Goods" layer
            // within 100 units; for example a "Goods" layer at index 9 gives the mask 1 << 9 =
            // 512. Missing either test clears the selection through UnCheck.
            if (hit.collider != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f,
                                (1 << LayerMask.NameToLayer("Goods")))) {
                // Uses the first shared material of the hit MeshRenderer.
                Material mat = hit.collider.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
                if (mat == null) {
                    return;
                }
                // Materials without a list toggle are ignored; a new material moves the highlight
                // to it.
                if (selected != mat) {
                    if (!matsToggle.ContainsKey(mat.name)) {
                        return;
                    }
                    if (selected == null) {
                        SetHighlight(mat.name);
                    } else {
                        SetHighlight(mat.name, selected.name);
                    }
                    isSelect = true;
                    selected = mat;
                    ShowMatInfo(selected);
                    CacheMaterialInfo(selected);
                } else if (selected == mat) {
                    if (isSelect) {
                        SetHighlight(string.Empty, selected.name);
                    } else {
                        SetHighlight(selected.name);
                    }
                    isSelect = !isSelect;
                }

                MatClick(initMat, selected.name);
                materialPanel.gameObject.SetActive(true);
            } else {
                UnCheck();
            }
        }
    }

    /// <summary>
    /// Clears the visible selection: highlight off, material panel and palette hidden, list toggle
    /// off and its label reset to white. `selected` keeps its value, so panel handlers still target
    /// that material.
    /// </summary>
    private void UnCheck() {
        if (selected == null) {
            return;
        }

        SetHighlight(string.Empty, selected.name);

        isSelect = false;
        materialPanel.gameObject.SetActive(false);
        palette.SetActive(false);

        // With no toggle on there is nothing more to reset.
        if (initMat.Equals(string.Empty)) {
            return;
        }

        matsToggle[initMat].IsOn(false);
        Text matText = matsToggle[initMat].transform.Find("Text").GetComponent<Text>();
        matText.color = new Color(1, 1, 1, 1);
        initMat = string.Empty;
    }

    private void CloseClick(GameObject obj) {
        UnCheck();
    }

    /// <summary>
    /// Builds one tile per texture in the CommonUsedTexture resources and reads each material in
    /// CommonUsedMat into the info with the same key. The key is the last '_' part of the asset
    /// name, for example "x_y_wood" gives "wood". A material with no matching texture key throws
    /// KeyNotFoundException, and two textures with the same key make Add throw.
    /// </summary>
    private void ShowCommonUsedMat() {
        //常用贴图
        var textureAssets = Resources.LoadAll("CommonUsedTexture", typeof(Texture));
        //常用材质
        var materialAssets = Resources.LoadAll("CommonUsedMat", typeof(Material));
        //贴图名字对应常用材质
        int commonUsedTexCount = 0;
        // Tiles are parented with worldPositionStays false, so they take the grid's layout.
        foreach (var asset in textureAssets) {
            Texture tex = asset as Texture;
            GameObject go = Instantiate(commonUsedTexture);
            go.transform.Find("RawImage").GetComponent<RawImage>().texture = tex;
            go.transform.SetParent(grid, false);

            //根据贴图的名字显示贴图上面的文字
            string texName = tex.name;
            string[] arrStr = texName.Split('_');
            int len = arrStr.Length;
            // The same key names the tile, its label and the dictionary entry, so
            // OnCommonUseMatClick can look it up by the tile name.
            go.transform.Find("Name").GetComponent<Text>().text = arrStr[len - 1];
            dicCommonUsedMat.Add(arrStr[len - 1], new CommonUsedMaterialInfo());
            go.name = arrStr[len - 1];

            //设置贴图按钮的点击回调
            UIClickListener.Get(go).ClickHandler = OnCommonUseMatClick;
            commonUsedTexCount++;
        }

        foreach (var asset in materialAssets) {
            Material mat = asset as Material;
            string matName = mat.name;
            string[] arrStr = matName.Split('_');
            int len = arrStr.Length;
            string matKey = arrStr[len - 1];
            // Shader name decides the mode; metallic presets store metallic, specular presets
            // store their colour.
            CommonUsedMaterialInfo info = dicCommonUsedMat[matKey];
            info.isSpecular = (mat.shader.name == "Standard (Specular setup)");
            if (info.isSpecular) {
                info.SpecularColor = GetMatSpecularColor(mat);
            } else {
                info.Metallcity = GetMatMetallicity(mat);
            }

            info.smooth = GetMatSmooth(mat);
        }

        // Width is 80 per tile and height is fixed at 94, for example 6 tiles give 480 by 94.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(commonUsedTexCount * 80, 94);
    }
    /// <summary>
    /// 常用材质点击回调
    /// </summary>
    /// <param name="go"></param>
    private void OnCommonUseMatClick(GameObject go) {
        // Applies a preset's smoothness and either specular colour or metallic value to
        // `selected`, switching the shader and the visible widgets when the preset's mode differs
        // from the material's.
        CommonUsedMaterialInfo info = dicCommonUsedMat[go.name];
        smoothInput.text = info.smooth.ToString();
        SetMatSmooth(selected, info.smooth);
        // The widget title swap happens only when the shader changes; matching modes keep their
        // widgets as they are.
        if (info.isSpecular) {
            if (!IsSpecular(selected)) {
                ShowSpecularOrMetallicity("高光色:");
                selected.shader = Shader.Find("Standard (Specular setup)");
            }

            specularColorBtn.color = info.SpecularColor;
            specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(info.SpecularColor);
            SetMatSpecular(selected, info.SpecularColor);
        } else {
            if (IsSpecular(selected)) {
                ShowSpecularOrMetallicity("金属度:");
                selected.shader = Shader.Find("Standard");
            }
            metallicityInput.text = info.Metallcity.ToString();
            metallicitySlider.value = info.Metallcity;
            SetMatMetallicity(selected, info.Metallcity);
        }
    }
    /// <summary>
    /// 设置材质面板上材质信息的显示
    /// </summary>
    /// <param name="selectedMat"></param>
    private void ShowMatInfo(Material selectedMat) {
        // Fills every widget from the material. Unity's bool conversion on Material makes a
        // destroyed material count as missing. The blend mode is also forced to match alpha, and
        // assigning the texts fires their change handlers, which write the shown values back into
        // the material.
        if (!selectedMat) {
            return;
        }

        specularCheck.SetActive(IsSpecular(selectedMat));
        float alpha = GetMatAlpha(selectedMat);
        // Alpha below 1 selects the transparent blend, 1 or more the opaque one.
        if (alpha < 1) {
            Common.SetupMaterialWithBlendMode(selectedMat, BlendMode.Transparent);
        } else {
            Common.SetupMaterialWithBlendMode(selectedMat, BlendMode.Opaque);
        }

        Color mainColor = GetMatMainColor(selectedMat);
        // Alpha is shown on a 0–255 scale, for example 0.5 shows 127.5.
        alphaInput.text = (alpha * 255f).ToString();
        alphaSlider.value = alpha * 255;
        mainColorBtn.color = mainColor;
        mainColorInput.text = ColorUtility.ToHtmlStringRGBA(mainColor);
        SetBtnTexture(uploadMainTexture, GetMatMainTexture(selectedMat));

        float smooth = GetMatSmooth(selectedMat);
        smoothInput.text = smooth.ToString();
        smoothSlider.value = smooth;

        Shader shader = selectedMat.shader;

        // Shaders other than these two change neither the title nor the specular or metallic
        // widgets.
        if (shader.name == "Standard (Specular setup)") {
            specularCheck.SetActive(true);
            metalCheck.transform.GetChild(0).gameObject.SetActive(false);
            ShowSpecularOrMetallicity("高光色:");
            ShowSpecularInfo(selected);
        } else if (shader.name == "Standard") {
            metalCheck.transform.GetChild(0).gameObject.SetActive(true);
            specularCheck.SetActive(false);
            ShowSpecularOrMetallicity("金属度:");
            ShowMetalicityInfo(selected);
        }

        // Normal, AO, emission and detail values follow, each with its texture preview.
        normalInput.text = GetMatNormalValue(selectedMat).ToString();
        SetBtnTexture(uploadNormalTexture, GetMatNormalTexture(selectedMat));

        aoInput.text = GetMatAO(selectedMat).ToString();
        AoSlider.value = GetMatAO(selectedMat);
        SetBtnTexture(uploadAOTexture, GetMatAOTexture(selectedMat));

        Color selfLuminus = GetMatEmissionColor(selectedMat);
        selfLuminusColorBtn.color = selfLuminus;
        selfLuminusInput.text = ColorUtility.ToHtmlStringRGBA(selfLuminus);
        SetBtnTexture(uploadSelfLuminusTexture, GetMatEmissionTexture(selectedMat));

        SetBtnTexture(uploadDetailMainTexture, GetDetailMainTexture(selectedMat));
        SetBtnTexture(uploadDetailNormalTexture, GetDetailNormalTexture(selectedMat));
        detailNormalInput.text = GetDetailNormalValue(selectedMat).ToString();

        mainXTillingInput.text = GetMainTilling(selectedMat).x.ToString();
        mainYTillingInput.text = GetMainTilling(selectedMat).y.ToString();
        mainXOffsetInput.text = GetMainOffset(selectedMat).x.ToString();
        mainYOffsetInput.text = GetMainOffset(selectedMat).y.ToString();

        detailXTillingInput.text = GetDetailTilling(selectedMat).x.ToString();
        detailYTillingInput.text = GetDetailTilling(selectedMat).y.ToString();
        detailXOffsetInput.text = GetDetailOffset(selectedMat).x.ToString();
        detailYOffsetInput.text = GetDetailOffset(selectedMat).y.ToString();
    }

    /// <summary>
    /// Only the exact specular title, colon included, shows the colour widgets; any other text
    /// shows the metallic input and slider.
    /// </summary>
    private void ShowSpecularOrMetallicity(string title) {
        bool isSpecularInactive = title == "高光色:";
        specularOrMetallicity.text = title;
        specularColorBtn.gameObject.SetActive(isSpecularInactive);
        specularInput.gameObject.SetActive(isSpecularInactive);
        metallicityInput.gameObject.SetActive(!isSpecularInactive);
        metallicitySlider.gameObject.SetActive(!isSpecularInactive);
    }

    /// <summary>
    /// 当切换高光度时更新面板上的信息
    /// </summary>
    /// <param name="mat"></param>
    private void ShowSpecularInfo(Material mat) {
        Color specularColor = GetMatSpecularColor(mat);
        specularColorBtn.color = specularColor;
        specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(specularColor);
        SetBtnTexture(uploadSpecularOrMetallicityTexture, GetMatSpecularTexture(selected));
    }

    /// <summary>
    /// 当切换金属度时更新面板上的信息
    /// </summary>
    /// <param name="mat"></param>
    private void ShowMetalicityInfo(Material mat) {
        float metalicity = GetMatMetallicity(mat);
        metallicityInput.text = metalicity.ToString();
        metallicitySlider.value = metalicity;
        SetBtnTexture(uploadSpecularOrMetallicityTexture, GetMatMetallicityTexture(selected));
    }


    private void OnUploadMainTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.MainTex);
        OnSelectTexture();
    }

    /// <summary>
    /// The slot follows the current shader: specular materials take a specular map, all others a
    /// metallic map.
    /// </summary>
    private void OnUploadSpecularTextureBtnClick(GameObject go) {
        operatingBtn = go;
        if (IsSpecular(selected)) {
            CacheTextureInfo(go, TextureType.SpecGlossMap);
        } else {
            CacheTextureInfo(go, TextureType.MetallicGlossMap);
        }

        OnSelectTexture();
    }

    private void OnUploadNormalTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.BumpMap);
        OnSelectTexture();
    }

    private void OnUploadAOTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.OcclusionMap);
        OnSelectTexture();
    }

    private void OnUploadEmissionTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.EmissionMap);
        OnSelectTexture();
    }

    private void OnUploadDetailMainTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.DetailAlbedoMap);
        OnSelectTexture();
    }

    private void OnUploadDetailNormalTextureBtnClick(GameObject go) {
        operatingBtn = go;
        CacheTextureInfo(go, TextureType.DetailNormalMap);
        OnSelectTexture();
    }

    /// <summary>
    /// An empty path means the dialog was cancelled and the slot stays as it is.
    /// </summary>
    private void OnSelectTexture() {
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path)) {
            SelectTextureCallback(path);
        }
    }

    /// <summary>
    /// 设点法线贴图
    /// </summary>
    /// <param name="oldTx"></param>
    public Texture2D ToNormalMap(Texture2D oldTx) {
        // Builds a new mipmapped ARGB32 copy of a texture, packed for normal-map sampling. Null
        // input gives null. The source must be readable, since GetPixel is called for every pixel.
        if (oldTx == null) {
            return null;
        }

        Texture2D newTx = new Texture2D(oldTx.width, oldTx.height, TextureFormat.ARGB32, true);
        Color oldColor = new Color();
        Color newColor = new Color();
        for (var x = 0; x < oldTx.width; x++) {
            for (var y = 0; y < oldTx.height; y++) {
                oldColor = oldTx.GetPixel(x, y);
                // R, G and B take the source green and A takes the source red, the packed layout
                // in which Unity's standard shaders read X from alpha and Y from green; for
                // example (0.2, 0.7, 1, 1) becomes (0.7, 0.7, 0.7, 0.2).
                newColor.r = oldColor.g;
                newColor.b = oldColor.g;
                newColor.g = oldColor.g;
                newColor.a = oldColor.r;
                newTx.SetPixel(x, y, newColor);
            }
        }

        newTx.Apply();
        return newTx;
    }
    /// <summary>
    /// Applies a picked file to the slot recorded for operatingBtn. The texture is cached under the
    /// file's MD5 text, with "_nor" appended for converted normal maps, and the picked file is
    /// copied into the strModel folder under the same name plus its extension. Naming the texture
    /// by the hash lets GetMaterial store it in MaterialInfo.
    /// </summary>
    private void SelectTextureCallback(string path) {
        TextureType textureType = dicUploadBtnInfo[operatingBtn].textureType;
        Texture2D texture = TextureHelper.LoadTexture(path);
        string md = string.Empty;
        switch (textureType) {
            case TextureType.MainTex:
                SetMatBase(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.MetallicGlossMap:
                SetMatMetallicity(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.SpecGlossMap:
                SetMatSpecular(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.BumpMap:
                // Converts before naming, so the cached texture is the packed version; the copied
                // file is still the unconverted image.
                texture = ToNormalMap(texture);
                md = GetMd5(path) + "_nor";
                SetMatNormal(selected, texture);
                break;
            case TextureType.OcclusionMap:
                SetMatAO(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.EmissionMap:
                SetMatEmissionTexture(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.DetailAlbedoMap:
                SetMatDetailMainTexture(selected, texture);
                md = GetMd5(path);
                break;
            case TextureType.DetailNormalMap:
                texture = ToNormalMap(texture);
                md = GetMd5(path) + "_nor";
                SetMatDetailNormal(selected, texture);
                break;
            default: break;
        }

        // Replacing an existing entry lets a re-picked file take over its cache key.
        if (listTex.ContainsKey(md)) {
            listTex.Remove(md);
        }
        listTex.Add(md, texture);
        SetBtnTexture(operatingBtn, texture);
        // For a picked "C:/img/wood.png" hashing to "ab12…", the copy is ".../Model/ab12….png", or
        // ".../Model/ab12…_nor.png" in a normal slot.
        string localPath = MJPath.TemporaryCacheFilePath + "/" + strModel + "/" + md + Path.GetExtension(path);
        if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/" + strModel)) {
            Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/" + strModel);
        }
        File.Copy(path, localPath, true);
        FileInfo fileInfo = new FileInfo(localPath);
        fileInfo.IsReadOnly = false;
        // GetMaterial reads this name as the slot's saved texture name.
        texture.name = md;
    }

    /// <summary>
    /// Returns the file's MD5 as lowercase hex, two characters per byte, 32 in all. Only
    /// FileNotFoundException is caught; then the result is an empty string.
    /// </summary>
    private string GetMd5(string filePath) {
        try {
            byte[] btFile = System.IO.File.ReadAllBytes(filePath);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] output = md5.ComputeHash(btFile);
            string fileMD5 = string.Empty;
            // "x2" pads each byte, for example 0x0A becomes "0a".
            foreach (var VARIABLE in output) {
                fileMD5 += VARIABLE.ToString("x2");
            }

            return fileMD5;
        } catch (FileNotFoundException e) {
            Console.WriteLine(e.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// Same packing as the other ToNormalMap, but the result goes straight into the given slot of
    /// mat. All the work runs before the single yield, so the first step of the coroutine does it
    /// all.
    /// </summary>
    public IEnumerator ToNormalMap(Texture2D oldTx, string type, Material mat) {
        Texture2D newTx = new Texture2D(oldTx.width, oldTx.height, TextureFormat.ARGB32, true);
        Color oldColor = new Color();
        Color newColor = new Color();
        for (var x = 0; x < oldTx.width; x++) {
            for (var y = 0; y < oldTx.height; y++) {
                oldColor = oldTx.GetPixel(x, y);
                newColor.r = oldColor.g;
                newColor.b = oldColor.g;
                newColor.g = oldColor.g;
                newColor.a = oldColor.r;
                newTx.SetPixel(x, y, newColor);
            }
        }

        newTx.Apply();
        mat.SetTexture(type, newTx);
        // The only yield comes after the texture is set.
        yield return null;
    }
    /// <summary>
    /// 获取材质信息
    /// </summary>
    /// <returns></returns>
    private void GetMaterial(string id,bool isShoot = false) {
        // Copies the live state of every material in the style's registry into the style's
        // MaterialInfo list, then captures a new thumbnail if the serialized style changed. A
        // style not in materialDto returns at once.
        if (!materialDto.Styles.ContainsKey(id)) {
            return;
        }


        // Hash of the style's JSON before the copy, compared with the hash after it.
        string before = Md5Hash.GetMd5Hash(JsonMapper.ToJson(materialDto.Styles[id]));

        int index = 0;
        // This local hides the field of the same name; here it marks a material with no
        // MaterialInfo entry yet, which gets a new one appended.
        bool isAdd = true;
        foreach (string key in moldMatList[id].Keys) {
            Material mat = moldMatList[id][key].mat;
            index = 0;
            isAdd = true;
            // Entries are matched by material name with a linear search.
            for (int i = 0; i < materialDto.Styles[id].Materials.Count; i++) {
                if (key.Equals(materialDto.Styles[id].Materials[i].Name)) {
                    index = i;
                    isAdd = false;
                    break;
                }
            }

            MaterialInfo materialInfo;
            if (!isAdd) {
                materialInfo = materialDto.Styles[id].Materials[index];
            } else {
                materialInfo = new MaterialInfo();
                // New entries are appended, so the list only grows while materials are registered.
                materialDto.Styles[id].Materials.Add(materialInfo);
            }
            
            if (mat.GetTexture("_MainTex") != null) {
                materialInfo.MainTex = mat.GetTexture("_MainTex").name;
            } else {
                materialInfo.MainTex = string.Empty;
            }

            if (mat.GetTexture("_BumpMap") != null) {
                materialInfo.BumpMap = mat.GetTexture("_BumpMap").name;
            } else {
                materialInfo.BumpMap = string.Empty;
            }

            if (mat.GetTexture("_OcclusionMap") != null) {
                materialInfo.OcclusionMap = mat.GetTexture("_OcclusionMap").name;
            } else {
                materialInfo.OcclusionMap = string.Empty;
            }

            if (mat.GetTexture("_EmissionMap") != null) {
                materialInfo.EmissionMap = mat.GetTexture("_EmissionMap").name;
            } else {
                materialInfo.EmissionMap = string.Empty;
            }

            if (mat.GetTexture("_DetailAlbedoMap") != null) {
                materialInfo.DetailAlbedoMap = mat.GetTexture("_DetailAlbedoMap").name;
            } else {
                materialInfo.DetailAlbedoMap = string.Empty;
            }

            if (mat.GetTexture("_DetailNormalMap") != null) {
                materialInfo.DetailNormalMap = mat.GetTexture("_DetailNormalMap").name;
            } else {
                materialInfo.DetailNormalMap = string.Empty;
            }
            materialInfo.Name = key;
            materialInfo.ShaderName = mat.shader.name;
            // Alpha is stored both on its own and inside BaseColor.
            materialInfo.Alpha = mat.GetColor("_Color").a;
            materialInfo.Glossiness = mat.GetFloat("_Glossiness");
            materialInfo.BaseColor = mat.GetColor("_Color");
            materialInfo.BumpScale = mat.GetFloat("_BumpScale");
            materialInfo.Parallax = mat.GetFloat("_Parallax");
            materialInfo.OcclusionStrength = mat.GetFloat("_OcclusionStrength");
            materialInfo.GlossMapScale = mat.GetFloat("_GlossMapScale");
            materialInfo.DetaiNormalMapScale = mat.GetFloat("_DetailNormalMapScale");
            materialInfo.EmissionColor = mat.GetColor("_EmissionColor");
            // Metallic data is saved only for "Standard" and specular data only for "Standard
            // (Specular setup)"; other shaders keep whatever those fields held.
            if (mat.shader.name.Equals("Standard")) {
                if (mat.GetTexture("_MetallicGlossMap") != null) {
                    materialInfo.MetallicGlossMap = mat.GetTexture("_MetallicGlossMap").name;
                } else {
                    materialInfo.MetallicGlossMap = string.Empty;
                }

                materialInfo.Metallic = mat.GetFloat("_Metallic");
            } else if (mat.shader.name.Equals("Standard (Specular setup)")) {
                if (mat.GetTexture("_SpecGlossMap") != null) {
                    materialInfo.SpecGlossMap = mat.GetTexture("_SpecGlossMap").name;
                } else {
                    materialInfo.SpecGlossMap = string.Empty;
                }

                materialInfo.SpecColor = mat.GetColor("_SpecColor");
            }
            materialInfo.OcclusionStrength = mat.GetFloat("_OcclusionStrength");
            materialInfo.MainTilling = GetMainTilling(mat);
            materialInfo.MainOffset = GetMainOffset(mat);
            materialInfo.DetailTilling = GetDetailTilling(mat);
            materialInfo.DetailOffset = GetDetailOffset(mat);
            // Stores the registry's list itself, so later additions to it show up in the saved
            // data.
            materialInfo.MeshInfo = moldMatList[id][key].meshName;
            // A material without a new library choice keeps its previous MatBundle and
            // MatBundleId.
            if (matQuote.ContainsKey(materialInfo.Name)) {
                materialInfo.MatBundle = matQuote[materialInfo.Name].Path;
                materialInfo.MatBundleId = matQuote[materialInfo.Name].Id;
            } 
        }

        // Cleared for every material, so a library choice is saved only into the style being saved
        // now.
        matQuote.Clear();
        string after = Md5Hash.GetMd5Hash(JsonMapper.ToJson(materialDto.Styles[id]));
        // A changed style triggers an automatic capture, unless the caller captures itself or the
        // render type is not Model; for example changing only smoothness changes the JSON and
        // triggers it.
        if (!before.Equals(after) && !isShoot && UploadModelManager.Instance.renderType.Equals(RenderType.Model)) {
            AutoScreenshot();
        }
    }

    private void AutoScreenshot() {
        // Frames the model as OpenShot does, captures the thumbnail, then puts back the camera
        // angles and distances saved first.
        Camera cameraBack = CameraControl.Instance.GetCamera(CameraView.ModelEditorView);
        Vector3 ange = cameraBack.transform.eulerAngles;
        BirdViewBehaviour cameraBirdViewBehaviour = cameraBack.GetComponent<BirdViewBehaviour>();
        Bounds birdViewBounds = CombineMeshes.GetBounds(UploadModelManager.Instance.model);
        float distance = cameraBirdViewBehaviour.distance;
        float desiredDistance = cameraBirdViewBehaviour.desiredDistance;
        cameraBirdViewBehaviour.CorrectPosition(birdViewBounds.center, birdViewBounds.size * 1.5f);
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map)) {
            cameraBirdViewBehaviour.EulerAnglesNonDamping(new Vector2(-180, 90));
        } else {
            cameraBirdViewBehaviour.EulerAnglesNonDamping(new Vector2(-142, 18));
        }

        if (selected != null) {
            SetHighlight(string.Empty, selected.name);
        }

        CropViewEventHandler();
        // The saved Euler angles are passed back as (y, x).
        cameraBirdViewBehaviour.EulerAnglesNonDamping(new Vector2(ange.y, ange.x));
        cameraBirdViewBehaviour.distance = distance;
        cameraBirdViewBehaviour.desiredDistance = desiredDistance;
    }

    /// <summary>
    /// 添加款式
    /// </summary>
    private void AddStyle() {
        // Creates a style under a new GUID and makes it current, also in the manager. When styles
        // exist, every MaterialInfo of the style named by oldID is copied field by field, so
        // editing the new style leaves the old entries untouched; MeshInfo is not copied and
        // GetMaterial sets it on the next save.
        idStyle = GUIDUtility.GUID;
        UploadModelManager.Instance.StyleId = idStyle;
        MaterialList materialList = new MaterialList();
        materialList.Id = idStyle;
        materialList.Materials = new List<MaterialInfo>();
        // With no styles yet the new style starts with an empty material list.
        if (materialDto.Styles.Count > 0) {
            int count = materialDto.Styles[oldID].Materials.Count;
            List<MaterialInfo> list = materialDto.Styles[oldID].Materials;
            for (int i = 0; i < count; i++) {
                MaterialInfo info = new MaterialInfo();
                info.Alpha = list[i].Alpha;
                info.BumpScale = list[i].BumpScale;
                info.DetaiNormalMapScale = list[i].DetaiNormalMapScale;
                info.EmissionColor = list[i].EmissionColor;
                info.GlossMapScale = list[i].GlossMapScale;
                info.Name = list[i].Name;
                info.OcclusionStrength = list[i].OcclusionStrength;
                info.Parallax = list[i].Parallax;
                info.ParallaxMap = list[i].ParallaxMap;
                info.ShaderName = list[i].ShaderName;
                info.SpecColor = list[i].SpecColor;
                info.BaseColor = list[i].BaseColor;
                info.DetailOffset = list[i].DetailOffset;
                info.DetailTilling = list[i].DetailTilling;
                info.Glossiness = list[i].Glossiness;
                info.MainOffset = list[i].MainOffset;
                info.MainTilling = list[i].MainTilling;
                info.MainTex = list[i].MainTex;
                info.MetallicGlossMap = list[i].MetallicGlossMap;
                info.SpecGlossMap = list[i].SpecGlossMap;
                info.BumpMap = list[i].BumpMap;
                info.OcclusionMap = list[i].OcclusionMap;
                info.EmissionMap = list[i].EmissionMap;
                info.DetailAlbedoMap = list[i].DetailAlbedoMap;
                info.DetailNormalMap = list[i].DetailNormalMap;
                info.Metallic = list[i].Metallic;
                info.MatBundleId = list[i].MatBundleId;
                info.MatBundle = list[i].MatBundle;
                materialList.Materials.Add(info);
            }
        }

        // oldID now names the new style, so the next AddStyle copies from it unless a style click
        // changes oldID first.
        oldID = idStyle;
        materialDto.Styles.Add(idStyle, materialList);
    }
    private void InitTexture() {
        // Only in Map render mode, and only when the style has no thumbnail, is the selected
        // material's main texture used as the thumbnail.
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map)) {
            Texture2D tempTex = selected.GetTexture("_MainTex") as Texture2D;
            if (!tempTex) {
                return;
            }
            if (styleTexList.ContainsKey(idStyle)) {
                return;
            }

            Texture2D texture = null;
            // Scaled to 512×512 only when both sides exceed 512; a 1024×300 texture is used as it
            // is.
            if (tempTex.width > 512 && tempTex.height > 512) {
                texture = TextureHelper.ScaleTextureBilinear(tempTex, 512, 512);
            } else {
                texture = tempTex;
            }

            renderingImage.GetComponent<RawImage>().texture = texture;
            Texture2DInfo info = new Texture2DInfo();
            info.Tex = texture;
            info.IsUpdata = true;
            styleTexList.Add(idStyle, info);
            styleList[idStyle].GetComponent<RawImage>().texture = texture;
            renderingBtnImage.SetActive(true);
            renderingBtnImage.GetComponent<RawImage>().texture = texture;
            isAdd = true;
            addRenderingBtn.SetActive(false);
        }
    }

    private void OnSpecularCheckClick(GameObject go) {
        // The clicked object's name picks the mode. Changing the shader keeps the property values
        // both Standard variants share, and the widgets are refreshed from the material.
        if (go.name.Equals("SpecularCheck")) {
            specularCheck.SetActive(true);
            metalCheck.transform.GetChild(0).gameObject.SetActive(false);
            ShowSpecularOrMetallicity("高光色:");
            selected.shader = Shader.Find("Standard (Specular setup)");
            ShowSpecularInfo(selected);
        } else {
            metalCheck.transform.GetChild(0).gameObject.SetActive(true);
            specularCheck.SetActive(false);
            ShowSpecularOrMetallicity("金属度:");
            selected.shader = Shader.Find("Standard");
            ShowMetalicityInfo(selected);
        }
    }

    private void OnAlphaInputChanged(string value) {
        // All listeners are removed so that rewriting alphaInput.text below does not run this
        // handler again; the handler is re-added at the end.
        RemoveInputListener(alphaInput);

        float floatValue = 0;
        if (!IsProbablyFloat(value)) {
            alphaInput.text = DeleteEndChar(value);
        } else {
            float.TryParse(value, out floatValue);
            Color color = GetMainColor(selected);
            // 255 or more is clamped to 255, opaque blend and alpha 1; smaller values use the
            // transparent blend with alpha = value / 255, for example 128 gives about 0.502.
            if (floatValue >= 255) {
                floatValue = 255;
                if (selectedRenderingMode != RenderingMode.Opaque) {
                    Common.SetupMaterialWithBlendMode(selected, BlendMode.Opaque);
                }
                color.a = 1;
                SetMatBase(selected, color);
            } else {
                if (selectedRenderingMode != RenderingMode.Transparent) {
                    Common.SetupMaterialWithBlendMode(selected, BlendMode.Transparent);
                }
                // The colour's RGB is kept and only alpha changes.
                color.a = floatValue / 255;
                SetMatBase(selected, color);
            }

            alphaInput.text = floatValue.ToString();
            alphaSlider.value = floatValue;
        }

        AddInputListener(alphaInput, OnAlphaInputChanged);
    }

    /// <summary>
    /// 不透明度滑块的值变更 更新输入框值
    /// </summary>
    /// <param name="value"></param>
    private void OnAlphaSliderChanged(float value) {
        alphaInput.text = value.ToString();
    }

    /// <summary>
    /// Restores `selected` from the snapshot taken when it was shown, then turns off both gloss-map
    /// keywords. selectedInitialInfo must already exist.
    /// </summary>
    private void OnResetBtnClick(GameObject go) {
        specularCheck.SetActive(selectedInitialInfo.isSpecular);
        ResetAlpha();
        ResetSmooth();
        if (selectedInitialInfo.isSpecular) {
            ResetSpecular();
        } else {
            ResetMetallicity();
        }
        ResetNormalTexture();
        ResetAoTexture();
        ResetEmissionTexture();
        ResetDetailNormalTexture();
        ResetDetailTexture();
        ResetTillingAndOffset();

        // Runs after all the reset steps.
        selected.DisableKeyword("_METALLICGLOSSMAP");
        selected.DisableKeyword("_SPECGLOSSMAP");
    }

    private void OnSmoothInputChanged(string value) {
        RemoveInputListener(smoothInput);
        if (IsProbablyFloat(value)) {
            // Text ending in "." is left unapplied so decimals can still be typed, for example
            // "0." waits for "0.5".
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(value);
                // 1 or more is clamped to 1 and the text rewritten, for example "1.7" becomes "1".
                if (floatValue >= 1) {
                    floatValue = 1f;
                    smoothInput.text = floatValue.ToString();
                }

                SetMatSmooth(selected, floatValue);
                smoothSlider.value = floatValue;
            }
        } else {
            smoothInput.text = DeleteEndChar(value);
        }

        AddInputListener(smoothInput, OnSmoothInputChanged);
    }

    private void OnSmoothSliderChanged(float value) {
        smoothInput.text = value.ToString();
    }

    private void OnMetallicityInputChanged(string value) {
        RemoveInputListener(metallicityInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(value);
                if (floatValue >= 1) {
                    floatValue = 1;
                    metallicityInput.text = floatValue.ToString();
                }

                SetMatMetallicity(selected, floatValue);
                metallicitySlider.value = floatValue;
            }
        } else {
            metallicityInput.text = DeleteEndChar(value);
        }

        AddInputListener(metallicityInput, OnMetallicityInputChanged);
    }

    private void OnMetallicitySliderChanged(float value) {
        metallicityInput.text = value.ToString();
    }

    private void OnNormalInputChanged(string value) {
        RemoveInputListener(normalInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(value);
                // No clamp here; any parsed value goes to _BumpScale.
                selected.SetFloat("_BumpScale", floatValue);
            }
        } else {
            normalInput.text = DeleteEndChar(value);
        }

        AddInputListener(normalInput, OnNormalInputChanged);
    }

    private void OnAOInputChanged(string value) {
        RemoveInputListener(aoInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(value);
                selected.SetFloat("_OcclusionStrength", floatValue);
            }
        } else {
            aoInput.text = DeleteEndChar(value);
        }

        AddInputListener(aoInput, OnAOInputChanged);
    }

    private void OnDetailNormalInputChanged(string value) {
        RemoveInputListener(detailNormalInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(value);
                SetMatDetailNormal(selected, floatValue);
            }
        } else {
            detailNormalInput.text = DeleteEndChar(value);
        }

        AddInputListener(detailNormalInput, OnDetailNormalInputChanged);
    }

    private void OnMainColorImageClick(GameObject go) {
        // Unhooking first keeps the palette's change event, if raised during InitByColor, away
        // from OnPaletteValueChanged while operatingBtn and the swatch entry are being switched.
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, mainColorInput, ColorType.MainColor);
        palette.SetActive(true);
        palette.GetComponent<PaletteSubView>().InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }

    private void OnSpecularColorImageClick(GameObject go) {
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, specularInput, ColorType.SpecularColor);
        palette.SetActive(true);
        paletteSubView.InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }
    /// <summary>
    /// 材质自发光颜色
    /// </summary>
    /// <param name="go"></param>
    private void OnEmissionColorImageClick(GameObject go) {
        palette.SetActive(true);
        paletteSubView.OnValueChange -= OnPaletteValueChanged;
        operatingBtn = go;
        CacheColorBtn(go, selfLuminusInput, ColorType.EmissionColor);
        paletteSubView.InitByColor(go.GetComponent<Image>().color);
        paletteSubView.OnValueChange += OnPaletteValueChanged;
    }

    /// <summary>
    /// 调色面板信息刷新
    /// </summary>
    /// <param name="color"></param>
    private void OnPaletteValueChanged(Color color) {
        // Writes the colour to the swatch and its hex input (without "#"), then to the property
        // chosen by the swatch's ColorType.
        dicColorBtnInfo[operatingBtn].colorImage.color = color;
        dicColorBtnInfo[operatingBtn].colorInput.text = ColorUtility.ToHtmlStringRGBA(color);
        switch (dicColorBtnInfo[operatingBtn].colorType) {
            //选择是基础色
            case ColorType.MainColor:
                // The main colour keeps the material's current alpha, so the palette never changes
                // transparency.
                color.a = GetMatAlpha(selected);
                SetMatBase(selected, color);
                break;
            //反射色
            case ColorType.SpecularColor:
                SetMatSpecular(selected, color);
                break;
            //自发光
            case ColorType.EmissionColor:
                SetMatEmissionColor(selected, color);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Snapshots every value the panel can change so OnResetBtnClick can restore it; textures are
    /// kept by reference.
    /// </summary>
    private void CacheMaterialInfo(Material selectedMat) {
        MaterialTexture matTex = new MaterialTexture();
        matTex.mainTexture = GetMatMainTexture(selectedMat);
        matTex.aoTexture = GetMatAOTexture(selectedMat);
        matTex.emissionTexture = GetMatEmissionTexture(selectedMat);
        matTex.normalTexture = GetMatNormalTexture(selectedMat) as Texture2D;

        matTex.detailMainTexture = GetDetailMainTexture(selectedMat);
        matTex.detailNormalTexture = GetDetailNormalTexture(selectedMat) as Texture2D;

        float metallicityValue = 0;
        // A metallic material stores a zero Color here, and a specular one stores 0 as metallic;
        // only the value matching the shader is used by Reset.
        Color specularColor = new Color();
        if (IsSpecular(selectedMat)) {
            specularColor = GetMatSpecularColor(selectedMat);
            matTex.specularTexture = GetMatSpecularTexture(selectedMat);
            matTex.metallicityTexture = null;
        } else {
            metallicityValue = GetMatMetallicity(selectedMat);
            matTex.metallicityTexture = GetMatMetallicityTexture(selectedMat);
            matTex.specularTexture = null;
        }

        RenderingMode renderingMode = RenderingMode.None;
        if (GetMatAlpha(selectedMat) < 1) {
            renderingMode = RenderingMode.Transparent;
        } else {
            renderingMode = RenderingMode.Opaque;
        }

        selectedInitialInfo = new MatInfo(matTex, IsSpecular(selectedMat), GetMatAlpha(selectedMat),
                                          GetMatSmooth(selectedMat), GetMatMainColor(selectedMat), specularColor,
                                          metallicityValue, GetMatNormalValue(selectedMat), GetMatAO(selectedMat),
                                          GetMatEmissionColor(selectedMat), renderingMode, GetMainTilling(selectedMat),
                                          GetMainOffset(selectedMat), GetDetailTilling(selectedMat),
                                          GetDetailOffset(selectedMat), GetDetailNormalValue(selectedMat));
    }

    private void ResetAlpha() {
        float alphaValue = selectedInitialInfo.alphaValue;
        // Blend mode follows the saved alpha: 1 or more is opaque, lower is transparent.
        if (alphaValue >= 1f) {
            Common.SetupMaterialWithBlendMode(selected, BlendMode.Opaque);
        } else {
            Common.SetupMaterialWithBlendMode(selected, BlendMode.Transparent);
        }

        alphaValue *= 255f;
        alphaInput.text = alphaValue.ToString();
        alphaSlider.value = alphaValue;
        Color mainColor = selectedInitialInfo.mainColor;
        mainColorBtn.color = mainColor;
        mainColorInput.text = "#" + ColorUtility.ToHtmlStringRGBA(mainColor);
        SetBtnTexture(uploadMainTexture, selectedInitialInfo.materialTexture.mainTexture);
        // The full saved colour is set after the alpha text, which applies its own alpha through
        // OnAlphaInputChanged, so the saved colour is what remains.
        SetMatBase(selected, mainColor);
        SetMatBase(selected, selectedInitialInfo.materialTexture.mainTexture);
    }

    private void ResetSmooth() {
        float smoothValue = selectedInitialInfo.smoothValue;
        smoothInput.text = smoothValue.ToString();
        smoothSlider.value = smoothValue;
        SetMatSmooth(selected, smoothValue);
    }

    private void ResetMetallicity() {
        // Switches the widgets and the shader back to metallic before restoring value and map.
        ShowSpecularOrMetallicity("金属度");
        selected.shader = Shader.Find("Standard");
        float metallicity = selectedInitialInfo.metallicity;
        metallicityInput.text = metallicity.ToString();
        metallicitySlider.value = metallicity;
        SetBtnTexture(uploadSpecularOrMetallicityTexture, selectedInitialInfo.materialTexture.metallicityTexture);
        SetMatMetallicity(selected, metallicity);
        SetMatMetallicity(selected, selectedInitialInfo.materialTexture.metallicityTexture);
    }

    private void ResetSpecular() {
        ShowSpecularOrMetallicity("高光色:");
        selected.shader = Shader.Find("Standard (Specular setup)");
        Color specularColor = selectedInitialInfo.specularColor;
        specularColorBtn.color = specularColor;
        specularInput.text = "#" + ColorUtility.ToHtmlStringRGBA(specularColor);
        SetBtnTexture(uploadSpecularOrMetallicityTexture, selectedInitialInfo.materialTexture.specularTexture);
        SetMatSpecular(selected, specularColor);
        SetMatSpecular(selected, selectedInitialInfo.materialTexture.specularTexture);
    }

    /// <summary>
    /// The value is restored before the map; SetMatNormal with a texture also turns the normal-map
    /// keyword on.
    /// </summary>
    private void ResetNormalTexture() {
        SetBtnTexture(uploadNormalTexture, selectedInitialInfo.materialTexture.normalTexture);
        normalInput.text = selectedInitialInfo.normal.ToString();
        SetMatNormal(selected, selectedInitialInfo.normal);
        SetMatNormal(selected, selectedInitialInfo.materialTexture.normalTexture);
    }

    private void ResetAoTexture() {
        SetBtnTexture(uploadAOTexture, selectedInitialInfo.materialTexture.aoTexture);
        aoInput.text = selectedInitialInfo.ao.ToString();
        SetMatAO(selected, selectedInitialInfo.ao);
        SetMatAO(selected, selectedInitialInfo.materialTexture.aoTexture);
    }

    private void ResetEmissionTexture() {
        SetBtnTexture(uploadSelfLuminusTexture, selectedInitialInfo.materialTexture.emissionTexture);
        selfLuminusInput.text = "#" + ColorUtility.ToHtmlStringRGBA(selectedInitialInfo.emissionColor);
        selfLuminusColorBtn.color = selectedInitialInfo.emissionColor;
        SetMatEmissionTexture(selected, selectedInitialInfo.materialTexture.emissionTexture);
        SetMatEmissionColor(selected, selectedInitialInfo.emissionColor);
    }

    private void ResetDetailTexture() {
        SetBtnTexture(uploadDetailMainTexture, selectedInitialInfo.materialTexture.detailMainTexture);
        SetMatDetailMainTexture(selected, selectedInitialInfo.materialTexture.detailMainTexture);
    }

    private void ResetDetailNormalTexture() {
        SetBtnTexture(uploadDetailNormalTexture, selectedInitialInfo.materialTexture.detailNormalTexture);
        detailNormalInput.text = selectedInitialInfo.detailNormal.ToString();
        SetMatDetailNormal(selected, selectedInitialInfo.detailNormal);
        SetMatDetailNormal(selected, selectedInitialInfo.materialTexture.detailNormalTexture);
    }

    private void ResetTillingAndOffset() {
        mainXTillingInput.text = selectedInitialInfo.mainTilling.x.ToString();
        mainYTillingInput.text = selectedInitialInfo.mainTilling.y.ToString();
        mainXOffsetInput.text = selectedInitialInfo.mainOffset.x.ToString();
        mainYOffsetInput.text = selectedInitialInfo.mainOffset.y.ToString();
        detailXTillingInput.text = selectedInitialInfo.detailTilling.x.ToString();
        detailYTillingInput.text = selectedInitialInfo.detailTilling.y.ToString();
        detailXOffsetInput.text = selectedInitialInfo.detaillOffset.x.ToString();
        detailYOffsetInput.text = selectedInitialInfo.detaillOffset.y.ToString();

        // Assigning the texts above runs the tiling and offset handlers; the exact vectors are
        // then set here.
        SetMatMainOffset(selected, selectedInitialInfo.mainOffset);
        SetMatMainTilling(selected, selectedInitialInfo.mainTilling);
        SetMatDetailOffset(selected, selectedInitialInfo.detaillOffset);
        SetMatDetailTilling(selected, selectedInitialInfo.detailTilling);
    }

    private bool IsSpecular(Material mat) {
        return mat.shader.name == "Standard (Specular setup)";
    }

    private Color GetMainColor(Material mat) {
        return mat.GetColor("_Color");
    }

    /// <summary>
    /// Removes every runtime listener on the field, so the handler that calls this must add itself
    /// back.
    /// </summary>
    private void RemoveInputListener(InputField inputField) {
        inputField.onValueChanged.RemoveAllListeners();
    }

    private void AddInputListener(InputField inputField, UnityEngine.Events.UnityAction<string> action) {
        inputField.onValueChanged.AddListener(action);
    }

    /// <summary>
    /// Accepts integer text with at most one '.'; the dot is removed and the rest must parse as an
    /// int. "3.14" passes via "314", "1.2.3" and "." fail, "-0.5" passes via "-05", and the empty
    /// string fails. Digit strings beyond int range, such as "3000000000", also fail.
    /// </summary>
    private bool IsProbablyFloat(string value) {
        int targetCount = 0;
        foreach (char VARIABLE in value) {
            if (VARIABLE == '.') {
                targetCount++;
            }
        }

        if (targetCount == 0) {
            return IsProbablyInt(value);
        }

        if (targetCount == 1) {
            // Replace removes the single dot counted above.
            string newStr = value.Replace(".", string.Empty);
            return IsProbablyInt(newStr);
        }

        return false;
    }

    private bool IsProbablyInt(string value) {
        int number = 0;
        return int.TryParse(value, out number);
    }

    /// <summary>
    /// Empty or unparseable text gives 0.
    /// </summary>
    private float ConvertStringToFloat(string value) {
        float num = 0;
        if (!string.IsNullOrEmpty(value)) {
            float.TryParse(value, out num);
        }

        return num;
    }

    /// <summary>
    /// Empty input gives an empty string.
    /// </summary>
    private string DeleteEndChar(string old) {
        string newStr = string.Empty;
        int len = old.Length;
        if (len >= 1) {
            newStr = old.Substring(0, len - 1);
        }

        return newStr;
    }

    /// <summary>
    /// The upload button keeps one entry, and each click resets its texture slot.
    /// </summary>
    private void CacheTextureInfo(GameObject uploadBtn, TextureType type) {
        if (!dicUploadBtnInfo.ContainsKey(uploadBtn)) {
            UploadTextureInfo textureInfo = new UploadTextureInfo();
            textureInfo.textureType = type;
            dicUploadBtnInfo.Add(uploadBtn, textureInfo);
        } else {
            dicUploadBtnInfo[uploadBtn].textureType = type;
        }
    }

    /// <summary>
    /// One entry per swatch, refreshed on every click.
    /// </summary>
    private void CacheColorBtn(GameObject colorImage, InputField input, ColorType colorType) {
        if (!dicColorBtnInfo.ContainsKey(colorImage)) {
            ColorBtnInfo info = new ColorBtnInfo();
            info.colorImage = colorImage.GetComponent<Image>();
            info.colorType = colorType;
            info.colorInput = input;
            dicColorBtnInfo.Add(colorImage, info);
        } else {
            dicColorBtnInfo[colorImage].colorImage = colorImage.GetComponent<Image>();
            dicColorBtnInfo[colorImage].colorType = colorType;
            dicColorBtnInfo[colorImage].colorInput = input;
        }
    }

    /// <summary>
    /// Sets the preview and shows the button's frame image only when no preview is visible;
    /// activeInHierarchy also depends on the parents, so inside a hidden parent the frame stays
    /// enabled.
    /// </summary>
    private void SetBtnTexture(GameObject btn, Texture texture) {
        btn.GetComponent<Image>().enabled = true;
        var rawImageObj = btn.transform.Find("RawImage").gameObject;
        rawImageObj.GetComponent<RawImage>().texture = texture;
        bool hasTexture = texture != null;
        rawImageObj.SetActive(hasTexture);
        // An active preview covers the button, so its frame image is hidden.
        if (rawImageObj.activeInHierarchy) {
            btn.GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Writes both smoothness properties, so smoothness applies with and without a gloss map.
    /// </summary>
    private void SetMatSmooth(Material mat, float value) {
        mat.SetFloat("_Glossiness", value);
        mat.SetFloat("_GlossMapScale", value);
    }

    private void SetMatBase(Material mat, Color color) {
        mat.SetColor("_Color", color);
    }

    private void SetMatBase(Material mat, Texture texture) {
        mat.SetTexture("_MainTex", texture);
    }

    private void SetMatSpecular(Material mat, Color color) {
        mat.SetColor("_SpecColor", color);
    }

    private void SetMatSpecular(Material mat, Texture texture) {
        // The keyword is enabled for any texture passed, null included.
        mat.EnableKeyword("_SPECGLOSSMAP");
        mat.SetTexture("_SpecGlossMap", texture);
    }

    private void SetMatMetallicity(Material mat, float value) {
        mat.SetFloat("_Metallic", value);
    }

    private void SetMatMetallicity(Material mat, Texture texture) {
        mat.SetTexture("_MetallicGlossMap", texture);
        mat.EnableKeyword("_METALLICGLOSSMAP");
    }

    private void SetMatNormal(Material mat, Texture2D texture) {
        mat.SetTexture("_BumpMap", texture);
        mat.EnableKeyword("_NORMALMAP");
    }

    private void SetMatNormal(Material mat, float value) {
        mat.SetFloat("_BumpScale", value);
    }

    private void SetMatAO(Material mat, Texture texture) {
        mat.SetTexture("_OcclusionMap", texture);
    }

    private void SetMatAO(Material mat, float value) {
        mat.SetFloat("_OcclusionStrength", value);
    }

    private void SetMatEmissionTexture(Material mat, Texture texture) {
        // Any emission texture or colour turns the emission keyword on.
        mat.EnableKeyword("_EMISSION");
        mat.SetTexture("_EmissionMap", texture);
    }

    private void SetMatEmissionColor(Material mat, Color color) {
        mat.SetColor("_EmissionColor", color);
        mat.EnableKeyword("_EMISSION");
    }
    /// <summary>
    /// 设置模型细节颜色层
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="texture"></param>
    private void SetMatDetailMainTexture(Material mat, Texture texture) {
        // The detail albedo keyword is enabled with the map; CloseTextureClick disables it when
        // the map is removed.
        mat.SetTexture("_DetailAlbedoMap", texture);
        mat.EnableKeyword("_DETAIL_MULX2");
    }
    /// <summary>
    /// 设置模型细节法线组
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="texture"></param>
    private void SetMatDetailNormal(Material mat, Texture2D texture) {
        mat.SetTexture("_DetailNormalMap", texture);
        mat.EnableKeyword("_NORMALMAP");
    }

    private void SetMatDetailNormal(Material mat, float value) {
        mat.SetFloat("_DetailNormalMapScale", value);
    }

    /// <summary>
    /// 设置主体单元格的Tilling
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="tilling"></param>
    private void SetMatMainTilling(Material mat, Vector2 tilling) {
        mat.SetTextureScale("_MainTex", tilling);
    }

    /// <summary>
    /// 设置主体单元格的Offset
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="offset"></param>
    private void SetMatMainOffset(Material mat, Vector2 offset) {
        mat.SetTextureOffset("_MainTex", offset);
    }

    /// <summary>
    /// 设置细节单元格的Tilling
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="tilling"></param>
    private void SetMatDetailTilling(Material mat, Vector2 tilling) {
        mat.SetTextureScale("_DetailAlbedoMap", tilling);
    }

    /// <summary>
    /// 设置细节单元格的Offset
    /// </summary>
    /// <param name="mat"></param>
    /// <param name="offset"></param>
    private void SetMatDetailOffset(Material mat, Vector2 offset) {
        mat.SetTextureOffset("_DetailAlbedoMap", offset);
    }

    private float GetMatAlpha(Material mat) {
        return mat.GetColor("_Color").a;
    }

    private float GetMatSmooth(Material mat) {
        return mat.GetFloat("_Glossiness");
    }

    private Color GetMatMainColor(Material mat) {
        return mat.GetColor("_Color");
    }

    private Texture GetMatMainTexture(Material mat) {
        return mat.GetTexture("_MainTex");
    }

    private Color GetMatSpecularColor(Material mat) {
        return mat.GetColor("_SpecColor");
    }

    private Texture GetMatSpecularTexture(Material mat) {
        return mat.GetTexture("_SpecGlossMap");
    }

    private float GetMatMetallicity(Material mat) {
        return mat.GetFloat("_Metallic");
    }

    private Texture GetMatMetallicityTexture(Material mat) {
        return mat.GetTexture("_MetallicGlossMap");
    }

    private Texture GetMatNormalTexture(Material mat) {
        return mat.GetTexture("_BumpMap");
    }

    private float GetMatNormalValue(Material mat) {
        return mat.GetFloat("_BumpScale");
    }

    private Texture GetMatAOTexture(Material mat) {
        return mat.GetTexture("_OcclusionMap");
    }

    private float GetMatAO(Material mat) {
        return mat.GetFloat("_OcclusionStrength");
    }

    private Texture GetMatEmissionTexture(Material mat) {
        return mat.GetTexture("_EmissionMap");
    }

    private Color GetMatEmissionColor(Material mat) {
        return mat.GetColor("_EmissionColor");
    }
    /// <summary>
    /// 模型细节的主颜色层
    /// </summary>
    /// <param name="mat"></param>
    /// <returns></returns>
    private Texture GetDetailMainTexture(Material mat) {
        return mat.GetTexture("_DetailAlbedoMap");
    }
    /// <summary>
    /// 模型细节的法线组
    /// </summary>
    /// <param name="mat"></param>
    /// <returns></returns>
    private Texture GetDetailNormalTexture(Material mat) {
        return mat.GetTexture("_DetailNormalMap");
    }

    private float GetDetailNormalValue(Material mat) {
        return mat.GetFloat("_DetailNormalMapScale");
    }

    /// <summary>
    /// mainTextureOffset and mainTextureScale read the shader's main texture, which for the
    /// Standard shaders is _MainTex, the property SetMatMainOffset and SetMatMainTilling write.
    /// </summary>
    private Vector2 GetMainOffset(Material mat) {
        return mat.mainTextureOffset;
    }

    private Vector2 GetMainTilling(Material mat) {
        return mat.mainTextureScale;
    }

    /// <summary>
    /// The detail tiling and offset read and write the _DetailAlbedoMap property.
    /// </summary>
    private Vector2 GetDetailOffset(Material mat) {
        return mat.GetTextureOffset("_DetailAlbedoMap");
    }

    private Vector2 GetDetailTilling(Material mat) {
        return mat.GetTextureScale("_DetailAlbedoMap");
    }

    /// <summary>
    /// The "#" prefix is added here; a leading "#" in the input is dropped first. Text that cannot
    /// be parsed falls back to white.
    /// </summary>
    Color HexToRGB(string hex) {
        Color newCol;
        // "FF000080" and "#FF000080" both give red with alpha 128/255; "00FF00" gives opaque
        // green.
        if (ColorUtility.TryParseHtmlString("#" + hex.TrimStart('#'), out newCol)) {
            return newCol;
        }

        return new Color(1, 1, 1, 1);
    }

    private void OnMainColorInputEndEdit(string value) {
        Debug.Log(value);
        Color color = HexToRGB(value);
        mainColorBtn.GetComponent<Image>().color = color;
        // The typed alpha is replaced with the material's alpha, so transparency is changed only
        // through the alpha input.
        color.a = GetMatAlpha(selected);
        SetMatBase(selected, color);
    }

    private void OnSpecularColorInputEndEdit(string value) {
        Color color = HexToRGB(value);
        specularColorBtn.GetComponent<Image>().color = color;
        SetMatSpecular(selected, color);
    }

    private void OnEmissionColorInputEndEdit(string value) {
        Color color = HexToRGB(value);
        selfLuminusColorBtn.GetComponent<Image>().color = color;
        SetMatEmissionColor(selected, color);
    }
    private void OnMainTillingXInputChanged(string value) {
        RemoveInputListener(mainXTillingInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                // The field's text is read, which equals value here, and the Y tiling is kept; for
                // example "2" with tiling (1, 3) gives (2, 3).
                float floatValue = ConvertStringToFloat(mainXTillingInput.text);
                SetMatMainTilling(selected, new Vector2(floatValue, GetMainTilling(selected).y));
            }
        } else {
            mainXTillingInput.text = DeleteEndChar(value);
        }

        AddInputListener(mainXTillingInput, OnMainTillingXInputChanged);
    }

    private void OnMainTillingYInputChanged(string value) {
        RemoveInputListener(mainYTillingInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(mainYTillingInput.text);
                SetMatMainTilling(selected, new Vector2(GetMainTilling(selected).x, floatValue));
            }
        } else {
            mainYTillingInput.text = DeleteEndChar(value);
        }

        AddInputListener(mainYTillingInput, OnMainTillingYInputChanged);
    }

    private void OnMainOffsetXInputChanged(string value) {
        RemoveInputListener(mainXOffsetInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(mainXOffsetInput.text);
                SetMatMainOffset(selected, new Vector2(floatValue, GetMainOffset(selected).y));
            }
        } else {
            mainXOffsetInput.text = DeleteEndChar(value);
        }

        AddInputListener(mainXOffsetInput, OnMainOffsetXInputChanged);
    }

    private void OnMainOffsetYInputChanged(string value) {
        RemoveInputListener(mainYOffsetInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(mainYOffsetInput.text);
                SetMatMainOffset(selected, new Vector2(GetMainOffset(selected).x, floatValue));
            }
        } else {
            mainYOffsetInput.text = DeleteEndChar(value);
        }

        AddInputListener(mainYOffsetInput, OnMainOffsetYInputChanged);
    }

    private void OnDetailTillingXInputChanged(string value) {
        RemoveInputListener(detailXTillingInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(detailXTillingInput.text);
                SetMatDetailTilling(selected, new Vector2(floatValue, GetDetailTilling(selected).y));
            }
        } else {
            detailXTillingInput.text = DeleteEndChar(value);
        }

        AddInputListener(detailXTillingInput, OnDetailTillingXInputChanged);
    }

    private void OnDetailTillingYInputChanged(string value) {
        RemoveInputListener(detailYTillingInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(detailYTillingInput.text);
                SetMatDetailTilling(selected, new Vector2(GetDetailTilling(selected).x, floatValue));
            }
        } else {
            detailYTillingInput.text = DeleteEndChar(value);
        }

        AddInputListener(detailYTillingInput, OnDetailTillingYInputChanged);
    }

    private void OnDetailOffsetXInputChanged(string value) {
        RemoveInputListener(detailXOffsetInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(detailXOffsetInput.text);
                SetMatDetailOffset(selected, new Vector2(floatValue, GetDetailOffset(selected).y));
            }
        } else {
            detailXOffsetInput.text = DeleteEndChar(value);
        }

        AddInputListener(detailXOffsetInput, OnDetailOffsetXInputChanged);
    }

    private void OnDetailOffsetYInputChanged(string value) {
        RemoveInputListener(detailYOffsetInput);
        if (IsProbablyFloat(value)) {
            if (!value.EndsWith(".")) {
                float floatValue = ConvertStringToFloat(detailYOffsetInput.text);
                SetMatDetailOffset(selected, new Vector2(GetDetailOffset(selected).x, floatValue));
            }
        } else {
            detailYOffsetInput.text = DeleteEndChar(value);
        }

        AddInputListener(detailYOffsetInput, OnDetailOffsetYInputChanged);
    }
    #endregion
}
