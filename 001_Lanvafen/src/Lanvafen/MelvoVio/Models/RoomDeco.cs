/*
 * Describes the decoration of one room: its id, name, price difference, floor area and wall area.
 * It also holds two item lists: PublicDecoItems, of the same item type PublicDeco uses, and
 * DecoItems. Values pass through unchanged; none of the totals is computed from the lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class RoomDeco
    {
        private string id;

        /// <summary>
        /// 房间Id
        /// </summary>
        public string Id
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
        /// Area and WallArea are separate floats; neither is derived from the other.
        /// </summary>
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

        private float wallarea;
        public float WallArea
        {
            get
            {
                return this.wallarea;
            }

            set
            {
                this.wallarea = value;
            }
        }

        /// <summary>
        /// 房间装修的所有项目
        /// </summary>
        private List<PublicDecoItem> publicdecoitems;

        /// <summary>
        /// 房间装修的所有项目
        /// </summary>
        public List<PublicDecoItem> PublicDecoItems
        {
            get
            {
                return this.publicdecoitems;
            }

            // Keeps the caller's list reference, so one list assigned here and to a PublicDeco
            // would show edits in both.
            set
            {
                this.publicdecoitems = value;
            }
        }

        private List<DecoItem> decoitems;
        public List<DecoItem> DecoItems
        {
            get
            {
                return this.decoitems;
            }

            // DecoItems is a separate list from PublicDecoItems and is null until assigned.
            set
            {
                this.decoitems = value;
            }
        }
    }
}
