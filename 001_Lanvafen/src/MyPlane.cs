/*
 * Holds a plane as a unit normal and an offset, set from three points so that Dot(normal, p) +
 * distance is zero on the plane. The normal follows the winding of a, b, c.
 */
using System;
using UnityEngine;

//一个平面类
public class MyPlane :MonoBehaviour {

    private Vector3 m_Normal;
    private float m_Distance;

    public Vector3 normal
    {
        get
        {
            return m_Normal;
        }
        set
        {
            m_Normal = value;
        }
    }

    public float distance
    {
        get
        {
            return m_Distance;
        }
        set
        {
            m_Distance = value;
        }
    }


    // 通过三个点计算平面
    public void SetPlane(Vector3 a, Vector3 b, Vector3 c)
    {
        m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
        m_Distance = -Vector3.Dot(m_Normal, a);
    }
}
