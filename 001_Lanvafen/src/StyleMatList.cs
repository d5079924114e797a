/*
 * Serializable data classes for model material info. MaterialInfoDto carries per-style material
 * lists, file names, model type, size, center, rotation and interaction elements. StyleMatList
 * pairs a style Id with its materials. MaterialList is a catalogue style with thumbnail, type ids,
 * SKU, price, materials and parts.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using System;


[Serializable]
public class MaterialInfoDto
{
    public List<StyleMatList> Styles;

    public List<string> Files;

    public int ModelType;
    public IVector3 Size;

    public IVector3 Center;
    public IVector3 Rotation;

    public float IntSize;

    //交互
    public string InteractionElementType;
    public List<ElementInfo> InteractionElementInfo;

}

[Serializable]
public class StyleMatList
{
    public string Id;

    public List<MaterialInfo> Materials;
}

[Serializable]
public class MaterialList
{
    public string Thumb;
    public string Id;
    public string Name;
    public int StyleTypeId;
    public int ColorTypeId;
    public string SKU;
    public string StyleTypeName;
    public string ColorTypeName;
    public float Price;
    public List<MaterialInfo> Materials;
    public List<PartInfo> Parts;
}
