// Stand-in for ClipperLib.ClipType (Clipper1).
namespace ClipperLib
{
    public enum ClipType
    {
        ctUnion
    }
}
