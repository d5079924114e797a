/*
 * Describes one goods style with ids, SKU, thumbnail, price and a list of PartInfo parts. It is
 * the only class in these models marked Serializable, and the only one whose strings start empty
 * rather than null.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    [Serializable]
    public class GoodsStyle
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        /// <summary>
        /// A fresh instance returns an empty string here instead of null, though the setter can
        /// still store null.
        /// </summary>
        private string name = string.Empty;
        public string Name { get { return name; } set { name = value; } }

        private int styletypeid;
        public int StyleTypeId { get { return styletypeid; } set { styletypeid = value; } }

        private int colortypeid;
        public int ColorTypeId { get { return colortypeid; } set { colortypeid = value; } }

        private string sku = string.Empty;
        public string SKU { get { return sku; } set { sku = value; } }

        private string thumb;
        public string Thumb { get { return thumb; } set { thumb = value; } }

        private float price;
        public float Price { get { return price; } set { price = value; } }

        private List<PartInfo> parts;
        public List<PartInfo> Parts { get { return parts; } set { parts = value; } }

    }
}
