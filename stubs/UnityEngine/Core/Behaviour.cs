// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (enabledState == value) return;
                enabledState = value;
                if (!destroyed && owner != null && owner.activeInHierarchy) OnEnabledChanged(value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledState && owner != null && owner.activeInHierarchy; } }

        /// <summary>Called when the behaviour becomes enabled or disabled while its object is active in the hierarchy.</summary>
        internal virtual void OnEnabledChanged(bool nowEnabled) { }
    }
}
