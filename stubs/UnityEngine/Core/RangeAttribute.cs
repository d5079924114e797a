// Stand-in for Unity's UnityEngine.RangeAttribute: the editor's slider bounds of a number field.
namespace UnityEngine
{
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
