/*
 * Pairs a Count with a List of DesignWork items. Count is set independently and is not computed
 * from Items, so it may differ from Items.Count.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DesignWorks
    {
        private int count;
        private List<DesignWork> items;
        public DesignWorks() { }
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        public List<DesignWork> Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
