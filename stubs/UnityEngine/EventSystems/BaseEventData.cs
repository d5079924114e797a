// Stand-in for Unity's engine UI: UnityEngine.EventSystems.BaseEventData, the data an event carries to its handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }
}
