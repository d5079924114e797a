/*
 * Holds one third-level entry: an id, name, layer, resource type and alias, each exposed through a
 * plain get/set property.
 */
namespace Lanvafen.MelvoVio.Models
{ 
    public class ThirdLevel
    { 
         #region 定义字段
        private int id;
            
        private string name;
            
        private string layer;
            
        private int restype;
            
        private string alias;
        #endregion
        #region 定义属性
        /// <summary>
        /// The properties read and write their fields with no checks, so null strings and any
        /// integer pass through unchanged.
        /// </summary>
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
            public string Layer
            {
            get { return layer; }
            set { layer = value; }
        }
            public int ResType
            {
            get { return restype; }
            set { restype = value; }
        }
            public string Alias
            {
            get { return alias; }
            set { alias = value; }
        }
        #endregion
    }
}
