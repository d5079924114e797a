/*
 * Holder for four float color channels that converts implicitly to and from Unity's Color. This
 * lets model classes such as Lighting expose a color as plain properties.
 */
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class IColor
    {
        private float r;
        private float g;
        private float b;
        private float a;

        /// <summary>
        /// The parameterless constructor leaves every channel at 0, so an unset IColor converts to
        /// transparent black (0,0,0,0).
        /// </summary>
        public IColor() { }
        public IColor(Color color)
        {
            this.r = color.r;
            this.g = color.g;
            this.b = color.b;
            this.a = color.a;
        }

        public static implicit operator IColor(Color color)
        {
            return new IColor(color);
        }
        /// <summary>
        /// Each conversion builds a new object; converting a null IColor throws, because the fields
        /// of c are read.
        /// </summary>
        public static implicit operator Color(IColor c)
        {
            return new Color(c.r, c.g, c.b, c.a);
        }

        public float R { get { return r; } set { r = value; } }

        public float G { get { return g; } set { g = value; } }

        public float B { get { return b; } set { b = value; } }

        public float A { get { return a; } set { a = value; } }
    }
}
