/*
 * Plain data holder pairing an integer Id with a Name; the properties pass their fields straight
 * through, unchecked.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Style
    {
        #region 定义字段
        private int id;
        private string name;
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
        #endregion
    }
}
