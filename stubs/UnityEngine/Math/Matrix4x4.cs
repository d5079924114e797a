// Stand-in for Unity's engine type UnityEngine.Matrix4x4: a 4x4 transformation matrix, element mRC at row R, column C,
// applied to column vectors.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;
        public float m01;
        public float m11;
        public float m21;
        public float m31;
        public float m02;
        public float m12;
        public float m22;
        public float m32;
        public float m03;
        public float m13;
        public float m23;
        public float m33;

        /// <summary>The matrix that scales, then rotates, then moves a point.</summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 axisX = rotation * Vector3.right * scale.x;
            Vector3 axisY = rotation * Vector3.up * scale.y;
            Vector3 axisZ = rotation * Vector3.forward * scale.z;
            Matrix4x4 matrix = new Matrix4x4();
            matrix.m00 = axisX.x;
            matrix.m10 = axisX.y;
            matrix.m20 = axisX.z;
            matrix.m01 = axisY.x;
            matrix.m11 = axisY.y;
            matrix.m21 = axisY.z;
            matrix.m02 = axisZ.x;
            matrix.m12 = axisZ.y;
            matrix.m22 = axisZ.z;
            matrix.m03 = position.x;
            matrix.m13 = position.y;
            matrix.m23 = position.z;
            matrix.m33 = 1f;
            return matrix;
        }

        /// <summary>The product: lhs applied after rhs.</summary>
        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            float[] a = lhs.Elements(), b = rhs.Elements(), c = new float[16];
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                    for (int k = 0; k < 4; k++)
                        c[row * 4 + column] += a[row * 4 + k] * b[k * 4 + column];
            return new Matrix4x4
            {
                m00 = c[0], m01 = c[1], m02 = c[2], m03 = c[3],
                m10 = c[4], m11 = c[5], m12 = c[6], m13 = c[7],
                m20 = c[8], m21 = c[9], m22 = c[10], m23 = c[11],
                m30 = c[12], m31 = c[13], m32 = c[14], m33 = c[15]
            };
        }

        /// <summary>
        /// Compares all sixteen elements exactly, unlike Unity, which compares the four columns
        /// with Vector4's ==, so elements that differ by a tiny amount still count as equal there.
        /// </summary>
        public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            return lhs.Elements().SequenceEqual(rhs.Elements());
        }

        public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Matrix4x4 matrix && this == matrix;
        }

        public override int GetHashCode()
        {
            return Elements().Aggregate(0, (hash, element) => hash * 31 + element.GetHashCode());
        }

        private float[] Elements()
        {
            return new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
        }

        /// <summary>Transforms a point, dividing by w as a projective matrix needs.</summary>
        public Vector3 MultiplyPoint(Vector3 point)
        {
            Vector3 result = new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);
            float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
            return result / w;
        }
    }
}
