/*
 * Pairs a Count with a list of GoodsItem records; the two are set independently, and the list
 * starts null.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsItems
    {
        private int count;
        public int Count { get { return count; } set { count = value; } }

        private List<GoodsItem> items;
        public List<GoodsItem> Items { get { return items; } set { items = value; } }

    }
}
