// Stand-in for Unity's engine UI: UnityEngine.UI.MaskableGraphic, a Graphic that a Mask above it can clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
