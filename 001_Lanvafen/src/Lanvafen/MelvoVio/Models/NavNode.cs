/*
 * Navigation point holding a position and a speed value.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class NavNode
    {
        #region 定义字段
        private IVector3 position;
        private float speed;
        #endregion

        #region 定义属性
        /// <summary>
        /// Assigning a Vector3 here creates a new IVector3 through the implicit conversion;
        /// Position is null until set.
        /// </summary>
        public IVector3 Position
        {
            get { return position; }
            set { position = value; }
        }
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        #endregion
    }
}
