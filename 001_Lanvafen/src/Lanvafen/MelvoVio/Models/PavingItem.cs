/*
 * Paving entry with an Id, a Name and a thumbnail string, each a direct field accessor.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class PavingItem
    {
        #region 定义字段
        private int id;
        private string name;
        private string thumb;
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
        #endregion
    }
}
