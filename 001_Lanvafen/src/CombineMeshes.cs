using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 模型合并与包围盒
/// </summary>
public static class CombineMeshes
{
    /// <summary>
    /// Merges the meshes below root into one mesh on root, one part per material, and takes the
    /// mesh components off the pieces; the pieces' objects stay. A root with no collider of its own
    /// (a model wrapped by its config, a wall's skirting) is hit where its merged mesh is.
    /// </summary>
    public static void Combine(GameObject root)
    {
        MeshFilter[] filters = root.GetComponentsInChildren<MeshFilter>().Where(filter => filter.GetComponent<MeshRenderer>()).ToArray();
        if (filters.Length == 0)
        {
            return;
        }

        Dictionary<Material, List<CombineInstance>> byMaterial = new Dictionary<Material, List<CombineInstance>>();
        foreach (MeshFilter filter in filters)
        {
            Material material = filter.GetComponent<MeshRenderer>().sharedMaterial;
            if (!byMaterial.ContainsKey(material))
            {
                byMaterial.Add(material, new List<CombineInstance>());
            }
            CombineInstance combine = new CombineInstance();
            combine.mesh = filter.sharedMesh;
            combine.transform = root.transform.worldToLocalMatrix * filter.transform.localToWorldMatrix;
            byMaterial[material].Add(combine);
        }

        // Each material's pieces become one part, then the parts become the submeshes of one mesh.
        List<CombineInstance> parts = new List<CombineInstance>();
        foreach (List<CombineInstance> pieces in byMaterial.Values)
        {
            Mesh part = new Mesh();
            part.CombineMeshes(pieces.ToArray(), true, true);
            CombineInstance combine = new CombineInstance();
            combine.mesh = part;
            parts.Add(combine);
        }
        Mesh mesh = new Mesh();
        mesh.CombineMeshes(parts.ToArray(), false, false);

        foreach (MeshFilter filter in filters)
        {
            Object.DestroyImmediate(filter.GetComponent<MeshRenderer>());
            Object.DestroyImmediate(filter);
        }
        root.AddComponent<MeshFilter>().sharedMesh = mesh;
        root.AddComponent<MeshRenderer>().sharedMaterials = byMaterial.Keys.ToArray();
        if (!root.GetComponent<Collider>())
        {
            root.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// The world bounds around every renderer of the object and its children; an object without
    /// renderers gives an empty box at its position.
    /// </summary>
    public static Bounds GetBounds(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(go.transform.position, Vector3.zero);
        }
        Bounds bounds = renderers[0].bounds;
        foreach (Renderer renderer in renderers)
        {
            bounds.Encapsulate(renderer.bounds);
        }
        return bounds;
    }
}
