// Stand-in for Unity's engine: UnityEngine.ReflectionProbe, a probe's settings kept as data; rendering it renders nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class ReflectionProbe : Behaviour
    {
        private int renderCount;

        public Vector3 size = new Vector3(10f, 10f, 10f);
        public ReflectionProbeMode mode = ReflectionProbeMode.Baked;
        public ReflectionProbeRefreshMode refreshMode = ReflectionProbeRefreshMode.OnAwake;
        public ReflectionProbeTimeSlicingMode timeSlicingMode = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        public float intensity = 1f;
        public int cullingMask = -1;
        public bool boxProjection;

        /// <summary>Starts a render of the probe and returns its id; there is nothing to render, so it is done at once.</summary>
        public int RenderProbe() { return ++renderCount; }
    }
}
