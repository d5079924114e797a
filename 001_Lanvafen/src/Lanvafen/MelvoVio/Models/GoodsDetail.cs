/*
 * Describes one goods record with a brand, an IVector3 size and a list of GoodsStyleDetail styles,
 * each of which may list GoodsItem parts. Properties are plain field wrappers, so Styles stays
 * null until assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class GoodsDetail
    {
        private int id;
        public int Id { get { return id; } set { id = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string brand;
        public string Brand { get { return brand; } set { brand = value; } }

        private IVector3 size;
        public IVector3 Size { get { return size; } set { size = value; } }

        private List<GoodsStyleDetail> styles;
        public List<GoodsStyleDetail> Styles { get { return styles; } set { styles = value; } }


        /// <summary>
        /// A bare int that defaults to zero; no set of allowed values is enforced here.
        /// </summary>
        private int status;
        public int Status { get { return status; } set { status = value; } }

        private string tips;
        public string Tips { get { return tips; } set { tips = value; } }

        private bool allowcopying;
        public bool AllowCopying { get { return allowcopying; } set { allowcopying = value; } }


        private string userid;
        public string UserID { get { return userid; } set { userid = value; } }

    }
}
