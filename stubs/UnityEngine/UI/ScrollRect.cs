// Stand-in for Unity's engine UI: UnityEngine.UI.ScrollRect, a viewport over a larger content; a drag or a normalized position moves
// the content, kept within the viewport's range (no elastic overshoot, no inertia), and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_PointerStartLocalCursor;
        private Vector2 m_ContentStartPosition;
        private bool m_Dragging;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public Vector2 velocity
        {
            get { return Vector2.zero; }
            set { }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                bool movedHorizontally = SetNormalizedPosition(value.x, 0);
                if (SetNormalizedPosition(value.y, 1) || movedHorizontally)
                    m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set
            {
                if (SetNormalizedPosition(value, 0))
                    m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set
            {
                if (SetNormalizedPosition(value, 1))
                    m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        /// <summary>
        /// 0 when the content's start (left, bottom) lines up with the viewport's, 1 when its end does.
        /// </summary>
        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0f;
            Rect view = viewRect.rect;
            Rect contentBounds = ContentBounds();
            float hiddenLength = contentBounds.size[axis] - view.size[axis];
            if (hiddenLength <= 0f || Mathf.Approximately(hiddenLength, 0f))
                return view.min[axis] > contentBounds.min[axis] ? 1f : 0f;
            return (view.min[axis] - contentBounds.min[axis]) / hiddenLength;
        }

        /// <summary>
        /// Moves the content to the position within the viewport's range; true when it moved.
        /// </summary>
        private bool SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return false;
            Rect view = viewRect.rect;
            Rect contentBounds = ContentBounds();
            float hiddenLength = contentBounds.size[axis] - view.size[axis];
            float contentMin = view.min[axis] - Mathf.Clamp01(value) * hiddenLength;
            Vector3 localPosition = m_Content.localPosition;
            float newPosition = localPosition[axis] + contentMin - contentBounds.min[axis];
            if (Mathf.Abs(localPosition[axis] - newPosition) <= 0.01f)
                return false;
            localPosition[axis] = newPosition;
            m_Content.localPosition = localPosition;
            return true;
        }

        /// <summary>
        /// The content's rect in the viewport's local space.
        /// </summary>
        private Rect ContentBounds()
        {
            Rect contentRect = m_Content.rect;
            Vector2 min = viewRect.InverseTransformPoint(m_Content.TransformPoint(contentRect.min));
            Vector2 max = viewRect.InverseTransformPoint(m_Content.TransformPoint(contentRect.max));
            return Rect.MinMaxRect(Math.Min(min.x, max.x), Math.Min(min.y, max.y), Math.Max(min.x, max.x), Math.Max(min.y, max.y));
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
                return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive())
                return;
            Vector2 localCursor;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor);
            Vector2 position = m_ContentStartPosition + localCursor - m_PointerStartLocalCursor;
            MoveContent(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        /// <summary>
        /// Puts the content at the position along the axes it scrolls, then back within the viewport's range.
        /// </summary>
        private void MoveContent(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
                position.x = current.x;
            if (!m_Vertical)
                position.y = current.y;
            m_Content.anchoredPosition = position;
            if (m_Horizontal)
                SetNormalizedPosition(horizontalNormalizedPosition, 0);
            if (m_Vertical)
                SetNormalizedPosition(verticalNormalizedPosition, 1);
            if (m_Content.anchoredPosition != current)
                m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
