// Stand-in for Unity's engine UI: UnityEngine.Canvas, the root of a UI; a root Canvas covers the screen (its sizeDelta the screen size), its lower left corner at world (0, 0).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        /// <summary>A nested canvas that overrides sorting draws by its own sortingOrder, over the canvases of lower orders.</summary>
        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        private static readonly System.Collections.Generic.List<Canvas> roots = new System.Collections.Generic.List<Canvas>();

        internal override void OnLiveChanged(bool live)
        {
            roots.Remove(this);
            RectTransform rectTransform = transform as RectTransform;
            if (!live || rectTransform == null || transform.GetComponentsInParent<Canvas>(true).Length > 1)
                return;
            roots.Add(this);
            rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            Place();
        }

        /// <summary>Unity drives a root canvas's rect transform: a script's move of it (as Main.UIInit sets UIRoot's position) is undone when the canvas updates, at the end of the frame.</summary>
        internal static void PlaceRoots()
        {
            foreach (Canvas canvas in roots) canvas.Place();
        }

        private void Place()
        {
            RectTransform rectTransform = (RectTransform)transform;
            Rect rect = rectTransform.rect;
            rectTransform.position = new Vector3(-rect.x, -rect.y, rectTransform.position.z);
        }
    }
}
