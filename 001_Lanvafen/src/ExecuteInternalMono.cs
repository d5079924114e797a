using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the helper programs that ship beside the application (HouseBoxHelper, AutoUpdate).
/// </summary>
public static class ExecuteInternalMono
{
    /// <summary>
    /// Starts the program of that name from the application's folder, the parent of the data
    /// folder. showWindow gives it a console window of its own.
    /// </summary>
    public static void ProcessStart(string programName, string arguments, bool showWindow)
    {
        string fileName = OperatingSystem.IsWindows() ? programName + ".exe" : programName;
        ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(Application.dataPath, "..", fileName), arguments);
        startInfo.UseShellExecute = false;
        startInfo.CreateNoWindow = !showWindow;
        Process.Start(startInfo);
    }
}
