// Stand-in for RockVR Video Capture's PathConfig: the folder that captured videos are saved in.
namespace RockVR.Video
{
    public static class PathConfig
    {
        public static string SaveFolder = "";
    }
}
