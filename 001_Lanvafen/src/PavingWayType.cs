/*
 * Static string lists used as lookup tables. The slot lists (diffuse, baseMap, metallic, gloss,
 * normalMaps) hold material property names in slot order, so an index picks a texture or value
 * slot. The other lists group paving-pattern names into categories that overlap, so one name can
 * appear in several lists. All lists are public, static and mutable, so every caller shares and
 * can change the same instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class PavingWayType
{
    /// <summary>
    /// Index 0 is "_MainTex" rather than a numbered name, so index i refers to the (i+1)-th diffuse
    /// slot; for example, index 1 gives "_Diffuse2".
    /// </summary>
    public static List<string> diffuse = new List<string>()
    {
        "_MainTex","_Diffuse2"
       ,"_Diffuse3"
       ,"_Diffuse4"
       ,"_Diffuse5"
       ,"_Diffuse6"
    };

    /// <summary>
    /// Holds four template slots, while the metallic, gloss and normal lists each hold six.
    /// </summary>
    public static List<string> baseMap = new List<string>()
    {
         "_Template1"
        ,"_Template2"
        ,"_Template3"
        ,"_Template4"
    };

    public static List<string> metallic = new List<string>()
    {
         "_Metallic1"
        ,"_Metallic2"
        ,"_Metallic3"
        ,"_Metallic4"
        ,"_Metallic5"
        ,"_Metallic6"
    };

    public static List<string> gloss = new List<string>()
    {
         "_Gloss1"
        ,"_Gloss2"
        ,"_Gloss3"
        ,"_Gloss4"
        ,"_Gloss5"
        ,"_Gloss6"
    };

    /// <summary>
    /// "CycloneBond" and "HerringBone" also appear in singleBrick, so a membership test against one
    /// list does not exclude the others.
    /// </summary>
    public static List<string> sharedSize = new List<string>()
    {
         "CycloneBond","HerringBone","WindmillBond","TriangularBond2","IntervalBond","InterlaceBond","TriangularBond","JunctionBond","InlayBond21","InlayBond","LadderBond3","InlayBond31",
        "InlayBond32","InlayBond33","InlayBond34","InlayTriangle","FishBoneBond"
    };

    public static List<string> combineSize = new List<string>()
    {
         "StarlitBond","WellBond31","KnitBond"
    };

    /// <summary>
    /// Starts with the three names of combineSize. It also contains "InlayBond22", which sharedSize
    /// does not.
    /// </summary>
    public static List<string> angleBrick = new List<string>()
    {
         "StarlitBond","WellBond31","KnitBond"
        ,"InlayBond","InlayBond21","InlayBond31","InlayBond32","InlayBond22"
        ,"InlayBond33","InlayBond34","InlayTriangle"
    };

    /// <summary>
    /// Lists each pattern next to its "Floor" variant. The five Floor variants are the same names
    /// as floorWay.
    /// </summary>
    public static List<string> singleBrick = new List<string>()
    {
         "StackBond","StackBondFloor"
        ,"StretcherBond","StretcherBondFloor"
        ,"IncreaseBond","IncreaseBondFloor"
        ,"CycloneBond","CycloneBondFloor"
        ,"HerringBone","HerringBoneFloor"
    };

    /// <summary>
    /// 仅地板
    /// </summary>
    public static List<string> floorWay = new List<string>()
    {
         "StackBondFloor","StretcherBondFloor","IncreaseBondFloor","CycloneBondFloor"
        ,"HerringBoneFloor"
    };

    public static List<string> normalMaps = new List<string>() {
        "_NormalMap1",
        "_NormalMap2",
        "_NormalMap3",
        "_NormalMap4",
        "_NormalMap5",
        "_NormalMap6" };

    /// <summary>
    /// Six pattern names, indexed from 0 like the other lists.
    /// </summary>
    public static List<string> WaterKnifes = new List<string>()
    {
        "WaterKnifePattern1",
        "WaterKnifePattern2",
        "WaterKnifePattern3",
        "WaterKnifePattern4",
        "WaterKnifePattern5",
        "WaterKnifePattern6"
    };
}
