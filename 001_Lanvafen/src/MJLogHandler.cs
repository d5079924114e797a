using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 日志记录: while it lives, every engine log message is appended to log.txt in the persistent
/// data folder, with the stack trace of errors and exceptions.
/// </summary>
public class MJLogHandler : MonoBehaviour
{
    private string logFile;

    void Awake()
    {
        logFile = MJPath.PersistentDataFilePath + "log.txt";
        Application.logMessageReceived += OnLogMessageReceived;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        string line = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}: {2}{3}", DateTime.Now, type, condition, Environment.NewLine);
        if (type == LogType.Error || type == LogType.Exception)
        {
            line += stackTrace + Environment.NewLine;
        }
        File.AppendAllText(logFile, line);
    }
}
