/*
 * Named group of Friend members, held as a list with plain get/set access.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Group
    {
        #region 定义字段
        private string name;
        private List<Friend> members;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Members is null until it is assigned. The setter keeps the same list reference, so
        /// changes made through the caller's list show through here.
        /// </summary>
        public List<Friend> Members
        {
            get { return members; }
            set { members = value; }
        }
        #endregion
    }
}
