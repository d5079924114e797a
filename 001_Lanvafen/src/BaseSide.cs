/*
 * Holds a side as two endpoint vectors with a length and an angle, offering a shallow copy and
 * endpoint reformatting through ExVector.XYZ.
 */
using UnityEngine;
using WELDAREX.Extand;

public class BaseSide
{
    public Vector3 vertex1;
    public Vector3 vertex2;
    public float sidelength;
    public float sideangle;

    /// <summary>
    /// 复制
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
    internal void SetVec()
    {
        vertex1 = ExVector.XYZ(vertex1, 2);
        vertex2 = ExVector.XYZ(vertex2, 2);
    }
}
