/*
 * Serializable model placement data: center, rotation, scale value, size, render type.
 */
using UnityEngine;

[System.Serializable]
public class ModelInfo
{
    public Vector3 Center;
    public Vector3 Rotation;
    public float IntSize;
    public Vector3 ModelSize;
    public int renderType;
}
