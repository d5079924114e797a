/*
 * Extracts a zip archive and can then launch a program. It takes the archive, output folder and
 * program paths from the arguments, or reads just the archive path from the console when no
 * arguments are given.
 */
using System;
using System.Diagnostics;

namespace AutoUpdate
{
    class Program
    {
        static void Main(string[] args)
        {
            string startPath = null;
            string zipPath = "";
            string outPath = "";
            if (args.Length == 0)
            {
                Console.WriteLine("No commandline arguments...");
                zipPath = Console.ReadLine();
            }
            else if (args.Length >= 3)
            {
                zipPath = args[0];
                outPath = args[1];
                startPath = args[2];
            }
            else
            {
                // With one or two arguments only the archive path is used, so outPath stays empty
                // and Unzip extracts beside the archive.
                zipPath = args[0];
            }

            ZipUtility.Unzip(zipPath, outPath);
            if (!string.IsNullOrEmpty(startPath))
            {
                Process.Start(startPath);
            }
        }
    }
}
