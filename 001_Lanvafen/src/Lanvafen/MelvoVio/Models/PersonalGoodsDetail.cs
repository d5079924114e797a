/*
 * Detailed goods record: id, name, integer category, integer dimensions, brand id, tags, access
 * level, copy flag, asset directory and bundle strings, a ModelConfig and a list of GoodsStyle.
 * Every property reads and writes its field directly. Reference members stay null until they are
 * assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class PersonalGoodsDetail
    {
        #region 定义字段
        private int id;
        private string name;
        private int category;
        private int length;
        private int width;
        private int height;
        private int brandid;
        private string tags;
        private int accesslevel;
        private int allowcopying;
        private string assetsdir;
        private string bundle;
        private ModelConfig config;
        private List<GoodsStyle> styles;
        #endregion

        #region 定义属性
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Category
        {
            get { return category; }
            set { category = value; }
        }
        /// <summary>
        /// Length, Width and Height are plain ints with a default of 0 and no range check.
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
        public int BrandId
        {
            get { return brandid; }
            set { brandid = value; }
        }
        public string Tags
        {
            get { return tags; }
            set { tags = value; }
        }
        /// <summary>
        /// AccessLevel is stored as a bare int, not as the AccessLevel model type of the same name.
        /// </summary>
        public int AccessLevel
        {
            get { return accesslevel; }
            set { accesslevel = value; }
        }
        /// <summary>
        /// AllowCopying is an int rather than a bool, so any integer is accepted here.
        /// </summary>
        public int AllowCopying
        {
            get { return allowcopying; }
            set { allowcopying = value; }
        }
        public string AssetsDir
        {
            get { return assetsdir; }
            set { assetsdir = value; }
        }
        public string Bundle
        {
            get { return bundle; }
            set { bundle = value; }
        }
        /// <summary>
        /// Config keeps the assigned reference as-is, so later changes to that object are seen
        /// through this property.
        /// </summary>
        public ModelConfig Config
        {
            get { return config; }
            set { config = value; }
        }
        /// <summary>
        /// Styles starts as null, and the setter keeps the caller's list reference.
        /// </summary>
        public List<GoodsStyle> Styles
        {
            get { return styles; }
            set { styles = value; }
        }
        #endregion
    }
}
