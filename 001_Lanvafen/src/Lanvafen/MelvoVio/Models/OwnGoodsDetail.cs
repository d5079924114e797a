/*
 * Goods details: name, brand name, model, picture, integer style and color-type ids, integer
 * dimensions, and category and tag strings. All are plain properties with no validation or derived
 * values.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class OwnGoodsDetail
    {
        #region 定义字段
        private string name;
        private string brandname;
        private string model;
        private string picture;
        private int styleid;
        private int colortype;
        private int length;
        private int width;
        private int height;
        private string categorys;
        private string tags;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// The brand is held by name as a string, not by an id.
        /// </summary>
        public string BrandName
        {
            get { return brandname; }
            set { brandname = value; }
        }
        public string Model
        {
            get { return model; }
            set { model = value; }
        }
        public string Picture
        {
            get { return picture; }
            set { picture = value; }
        }
        public int StyleId
        {
            get { return styleid; }
            set { styleid = value; }
        }
        /// <summary>
        /// This property is an int, not the ColorType model class; it stores only a number.
        /// </summary>
        public int ColorType
        {
            get { return colortype; }
            set { colortype = value; }
        }
        /// <summary>
        /// Length, Width and Height are ints that default to 0. No unit or positive range is
        /// enforced, and nothing computes volume or area from them.
        /// </summary>
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        /// <summary>
        /// Categorys and Tags are single strings; any splitting into lists happens outside this
        /// class.
        /// </summary>
        public string Categorys
        {
            get { return categorys; }
            set { categorys = value; }
        }
        public string Tags
        {
            get { return tags; }
            set { tags = value; }
        }
        #endregion
    }
}
