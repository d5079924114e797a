/*
 * Describes one goods catalog item, including its bundle, thumbnail and size, and can nest further
 * GoodsItem records through Parts. Values are stored and returned as given, with no checks.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsItem
    {
        private int id;
        public int Id { get { return id; } set { id = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private int restype;
        public int ResType { get { return restype; } set { restype = value; } }
        
        private string styleid;
        public string StyleId { get { return styleid; } set { styleid = value; } }

        private int sortid;
        public int SortId { get { return sortid; } set { sortid = value; } }

        private string thumb;
        public string Thumb { get { return thumb; } set { thumb = value; } }

        private string bundle;
        public string Bundle { get { return bundle; } set { bundle = value; } }

        private string layer;
        public string Layer { get { return layer; } set { layer = value; } }

        private IVector3 size;
        public IVector3 Size { get { return size; } set { size = value; } }

        private string modelconfig;
        public string ModelConfig { get { return modelconfig; } set { modelconfig = value; } }

        /// <summary>
        /// Recursive: each part is itself a GoodsItem with its own Parts, so code that walks the
        /// tree must recurse, and nothing here stops an item from listing itself, which would make
        /// such a walk endless.
        /// </summary>
        private List<GoodsItem> parts;
        public List<GoodsItem> Parts { get { return parts; } set { parts = value; } }

    }
}
