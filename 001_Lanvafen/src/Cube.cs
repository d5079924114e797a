/*
 * Models a box by a center, half-size extents and a rotation in degrees about Y, and rebuilds the
 * rotation matrix whenever the angle changes. CutXY gives the box's z=0 cross-section as four
 * rotated, offset corners, which OnDrawGizmos outlines. Equality and hashing use center and
 * extents only, so two cubes that differ only in angle compare equal and hash alike.
 */
using System;
using UnityEngine;

public class Cube : IEquatable<Cube>
{
    private Vector3 center;
    /// <summary>
    /// Half of the size: Size doubles it on read and halves it on write, so setting Size (2,4,6)
    /// stores (1,2,3).
    /// </summary>
    private Vector3 extents;
    private float angle;
    /// <summary>
    /// Rotation about Y, kept in step with angle by both the constructor and the Angle setter.
    /// </summary>
    private Matrix4x4 matrix;

    public Cube(Vector3 center, Vector3 size, float angle)
    {
        this.center = center;
        this.extents = size * 0.5f;
        this.angle = angle;
        this.matrix = MyMathf.RotateRoundY(angle * Mathf.Deg2Rad);
    }

    public Vector3 Center
    {
        set
        {
            this.center = value;
        }
        get
        {
            return this.center;
        }
    }

    public Vector3 Size
    {
        set
        {
            this.extents = value * 0.5f;
        }
        get
        {
            return this.extents * 2.0f;
        }
    }

    public float Angle
    {
        set
        {
            this.angle = value;
            this.matrix = MyMathf.RotateRoundY(this.angle * Mathf.Deg2Rad);
        }
        get
        {
            return this.angle;
        }
    }

    /// <summary>
    /// The corners (-x,-y), (-x,+y), (+x,+y), (+x,-y) of the extents at z=0 are rotated first and
    /// then shifted by center, so the rotation turns about the center.
    /// </summary>
    public Vector3[] CutXY()
    {
        Vector3[] vertex3 = new Vector3[]
        {
            matrix.MultiplyPoint(new Vector3(-this.extents.x, -this.extents.y, 0))+this.center,
            matrix.MultiplyPoint(new Vector3(-this.extents.x, this.extents.y, 0))+this.center,
            matrix.MultiplyPoint(new Vector3(this.extents.x, this.extents.y, 0))+this.center,
            matrix.MultiplyPoint(new Vector3(this.extents.x, -this.extents.y, 0))+this.center
        };

        return vertex3;
    }

    public void OnDrawGizmos()
    {
        Vector3[] vertex3 = this.CutXY();
        for (int x = 0; x < 4; ++x)
        {
            Gizmos.DrawLine(vertex3[0], vertex3[1]);
            Gizmos.DrawLine(vertex3[1], vertex3[2]);
            Gizmos.DrawLine(vertex3[2], vertex3[3]);
            Gizmos.DrawLine(vertex3[3], vertex3[0]);
        }

    }

    public bool Equals(Cube other)
    {
        return center.Equals(other.center) && extents.Equals(other.extents);
    }
    public override int GetHashCode()
    {
        return center.GetHashCode() ^ (extents.GetHashCode() << 2);
    }
}
