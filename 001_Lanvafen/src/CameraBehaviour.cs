/*
 * A base camera behaviour with empty virtual hooks for panning, fitting to an object, and getting
 * or setting a view. CameraParameter carries a position and a packed angle vector.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public virtual void Move(Vector2 offset)
    {
    }

    /// <summary>
    /// 矫正位置
    /// </summary>
    /// <param name="location">物体中心位置</param>
    /// <param name="size">物体大小</param>
    public virtual void CorrectPosition(Vector3 location, Vector3 size)
    {
    }

    /// <summary>
    /// Subclasses override this. The base version simply stores the value.
    /// </summary>
    public virtual CameraParameter Parameter { set; get; }
}

public struct CameraParameter
{
    public Vector3 Position { get; set; }
    public Vector3 Angle { get; set; }
}
