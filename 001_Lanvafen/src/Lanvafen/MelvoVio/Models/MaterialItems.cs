/*
 * Pairs a Count with a list of MaterialItem entries. Count is a separate field that the Items
 * setter never updates, so the two match only if the caller sets both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class MaterialItems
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

        List<MaterialItem> items;

        public List<MaterialItem> Items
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
