/*
 * Describes the shared decoration of a space: a name, an area, a price difference and the list of
 * PublicDecoItem entries. Values are stored as given; Area and DiffPrice are not computed from the
 * items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class PublicDeco
    {
        private string name;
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

        private float area;
        public float Area
        {
            get
            {
                return this.area;
            }

            set
            {
                this.area = value;
            }
        }

        /// <summary>
        /// Any float is kept, including negatives, so the difference can be below zero.
        /// </summary>
        private float diffprice;
        public float DiffPrice
        {
            get
            {
                return this.diffprice;
            }

            set
            {
                this.diffprice = value;
            }
        }

        /// <summary>
        /// 公共装修所有的项目
        /// </summary>
        private List<PublicDecoItem> publicdecoitems;

        /// <summary>
        /// 公共装修所有的项目
        /// </summary>
        public List<PublicDecoItem> PublicDecoItems
        {
            get
            {
                return this.publicdecoitems;
            }

            // Keeps the caller's list reference; RoomDeco holds a list of the same item type.
            set
            {
                this.publicdecoitems = value;
            }
        }
    }
}
