// Stand-in for Unity's engine UI: UnityEngine.ICanvasRaycastFilter, which a component implements to turn raycasts on its object down.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
