/*
 * Applies style records (MaterialInfo) to the materials on a model's renderers: shader choice,
 * property values, textures and the Standard shader keywords those textures need. DataConversion
 * is the entry point. The replace path indexes the model's existing shared materials by name in
 * the static masList and edits them in place. The other path first gives each material name on the
 * model its own clone. Records are matched to materials by material name, and otherwise through
 * the mesh names each record lists. A caller's callback runs after the expected number of
 * per-material completions, which may arrive from asset bundle load callbacks.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//控制模型材质属性
public class AssignMaterial
{

    /// <summary>
    /// Shared index of material name to material and renderers. MatToModel and the InitMaterials
    /// fallback rebuild it; ResTypeJudge, ComparisonMat and MehsToMaterial read whatever was last
    /// built.
    /// </summary>
    public static Dictionary<string, MeshMatInfo> masList = null;
    /// <summary>
    /// One material together with every renderer using it, keyed by renderer name; a later renderer
    /// with an already stored name is not added.
    /// </summary>
    public class MeshMatInfo
    {
        public Material mat;
        public Dictionary<string, Renderer> meshName;
    }
    //材质球V2 ： 反射贴图  ->  转变为 法线贴图
    // 方案  ：  红 -- 透贴
    //          绿 -- 法线
    public static Texture2D ToNormalMap(Texture2D oldTx)
    {
        if (oldTx == null) return null;
        // The output has the source's size, is ARGB32 and has mipmaps enabled.
        Texture2D normalMap = new Texture2D(oldTx.width, oldTx.height, TextureFormat.ARGB32, true);
        Color oldColor = new Color();
        Color normalColor = new Color();
        //遍历每一个像素
        for (int i = 0; i < oldTx.width; i++)
        {
            for (int j = 0; j < oldTx.height; j++)
            {
                oldColor = oldTx.GetPixel(i, j);
                // Green goes to all three colour channels and red goes to alpha; for example
                // source (0.8, 0.3, 0.1, 1) becomes (0.3, 0.3, 0.3, 0.8).
                normalColor.r = oldColor.g;
                normalColor.b = oldColor.g;
                normalColor.g = oldColor.g;
                normalColor.a = oldColor.r;
                normalMap.SetPixel(i, j, normalColor);
            }
        }
        //刷新
        normalMap.Apply();
        return normalMap;
    }

    /// <summary>
    /// resType above 10 matches records to materials one by one; 10 or below applies only the last
    /// record. isReplace edits the model's current shared materials, while false clones them first
    /// when resType is above 10.
    /// </summary>
    public static void DataConversion(Transform model, ModelStyle StyleMas, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action matAction, int resType = 11, bool isReplace = false)
    {
        if (StyleMas == null) return;
        // Only Id and Materials are carried over from the style into the list passed on.
        MaterialList matList = new MaterialList();
        matList.Id = StyleMas.Id;
        matList.Materials = StyleMas.Materials;
        if (isReplace)
        {
            MatToModel(model, matList, texList, myMats, matAction, resType, isReplace);
        }
        else
        {
            ResTypeJudge(model, matList, texList, myMats, matAction, resType);
        }
    }

    /// <summary>
    /// Runs the non-replace path: either clones and matches per record, or reuses the existing
    /// masList.
    /// </summary>
    private static void ResTypeJudge(Transform model, MaterialList StyleMas, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action matAction, int resType = 11)
    {
        if (StyleMas.Materials == null || StyleMas.Materials.Count.Equals(0)) { return; }
        // Associates placeholder slots with records before cloning, so InitMaterials sees the
        // record names on the renderers.
        if (resType > 10)
        {
            AssociatedMat(model.gameObject, StyleMas.Materials);
            InitMaterials(model.gameObject, StyleMas.Materials, texList, myMats, matAction);
        }
        else
        {
            // masList is not rebuilt here, so this acts on the index left by the last MatToModel
            // or InitMaterials fallback. Every entry gets the last record and matAction runs once
            // per entry, because the inner loop stops after its first pass.
            foreach (var item in masList.Values)
            {
                foreach (var styleMasInfo in StyleMas.Materials)
                {
                    InfoToMaterial(item.mat, StyleMas.Materials.Last(), texList, myMats, (Material material) => { matAction(); });
                    break;
                }
            }
        }
    }

    //替换参数和贴图
    public static void MatToModel(Transform model, MaterialList StyleMas, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action matAction, int resType = 11, bool isReplace = false)
    {
        if (StyleMas.Materials == null || StyleMas.Materials.Count.Equals(0)) { return; }
        AssociatedMat(model.gameObject, StyleMas.Materials);
        // A fresh index is built after AssociatedMat, so it contains the materials that were just
        // substituted in.
        masList = new Dictionary<string, MeshMatInfo>();
        GetInitialMat(masList, model);
        if (resType > 10)
        {
            ComparisonMat(StyleMas, texList, myMats, matAction);
        }
        else
        {
            // Only the first indexed material receives the last record, so matAction runs once.
            foreach (var item in masList.Values)
            {
                InfoToMaterial(item.mat, StyleMas.Materials.Last(), texList, myMats, (Material material) => { matAction(); });
                break;
            }
        }
    }
    /// <summary>
    /// 获取最初材质
    /// </summary>
    /// <param name="mats"></param>
    private static void GetInitialMat(Dictionary<string, MeshMatInfo> mats, Transform model)
    {
        //模型替换
        Renderer[] meshList = model.GetComponentsInChildren<Renderer>();
        // Every Renderer type and every material slot is indexed. Materials sharing a name share
        // one entry, whose mat is the first instance found.
        for (int j = 0; j < meshList.Length; j++)
        {
            Material[] material = meshList[j].sharedMaterials;
            if (material == null) continue;
            if (material.Length.Equals(0)) continue;
            for (int i = 0; i < material.Length; i++)
            {
                if (material[i] == null) continue;
                string matName = material[i].name;
                if (mats.ContainsKey(matName))
                {
                    if (!mats[matName].meshName.ContainsKey(meshList[j].name))
                    {
                        mats[matName].meshName.Add(meshList[j].name, meshList[j]);
                    }
                }
                else
                {
                    MeshMatInfo meshMat = new MeshMatInfo();
                    meshMat.meshName = new Dictionary<string, Renderer>();
                    meshMat.meshName.Add(meshList[j].name, meshList[j]);
                    meshMat.mat = material[i];
                    mats.Add(matName, meshMat);
                }
            }
        }
    }

    ///<summary>
    /// 对比材质并进行转化
    ///</summary> 
    private static void ComparisonMat(MaterialList StyleMas, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action matAction)
    {
        bool isSame = false;
        int actionNumber=0;
        // Counts matching records, not distinct materials, so the callback counter below reaches
        // this number once each matching record's InfoToMaterial has completed.
        int matchNumber = StyleMas.Materials.Count(record => masList.ContainsKey(record.Name));
        for (int j = 0; j < StyleMas.Materials.Count; j++)
        {
            string name = StyleMas.Materials[j].Name;
            if (masList.ContainsKey(name))
            {
                // Counts against the number of records that have a matching material.
                InfoToMaterial(masList[name].mat, StyleMas.Materials[j], texList,myMats,(Material mat) => {
                      actionNumber++;    
                    if(actionNumber.Equals(matchNumber)){
                        matAction();
                    }
                });
                isSame = true;
            }
            else if (j.Equals(StyleMas.Materials.Count - 1) && !isSame)
            {
                // The fallback to mesh-name matching happens only when the last record is reached
                // and no record matched a material name.
                MehsToMaterial(StyleMas.Materials, texList, myMats, matAction);
            }
        }
    }

    //对比Mesh是否有初始材质 如果有变为添加的材质
    public static void MehsToMaterial(List<MaterialInfo> Materials, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action matAction)
    {
        // Maps each mesh name listed by a record to the first record that lists it; later records
        // naming the same mesh are ignored.
        Dictionary<string, MaterialInfo> materialList = new Dictionary<string, MaterialInfo>();

        for (int infoNumber = 0; infoNumber < Materials.Count; infoNumber++)
        {
            // A record without a MeshInfo list ends the whole method, before any material is
            // changed or any callback runs.
            if (Materials[infoNumber].MeshInfo == null) return;
            for (int meshNmuber = 0; meshNmuber < Materials[infoNumber].MeshInfo.Count; meshNmuber++)
            {
                if (!materialList.ContainsKey(Materials[infoNumber].MeshInfo[meshNmuber]))
                {
                    materialList.Add(Materials[infoNumber].MeshInfo[meshNmuber], Materials[infoNumber]);
                }
            }
        }
        int actionNumber=0;
        // The number of index entries with at least one renderer named in a record. If none match,
        // no InfoToMaterial call is made and matAction never runs.
        int expectedNumber = masList.Values.Count(entry => entry.meshName.Values.Any(rend => materialList.ContainsKey(rend.name)));
        foreach (var item in masList.Values)
        {
            // Any renderer type is accepted, since masList may hold skinned mesh renderers.
            foreach (Renderer mesh in item.meshName.Values)
            {
                if (materialList.ContainsKey(mesh.name))
                {
                    InfoToMaterial(item.mat, materialList[mesh.name], texList, myMats,(Material mat)=>{
                        actionNumber++;
                        // Counts one completion per masList entry that has a mesh listed in a
                        // record.
                        if(actionNumber.Equals(expectedNumber)){
                            matAction();
                        }
                    });
                    // Only the first matching renderer decides the record for an entry. This gives
                    // one call per entry, which is what expectedNumber counts.
                    break;
                }
            }
        }
    }
    //基版信息
    private static void GetInfoToMat(Material mat, MaterialInfo matInfo, Dictionary<string, Texture2D> texList)
    {
        // Exact shader names select metallic or specular handling; any other name falls back to
        // the Roughness setup shader.
        if (matInfo.ShaderName.Equals("Standard"))
        {
            mat.shader = Shader.Find("Standard");
            mat.SetFloat("_Metallic", matInfo.Metallic);
            mat.SetFloat("_GlossMapScale", matInfo.Glossiness);

        }
        else if (matInfo.ShaderName.Equals("Standard (Specular setup)"))
        {
            mat.shader = Shader.Find("Standard (Specular setup)");
            mat.SetColor("_SpecColor", (Color)matInfo.SpecColor);
            mat.SetFloat("_GlossMapScale", matInfo.Glossiness);
        }
        else
        {
            mat.shader = Shader.Find("Standard (Roughness setup)");
        }
        // The property writes below run only when the assigned shader's name contains "Standard".
        if (!mat.shader.name.Contains("Standard")) return;

        mat.SetFloat("_Glossiness", matInfo.Glossiness);

        // Each ReturnTexture call clears the slot and its keyword when no name is given, and
        // otherwise enables the keyword even if the texture is not found in texList.
        ReturnTexture("_MainTex", texList, matInfo.MainTex, mat);
        ReturnTexture("_SpecGlossMap", texList, matInfo.SpecGlossMap, mat);
        ReturnTexture("_MetallicGlossMap", texList, matInfo.MetallicGlossMap, mat);
        ReturnTexture("_BumpMap", texList, matInfo.BumpMap, mat);
        mat.SetFloat("_BumpScale", matInfo.BumpScale);
        ReturnTexture("_OcclusionMap", texList, matInfo.OcclusionMap, mat);
        mat.SetFloat("_OcclusionStrength", matInfo.OcclusionStrength);
        ReturnTexture("_EmissionMap", texList, matInfo.EmissionMap, mat);
        // Emission is judged only by the record colour's blue component being above 0.4; otherwise
        // the emission colour is set to black.
        if (matInfo.EmissionColor.B > 0.4f)
        {
            mat.EnableKeyword("_EMISSION");
            Color color = (Color)matInfo.EmissionColor;
            mat.SetColor("_EmissionColor", color);
        }
        else
        {
            mat.SetColor("_EmissionColor", Color.black);
        }
        ReturnTexture("_DetailAlbedoMap", texList, matInfo.DetailAlbedoMap, mat);
        ReturnTexture("_DetailNormalMap", texList, matInfo.DetailNormalMap, mat);
        mat.SetFloat("_DetailNormalMapScale", matInfo.DetaiNormalMapScale);

        mat.SetTextureScale("_MainTex", matInfo.MainTilling);
        mat.SetTextureOffset("_MainTex", matInfo.MainOffset);

        mat.SetTextureScale("_DetailAlbedoMap", matInfo.DetailTilling);
        mat.SetTextureOffset("_DetailAlbedoMap", matInfo.DetailOffset);

        // Transparency is switched on for Alpha below 1. No switch back is made here, so a
        // material already transparent stays so.
        if (matInfo.Alpha < 1)
        {
            Common.SetupMaterialWithBlendMode(mat, BlendMode.Transparent);
        }
        Color color1 = (Color)matInfo.BaseColor;
        color1.a = matInfo.Alpha;
        mat.SetColor("_Color", color1);
    }

    //替换参数和贴图
    public static void InfoToMaterial(Material mat, MaterialInfo matInfo, Dictionary<string, Texture2D> texList, List<Material> myMats, System.Action<Material> matAction)
    {
        // All five map keywords are cleared first, so only maps set in this call or copied by
        // MatToMat end up enabled.
        CloseKey(mat);
        if (!string.IsNullOrEmpty(matInfo.MatBundle))
        {
            if (matInfo.MatBundleId.Equals(-1))
            {
                // With MatBundleId -1, MatBundle must be a decimal index into myMats, since
                // int.Parse throws otherwise. An index past the list only logs, and the record is
                // applied without a base material.
                if (int.Parse(matInfo.MatBundle) < myMats.Count)
                    MatToMat(mat, myMats[int.Parse(matInfo.MatBundle)], texList);
                else
                    Debug.Log(int.Parse(matInfo.MatBundle) + "       " + myMats.Count + "   ");

                GetInfoToMat(mat, matInfo, texList);
                if (matAction != null)
                {
                    matAction(mat);
                }
            }
            else
            {
                // The base material comes from the asset named "ModelEditor" in the bundle at
                // BundlePath plus MatBundle. matAction runs only inside this load callback, so
                // completion can come after the method returns.
                AssetBundleManager.LoadAsset<Material>(ConfigHelper.WebConfig.BundlePath + matInfo.MatBundle, "ModelEditor", (Material material) =>
                {
                    AssetBundleManager.UnloadBundle(ConfigHelper.WebConfig.BundlePath + matInfo.MatBundle);
                    MatToMat(mat, material, texList);
                    GetInfoToMat(mat, matInfo, texList);
                    if (matAction != null)
                    {
                        matAction(mat);
                    }

                }, true, false);
            }
        }
        else
        {
            // Without a bundle, the base is looked up by name with an "_init" suffix; for example
            // material "Wood" looks for "Wood_init".
            Material mats = myMats.Find(matrial => matrial.name == (mat.name + "_init"));
            if (mats != null)
            {
                MatToMat(mat, mats, texList);
            }
            GetInfoToMat(mat, matInfo, texList);
            if (matAction != null)
            {
                matAction(mat);
            }
        }
    }
    private static void ReturnTexture(string type, Dictionary<string, Texture2D> texList, string texName, Material mat)
    {
        if (string.IsNullOrEmpty(texName))
        {
            mat.SetTexture(type, null);
            CloseKey(mat, type);
            return;
        }
        // The keyword is enabled before texList is checked, so a named but missing texture still
        // turns its keyword on.
        TypeSetKey(type, mat);
        if (texList == null || texList.Count == 0) return;
        // Lookup uses the text before the first dot; for example "wood_diffuse.png" looks up
        // "wood_diffuse".
        string textureName = texName.Split('.')[0];
        if (texList.ContainsKey(textureName))
        {
            mat.SetTexture(type, texList[textureName]);
        }
    }
    private static void CloseKey(Material mat, string type)
    {
        // _MainTex, _OcclusionMap and _DetailNormalMap have no case here, so clearing them leaves
        // keywords as they are, including _NORMALMAP.
        switch (type)
        {
            case "_BumpMap":
                mat.DisableKeyword("_NORMALMAP");
                break;
            case "_MetallicGlossMap":
                mat.DisableKeyword("_METALLICGLOSSMAP");
                break;
            case "_DetailAlbedoMap":
                mat.DisableKeyword("_DETAIL_MULX2");
                break;
            case "_SpecGlossMap":
                mat.DisableKeyword("_SPECGLOSSMAP");
                break;
            case "_EmissionMap":
                mat.DisableKeyword("_EMISSION");
                break;
            default:
                break;
        }



    }
    public static void CloseKey(Material mat)
    {
        mat.DisableKeyword("_NORMALMAP");
        mat.DisableKeyword("_METALLICGLOSSMAP");
        mat.DisableKeyword("_DETAIL_MULX2");
        mat.DisableKeyword("_SPECGLOSSMAP");
        mat.DisableKeyword("_EMISSION");
    }

    /// <summary>
    /// Returns the file's MD5 as two lowercase hex digits per byte, 32 characters in all. A missing
    /// file yields an empty string, and other I/O errors propagate.
    /// </summary>
    public static string GetMd5(string filePath)
    {
        try
        {
            byte[] bytes = System.IO.File.ReadAllBytes(filePath);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] codebytes = md5.ComputeHash(bytes);
            string code = string.Empty;
            foreach (var item in codebytes)
            {
                code += item.ToString("x2");
            }
            return code;
        }
        catch (System.IO.FileNotFoundException ex)
        {
            System.Console.WriteLine(ex.Message);
            return string.Empty;
        }
    }
    /// <summary>
    /// _BumpMap and _DetailNormalMap both enable _NORMALMAP. Names with no case, such as _MainTex,
    /// change no keyword.
    /// </summary>
    public static void TypeSetKey(string name, Material mat)
    {
        if (name.Equals("_BumpMap"))
        {
            mat.EnableKeyword("_NORMALMAP");
        }
        else if (name.Equals("_MetallicGlossMap"))
        {
            mat.EnableKeyword("_METALLICGLOSSMAP");
        }
        else if (name.Equals("_DetailAlbedoMap"))
        {
            mat.EnableKeyword("_DETAIL_MULX2");
        }
        else if (name.Equals("_DetailNormalMap"))
        {
            mat.EnableKeyword("_NORMALMAP");
        }
        else if (name.Equals("_SpecGlossMap"))
        {
            mat.EnableKeyword("_SPECGLOSSMAP");
        }
        else if (name.Equals("_EmissionMap"))
        {
            mat.EnableKeyword("_EMISSION");
        }
    }
    /// <summary>
    /// Walks the hierarchy depth-first and indexes only MeshRenderer components, unlike
    /// GetInitialMat, which takes every Renderer.
    /// </summary>
    private static void AddMaterialList(Dictionary<string, MeshMatInfo> meshList, Transform mouldMeshItem)
    {
        MeshRenderer checkItemList = mouldMeshItem.GetComponent<MeshRenderer>();
        if (checkItemList != null)
        {
            AddMaterial(checkItemList, meshList);
        }

        for (int childNumber = 0; childNumber < mouldMeshItem.childCount; childNumber++)
        {
            Transform child = mouldMeshItem.GetChild(childNumber);
            AddMaterialList(meshList, child);
        }
    }
    private static void AddMaterial(MeshRenderer checkItemList, Dictionary<string, MeshMatInfo> modelData)
    {

        // Only the first shared material of each renderer is indexed.
        if (checkItemList.sharedMaterial == null) return;
        string matName = checkItemList.sharedMaterial.name;
        if (modelData.ContainsKey(matName))
        {
            if (!modelData[matName].meshName.ContainsKey(checkItemList.name))
            {
                modelData[matName].meshName.Add(checkItemList.name, checkItemList);
            }
        }
        else
        {
            MeshMatInfo meshMat = new MeshMatInfo();
            meshMat.meshName = new Dictionary<string, Renderer>();
            meshMat.meshName.Add(checkItemList.name, checkItemList);
            meshMat.mat = checkItemList.sharedMaterial;
            modelData.Add(matName, meshMat);

        }

    }
    //材质关联 所有材质球检查，如没有基础材质球，则新创建静态材质
    public static void AssociatedMat(GameObject obj, List<MaterialInfo> materials)
    {
        // Placeholders created in this call are cached by record name, so every slot mapped to the
        // same record shares one new material.
        Dictionary<string, Material> matDics = new Dictionary<string, Material>();
        Renderer[] meshList = obj.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < meshList.Length; j++)
        {
            // Renderers whose first material slot is empty are skipped entirely, even if later
            // slots are filled.
            if (!meshList[j].sharedMaterial) continue;
            Material[] sitignMats = meshList[j].sharedMaterials;
            if (sitignMats == null) continue;
            if (sitignMats.Length.Equals(0)) continue;
            for (int k = 0; k < sitignMats.Length; k++)
            {
                for (int i = 0; i < materials.Count; i++)
                {
                    if (sitignMats[k] == null) continue;
                    // A slot already named like a record is left alone.
                    if (sitignMats[k].name.Equals(materials[i].Name))
                        break;
                    else
                    {
                        // Reached only after every record name failed to match this slot, so the
                        // mesh-name search below runs once per unmatched slot.
                        if (i.Equals(materials.Count - 1))
                        {
                            for (int info = 0; info < materials.Count; info++)
                            {
                                for (int mes = 0; mes < materials[info].MeshInfo.Count; mes++)
                                {
                                    // A slot qualifies when its name is a listed mesh name plus
                                    // "Mat"; for example mesh "Door" matches slot "DoorMat", which
                                    // is replaced by a new Standard material named after the
                                    // record.
                                    if (sitignMats[k].name.Equals(materials[info].MeshInfo[mes] + "Mat"))
                                    {
                                        if (matDics.ContainsKey(materials[info].Name))
                                        {
                                            sitignMats[k] = matDics[materials[info].Name];
                                        }
                                        else
                                        {
                                            Material mat = new Material(Shader.Find("Standard"));
                                            mat.name = materials[info].Name;
                                            sitignMats[k] = mat;
                                            matDics.Add(materials[info].Name, mat);
                                        }
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Writing the array back is what makes the replacements take effect on the renderer.
            meshList[j].sharedMaterials = sitignMats;
        }
    }
    private static void InitMaterials(GameObject obj, List<MaterialInfo> materials, Dictionary<string, Texture2D> textures, List<Material> myMats, System.Action matAction)
    {
        Dictionary<string, Material> matDics = new Dictionary<string, Material>();
        Renderer[] meshList = obj.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < meshList.Length; j++)
        {
            // Each distinct material name gets one clone, shared by all renderers that use it, so
            // the original assets are not edited. Empty slots stay null.
            Material[] sitignMats = new Material[meshList[j].sharedMaterials.Length];
            for (int k = 0; k < meshList[j].sharedMaterials.Length; k++)
            {
                if (!meshList[j].sharedMaterials[k]) continue;
                if (!matDics.ContainsKey(meshList[j].sharedMaterials[k].name))
                {
                    matDics.Add(meshList[j].sharedMaterials[k].name, new Material(meshList[j].sharedMaterials[k]));
                }
                sitignMats[k] = matDics[meshList[j].sharedMaterials[k].name];
            }
            meshList[j].sharedMaterials = sitignMats;
        }
        int actionNubmer = 0;
        // Set once any record matched, so the index 0 check sees every record tried before it.
        bool isAction = false;
        // Each record counts once toward materials.Count, either immediately when unmatched or
        // when its InfoToMaterial completes. For example, with three records of which two match,
        // matAction runs on the third count.
        for (int i = materials.Count - 1; i >= 0; i--)
        {
            MaterialInfo info = materials[i];
            if (matDics.ContainsKey(info.Name))
            {
                Material mat = matDics[info.Name];
                if (mat != null)
                {
                    InfoToMaterial(mat, info, textures, myMats, mate =>
                    {
                        actionNubmer++;
                        if (actionNubmer.Equals(materials.Count))
                        {
                            matAction();
                        }
                    });
                    isAction = true;
                }
            }
            else
            {
                actionNubmer++;
                if (isAction && actionNubmer.Equals(materials.Count))
                {
                    matAction();
                }
                // The mesh-name fallback starts only after the first record (index 0) is reached
                // without any match. It indexes MeshRenderers from the cloned materials.
                if (i.Equals(0) && !isAction)
                {
                    masList = new Dictionary<string, MeshMatInfo>();
                    AddMaterialList(masList, obj.transform);
                    MehsToMaterial(materials, textures, myMats, matAction);
                }

            }
        }
    }
    //材质参数继承
    private static void GetTexture(string key, Material newMat, Material oldMat, Dictionary<string, Texture2D> textures)
    {
        // The texture is copied even when it is null, which clears the slot; its keyword is
        // enabled only for a non-null texture.
        Texture tempTex = newMat.GetTexture(key);
        oldMat.SetTexture(key, tempTex);
        if (tempTex != null)
        {
            TypeSetKey(key, oldMat);
        }
    }

    /// <summary>
    /// Copies textures and values from newMat onto oldMat. The shader type of newMat decides
    /// whether metallic or specular data is carried across.
    /// </summary>
    public static void MatToMat(Material oldMat, Material newMat, Dictionary<string, Texture2D> textures = null)
    {
        if (!oldMat.shader.name.Contains("Standard")) return;

        // Clearing keywords first means only maps actually copied below re-enable them.
        CloseKey(oldMat);
        GetTexture("_MainTex", newMat, oldMat, textures);
        GetTexture("_OcclusionMap", newMat, oldMat, textures);
        GetTexture("_BumpMap", newMat, oldMat, textures);
        GetTexture("_EmissionMap", newMat, oldMat, textures);
        GetTexture("_DetailAlbedoMap", newMat, oldMat, textures);
        GetTexture("_DetailNormalMap", newMat, oldMat, textures);
        oldMat.SetFloat("_Glossiness", newMat.GetFloat("_Glossiness"));
        //材质球Shader判定
        if (newMat.shader.name.Equals("Standard"))
        {
            // Metallic maps and values are copied only for a plain Standard source; the two other
            // branches copy the specular gloss map instead.
            oldMat.shader = Shader.Find("Standard");
            GetTexture("_MetallicGlossMap", newMat, oldMat, textures);
            oldMat.SetFloat("_Metallic", newMat.GetFloat("_Metallic"));
        }
        else if (newMat.shader.name.Equals("Standard (Specular setup)"))
        {
            oldMat.shader = Shader.Find("Standard (Specular setup)");
            GetTexture("_SpecGlossMap", newMat, oldMat, textures);
            oldMat.SetColor("_SpecColor", newMat.GetColor("_SpecColor"));
        }
        else
        {
            oldMat.shader = Shader.Find("Standard (Roughness setup)");
            GetTexture("_SpecGlossMap", newMat, oldMat, textures);
        }

        oldMat.SetFloat("_BumpScale", newMat.GetFloat("_BumpScale"));
        oldMat.SetFloat("_OcclusionStrength", newMat.GetFloat("_OcclusionStrength"));

        // The emission colour is copied only when its blue component is above 0.5. Otherwise
        // oldMat keeps its own colour, and _EMISSION is on only if an emission map was copied
        // above.
        if (newMat.GetColor("_EmissionColor").b > 0.5f)
        {
            oldMat.EnableKeyword("_EMISSION");
            oldMat.SetColor("_EmissionColor", newMat.GetColor("_EmissionColor"));
        }
        oldMat.SetFloat("_DetailNormalMapScale", newMat.GetFloat("_DetailNormalMapScale"));

        oldMat.SetTextureScale("_MainTex", newMat.mainTextureScale);
        oldMat.SetTextureOffset("_MainTex", newMat.mainTextureOffset);

        oldMat.SetTextureScale("_DetailAlbedoMap", newMat.GetTextureScale("_DetailAlbedoMap"));
        oldMat.SetTextureOffset("_DetailAlbedoMap", newMat.GetTextureOffset("_DetailAlbedoMap"));

        // A source colour alpha below 1 switches oldMat to transparent before the colour, alpha
        // included, is copied.
        if (newMat.GetColor("_Color").a < 1)
        {
            Common.SetupMaterialWithBlendMode(oldMat, BlendMode.Transparent);
        }

        Color color = newMat.GetColor("_Color");
        oldMat.SetColor("_Color", color);

    }
}
