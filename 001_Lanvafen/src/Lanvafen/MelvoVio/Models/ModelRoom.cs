/*
 * Show-room entry with a name, a thumbnail, a floor area, a style, a layout and a bundle string.
 * Each is a direct get/set property with no checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ModelRoom
    {
        #region 定义字段
        private string name;
        private string thumb;
        private float area;
        private string style;
        private string layout;
        private string bundle;
        #endregion

        #region 定义属性
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }
        /// <summary>
        /// Area is a float that defaults to 0; no unit, sign or range is enforced.
        /// </summary>
        public float Area
        {
            get { return area; }
            set { area = value; }
        }
        /// <summary>
        /// Style and Layout are free strings, not ids; nothing here parses or validates them.
        /// </summary>
        public string Style
        {
            get { return style; }
            set { style = value; }
        }
        public string Layout
        {
            get { return layout; }
            set { layout = value; }
        }
        /// <summary>
        /// Bundle is kept as a plain string and loads nothing by itself.
        /// </summary>
        public string Bundle
        {
            get { return bundle; }
            set { bundle = value; }
        }
        #endregion
    }
}
