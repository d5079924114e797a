/*
 * Holds one wall: its id, type, angle, width and height, the ids of its start and end points, its
 * wall face id, and internal links to the vertex objects.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class Wall
    {
        #region 定义字段
        private string id;

        private int type;

        private float angle;

        private float width;

        private float height;

        /// <summary>
        /// Start and end are stored as ids. StartVertex and EndVertex are separate auto-properties,
        /// so setting StartId does not change StartVertex, and the reverse holds too.
        /// </summary>
        private string startid;

        private string endid;

        private string wallfaceid;
        #endregion

        #region 定义属性
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        public float Width
        {
            get { return width; }
            set { width = value; }
        }
        public float Height
        {
            get { return height; }
            set { height = value; }
        }
        public string StartId
        {
            get { return startid; }
            set { startid = value; }
        }
        public string EndId
        {
            get { return endid; }
            set { endid = value; }
        }
        public string WallFaceId
        {
            get { return wallfaceid; }
            set { wallfaceid = value; }
        }
        #endregion

        #region 计算属性
        internal Vertex StartVertex { get; set; }
        internal Vertex EndVertex { get; set; }
        #endregion
    }
}
