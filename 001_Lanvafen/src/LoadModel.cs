using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// 运行时加载模型文件. Wavefront OBJ files load here, one child object per group and material, with
/// the colours and, when isTexture is set, the diffuse pictures of their MTL library. Other
/// formats are logged and give null.
/// </summary>
public static class LoadModel
{
    /// <summary>
    /// Whether the model's own pictures are put on its materials.
    /// </summary>
    public static bool isTexture;

    public static GameObject GetModel(string path)
    {
        if (!File.Exists(path) || Path.GetExtension(path).ToLower() != ".obj")
        {
            Debug.Log("model file cannot be loaded: " + path);
            return null;
        }

        string folder = Path.GetDirectoryName(path);
        GameObject model = new GameObject(Path.GetFileNameWithoutExtension(path));
        Dictionary<string, Material> materials = new Dictionary<string, Material>();
        List<Vector3> positions = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();
        ObjPart part = new ObjPart(model.name, null);

        foreach (string line in File.ReadAllLines(path))
        {
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                continue;
            }
            switch (words[0])
            {
                case "v":
                    // OBJ is right-handed: x is mirrored, and the faces turned round below.
                    positions.Add(new Vector3(-Number(words[1]), Number(words[2]), Number(words[3])));
                    break;
                case "vt":
                    uvs.Add(new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "vn":
                    normals.Add(new Vector3(-Number(words[1]), Number(words[2]), Number(words[3])));
                    break;
                case "mtllib":
                    ReadMaterials(Path.Combine(folder, line.Trim().Substring(7).Trim()), folder, materials);
                    break;
                case "o":
                case "g":
                    part = part.Finish(model, words[1], part.material);
                    break;
                case "usemtl":
                    part = part.Finish(model, part.name, materials.ContainsKey(words[1]) ? materials[words[1]] : null);
                    break;
                case "f":
                    part.AddFace(words, positions, uvs, normals);
                    break;
            }
        }
        part.Finish(model, null, null);
        return model;
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The materials of an MTL file by name: newmtl, Kd and map_Kd.
    /// </summary>
    private static void ReadMaterials(string file, string folder, Dictionary<string, Material> materials)
    {
        if (!File.Exists(file))
        {
            return;
        }
        Material material = null;
        foreach (string line in File.ReadAllLines(file))
        {
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                continue;
            }
            if (words[0] == "newmtl")
            {
                material = new Material(Shader.Find("Standard"));
                material.name = words[1];
                materials[words[1]] = material;
            }
            else if (material != null && words[0] == "Kd" && words.Length > 3)
            {
                material.color = new Color(Number(words[1]), Number(words[2]), Number(words[3]));
            }
            else if (material != null && words[0] == "map_Kd" && isTexture)
            {
                string picture = Path.Combine(folder, words[words.Length - 1]);
                if (File.Exists(picture))
                {
                    material.mainTexture = TextureHelper.LoadTexture(picture);
                }
            }
        }
    }

    /// <summary>
    /// The faces read for one group and material.
    /// </summary>
    private class ObjPart
    {
        public readonly string name;
        public readonly Material material;
        private readonly List<Vector3> vertices = new List<Vector3>();
        private readonly List<Vector2> uv = new List<Vector2>();
        private readonly List<Vector3> normals = new List<Vector3>();
        private readonly List<int> triangles = new List<int>();

        public ObjPart(string name, Material material)
        {
            this.name = name;
            this.material = material;
        }

        /// <summary>
        /// A face of three or more corners "v/vt/vn", as a fan of triangles.
        /// </summary>
        public void AddFace(string[] words, List<Vector3> positions, List<Vector2> allUvs, List<Vector3> allNormals)
        {
            int first = vertices.Count;
            for (int i = 1; i < words.Length; i++)
            {
                string[] indexes = words[i].Split('/');
                vertices.Add(positions[Index(indexes[0], positions.Count)]);
                uv.Add(indexes.Length > 1 && indexes[1] != string.Empty ? allUvs[Index(indexes[1], allUvs.Count)] : Vector2.zero);
                normals.Add(indexes.Length > 2 && indexes[2] != string.Empty ? allNormals[Index(indexes[2], allNormals.Count)] : Vector3.zero);
            }
            for (int i = 2; i < words.Length - 1; i++)
            {
                triangles.Add(first);
                triangles.Add(first + i);
                triangles.Add(first + i - 1);
            }
        }

        /// <summary>
        /// OBJ counts from 1, and negative indexes count back from the end.
        /// </summary>
        private static int Index(string word, int count)
        {
            int index = int.Parse(word, CultureInfo.InvariantCulture);
            return index < 0 ? count + index : index - 1;
        }

        /// <summary>
        /// Puts the faces read so far under model as an object of their own, and starts the next
        /// part.
        /// </summary>
        public ObjPart Finish(GameObject model, string nextName, Material nextMaterial)
        {
            if (triangles.Count > 0)
            {
                Mesh mesh = new Mesh();
                mesh.name = name;
                mesh.vertices = vertices.ToArray();
                mesh.uv = uv.ToArray();
                mesh.triangles = triangles.ToArray();
                if (normals.Contains(Vector3.zero))
                {
                    mesh.RecalculateNormals();
                }
                else
                {
                    mesh.normals = normals.ToArray();
                }
                mesh.RecalculateBounds();
                GameObject piece = new GameObject(name);
                piece.transform.SetParent(model.transform, false);
                piece.AddComponent<MeshFilter>().sharedMesh = mesh;
                piece.AddComponent<MeshRenderer>().sharedMaterial = material != null ? material : new Material(Shader.Find("Standard"));
            }
            return new ObjPart(nextName, nextMaterial);
        }
    }
}
