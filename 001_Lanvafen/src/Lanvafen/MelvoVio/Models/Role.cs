/*
 * Plain data holder for a role: an integer Id, a Name and an integer Level, each property reading
 * and writing its private field with no checks or defaults of its own.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Role
    {
        #region 定义字段
        private int id;
        private string name;
        private int level;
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
        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        #endregion
    }
}
