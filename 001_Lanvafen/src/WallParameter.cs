/*
 * Plain mutable record of one wall's placement and size; doorways starts as an empty list, so it
 * is not null on creation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一面墙的参数，由方案的墙面得来(DataManager.GetRemoteWallData)
/// </summary>
public class WallParameter
{
    public string id;
    public WallType type;
    public float angle;
    public Vector3 position;//墙中心，y为0
    public float length;
    public float width;
    public float height;
    public List<DoorFrame> doorways = new List<DoorFrame>();//墙上的门窗
}
