// Stand-in for Unity's engine UI: UnityEngine.EventSystems.StandaloneInputModule; the host sends pointer events through EventSystem, so it only holds its enabled state.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
    }
}
