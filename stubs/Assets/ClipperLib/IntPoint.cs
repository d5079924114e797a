// Stand-in for ClipperLib.IntPoint (Clipper1): a point on the integer grid; equal points compare equal as keys.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }
}
