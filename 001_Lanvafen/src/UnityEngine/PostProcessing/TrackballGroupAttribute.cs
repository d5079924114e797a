/*
 * Unity property attribute with no data, used purely as a marker.
 */
namespace UnityEngine.PostProcessing
{
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        { }
    }
}
