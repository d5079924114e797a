/*
 * Data holder with an Id, a Name, an Alias and a list of ThirdLevel children; the properties pass
 * their fields straight through, so ThirdLevels is null until set and the getter returns the
 * stored list itself, not a copy.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class SecondLevel
    {
        #region 定义字段
        private int id;
        private string name;
        private string alias;
        private List<ThirdLevel> thirdlevels;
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
        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }
        public List<ThirdLevel> ThirdLevels
        {
            get { return thirdlevels; }
            set { thirdlevels = value; }
        }
        #endregion
    }
}
