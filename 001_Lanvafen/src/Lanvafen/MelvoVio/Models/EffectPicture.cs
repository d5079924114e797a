/*
 * Holds the data of one picture record as plain read-write properties, each backed by a private
 * field with no checks, conversion or change notification. Gallery keeps a list of these, so an
 * instance travels inside a Gallery. Numbers default to zero, flags to false and every reference
 * member to null until set.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class EffectPicture
    {
        private int id;
        public int Id { get { return id; } set { id = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string description;
        public string Description { get { return description; } set { description = value; } }

        private string thumb;
        public string Thumb { get { return thumb; } set { thumb = value; } }

        private string picture;
        public string Picture { get { return picture; } set { picture = value; } }

        private string roomid;
        public string RoomId { get { return roomid; } set { roomid = value; } }

        private bool iscover;
        public bool IsCover { get { return iscover; } set { iscover = value; } }

        private int panoid;
        public int PanoId { get { return panoid; } set { panoid = value; } }

        private string panolink;
        public string PanoLink { get { return panolink; } set { panolink = value; } }

        /// <summary>
        /// Starts as null and no list is created here, so callers must assign one before adding
        /// items or check for null before iterating.
        /// </summary>
        private List<string> panoimgs;
        public List<string> PanoImgs { get { return panoimgs; } set { panoimgs = value; } }


        private IVector3 position;
        public IVector3 Position { get { return position; } set { position = value; } }

        private IVector3 angle;
        public IVector3 Angle { get { return angle; } set { angle = value; } }

        private int panotype;
        public int PanoType { get { return panotype; } set { panotype = value; } }

        private bool local;
        public bool Local { get { return local; } set { local = value; } }

        /// <summary>
        /// Kept as a string, unlike the IVector3 Size on Goods and GoodsItem, so no unit or format
        /// is imposed here.
        /// </summary>
        private string size;
        public string Size { get { return size; } set { size = value; } }

        private string link;
        public string Link { get { return link; } set { link = value; } }

    }
}
