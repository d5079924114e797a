/*
 * Shared decoration line with a string id, name, quantity, unit, price, category, remark and
 * hidden flag. All are plain properties with no validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class PublicDecoItem
    {
        #region 定义字段
        private string id;
        private string name;
        private float amount;
        private string unit;
        private float price;
        private string category;
        private string remark;
        private bool hide;
        #endregion

        #region 定义属性
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Amount and Price are independent floats; this class computes no total from them.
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
        public float Price
        {
            get { return price; }
            set { price = value; }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        /// <summary>
        /// Hide defaults to false, so a new item is visible until it is set.
        /// </summary>
        public bool Hide
        {
            get { return hide; }
            set { hide = value; }
        }
        #endregion
    }
}
