// Stand-in for Unity's UnityEngine.Debug: a headless engine writes the log to the console, reports each message to
// Application.logMessageReceived and draws no lines.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public class Debug
    {
        private static readonly Logger logger = new Logger();

        public static Logger unityLogger { get { return logger; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        /// <summary>How the engine reports an exception that a script let through, with the exception's own stack trace.</summary>
        public static void LogException(Exception exception)
        {
            if (!logger.logEnabled)
            {
                EngineLoop.HostExceptionReport?.Invoke(exception);
                return;
            }
            Console.Error.WriteLine("Exception: " + exception);
            Application.ReportLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            if (!logger.logEnabled) return;
            string condition = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(condition);
            else if (type == LogType.Warning) Console.WriteLine("Warning: " + condition);
            else Console.Error.WriteLine("Error: " + condition);
            // Frames 0 and 1 are Write and Log/LogWarning/LogError: the trace starts at their caller, as Unity's does.
            Application.ReportLog(condition, new StackTrace(2).ToString(), type);
        }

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
