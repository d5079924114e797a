// Stand-in for Unity's UnityEngine.Debug: a headless engine writes the log to the console and draws no lines.
using System;

namespace UnityEngine
{
    public class Debug
    {
        private static readonly Logger logger = new Logger();

        public static Logger unityLogger { get { return logger; } }

        public static void Log(object message) { if (logger.logEnabled) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (logger.logEnabled) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (logger.logEnabled) Console.Error.WriteLine("Error: " + message); }

        /// <summary>Unity draws the line in the scene view only; there is none here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    /// <summary>Stand-in for Unity's logger behind Debug.unityLogger: while logEnabled is false, Debug writes nothing.</summary>
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }
}
