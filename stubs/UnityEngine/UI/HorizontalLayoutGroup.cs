// Stand-in for Unity's engine UI: UnityEngine.UI.HorizontalLayoutGroup, children in a row.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool isVertical { get { return false; } }
    }
}
