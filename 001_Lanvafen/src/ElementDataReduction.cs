/*
 * Decides whether a decoration's model config describes interaction elements (TV, lighting or
 * other effects), and rebuilds or toggles those elements on a model's hierarchy. Configs are read
 * from local storage by the decoration's modelconfig key. On a miss they are fetched through
 * APIHelper, saved under the same key, and then processed in the request callback. DataReduction
 * creates one GameObject per ElementInfo entry: a light prefab, a video plane or cloned child mesh
 * with a VideoPlayer, or a particle prefab. It places each one relative to the model's bounds and
 * returns them. SwitchElement later finds those objects by name with the recursive GetElemetObj
 * and flips their active state or video playback.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class ElementDataReduction
{
    /// <summary>
    /// Config strings are compared against these names through ToString, so InteractionElementType
    /// must read exactly "TV", "Lighting" or "Other" to pick a branch.
    /// </summary>
    public enum ElementType
    {
        None = 0, //无
        TV, //tv
        Lighting, //灯光
        Other //其他水火烟
    }

    /// <summary>
    /// 获取是否是交互元素模型
    /// </summary>
    /// <returns></returns>
    public static bool GetIsElement(DecoData data)
    {
        // judge stays false unless ElementJudge runs; in the fetch path that only happens inside
        // the request callback.
        bool judge = false;
        string modelConfig = data.modelconfig;
        if (string.IsNullOrEmpty(modelConfig))
        {
            return false;
        }
        ModelConfig config = StorageHelper.Read<ModelConfig>(modelConfig, true);
        if (config == null)
        {
            // On a storage miss the config is requested under the same key; a null result saves
            // nothing and leaves judge false.
            APIHelper.GetGoodsModelConfig(modelConfig, delegate (ModelConfig result, HTTPStatus status)
            {
                if (result != null)
                {
                    config = result;
                    StorageHelper.Save(result, modelConfig);
                    judge = ElementJudge(config);
                }
            });
        }
        else
        {
            judge = ElementJudge(config);
        }
        return judge;
    }

    /// <summary>
    /// Resolves the config the same way GetIsElement does, then hands it with the model to the
    /// private overload that toggles the elements.
    /// </summary>
    public static void SwitchElement(DecoData data, GameObject model)
    {
        string modelConfig = data.modelconfig;
        if (string.IsNullOrEmpty(modelConfig))
        {
            return;
        }
        ModelConfig config = StorageHelper.Read<ModelConfig>(modelConfig, true);
        if (config == null)
        {
            APIHelper.GetGoodsModelConfig(modelConfig, delegate (ModelConfig result, HTTPStatus status)
            {
                if (result != null)
                {
                    config = result;
                    StorageHelper.Save(result, modelConfig);
                    SwitchElement(config, model);
                }
            });
        }
        else
        {
            SwitchElement(config, model);
        }

    }

    /// <summary>
    /// Any non-empty type other than "None" counts as interactive, including strings that match no
    /// ElementType name.
    /// </summary>
    private static bool ElementJudge(ModelConfig config)
    {
        if (string.IsNullOrEmpty(config.InteractionElementType) || config.InteractionElementType.Equals("None"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Depth-first search: tries the name among the direct children with Find, then recurses into
    /// each child in order, returning the first match or null. For a name two levels down, the
    /// root's Find fails, child 0's Find succeeds, and that object is returned.
    /// </summary>
    public static GameObject GetElemetObj(Transform model, string name)
    {
        GameObject targetObj = null;
        Transform child = model.Find(name);
        if (child != null)
        {
            return child.gameObject;
        }
        int num = model.transform.childCount;
        for (int i = 0; i < num; i++)
        {
            targetObj = GetElemetObj(model.GetChild(i), name);
            if (targetObj != null)
            {
                return targetObj;
            }
        }
        return targetObj;
    }

    /// <summary>
    /// Does nothing for non-interactive configs; otherwise handles each ElementInfo entry in list
    /// order against the model hierarchy.
    /// </summary>
    private static void SwitchElement(ModelConfig modelConfig, GameObject model)
    {
        if (string.IsNullOrEmpty(modelConfig.InteractionElementType) || modelConfig.InteractionElementType.Equals("None"))
        {
            return;
        }
        for (int i = 0; i < modelConfig.InteractionElementInfo.Count; i++)
        {
            ElementInfo info = modelConfig.InteractionElementInfo[i];
            // TV names without "Tv1" were cloned from a model child in DataReduction, so the copy
            // carries Instantiate's "(Clone)" suffix and the original was hidden there.
            if (modelConfig.InteractionElementType.Equals(ElementType.TV.ToString()) && !info.InteractionElementName.Contains("Tv1"))
            {
                GameObject go = GetElemetObj(model.transform, info.InteractionElementName + "(Clone)");
                if (go != null)
                {
                    bool activity = go.gameObject.activeInHierarchy;
                    go.SetActive(!activity);
                    GameObject go1 = GetElemetObj(model.transform, info.InteractionElementName);
                    // The original gets the clone's old state, so the two always end up opposite:
                    // a visible clone is hidden and the original shown again.
                    go1.SetActive(activity);
                }
            }
            else
            {
                GameObject go = GetElemetObj(model.transform, info.InteractionElementName);
                if (go != null)
                {
                    // For video planes other than Tv1 and AssistPlane only the player is toggled
                    // and the mesh stays visible; Tv1 and AssistPlane objects are shown or hidden
                    // whole.
                    if (go.GetComponent<VideoPlayer>())
                    {
                        //为了模型拷贝出新得到的预置体中的动态电视平面命名特殊处理
                        if (!go.name.Contains("Tv1") && !go.name.Equals("AssistPlane"))
                        {
                            VideoPlayer vp = go.GetComponent<VideoPlayer>();
                            bool enable = vp.enabled;
                            vp.enabled = !enable;
                        }
                        else
                        {
                            bool activity = go.gameObject.activeInHierarchy;
                            go.SetActive(!activity);
                        }

                    }
                    else
                    {
                        bool activity = go.gameObject.activeInHierarchy;
                        go.SetActive(!activity);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 交互元素根据config文件还原
    /// </summary>
    public static List<GameObject> DataReduction(ModelConfig modelConfig, GameObject model, bool IsModelEdit = false, bool isOneRender = false)
    {
        // Non-interactive configs yield null rather than an empty list.
        if (string.IsNullOrEmpty(modelConfig.InteractionElementType) || modelConfig.InteractionElementType.Equals("None"))
        {
            return null;
        }
        Transform modelParent = null;
        // The model is moved to the origin so that the bounds taken next are relative to the
        // model; its position is put back after the loop.
        Vector3 centerPos = model.transform.position;
        model.transform.position = Vector3.zero;
        var bounds = CombineMeshes.GetBounds(model);
        modelParent = model.transform;
        List<GameObject> res = new List<GameObject>();
        // Set once a Lighting or TV element is handled and never reset; since the type is shared
        // by all entries, it holds for every element of those types.
        bool point = false;
        for (int i = 0; i < modelConfig.InteractionElementInfo.Count; i++)
        {
            bool isInChild = false;
            ElementInfo info = modelConfig.InteractionElementInfo[i];
            // 元素类型分类处理
            GameObject eleGo = null;
            // Keeps the text before the first '(', so "Spot(1)" becomes "Spot".
            string eleName = info.InteractionElementName.Split('(')[0];
            if (modelConfig.InteractionElementType.Equals(ElementType.Lighting.ToString()))//灯光
            {
                point = true;
                eleGo = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + "lightpoint"));
                Light l = eleGo.GetComponent<Light>();
                // A single light is named "lightpoint"; several lights get their index appended,
                // as in "lightpoint0" and "lightpoint1".
                if (modelConfig.InteractionElementInfo.Count.Equals(1))
                    eleGo.name = "lightpoint";
                else
                    eleGo.name = "lightpoint" + i;
                // Names other than Spot or Point keep the prefab's own light type, but still take
                // range, intensity, colour and any cookie.
                if (eleName.Equals(LightType.Spot.ToString()))
                {
                    l.type = LightType.Spot;
                    l.spotAngle = info.LightAngle;
                }
                else if (eleName.Equals(LightType.Point.ToString()))
                {
                    l.type = LightType.Point;
                }
                if (!string.IsNullOrEmpty(info.LightCookie))
                {
                    l.cookie = UnityEngine.Resources.Load<Texture2D>("EditModel/Textures/" + info.LightCookie);
                }
                l.range = info.LightRange;
                l.intensity = info.LightIntensity;
                l.color = info.LightColor;
            }
            else if (modelConfig.InteractionElementType.Equals(ElementType.TV.ToString()))//动态电视
            {
                point = true;
                // Tv1 and AssistPlane get a fresh plane with its own Standard material. Other
                // names clone the matching model child in place, hide the original, and set
                // isInChild so the placement below is skipped.
                if (eleName.Contains("Tv1") || eleName.Equals("AssistPlane"))
                {
                    eleGo = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("EditModel/" + "AssistPlane"));
                    eleGo.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
                    eleGo.name = eleName;
                }
                else
                {
                    Debug.Log(eleName);
                    foreach (Transform childTrans in model.GetComponentsInChildren<Transform>())
                    {
                        Debug.Log(childTrans.name);
                        if (childTrans.name.Equals(eleName))
                        {
                            // The copy takes Instantiate's "(Clone)" name suffix, which
                            // SwitchElement searches for.
                            eleGo = GameObject.Instantiate(childTrans.gameObject);
                            eleGo.transform.parent = childTrans.parent;
                            eleGo.transform.localPosition = childTrans.localPosition;
                            eleGo.transform.localScale = childTrans.localScale;
                            eleGo.transform.localEulerAngles = childTrans.localEulerAngles;
                            eleGo.GetComponent<Renderer>().material = new Material(Shader.Find("Standard"));
                            childTrans.gameObject.SetActive(false);
                            isInChild = true;
                            break;
                        }
                    }
                }
                // The video is streamed from the URL, loops, and is drawn through MaterialOverride
                // onto the object's renderer, with sound routed to a new AudioSource.
                VideoPlayer videoPlayer = eleGo.AddComponent<VideoPlayer>();
                videoPlayer.source = VideoSource.Url;
                videoPlayer.isLooping = true;
                videoPlayer.renderMode = VideoRenderMode.MaterialOverride;
                videoPlayer.url = info.VideoUrl;
                videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
                videoPlayer.SetTargetAudioSource(videoPlayer.audioTrackCount, eleGo.AddComponent<AudioSource>());
            }
            else
            {
                // Other elements load a prefab from the particle folder named after the trimmed
                // element name.
                eleGo = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Particle Folder/My Partical/Prefab/" + eleName));
            }
            // Position has three modes. Edit mode uses the stored local position as is. ModelType
            // 1 or a single render offsets the local position by the bounds centre in world space.
            // Otherwise the position is made relative to the bounds centre and remapped on its
            // axes.
            if (!isInChild)
            {
                eleGo.transform.SetParent(modelParent);
                if (IsModelEdit)
                    eleGo.transform.localPosition = info.InteractionElementPos;
                else if (modelConfig.ModelType.Equals(1) || isOneRender)
                {
                    Vector3 origin = bounds.center;
                    Vector3 target = info.InteractionElementPos;
                    eleGo.transform.localPosition = target;
                    eleGo.transform.position = eleGo.transform.position + origin;
                }
                else
                {
                    // The model sits at the origin here, so origin is just -bounds.center, and
                    // target is the stored position plus bounds.center.
                    Vector3 origin = model.transform.position - bounds.center;
                    Vector3 target = info.InteractionElementPos - origin;
                    // Axes are remapped from (x, y, z) to (x, -z, y); for example, a target of (1,
                    // 2, 3) becomes a local position of (1, -3, 2).
                    eleGo.transform.localPosition = new Vector3(target.x, -target.z, target.y);
                }
                eleGo.transform.localScale = info.InteractionElementSca;
                // Lights and TV planes outside edit mode on ModelType 0 with multiple renders add
                // the stored rotation to their current local angles. Every other case assigns it
                // directly.
                if (point && !IsModelEdit)
                {
                    if (modelConfig.ModelType.Equals(0))
                    {
                        if (isOneRender)
                        {
                            eleGo.transform.localEulerAngles = info.InteractionElementRot;
                        }
                        else
                        {
                            // eleGo already has modelParent as its parent; re-parenting with
                            // worldPositionStays true keeps its world pose before the rotation is
                            // added.
                            eleGo.transform.SetParent(modelParent, true);
                            eleGo.transform.localEulerAngles += info.InteractionElementRot;
                        }
                    }
                    else
                    {
                        eleGo.transform.localEulerAngles = info.InteractionElementRot;
                    }
                }
                else if (modelConfig.InteractionElementType.Equals(ElementType.Other.ToString()))
                {
                    if (modelConfig.ModelType.Equals(0))
                    {
                        eleGo.transform.SetParent(modelParent, true);
                        eleGo.transform.localEulerAngles += info.InteractionElementRot;
                    }
                    else
                    {
                        eleGo.transform.localEulerAngles = info.InteractionElementRot;
                    }
                }
                else
                {
                    eleGo.transform.localEulerAngles = info.InteractionElementRot;
                }
            }
            // Results come back in the same order as InteractionElementInfo.
            res.Add(eleGo);
        }
        model.transform.position = centerPos;
        return res;
    }
}
