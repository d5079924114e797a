/*
 * Describes one segment with an id, a material id, Start and End strings, a float radius and an
 * IVector2 center. Nothing here ties Rad and Center to any kind of segment; every instance carries
 * them, and they default to zero and null.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class LineSeg
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        private string materialid;
        public string MaterialId { get { return materialid; } set { materialid = value; } }

        private string start;
        public string Start { get { return start; } set { start = value; } }

        private string end;
        public string End { get { return end; } set { end = value; } }

        //用于TriangleArc，弧线墙体和圆形墙体，半径
        private float rad;
        public float Rad { get { return rad; } set { rad = value; } }

        //圆心，用于TriangleArc
        private IVector2 center;
        public IVector2 Center { get { return center; } set { center = value; } }
    }
}
