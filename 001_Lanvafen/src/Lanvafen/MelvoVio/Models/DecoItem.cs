/*
 * One decoration item line: goods id, name, SKU, quantity, unit, unit price, brand, size,
 * category, thumbnail, hidden flag and remark. Every property is a direct field accessor, so
 * values are kept exactly as assigned. Until set, they default to null, 0 or false, and nothing
 * checks consistency between fields.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class DecoItem
    {
        #region 定义字段
        private string goodsid;
        private string name;
        private string sku;
        private float amount;
        private string unit;
        private float price;
        private string brand;
        private string size;
        private string category;
        private string thumb;
        private bool hide;
        private string remark;
        #endregion

        #region 定义属性
        public string GoodsId
        {
            get { return goodsid; }
            set { goodsid = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string SKU
        {
            get { return sku; }
            set { sku = value; }
        }
        /// <summary>
        /// Amount is a float, so fractional quantities such as 2.5 are allowed; nothing here ties
        /// it to Unit.
        /// </summary>
        public float Amount
        {
            get { return amount; }
            set { amount = value; }
        }
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// Price is stored apart from Amount; this class computes no total such as Amount times
        /// Price.
        /// </summary>
        public float Price
        {
            get { return price; }
            set { price = value; }
        }
        public string Brand
        {
            get { return brand; }
            set { brand = value; }
        }
        public string Size
        {
            get { return size; }
            set { size = value; }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public string Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }
        /// <summary>
        /// Hide defaults to false, so a new item counts as not hidden until it is set.
        /// </summary>
        public bool Hide
        {
            get { return hide; }
            set { hide = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        #endregion
    }
}
