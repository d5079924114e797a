/*
 * Describes one doorway linked by WallId to a wall. It carries its own string Id, an integer Type,
 * a Position as IVector2, a Distance, a Size as IVector3, a Weight, a Mirror flag and an integer
 * AngleRotate. Values are stored as set with no checks.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class Doorway
    {
        private string id;
        private string wallid;
        /// <summary>
        /// Type is a bare int; the meaning of each value is not defined in this class.
        /// </summary>
        private int type;
        private IVector2 position;
        private float distance;
        private IVector3 size;
        private float weight;
        private bool mirror;
        /// <summary>
        /// AngleRotate is an int, so it holds whole numbers only.
        /// </summary>
        private int anglerotate;
        public Doorway() { }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string WallId
        {
            get { return wallid; }
            set { wallid = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public IVector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public float Distance
        {
            get { return distance; }
            set { distance = value; }
        }
        public IVector3 Size
        {
            get { return size; }
            set { size = value; }
        }
        public float Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        public bool Mirror
        {
            get { return mirror; }
            set { mirror = value; }
        }
        public int AngleRotate
        {
            get { return anglerotate; }
            set { anglerotate = value; }
        }
    }
}
