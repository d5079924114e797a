/*
 * Collects the distinct emissive materials on a model and its children: a shared material counts
 * when it has an emission map or a non-black emission color.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightingMatTool
{
    /// <summary>
    /// 获取模型带有发光的材质球
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public static List<Material> GetLightingMatIndex(GameObject model)
    {
        List<Material> mats = new List<Material>();
        Dictionary<string, Material> NameMat = new Dictionary<string, Material>();
        if (model == null) return mats;

        Renderer[] meshs = model.GetComponentsInChildren<Renderer>();
        if (meshs == null) return mats;

        for (int i = 0; i < meshs.Length; i++)
        {
            Material[] materials = meshs[i].sharedMaterials;
            // A null materials array stops the scan of all remaining renderers, not only this one.
            if (materials == null) break;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] && (materials[j].GetTexture("_EmissionMap") != null ||
                    materials[j].GetColor("_EmissionColor") != Color.black))
                {
                    // Deduplicates by name, so two different materials with the same name yield
                    // only the first one found.
                    if (!NameMat.ContainsKey(materials[j].name))
                    {
                        NameMat.Add(materials[j].name, materials[j]);
                        mats.Add(materials[j]);
                    }
                }
            }
        }
        return mats;
    }
}
