// Stand-in for Unity's UnityEngine.HideFlags: editor visibility flags, kept and unused by the headless engine.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideAndDontSave = 61
    }
}
