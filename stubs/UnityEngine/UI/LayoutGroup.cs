// Stand-in for Unity's engine UI: UnityEngine.UI.LayoutGroup, the padding inside which a layout group places its children.
// At the end of each frame (Unity's canvas update) an enabled group whose children, sizes or settings changed places its
// active children that LayoutElement.ignoreLayout leaves in, from its upper left corner: they keep their own size (a grid
// gives them its cell size) and are anchored at the group's upper left.
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        private static readonly List<LayoutGroup> s_Enabled = new List<LayoutGroup>();

        [SerializeField] private RectOffset m_Padding = new RectOffset();
        private string m_LastLayout;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Add(this);
            m_LastLayout = null;
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        internal static void UpdateLayouts()
        {
            foreach (LayoutGroup group in s_Enabled.ToArray())
                if (group && group.isActiveAndEnabled && group.transform is RectTransform)
                    group.UpdateLayout();
        }

        private void UpdateLayout()
        {
            List<RectTransform> children = new List<RectTransform>();
            StringBuilder layout = new StringBuilder(((RectTransform)transform).rect.size + " " + Settings());
            foreach (Transform child in transform.children)
            {
                LayoutElement element = child.GetComponent<LayoutElement>();
                if (!(child is RectTransform rectChild) || !child.gameObject.activeSelf || (element != null && element.isActiveAndEnabled && element.ignoreLayout))
                    continue;
                children.Add(rectChild);
                layout.Append(' ').Append(child.GetInstanceID()).Append(rectChild.rect.size).Append(rectChild.anchoredPosition);
            }
            if (layout.ToString() == m_LastLayout)
                return;
            Place(children, ((RectTransform)transform).rect.size);
            layout.Length = 0;
            layout.Append(((RectTransform)transform).rect.size + " " + Settings());
            foreach (RectTransform child in children)
                layout.Append(' ').Append(child.GetInstanceID()).Append(child.rect.size).Append(child.anchoredPosition);
            m_LastLayout = layout.ToString();
        }

        /// <summary>What the layout depends on besides the children: padding and the subclass's settings.</summary>
        internal virtual string Settings()
        {
            return m_Padding.left + "," + m_Padding.right + "," + m_Padding.top + "," + m_Padding.bottom;
        }

        internal abstract void Place(List<RectTransform> children, Vector2 size);

        /// <summary>Puts the child's upper left corner at (left, top) below the group's upper left corner, at that size.</summary>
        internal static void PlaceChild(RectTransform child, float left, float top, Vector2 size)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = size;
            child.anchoredPosition = new Vector2(left + size.x * child.pivot.x, -top - size.y * (1f - child.pivot.y));
        }
    }
}
