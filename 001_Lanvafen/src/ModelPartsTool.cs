/*
 * Swaps parts of a model for parts loaded from an asset bundle. ReplacePart loads every asset in
 * the bundle, keeps the last GameObject found as the part prefab and collects every Material.
 * Then, for each child of that prefab, it finds each model transform whose name equals the child's
 * name up to the first '(' and mounts a material-converted copy there on the Goods layer.
 * SetSkinned moves bones named L, R, U, F and B along one axis each, by half the difference
 * between a given size and the object's bounds.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
//零部件更换
public class ModelPartsTool
{
    public static void ReplacePart(Transform model, string bundle,ModelStyle modelStyle,string goodId)
    {
        AssetBundleManager.LoadAllAsset(ConfigHelper.WebConfig.BundlePath + bundle, "Goods", (objList) =>
        {
            var bundlePath = ConfigHelper.WebConfig.BundlePath + bundle;
            GameObject part = null;
            List<Material> mats = new List<Material>();
            foreach (var obj in objList)
            {
                if (obj.GetType().Equals(typeof(GameObject)))
                {
                    part = obj as GameObject;
                }
                else if (obj.GetType().Equals(typeof(Material)))
                {
                    mats.Add(obj as Material);
                }
            }
            for (int i = 0; i < part.transform.childCount; i++)
            {
                // "Seat(Clone)" gives "Seat"; a name with no '(' is used whole.
                string splitName = part.transform.GetChild(i).name.Split('(')[0];
                // Every matching transform receives its own copy, so one prefab child can fill
                // several places in the model.
                foreach (var transform in model.GetComponentsInChildren<Transform>())
                {
                    if (transform.name.Equals(splitName))
                    {
                        GameObject replacePart = GameObject.Instantiate(part.transform.GetChild(i).gameObject);
                        if (transform.childCount > 0)
                        {
                            // Only the first existing child is removed, and Destroy takes effect
                            // at the end of the frame.
                            GameObject.Destroy(transform.GetChild(0).gameObject);
                        }
                        // Each replaced part registers its own callback that unloads the same
                        // bundle path.
                        AssignMaterial.DataConversion(replacePart.transform, modelStyle, null, mats,()=> {
                            AssetBundleManager.UnloadBundle(bundlePath);
                        },11,false);
                        replacePart.transform.SetParent(transform);
                        replacePart.transform.localPosition = Vector3.zero;
                        AddLayer(replacePart.transform);
                    }
                }
            }
        }, false, false);
    }
    private void SetSkinned(Vector3 Size, GameObject obj)
    {
        Debug.Log(CombineMeshes.GetBounds(obj).size);
        // Half the size gap per axis, because opposite bones each move by it: a target of (2,1,1)
        // and bounds of (1,1,1) give an offset of (0.5,0,0), so L moves +0.5 and R moves -0.5 on
        // x.
        Vector3 offset = (Size - CombineMeshes.GetBounds(obj).size) / 2;
        Dictionary<string, Transform> NamePosition = new Dictionary<string, Transform>();
        foreach (var smr in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            var bones = smr.bones;
            for (int i = 0; i < bones.Length; i++)
            {
                // A bone shared by several skinned renderers is moved only once.
                if (NamePosition.ContainsKey(bones[i].name))
                {
                    continue;
                }
                string name = bones[i].name;
                if (name.Equals("L"))
                {
                    bones[i].position += new Vector3(offset.x, 0, 0);
                }
                else if (name.Equals("R"))
                {
                    bones[i].position -= new Vector3(offset.x, 0, 0);
                }
                else if (name.Equals("U"))
                {
                    bones[i].position += new Vector3(0, offset.y, 0);
                }
                else if (name.Equals("F"))
                {
                    bones[i].position += new Vector3(0, 0, offset.z);
                }
                else if (name.Equals("B"))
                {
                    bones[i].position -= new Vector3(0, 0, offset.z);
                }
                NamePosition.Add(bones[i].name, bones[i]);
            }
        }
    }
    private static void AddLayer(Transform trans)
    {
        foreach (var item in trans.GetComponentsInChildren<Transform>())
        {
            int layermask = LayerMask.NameToLayer("Goods");
            item.gameObject.layer = layermask;
        }
    }

}
