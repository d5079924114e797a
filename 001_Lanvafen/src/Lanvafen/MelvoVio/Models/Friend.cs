/*
 * Friend entry holding an id, a user name, a phone and a portrait, all stored as strings with no
 * format checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Friend
    {
        #region 定义字段
        private string id;
        private string username;
        private string phone;
        private string portrait;
        #endregion

        #region 定义属性
        /// <summary>
        /// Id is a string here, unlike the integer Id used by most other models in this namespace.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        public string Portrait
        {
            get { return portrait; }
            set { portrait = value; }
        }
        #endregion
    }
}
