/*
 * Designer profile with a name, an avatar, style text and years of experience. All four are plain
 * properties with no validation.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Designer
    {
        #region 定义字段
        private string name;
        private string avatar;
        private string styles;
        private int experience;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Avatar
        {
            get { return avatar; }
            set { avatar = value; }
        }
        /// <summary>
        /// Styles is a single string; any splitting into several styles happens outside this class.
        /// </summary>
        public string Styles
        {
            get { return styles; }
            set { styles = value; }
        }
        /// <summary>
        /// Experience is an int that defaults to 0, and no lower or upper bound is enforced.
        /// </summary>
        public int Experience
        {
            get { return experience; }
            set { experience = value; }
        }
        #endregion
    }
}
