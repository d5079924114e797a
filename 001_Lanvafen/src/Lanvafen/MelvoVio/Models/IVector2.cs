/*
 * A 2D point model with implicit conversions to and from Unity's Vector2, so it passes straight
 * into Vector2 APIs. It also has an extension that lifts it onto the ground plane.
 */
using System;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Equality compares the coordinates, and GetHashCode is built from the same coordinates, so equal vectors
    /// hash alike in sets and dictionaries.
    /// </summary>
    public class IVector2 : System.IEquatable<IVector2>
    {
        private float x;
        private float y;

        public IVector2() { }
        public IVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public IVector2(Vector2 vector)
        {
            this.x = vector.x;
            this.y = vector.y;
        }

        public static implicit operator IVector2(Vector2 vector)
        {
            return new IVector2(vector);
        }
        public static implicit operator Vector2(IVector2 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static float Distance(IVector2 a, IVector2 b)
        {
            // Both arguments convert implicitly to Vector2 before Unity's Distance runs.
            return Vector2.Distance(a, b);
        }

        public bool Equals(IVector2 other)
        {
            // Exact float comparison, so values that differ only by rounding are unequal.
            return x == other.X && y == other.Y;
        }
        public override int GetHashCode()
        {
            // Multiplying x's hash before the XOR keeps (a, b) and (b, a) from always hashing
            // alike.
            unchecked { return (x.GetHashCode() * 397) ^ y.GetHashCode(); }
        }

        /// <summary>
        /// Numbers follow the current culture's float formatting, e.g. "(1.5,2)".
        /// </summary>
        public override string ToString()
        {
            // 自定义字符串返回值格式
            return "(" + x + "," + y + ")";
        }

        public float X { get { return x; } set { x = value; } }

        public float Y { get { return y; } set { y = value; } }
    }


    public static class ExIVector2
    {
        public static Vector3 ToV3(this IVector2 v2)
        {
            // Maps the 2D y onto Unity's z axis at height 0, so (3, 4) becomes (3, 0, 4).
            return new Vector3(v2.X, 0, v2.Y);
        }
    }
}
