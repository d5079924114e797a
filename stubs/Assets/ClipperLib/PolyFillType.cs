// Stand-in for ClipperLib.PolyFillType (Clipper1).
namespace ClipperLib
{
    public enum PolyFillType
    {
        pftNonZero
    }
}
