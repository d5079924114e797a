/*
 * Material entry with an Id, a Name, a thumbnail string and a bundle string. All are plain
 * properties with no validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class MaterialItem
    {
        #region 定义字段
        private int id;
        private string name;
        private string thumb;
        private string bundle;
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
        public string Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }
        /// <summary>
        /// Bundle is stored as given; nothing here loads or checks the string it holds.
        /// </summary>
        public string Bundle
        {
            get { return bundle; }
            set { bundle = value; }
        }
        #endregion
    }
}
