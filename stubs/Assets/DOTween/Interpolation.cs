// Part of the DOTween stand-in: the in-between values of the types that tweens move.
using UnityEngine;

namespace DG.Tweening
{
    internal static class Interpolation
    {
        internal static float Float(float from, float to, float share)
        {
            return from + (to - from) * share;
        }

        internal static Vector2 Vector2(Vector2 from, Vector2 to, float share)
        {
            return new Vector2(Float(from.x, to.x, share), Float(from.y, to.y, share));
        }

        internal static Vector3 Vector3(Vector3 from, Vector3 to, float share)
        {
            return new Vector3(Float(from.x, to.x, share), Float(from.y, to.y, share), Float(from.z, to.z, share));
        }

        internal static Color Color(Color from, Color to, float share)
        {
            return new Color(Float(from.r, to.r, share), Float(from.g, to.g, share), Float(from.b, to.b, share), Float(from.a, to.a, share));
        }

        internal static Quaternion Quaternion(Quaternion from, Quaternion to, float share)
        {
            return UnityEngine.Quaternion.Lerp(from, to, share);
        }
    }
}
