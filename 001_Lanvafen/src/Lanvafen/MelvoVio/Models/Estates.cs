/*
 * Pairs a Count with a list of Estate items; nothing keeps Count equal to the list's length, and
 * the list starts null.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Estates
    {
        private int count;
        public int Count { get { return count; } set { count = value; } }

        private List<Estate> items;
        public List<Estate> Items { get { return items; } set { items = value; } }

    }
}
