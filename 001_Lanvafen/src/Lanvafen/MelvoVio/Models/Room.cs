/*
 * Describes one room: a string id, the ids of its vertices, a name, a midpoint and a size as 2D
 * vectors, and two lists of Wall, Walls and WallSurfaces. Walls is internal, so only code in the
 * same assembly can read or replace it, while WallSurfaces is public. Each property only stores
 * and returns its field.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class Room
    {
        private string id;

        /// <summary>
        /// 房间Id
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
        /// Vertex ids as strings, not coordinates; this class does not resolve them to positions.
        /// </summary>
        private List<string> vertexids;

        /// <summary>
        /// 墙面的头尾顶点Id
        /// </summary>
        public List<string> VertexIds
        {
            get
            {
                return this.vertexids;
            }

            set
            {
                this.vertexids = value;
            }
        }

        private string name;

        /// <summary>
        /// 关联的家装部位名
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }
         
        private IVector2 midvert;
        /// <summary>
        /// 墙面的中点坐标
        /// </summary>
        public IVector2 MidVert
        {
            get
            {
                return this.midvert;
            }

            set
            {
                this.midvert = value;
            }
        }

        /// <summary>
        /// An IVector2, so only two components are held here.
        /// </summary>
        private IVector2 size;

        /// <summary>
        /// 墙面的长宽高
        /// </summary>
        public IVector2 Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// 构成墙面的实体
        /// </summary>
        private List<Wall> walls;
        /// <summary>
        /// 构成墙面的实体
        /// </summary>
        internal List<Wall> Walls
        {
            // Internal accessor returning the same list the field holds, not a copy.
            get
            {
                return this.walls;
            }

            set
            {
                this.walls = value;
            }
        }

        /// <summary>
        /// 在墙体-面信息列表处加入对应墙体面的信息： id （这个墙面的唯一编号）  CurWallId（墙面当前搭载墙体的id，需要初始化该值） 
        ///  points（点列表：该面可移动范围的区域），
        /// </summary>
        private List<Wall> wallsurfaces;

        /// <summary>
        /// 在墙体-面信息列表处加入对应墙体面的信息： id （这个墙面的唯一编号）  CurWallId（墙面当前搭载墙体的id，需要初始化该值） 
        ///  points（点列表：该面可移动范围的区域）
        /// </summary>
        public List<Wall> WallSurfaces
        {
            get
            {
                return this.wallsurfaces;
            }

            // Stores the list reference as given; this class does not set the current wall id that
            // the doc comment asks to initialize.
            set
            {
                this.wallsurfaces = value;
            }
        }
    }
}
