// Stand-in for Unity's UnityEngine.PropertyAttribute: the base of the attributes that change how the editor shows a field.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
