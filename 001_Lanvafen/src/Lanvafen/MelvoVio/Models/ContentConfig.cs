/*
 * Title and content pair. Both are plain string properties that stay null until they are assigned.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ContentConfig
    {
        #region 定义字段
        private string title;
        private string content;
        #endregion

        #region 定义属性
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        #endregion
    }
}
