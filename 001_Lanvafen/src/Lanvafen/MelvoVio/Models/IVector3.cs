/*
 * Plain three-float vector that converts implicitly to and from Unity's Vector3. It also gives a
 * compact string form for display or logging.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class IVector3
    {
        private float x;
        private float y;
        private float z;

        /// <summary>
        /// With no arguments all components stay 0, so the vector converts to Vector3.zero.
        /// </summary>
        public IVector3() { }
        public IVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public IVector3(Vector3 vector)
        {
            this.x = vector.x;
            this.y = vector.y;
            this.z = vector.z;
        }

        public static implicit operator IVector3(Vector3 vector)
        {
            return new IVector3(vector);
        }
        /// <summary>
        /// A new Vector3 is made on each call; a null IVector3 throws here, because the fields of v
        /// are read.
        /// </summary>
        public static implicit operator Vector3(IVector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        /// <summary>
        /// Example: (1, 2, 3) gives "(1,2,3)". Floats are formatted with the current culture's
        /// number format.
        /// </summary>
        public override string ToString()
        {
            // 自定义字符串返回值格式
            return "(" + x + "," + y + "," + z + ")";
        }

        public float X { get { return x; } set { x = value; } }

        public float Y { get { return y; } set { y = value; } }

        public float Z { get { return z; } set { z = value; } }
    }
}
