// Stand-in for Unity's engine UI: UnityEngine.UI.Graphic, a UI element with a color that takes raycasts over its rect; it draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        protected static Texture2D s_WhiteTexture { get { return Texture2D.whiteTexture; } }

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Material m_Material;

        protected bool useLegacyMeshGeneration { get; set; }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Without a material of its own, a graphic uses the UI's shared default one.
        /// </summary>
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (s_DefaultGraphicMaterial == null)
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                return s_DefaultGraphicMaterial;
            }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        public Rect GetPixelAdjustedRect()
        {
            return rectTransform.rect;
        }

        /// <summary>
        /// Nothing is drawn here, so no canvas asks for the mesh; a subclass fills it for Unity's canvas.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        /// <summary>
        /// True when the screen point falls in the rect and no raycast filter on the way up the hierarchy (a CanvasGroup or
        /// an ICanvasRaycastFilter of the code) turns it down.
        /// </summary>
        internal bool Raycast(Vector2 screenPoint, Camera eventCamera)
        {
            if (rectTransform == null || !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint, eventCamera))
                return false;
            for (Transform current = transform; current != null; current = current.parent)
            {
                foreach (Component component in current.GetComponents<Component>())
                {
                    if (!(component is ICanvasRaycastFilter filter))
                        continue;
                    if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                        continue;
                    if (!filter.IsRaycastLocationValid(screenPoint, eventCamera))
                        return false;
                }
            }
            return true;
        }
    }
}
