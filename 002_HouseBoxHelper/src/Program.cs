/*
 * With "-reset", waits for the process whose id is the second argument to exit, recursively
 * deletes the directory in the fourth argument, then starts the third; any failure is dropped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace HouseBoxHelper
{
    class Program
    {
        static void Main(string[] args)
        {
            string cmd = args[0];
            if (cmd == "-reset")
            {
                try
                {
                    Process p = null;
                    try
                    {
                        p = Process.GetProcessById(Int32.Parse(args[1]));
                    }
                    catch (ArgumentException)
                    {
                    }
                    // When no process has that id, p stays null and the wait is skipped; otherwise
                    // it polls once per second.
                    while (p != null && !p.HasExited)
                    {
                        Thread.Sleep(1000);
                    }
                    if (Directory.Exists(args[3]))
                    {
                        Directory.Delete(args[3], true);
                    }
                    Process.Start(args[2]);
                }
                catch
                {
                }
            }
        }
    }
}
