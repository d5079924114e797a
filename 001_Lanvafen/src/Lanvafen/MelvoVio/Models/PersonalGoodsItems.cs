/*
 * Holds a Count and a list of GoodsDetail entries. The Items setter leaves Count untouched, so
 * Count can differ from Items.Count unless the caller keeps them in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class PersonalGoodsItems
    {
        private Int32 count;

        public Int32 Count
        {
            get
            {
                return this.count;
            }

            set
            {
                this.count = value;
            }
        }

        private List<GoodsDetail> items;

        public List<GoodsDetail> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.items = value;
            }
        }
    }
}
