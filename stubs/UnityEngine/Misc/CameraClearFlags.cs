// Stand-in for Unity's engine: UnityEngine.CameraClearFlags, what a camera clears its target with before it renders.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }
}
