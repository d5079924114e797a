/*
 * Holds an authentication result: a token, an integer level, an OpenId and a RoleId. Each is a
 * read/write property over a private field with no checks, so unset strings stay null and Level
 * stays 0.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class AuthInfo
    {
        private string token;
        private int level;
        private string openid;
        private string roleid;
        public AuthInfo() { }
        public string Token
        {
            get { return token; }
            set { token = value; }
        }
        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        public string OpenId
        {
            get { return openid; }
            set { openid = value; }
        }
        ///<summary>
        ///用户角色ID，内部用
        ///</summary>
        public string RoleId
        {
            get { return roleid; }
            set { roleid = value; }
        }
    }
}
