// Stand-in for Unity's engine UI: UnityEngine.Canvas, the root of a UI; a root Canvas covers the screen (its sizeDelta the screen size), its lower left corner at world (0, 0).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        internal override void OnLiveChanged(bool live)
        {
            RectTransform rectTransform = transform as RectTransform;
            if (!live || rectTransform == null || transform.GetComponentsInParent<Canvas>(true).Length > 1)
                return;
            rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            Rect rect = rectTransform.rect;
            rectTransform.position = new Vector3(-rect.x, -rect.y, rectTransform.position.z);
        }
    }
}
