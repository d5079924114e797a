/*
 * Describes one goods entry of the kind a HousePlan keeps in DecorateList: identifiers as strings,
 * transform and size as IVector3 values, layer and resource type as ints, and materials as a list
 * of IMaterial. Every property just stores and returns its field, so lists and references start
 * null and nothing checks the ids against each other.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Goods
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        /// <summary>
        /// Null until assigned, because the class never creates the list.
        /// </summary>
        private List<string> members;
        public List<string> Members { get { return members; } set { members = value; } }

        private int sortid;
        public int SortId { get { return sortid; } set { sortid = value; } }

        private string goodsid;
        public string GoodsId { get { return goodsid; } set { goodsid = value; } }

        private string roomid;
        public string RoomId { get { return roomid; } set { roomid = value; } }

        private string attachid;
        public string AttachId { get { return attachid; } set { attachid = value; } }

        private IVector3 position;
        public IVector3 Position { get { return position; } set { position = value; } }

        private IVector3 angle;
        public IVector3 Angle { get { return angle; } set { angle = value; } }

        private IVector3 scale;
        public IVector3 Scale { get { return scale; } set { scale = value; } }

        private IVector3 size;
        public IVector3 Size { get { return size; } set { size = value; } }

        /// <summary>
        /// An int here, while GoodsItem keeps Layer as a string, so moving the value between the
        /// two types needs a conversion.
        /// </summary>
        private int layer;
        public int Layer { get { return layer; } set { layer = value; } }

        private string path;
        public string Path { get { return path; } set { path = value; } }


        private int restype;
        public int ResType { get { return restype; } set { restype = value; } }

        private string styleid;
        public string StyleId { get { return styleid; } set { styleid = value; } }

        private string modelconfig;
        public string ModelConfig { get { return modelconfig; } set { modelconfig = value; } }

        private List<IMaterial> materials;
        public List<IMaterial> Materials { get { return materials; } set { materials = value; } }

        /// <summary>
        /// A free-form string stored exactly as set; no parsing or format is applied here.
        /// </summary>
        private string param;
        public string Param { get { return param; } set { param = value; } }

    }
}
