// Stand-in for Unity's engine: UnityEngine.XR.XRSettings; no headset is attached, so no device is loaded.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }

        public static string loadedDeviceName { get { return string.Empty; } }
    }
}
