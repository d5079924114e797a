// Stand-in for Unity's engine: UnityEngine.Video.VideoSource.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }
}
