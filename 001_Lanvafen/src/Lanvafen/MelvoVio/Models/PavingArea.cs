/*
 * Describes one tiled region. Its outline is held as Vertexs and Lines, and it is attached to a
 * surface by AttachId, with a height and an angle relative to that surface. The tile layout is set
 * by the paving way, cell and corner brick sizes, seam color and size, a layout angle, a position
 * offset, the brick list and a base texture. All values are stored as given; the class computes no
 * layout from them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class PavingArea
    {
        /// <summary>
        /// Backing field for Id, a string holding whatever instance id the caller assigns, null
        /// until then.
        /// </summary>
        private string id;

        /// <summary>
        /// 铺砖范围的实例Id
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }


        /// <summary>
        /// 铺砖范围的所有点
        /// </summary>
        private List<Vertex> vertexs;

        /// <summary>
        /// 铺砖范围的所有点
        /// </summary>
        public List<Vertex> Vertexs
        {
            get
            {
                return this.vertexs;
            }

            set
            {
                this.vertexs = value;
            }
        }

        
       
        /// <summary>
        /// 由vertexids合成
        /// </summary>
        private List<LineSeg> lines;

        /// <summary>
        /// 线段
        /// </summary>
        public List<LineSeg> Lines
        {
            get
            {
                return this.lines;
            }

            // Lines is stored as assigned and is not built from Vertexs here, so the two lists
            // agree only if the caller fills both consistently.
            set
            {
                this.lines = value;
            }
        }

        /// <summary>
        /// 铺砖面附着的面的id
        /// </summary>
        private string attachid;


        /// <summary>
        /// 铺砖面附着的面的id
        /// </summary>
        public string AttachId
        {
            get
            {
                return this.attachid;
            }

            set
            {
                this.attachid = value;
            }
        }

        /// <summary>
        /// Backing field for Height; reads 0 until set.
        /// </summary>
        private float height;

        /// <summary>
        ///  铺砖的高度
        /// </summary>
        public float Height
        {
            get
            {
                return this.height;
            }

            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// All three components are stored as given, whichever axis the caller uses for the
        /// rotation.
        /// </summary>
        private IVector3 angletoattach;

        /// <summary>
        /// 铺砖面相对附着面Z轴的旋转角度
        /// </summary>
        public IVector3 AngleToAttach
        {
            get
            {
                return this.angletoattach;
            }

            set
            {
                this.angletoattach = value;
            }
        }

        /// <summary>
        /// Plain string, so any value is accepted; no list of allowed paving ways is enforced here.
        /// </summary>
        private string pavingway;

        /// <summary>
        /// 铺贴方式 直铺 21型错缝 31型错缝
        /// </summary>
        public string PavingWay
        {
            get
            {
                return this.pavingway;
            }

            set
            {
                this.pavingway = value;
            }
        }

        /// <summary>
        /// Backing field for CellSize; the class does not check that either component is positive.
        /// </summary>
        private IVector2 cellsize;

        /// <summary>
        /// 单元尺寸
        /// </summary>
        public IVector2 CellSize
        {
            get
            {
                return this.cellsize;
            }

            set
            {
                this.cellsize = value;
            }
        }

        /// <summary>
        /// The corner brick size is kept apart from CellSize and is not derived from it.
        /// </summary>
        private IVector2 anglebricksize;

        /// <summary>
        /// 角砖尺寸
        /// </summary>
        public IVector2 AngleBrickSize
        {
            get
            {
                return this.anglebricksize;
            }

            set
            {
                this.anglebricksize = value;
            }
        }

        private IColor seamcolor;

        /// <summary>
        /// 砖之间的缝隙的颜色
        /// </summary>
        public IColor SeamColor
        {
            get
            {
                return this.seamcolor;
            }

            set
            {
                this.seamcolor = value;
            }
        }

        /// <summary>
        /// No access modifier is given, so this field is private like the others.
        /// </summary>
        float seamsize;

        /// <summary>
        /// 单元接缝的大小
        /// </summary>
        public float SeamSize
        {
            get
            {
                return this.seamsize;
            }

            set
            {
                this.seamsize = value;
            }
        }

        /// <summary>
        /// Layout angle as a float, separate from AngleToAttach; the two are not combined here.
        /// </summary>
        private float angle;

        /// <summary>
        /// 排布的旋转角度
        /// </summary>
        public float Angle
        {
            get
            {
                return this.angle;
            }

            set
            {
                this.angle = value;
            }
        }

        /// <summary>
        /// Backing field for Panner, the layout's position offset.
        /// </summary>
        private IVector2 panner;

        /// <summary>
        /// 排布的位置偏移
        /// </summary>
        public IVector2 Panner
        {
            get
            {
                return this.panner;
            }

            set
            {
                this.panner = value;
            }
        }

        /// <summary>
        /// Brick list held by reference; its element type is Brick, while PavingCell uses
        /// BrickItem.
        /// </summary>
        private List<Brick> bricks;

        /// <summary>
        /// 砖列表
        /// </summary>
        public List<Brick> Bricks
        {
            get
            {
                return this.bricks;
            }

            // Keeps the caller's list without copying, so later edits to that list show up here.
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
            // Shares its name with PavingCell.BaseMap, but the two are separate fields on
            // different types.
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
