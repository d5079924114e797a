/*
 * Describes the sun at one time point: an integer time, a 2D position, a light color and
 * intensity, and separate day and night ambient colors. Both ambient colors are stored side by
 * side, and the class does not pick one by Time. Each property reads or writes its own field.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class SunLight
    {
        
        /// <summary>
        /// 时间点
        /// </summary>
        private Int32 time;
        /// <summary>
        /// 位置
        /// </summary>
        private IVector2 position;
        /// <summary>
        /// 日光颜色
        /// </summary>
        private IColor color;
        /// <summary>
        /// 日光的强度
        /// </summary>
        private float intensity;
        /// <summary>
        ///  日光照射环境色
        /// </summary>
        private IColor daytimeambientcolor;
        /// <summary>
        /// 夜晚环境色设置
        /// </summary>
        private IColor nightambientcolor;

        /// <summary>
        /// 时间点
        /// </summary>
        public Int32 Time
        {
            // Returns the time as stored; no range is enforced on it.
            get
            {
                return this.time;
            }

            set
            {
                this.time = value;
            }
        }
        /// <summary>
        /// 位置
        /// </summary>
        public IVector2 Position
        {
            get
            {
                return this.position;
            }

            set
            {
                // The position has two components only, so no height is held.
                this.position = value;
            }
        }
        /// <summary>
        /// 日光颜色
        /// </summary>
        public IColor Color
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// 日光的强度
        /// </summary>
        public float Intensity
        {
            get
            {
                return this.intensity;
            }

            set
            {
                // Any float is kept, including 0 or a negative intensity.
                this.intensity = value;
            }
        }
        /// <summary>
        ///  日光照射环境色
        /// </summary>
        public IColor DaytimeAmbientColor
        {
            get
            {
                return this.daytimeambientcolor;
            }

            set
            {
                this.daytimeambientcolor = value;
            }
        }
        /// <summary>
        /// 夜晚环境色设置
        /// </summary>
        public IColor NightAmbientColor
        {
            get
            {
                return this.nightambientcolor;
            }

            set
            {
                // Stored as assigned; setting it does not touch DaytimeAmbientColor.
                this.nightambientcolor = value;
            }
        }
    }
}
