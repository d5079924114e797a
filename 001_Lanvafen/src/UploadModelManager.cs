/*
 * Holds, as a singleton, the state of one uploaded goods model: its GameObject, size and pose
 * data, the style and material lists built from personalGoodsDetail, and several texture
 * dictionaries. DataConversion turns personalGoodsDetail.Styles into materialDto.Styles, snapshots
 * the model's original materials into InitialMat once per goods id, and applies one style through
 * AssignMaterial.MatToModel using Tex and myMats. Textures arrive through callbacks of the shared
 * loader, which fill Tex, TexCache and styleTexList. RegulateCenter, GetCenter and GetBounds move
 * and measure the model from renderer bounds, and ModelIsUpdata compares modelInfo with the
 * snapshot taken by OldModelInfo. CleanObj resets most of this state before another model is
 * handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using System.IO;

public class UploadModelManager : Singleton<UploadModelManager>
{
    public float IntSize = 1f;

    public MaterialDto materialDto = new MaterialDto();
    public GameObject model;
    public Vector3 modelSize;
    public Vector3 Center;
    public PersonalGoodsDetail personalGoodsDetail = new PersonalGoodsDetail();
    public string StyleId;
    public AssistPlaneType assistPlaneType;
    public List<Material> myMats = new List<Material>();
    public string mouldType = string.Empty;
    // 产品类型
    public RenderType renderType = RenderType.Model;
    // 材质可用列表字典
    public Dictionary<string, MatBundleInfo> MatQuote = new Dictionary<string, MatBundleInfo>();
    /// <summary>
    /// One texture loader shared by LoadMatTexture and LoadTexture; each call passes a callback
    /// that receives the loaded texture.
    /// </summary>
    MJTextureLoader loader = new MJTextureLoader(null, true, null, null);

    //后台传过来的列表
    public List<string> fileList;
    public string PlanId = string.Empty;  // 方案ID
    public string ModelId = string.Empty;  // 模型ID

    public GameObject lamp;

    //图片数量
    private int imageInt;
    public string selectedTx = string.Empty;
    public int SecondId;
    public string BrandName = string.Empty;
    public bool isClose;
    public int categorys;
    public FBXInfo FbxInfo = new FBXInfo();
    public int EditEntry;
    public bool isEdit = false;
    /// <summary>
    /// Its Count marks the point where imageInt wraps back to zero in LoadMatTexture.
    /// </summary>
    private List<string> imageList=new List<string>();
    /// <summary>
    /// Textures keyed by file name without extension and passed to MatToModel; LoadMatTexture
    /// replaces an existing entry with the same key.
    /// </summary>
    public Dictionary<string, Texture2D> Tex=new Dictionary<string, Texture2D>();
    public string tags = string.Empty;
    public ModelInfo oldModelInfo = new ModelInfo();
    /// <summary>
    /// Thumbnail texture for each style Id, filled by LoadTexture.
    /// </summary>
    public Dictionary<string, Texture2DInfo> styleTexList = new Dictionary<string, Texture2DInfo>();


    public GameObject RulerParent;
    public GameObject assistPlane;
    public GameObject positiveObj;
    public GameObject attachPlane;
    public GameObject lampAxis;
    public GameObject ClickPlane;
    /// <summary>
    /// Same keys as Tex, but add-only until CleanObj; LoadMatTexture skips all processing for a
    /// name that is already here.
    /// </summary>
    public Dictionary<string, Texture2D> TexCache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// GetComponentsInChildren includes the root itself, so the root and every active descendant
    /// get the layer.
    /// </summary>
    public void SetLayer(GameObject model,int layer)
    {
        
        Transform[] children = model.GetComponentsInChildren<Transform>();
        foreach (var trans in children)
        {
            trans.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Goods id mapped to (material name mapped to a copy of the original material); GetInitialMat
    /// fills each id at most once.
    /// </summary>
    public Dictionary<string, Dictionary<string, Material>> InitialMat = new Dictionary<string, Dictionary<string, Material>>();

    /// <summary>
    /// Gives each renderer copies of its shared materials, one copy per material name across the
    /// whole hierarchy, so two renderers using same-named materials end up sharing one new
    /// instance; null slots stay null in the new array, and the name map is local and kept nowhere.
    /// </summary>
    public void InstantiateMat(GameObject obj)
    {
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        Renderer[] ren = obj.GetComponentsInChildren<Renderer>();
        
        foreach (Renderer render in ren)
        {
            Material[] mats = new Material[render.sharedMaterials.Length];
            for (int j = 0; j < render.sharedMaterials.Length; j++)
            {
                if (render.sharedMaterials[j] == null)
                {
                    continue;
                }
                if (!materials.ContainsKey(render.sharedMaterials[j].name))
                {
                    materials.Add(render.sharedMaterials[j].name, new Material(render.sharedMaterials[j]));
                }
                mats[j] = materials[render.sharedMaterials[j].name];
            }
            render.sharedMaterials = mats;
        }
    }

    /// <summary>
    /// Needs model, personalGoodsDetail.Styles and personalGoodsDetail.Config.Styles to be set.
    /// ModelSize takes x from Length, y from Height and z from Width. Two styles with the same Id
    /// make Dictionary.Add throw, and a style with no matching Config entry gets null Materials.
    /// </summary>
    public void DataConversion()
    {
        materialDto.Styles = new Dictionary<string, MaterialList>();
        modelInfo = new ModelInfo();
        modelInfo.ModelSize = new Vector3(personalGoodsDetail.Length, personalGoodsDetail.Height, personalGoodsDetail.Width);
        for (int i = 0; i < personalGoodsDetail.Styles.Count; i++)
        {
            MaterialList materialList = new MaterialList();
            materialList.ColorTypeId = personalGoodsDetail.Styles[i].ColorTypeId;
            materialList.StyleTypeId = personalGoodsDetail.Styles[i].StyleTypeId;
            materialList.Id = personalGoodsDetail.Styles[i].Id;
            materialList.Name = personalGoodsDetail.Styles[i].Name;
            materialList.SKU = personalGoodsDetail.Styles[i].SKU;
            materialList.Price = personalGoodsDetail.Styles[i].Price;
            materialList.Parts = personalGoodsDetail.Styles[i].Parts;
            materialList.Thumb = personalGoodsDetail.Styles[i].Thumb;
            materialList.Materials = MateralsUpData(materialList.Id, personalGoodsDetail.Config.Styles);
            LoadTexture(materialList.Id, materialList.Thumb);
            materialDto.Styles.Add(personalGoodsDetail.Styles[i].Id, materialList);
        }
        // Taken after the styles are built but before any style is applied, so the snapshot holds
        // the model's own materials.
        GetInitialMat(personalGoodsDetail.Id.ToString(), model.transform);
        // The null test must come first because ContainsKey(null) throws. With no usable StyleId,
        // the first key in enumeration order is applied and stored, and the return stops after
        // that one; with no styles at all, nothing is applied and StyleId is left as it was.
        if (StyleId == null||!materialDto.Styles.ContainsKey(StyleId))
        {
            foreach (var style in materialDto.Styles.Keys)
            {
                AssignMaterial.MatToModel(model.transform, materialDto.Styles[style], Tex, myMats,
                                           () => { }, 11, false);
                StyleId = style;
                return;
            }
        }
        else
        {
            AssignMaterial.MatToModel(model.transform, materialDto.Styles[StyleId], Tex, myMats,
                                      () => { }, 11, false);
        }
    }

    public void GetInitialMat(string id, Transform model)
    {
        // Returning early keeps later calls, made after styles have changed the renderers, from
        // overwriting the original copies.
        if (InitialMat.ContainsKey(id))
        {
            return;
        }
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        InitialMat.Add(id, materials);
        Renderer[] rens = model.GetComponentsInChildren<Renderer>();
        foreach (var item in rens)
        {
            Material[] mat = item.sharedMaterials;
            if (mat == null)
            {
                continue;
            }
            if (mat.Length.Equals(0))
            {
                continue;
            }
            for (int i = 0; i < mat.Length; i++)
            {
                if (mat[i] == null)
                {
                    continue;
                }
                // When several slots share a name, only the first material met is copied.
                string key = mat[i].name;
                if (InitialMat[id].ContainsKey(key))
                {
                    continue;
                }
                Material materialNew = new Material(mat[i]);
                InitialMat[id].Add(key, materialNew);
            }
        }
    }
    /// <summary>
    /// Copies the four fields into the existing snapshot object instead of keeping a reference to
    /// newModelInfo; these are exactly the fields ModelIsUpdata compares.
    /// </summary>
    public void OldModelInfo(ModelInfo newModelInfo)
    {
        oldModelInfo.Center = newModelInfo.Center;
        oldModelInfo.IntSize = newModelInfo.IntSize;
        oldModelInfo.Rotation = newModelInfo.Rotation;
        oldModelInfo.ModelSize = newModelInfo.ModelSize;
    }

    /// <summary>
    /// "DD" maps to Celling and "QM" or "CL" to Wall; any other string, including an empty one,
    /// falls through to Floor.
    /// </summary>
    public void SetAssistPlaneType(string type)
    {
        if (type.Equals("DD"))
        {
            assistPlaneType = AssistPlaneType.Celling;
        }
        else if (type.Equals("QM") || type.Equals("CL"))
        {
            assistPlaneType = AssistPlaneType.Wall;
        }
        else
        {
            assistPlaneType = AssistPlaneType.Floor;
        }
    }

    private void ImageListAdd(MaterialList materialList)
    {
        for (int i = 0; i < materialList.Materials.Count; i++)
        {
            JudgeString(materialList.Materials[i].MainTex);
            JudgeString(materialList.Materials[i].MetallicGlossMap);
            JudgeString(materialList.Materials[i].EmissionMap);
            JudgeString(materialList.Materials[i].OcclusionMap);
            JudgeString(materialList.Materials[i].SpecGlossMap);
            JudgeString(materialList.Materials[i].ParallaxMap);
            JudgeString(materialList.Materials[i].DetailNormalMap);
            JudgeString(materialList.Materials[i].DetailAlbedoMap);
            JudgeString(materialList.Materials[i].BumpMap);
        }
    }

    private void JudgeString(string name)
    {
    }

    public ModelInfo modelInfo;
    /// <summary>
    /// Returns false when modelInfo is null, as it is after CleanObj, and otherwise true as soon as
    /// one of the four fields differs from the snapshot; Unity's Vector3 != treats nearly equal
    /// vectors as equal.
    /// </summary>
    public bool ModelIsUpdata()
    {
        if (modelInfo == null)
        {
            return false;
        }
        if (oldModelInfo.Center != modelInfo.Center)
        {
            return true;
        }
        if (oldModelInfo.IntSize != modelInfo.IntSize)
        {
            return true;
        }
        if (oldModelInfo.ModelSize != modelInfo.ModelSize)
        {
            return true;
        }
        if (oldModelInfo.Rotation != modelInfo.Rotation)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads one material texture by file name, for example "wood_nor.png" gives the key
    /// "wood_nor", and "a.b.png" gives "a". The remote path is AssetPath plus AssetsDir plus "/"
    /// plus the file name, and isSave is true only when no copy exists under the temporary cache
    /// folder for this goods id.
    /// </summary>
    void LoadMatTexture(string Path)
    {
        bool isSave = false;
        Texture2D matTex;
        string name = Path.Split('.')[0];
        string path = string.Empty;
        path = ConfigHelper.WebConfig.AssetPath + personalGoodsDetail.AssetsDir + "/" + Path;
        if (File.Exists(MJPath.TemporaryCacheFilePath + personalGoodsDetail.Id+"/"+ Path))
        {
            isSave = false;
        }
        else
        {
            isSave = true;
        }
        matTex = loader[path, (t) =>
        {
            // Counts each callback; when the count reaches imageList.Count it goes back to 0 on
            // both branches below.
            imageInt ++;
            string nameStr = name.ToLower();
            if (!TexCache.ContainsKey(name))
            {
                // The test uses the lower-cased name, so "Wood_Normal" is converted as a normal
                // map, while the TexCache key keeps the original case.
                if (nameStr.Contains("nor"))
                {
                    matTex = AssignMaterial.ToNormalMap(t);
                }

                else
                {
                    matTex = t;
                }

                matTex.name = name;
                if (Tex.ContainsKey(name))
                {
                    Tex.Remove(name);
                }
                Tex.Add(name, matTex);
                TexCache.Add(name, matTex);
                if (imageInt.Equals(imageList.Count))
                {
                    imageInt = 0;
                }
                if (isSave)
                {
                    // Encodes t, the texture as loaded, so even when a normal map was made from it
                    // the cached PNG holds the unconverted image.
                    byte[] assetbundle = t.EncodeToPNG();
                    int pBytesLen = assetbundle.Length;
                    string filePath = MJPath.TemporaryCacheFilePath + personalGoodsDetail.Id;
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    string fileName = Path;
                    CreateFile(filePath, fileName, assetbundle, pBytesLen);
                }
            }
            else
            {
                if (imageInt.Equals(imageList.Count))
                {
                    imageInt = 0;
                }
            }
        }, true, Priority.Normal, PlaceHolderType.X1x1];
    }


    /// <summary>
    /// Keys are names as stored by LoadMatTexture, the file name before its first dot; returns null
    /// when no entry exists.
    /// </summary>
    public Texture2D GetTexCache(string path)
    {
        if (TexCache.ContainsKey(path))
        {
            return TexCache[path];
        }
        return null;
    }
    /// <summary>
    /// Writes the first length bytes to path + "/" + name only when that file does not exist yet;
    /// an existing file is left untouched.
    /// </summary>
    void CreateFile(string path, string name, byte[] assetbundle, int length)
    {
        Stream fs;
        FileInfo file = new FileInfo(path + "/" + name);
        if (!file.Exists)
        {
            fs = file.Create();
        }
        else
        {
            return;
        }

        fs.Write(assetbundle, 0, length);
        fs.Close();
        fs.Dispose();
    }

    private void LoadTexture(string key,string Path)
    {
        // Thumbnail URL is PicturePath plus the given path; the callback replaces any previous
        // entry for the same style key.
        Texture2D thumbTex = loader[ConfigHelper.WebConfig.PicturePath + Path, (t) =>
        {
            if (styleTexList.ContainsKey(key))
            {
                styleTexList.Remove(key);
            }
            Texture2DInfo texture2DInfo = new Texture2DInfo();
            texture2DInfo.Tex = t;
            styleTexList.Add(key, texture2DInfo);
        }, false, Priority.Normal, PlaceHolderType.X1x1];
    }

    /// <summary>
    /// Returns the Materials of the first ModelStyle whose Id matches, or null when none does.
    /// </summary>
    private List<MaterialInfo> MateralsUpData(string id, List<ModelStyle> styleList)
    {
        for (int i = 0; i < styleList.Count; i++)
        {
            if (styleList[i].Id.Equals(id))
            {
                return styleList[i].Materials;
            }
        }
        return null;
    }

    /// <summary>
    /// Drops the model reference without destroying the GameObject; StyleId, PlanId, ModelId,
    /// oldModelInfo and the scene helper objects are kept. Clearing InitialMat lets GetInitialMat
    /// snapshot again for the next model.
    /// </summary>
    public void CleanObj()
    {
        imageList.Clear();
        Tex.Clear();
        TexCache.Clear();
        myMats.Clear();
        styleTexList.Clear();
        MatQuote.Clear();
        isClose = false;
        personalGoodsDetail = new PersonalGoodsDetail();
        materialDto = new MaterialDto();
        FbxInfo = new FBXInfo();
        BrandName = string.Empty;
        EditEntry = 0;
        isEdit = false;
        model = null;
        modelInfo = null;
        InitialMat.Clear();
    }

    /// <summary>
    /// 将路径下的物体设置为商品层
    /// </summary>
    /// <param name="go"></param>
    public void SetAsGoodLayer(GameObject go)
    {
        // Same walk as SetLayer, using the layer named "Goods".
        int layer = LayerMask.NameToLayer("Goods");
        Transform[] tran = go.GetComponentsInChildren<Transform>();
        foreach (var trans in tran)
        {
            trans.gameObject.layer = layer;
        }
    }
    /// <summary>
    /// 调整中心
    /// </summary>
    /// <param name="modelParent"></param>
    public void RegulateCenter(GameObject modelParent,bool isSet = false)
    {
        // Moves the pivot of modelParent to the centre of its meshes while leaving them in place
        // in the world. The bounds are measured with the parent at the origin, then the parent
        // moves by +center and its children move back by -center; for example, centre (1,0,2) with
        // the parent at (5,0,0) puts the parent at (6,0,2).
        if (modelParent.name == ("GoodsFloor(Clone)"))
        {
            return;
        }
        Vector3 beforePos = modelParent.transform.position;
        modelParent.transform.position = Vector3.zero;
        Vector3 center = CombineMeshes.GetBounds(modelParent).center;
        modelParent.transform.position = beforePos;
        modelParent.transform.position += center;
        MeshRenderer[] rens = modelParent.transform.GetComponentsInChildren<MeshRenderer>();
        // A single renderer without isSet is instead wrapped in a new GameObject turned -90
        // degrees about X. SetParent keeps the world position -center, and model now points to the
        // wrapper, not to modelParent.
        if (modelParent.transform.GetComponentsInChildren<Renderer>().Length.Equals(1) && !isSet)
        {
            GameObject Obj = new GameObject();
            Obj.transform.eulerAngles = new Vector3(-90, 0, 0);
            modelParent.transform.position = -center;
            modelParent.transform.SetParent(Obj.transform);
            model = Obj;
        }

        else
        {
            for (int i = 0; i < rens.Length; i++)
            {
                rens[i].transform.position -= center;
            }
        }

        
        SkinnedMeshRenderer[] skinns = modelParent.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        List<Transform> tra = new List<Transform>();
        for (int i = 0; i < skinns.Length; i++)
        {
            // Skinned meshes are moved through their root bones, and those bones are gathered so
            // that the loop below does not shift them a second time.
            skinns[i].rootBone.position -= center;
            skinns[i].updateWhenOffscreen = true;
            tra.Add(skinns[i].rootBone);
        }

        Transform[] trans = modelParent.GetComponentsInChildren<Transform>();
        foreach (var item in trans)
        {

            // Leaf transforms without a MeshRenderer that are not inside a gathered bone hierarchy
            // also move by -center, so empty marker objects follow the meshes.
            if (item.GetComponent<MeshRenderer>() == null)
            {
                if (item.childCount.Equals(0))
                {
                    bool judge = false;
                    foreach (var items in item.transform.GetComponentsInParent<Transform>())
                    {
                        if (tra.Contains(items))
                        {
                            judge = true;
                        }
                    }
                    if (!judge)
                    {
                        if (!tra.Contains(item))
                        {
                            item.position -= center;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Averages the centres of the renderer bounds without weighting by size: centres (0,0,0) and
    /// (2,0,0) give (1,0,0), however large either box is. With no renderers the division by zero
    /// yields NaN components.
    /// </summary>
    public Vector3 GetCenter(GameObject modelParent)
    {
        Vector3 center = Vector3.zero;
        Renderer[] rends = modelParent.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            center += rends[i].bounds.center;
        }
        center /= rends.Length;
        return center;
    }

    public void ClearChildCollider(GameObject modelParent)
    {
        // Includes any collider on modelParent itself, and DestroyImmediate removes them at once
        // instead of at the end of the frame.
        Collider[] cols = modelParent.GetComponentsInChildren<Collider>();
        foreach (var item in cols)
        {
            MonoBehaviour.DestroyImmediate(item);
        }
    }

    /// <summary>
    /// Every renderer centre lies inside the union box, so their average does too, and the
    /// zero-size starting box never enlarges the result, which is the union of all renderer bounds.
    /// </summary>
    public Bounds GetBounds(GameObject modelParent)
    {
        Vector3 center = GetCenter(modelParent);
        Bounds bounds = new Bounds(center, Vector3.zero);
        Renderer[] render = modelParent.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < render.Length; i++)
        {
            bounds.Encapsulate(render[i].bounds);
        }
        return bounds;
    }


}

/// <summary>
/// Defaults are isObj true and id -1; CleanObj restores them by creating a new instance.
/// </summary>
public class FBXInfo
{
    public bool isObj = true;
    public int id = -1;
}
