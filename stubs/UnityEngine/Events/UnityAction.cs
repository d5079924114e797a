// Stand-in for Unity's engine UI: UnityEngine.Events.UnityAction, the callback type of UnityEvent.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
