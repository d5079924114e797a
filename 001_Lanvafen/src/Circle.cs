/*
 * Holds a 2D circle as a center point and radius r.
 */
using UnityEngine;

public class Circle
{
    public Vector2 center;
    public float r;
    public Circle(Vector2 center, float r)
    {
        this.center = center;
        this.r = r;
    }
}
