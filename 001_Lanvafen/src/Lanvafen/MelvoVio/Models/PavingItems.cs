/*
 * Holds a Count and a list of PavingItem entries. Count is a separate field the Items setter never
 * updates, so the two match only when a caller sets both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class PavingItems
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

        private List<PavingItem> items;

        public List<PavingItem> Items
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
