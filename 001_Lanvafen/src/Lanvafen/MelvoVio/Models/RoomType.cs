namespace Lanvafen.MelvoVio.Models
{
    public class RoomType
    {
        #region 定义字段
        private string name;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
    }
}
