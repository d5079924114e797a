// Stand-in for Unity's engine UI: UnityEngine.RectTransformUtility, screen points against RectTransforms. A root Canvas covers the
// screen with its world x and y in pixels, so a screen point is the world point on the rect's plane, whatever camera is given.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 worldPoint;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint);
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
