// Stand-in for Unity's engine UI: UnityEngine.UI.Selectable, the base of the controls the pointer presses and the EventSystem selects.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            // Only stores the flag; Unity's setter also clears the EventSystem selection when it
            // turns this selected control off.
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// The active interactable control that lies most nearly straight below this one's bottom edge, as Unity's automatic
        /// navigation picks it: the largest distance along down over the squared distance.
        /// </summary>
        public Selectable FindSelectableOnDown()
        {
            // Always searches world down, while Unity turns down by the control's rotation and
            // returns selectOnDown under explicit navigation.
            RectTransform ownRect = transform as RectTransform;
            Vector3 start = ownRect == null ? transform.position : transform.TransformPoint(new Vector2(ownRect.rect.center.x, ownRect.rect.yMin));
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable selectable in s_Selectables)
            {
                if (selectable == this || !selectable.IsInteractable())
                    continue;
                RectTransform otherRect = selectable.transform as RectTransform;
                Vector3 center = otherRect == null ? selectable.transform.position : selectable.transform.TransformPoint(otherRect.rect.center);
                Vector3 toCenter = center - start;
                float along = Vector3.Dot(Vector3.down, toCenter);
                if (along <= 0f)
                    continue;
                float score = along / toCenter.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = selectable;
                }
            }
            return best;
        }

        /// <summary>
        /// False when the control or a CanvasGroup above it turns interaction off.
        /// </summary>
        protected bool IsInteractable()
        {
            // Walks every parent, while Unity stops at a group with ignoreParentGroups set.
            if (!m_Interactable)
                return false;
            for (Transform current = transform; current != null; current = current.parent)
                foreach (CanvasGroup group in current.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
