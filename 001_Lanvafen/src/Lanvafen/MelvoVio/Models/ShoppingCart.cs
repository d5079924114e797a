/*
 * Holds a single link string, null until set; the class only stores it and does not open or check
 * it.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ShoppingCart
    {
     
        /// <summary>
        /// 跳转链接
        /// </summary>
        private string link;

        /// <summary>
        /// 跳转链接
        /// </summary>
        public string Link
        {
            get
            {
                return this.link;
            }

            set
            {
                this.link = value;
            }
        }
    }
}
