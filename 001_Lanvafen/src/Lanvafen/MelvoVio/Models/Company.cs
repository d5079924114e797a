/*
 * Company profile holder with a name, an avatar and a profile text, all plain strings read and
 * written directly.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Company
    {
        #region 定义字段
        private string name;
        private string avatar;
        private string profile;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Avatar is an unchecked string; this class enforces no format, path or length on it.
        /// </summary>
        public string Avatar
        {
            get { return avatar; }
            set { avatar = value; }
        }
        public string Profile
        {
            get { return profile; }
            set { profile = value; }
        }
        #endregion
    }
}
