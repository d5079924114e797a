// Stand-in for Unity's engine UI: UnityEngine.EventSystems.StandaloneInputModule; the host sends clicks through EventSystem; each frame it hands the mouse that the host sets (Input) to EventSystem.ProcessMouse.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
        private void Update()
        {
            EventSystem eventSystem = GetComponent<EventSystem>();
            if (eventSystem != null && eventSystem.isActiveAndEnabled)
                eventSystem.ProcessMouse();
        }
    }
}
