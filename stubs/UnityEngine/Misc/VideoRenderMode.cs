// Stand-in for Unity's engine: UnityEngine.Video.VideoRenderMode.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }
}
