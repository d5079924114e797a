/*
 * ScriptableObject grouping a material with its name and the mesh renderers that use it. The
 * fields are private without SerializeField, so Unity does not serialize them and they exist only
 * in memory.
 */
using System.Collections.Generic;
using UnityEngine;

public class MouldMaterialDto : ScriptableObject
{
    private string _materialName;
    private List<MeshRenderer> _meshList;

    private Material mat;

    public string materialName
    {
        get { return _materialName; }
        set { _materialName = value; }
    }

    public List<MeshRenderer> meshList
    {
        get { return _meshList; }
        set  {_meshList = value; }
    }

    public Material Mat
    {
        get { return mat; }
        set { mat = value; }
    }
}
