// Stand-in for Unity's UnityEngine.HideInInspector: the editor does not show the field; Instantiate still copies it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
