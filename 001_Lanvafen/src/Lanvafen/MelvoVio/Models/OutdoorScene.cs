/*
 * Describes one outdoor scene: an integer id, a name, a bundle name, a time period and a thumbnail
 * reference. Every property is a direct field pass-through with no checks.
 */
using System;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class OutdoorScene
    {

        /// <summary>
        /// 场景Id
        /// </summary>
        private Int32 id;

        private string name;

        /// <summary>
        /// Bundle name held as text; this class does not load anything from it.
        /// </summary>
        private string bundle;
        /// <summary>
        /// 当天的位置
        /// </summary>
        private Int32 timeperiod;

        /// <summary>
        /// Thumbnail reference kept as a string, null until set.
        /// </summary>
        private string thumb;

        /// <summary>
        /// 场景Id
        /// </summary>
        public Int32 Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Bundle
        {
            get
            {
                return this.bundle;
            }

            set
            {
                this.bundle = value;
            }
        }

        /// <summary>
        /// 当天的位置
        /// </summary>
        public Int32 TimePeriod
        {
            get
            {
                return this.timeperiod;
            }

            // Any int is accepted; nothing here limits the time period to a range.
            set
            {
                this.timeperiod = value;
            }
        }



        public string Thumb
        {
            get
            {
                return this.thumb;
            }

            set
            {
                this.thumb = value;
            }
        }
    }
}
