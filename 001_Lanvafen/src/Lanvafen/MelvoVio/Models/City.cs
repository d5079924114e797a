/*
 * City record made of an Id, a Name and Initials. Each is a plain get/set property over a private
 * field, with no validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class City
    {
        #region 定义字段
        private int id;
        private string name;
        private string initials;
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
        /// <summary>
        /// Initials is stored on its own; nothing here derives it from Name or checks it against
        /// Name.
        /// </summary>
        public string Initials
        {
            get { return initials; }
            set { initials = value; }
        }
        #endregion
    }
}
