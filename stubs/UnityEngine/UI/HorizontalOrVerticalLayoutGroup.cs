// Stand-in for Unity's engine UI: UnityEngine.UI.HorizontalOrVerticalLayoutGroup, children in a row or a column with spacing between.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
