/*
 * Describes one tiling cell as a size, a list of BrickItem entries and a base texture string.
 * PavingArea carries a CellSize and BaseMap of the same types, though neither class refers to the
 * other.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 布砖单元——铺砖的二维排布单元
    /// </summary>
    public class PavingCell
    {
     
        /// <summary>
        /// 单元尺寸
        /// </summary>
        private IVector2 size;
        /// <summary>
        /// 单元尺寸
        /// </summary>
        public IVector2 Size
        {
            get
            {
                return this.size;
            }

            // Size is not checked, so zero or negative components pass through.
            set
            {
                this.size = value;
            }
        }


        /// <summary>
        /// 砖列表
        /// </summary>
        private List<BrickItem> bricks;



        /// <summary>
        /// 砖列表
        /// </summary>
        public List<BrickItem> Bricks
        {
            get
            {
                return this.bricks;
            }

            // Stores the caller's list reference rather than a copy; null until set.
            set
            {
                this.bricks = value;
            }
        }

        /// <summary>
        /// 铺贴区域的基础贴图
        /// </summary>
        private string basemap;

        /// <summary>
        /// 铺贴区域的基础贴图
        /// </summary>
        public string BaseMap
        {
            get
            {
                return this.basemap;
            }

            set
            {
                this.basemap = value;
            }
        }
    }
}
