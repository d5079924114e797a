// Stand-in for ClipperLib.PolyType (Clipper1).
namespace ClipperLib
{
    public enum PolyType
    {
        ptSubject
    }
}
