// Stand-in for Unity's UnityEngine.Application: the player's paths, platform and settings, and quitting.
//
// Paths come from environment variables, else folders under the system's temporary folder:
//   UNITY_DATA_PATH             dataPath             (default <temp>/Lanvafen/Data)
//   UNITY_PERSISTENT_DATA_PATH  persistentDataPath   (default <temp>/Lanvafen/Persistent)
//   UNITY_TEMPORARY_CACHE_PATH  temporaryCachePath   (default <temp>/Lanvafen/Cache)
//   UNITY_APPLICATION_VERSION   version              (else the data folder's version.txt, as a built player's data
//                                                     holds its version and an installed update replaces it; else 1.0.0)
// Quit sends OnApplicationQuit to the running behaviours; unless one calls CancelQuit, EngineLoop.QuitRequested turns
// true for the host to stop. OpenURL records the address in EngineLoop.OpenedUrls (nothing opens a browser here).
// logMessageReceived hears every message that Debug writes while Debug.unityLogger.logEnabled is true.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        private static bool quitCancelled;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void ReportLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static string dataPath { get { return SettingPath("UNITY_DATA_PATH", "Data"); } }

        public static string persistentDataPath { get { return SettingPath("UNITY_PERSISTENT_DATA_PATH", "Persistent"); } }

        public static string temporaryCachePath { get { return SettingPath("UNITY_TEMPORARY_CACHE_PATH", "Cache"); } }

        private static string SettingPath(string variable, string defaultFolder)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "Lanvafen", defaultFolder);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string version
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("UNITY_APPLICATION_VERSION");
                string file = Path.Combine(dataPath, "version.txt");
                if (string.IsNullOrEmpty(setting) && File.Exists(file)) setting = File.ReadAllText(file).Trim();
                return string.IsNullOrEmpty(setting) ? "1.0.0" : setting;
            }
        }

        /// <summary>The version of the engine: this stand-in's own.</summary>
        public static string unityVersion { get { return typeof(Application).Assembly.GetName().Version.ToString(); } }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>The language of the system's culture, as Unity names it.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
                if (culture.Name.StartsWith("zh")) return culture.Name.Contains("TW") || culture.Name.Contains("HK") || culture.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out SystemLanguage language) && Enum.IsDefined(language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>The stand-in reaches its servers on this machine, so the network counts as reachable.</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) { EngineLoop.OpenedUrls.Add(url); }

        public static void Quit()
        {
            quitCancelled = false;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(behaviour => behaviour.HasMessage("OnApplicationQuit")))
                behaviour.CallMessage("OnApplicationQuit");
            if (!quitCancelled) EngineLoop.QuitRequested = true;
        }

        public static void CancelQuit() { quitCancelled = true; }
    }
}
