/*
 * Top node of a two-level category tree: an Id, a Name and a list of SecondLevel children, all
 * plain properties.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class FirstLevel
    {
        #region 定义字段
        private int id;
        private string name;
        private List<SecondLevel> secondlevels;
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
        /// SecondLevels starts as null, not as an empty list, so it must be assigned before any
        /// item is added to it.
        /// </summary>
        public List<SecondLevel> SecondLevels
        {
            get { return secondlevels; }
            set { secondlevels = value; }
        }
        #endregion
    }
}
