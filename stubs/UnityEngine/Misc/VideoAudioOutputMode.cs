// Stand-in for Unity's engine: UnityEngine.Video.VideoAudioOutputMode.
namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }
}
