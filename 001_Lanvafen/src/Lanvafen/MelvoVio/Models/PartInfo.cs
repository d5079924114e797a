/*
 * Links a structural part, by its integer Id, to a style given as a string StyleId; both values
 * pass through unchanged.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class PartInfo
    {
       
        /// <summary>
        /// Defaults to 0 when unset, and 0 is not told apart from a real id.
        /// </summary>
        private Int32 id;

        private string styleid;
        /// <summary>
        /// 结构部件的id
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

        /// <summary>
        /// 结构部件风格id
        /// </summary>
        public string StyleId
        {
            get
            {
                return this.styleid;
            }

            set
            {
                this.styleid = value;
            } 
        }

    }
}
