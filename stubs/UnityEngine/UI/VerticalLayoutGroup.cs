// Stand-in for Unity's engine UI: UnityEngine.UI.VerticalLayoutGroup, children in a column.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool isVertical { get { return true; } }
    }
}
