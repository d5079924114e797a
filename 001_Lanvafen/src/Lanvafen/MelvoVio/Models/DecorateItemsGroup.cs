/*
 * Describes a named group tied to a RoomId. It has a string Id, a list of member strings, and a
 * Position, Scale and Angle given as IVector3 values. The class stores whatever it is given and
 * enforces nothing.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DecorateItemsGroup
    {
        private string id;
        /// <summary>
        /// Members is a plain List of strings; duplicates are allowed and nothing checks them
        /// against other objects.
        /// </summary>
        private List<string> members;
        private string name;
        private string roomid;
        private IVector3 position;
        private IVector3 scale;
        private IVector3 angle;
        public DecorateItemsGroup() { }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public List<string> Members
        {
            get { return members; }
            set { members = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string RoomId
        {
            get { return roomid; }
            set { roomid = value; }
        }
        public IVector3 Position
        {
            get { return position; }
            set { position = value; }
        }
        public IVector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        public IVector3 Angle
        {
            get { return angle; }
            set { angle = value; }
        }
    }
}
