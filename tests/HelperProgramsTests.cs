/*
 * Runs the built AutoUpdate and HouseBoxHelper executables from the test output folder as child
 * processes, then checks the files they leave and that they start the program they are handed.
 * That program is a shell script writing a mark file, and WaitFor polls for the mark rather than
 * expecting it to exist once the helper ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The two console helpers that the application launches, run as their built programs.
    /// </summary>
    public class HelperProgramsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own temporary
        /// directory, which Dispose deletes with all its contents.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("helpers").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private void Run(string program, params string[] args)
        {
            // The working directory is the temp folder, so relative paths given to a helper
            // resolve there. ArgumentList passes each argument whole, spaces included.
            var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, program)) { WorkingDirectory = dir };
            foreach (var arg in args) info.ArgumentList.Add(arg);
            using (var p = Process.Start(info))
            {
                // Fails after 60000 ms (one minute) if the helper is still running.
                Assert.True(p.WaitForExit(60000), program + " did not end");
            }
        }

        // A program that leaves a mark file, as the helpers start the application.
        private string MarkProgram(string mark)
        {
            string path = Path.Combine(dir, "program.sh");
            File.WriteAllText(path, "#!/bin/sh\necho started > '" + mark + "'\n");
            // Needs the user execute bit to start directly. SetUnixFileMode throws on Windows, so
            // these tests need a Unix system.
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return path;
        }

        private static void WaitFor(string file)
        {
            // At most 100 polls 100 ms apart, about ten seconds, before the assertion fails.
            for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(100);
            Assert.True(File.Exists(file), file + " was not made");
        }

        private string MakeArchive(params (string name, string text)[] entries)
        {
            string path = Path.Combine(dir, "update.zip");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var (name, text) in entries)
                {
                    // A name ending in "/" with empty text, such as ("bin/", "") below, becomes a
                    // directory entry.
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) writer.Write(text);
                }
            }
            return path;
        }

        [Fact]
        public void AutoUpdateUnpacksIntoTargetThenStartsProgram()
        {
            // The directory entry comes before its file, so the helper must accept directory
            // entries as well as nested paths.
            string archive = MakeArchive(("bin/", ""), ("bin/app.txt", "new version"), ("readme.txt", "notes"));
            string target = Path.Combine(dir, "install");
            string mark = Path.Combine(dir, "started.txt");

            Run("AutoUpdate", archive, target, MarkProgram(mark));

            Assert.Equal("new version", File.ReadAllText(Path.Combine(target, "bin", "app.txt")));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(target, "readme.txt")));
            WaitFor(mark);
        }

        [Fact]
        public void AutoUpdateWithOnlyTheArchiveUnpacksBesideItReplacingFilesAndSkippingEscapes()
        {
            string unpacked = Path.Combine(dir, "app.txt");
            // Longer than the new text, so a leftover tail would show if the helper overwrote the
            // file without truncating it.
            File.WriteAllText(unpacked, "old version, longer than the new one");
            string archive = MakeArchive(("../escaped.txt", "outside"), ("app.txt", "new version"));

            // With only the archive given, files go to the archive's own folder, which is the temp
            // folder here.
            Run("AutoUpdate", archive);

            Assert.Equal("new version", File.ReadAllText(unpacked));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(dir), "escaped.txt")));

            // An archive named without its folder is unpacked in the current one.
            File.Delete(unpacked);
            Run("AutoUpdate", Path.GetFileName(archive));
            Assert.Equal("new version", File.ReadAllText(unpacked));
        }

        [Fact]
        public void HouseBoxHelperResetWaitsForTheProcessDeletesTheFolderThenStartsProgram()
        {
            string folder = Path.Combine(dir, "cache");
            Directory.CreateDirectory(Path.Combine(folder, "plans"));
            File.WriteAllText(Path.Combine(folder, "plans", "plan.json"), "{}");
            string mark = Path.Combine(dir, "started.txt");
            // The helper gets this sleep process's id and, as HasExited checks, returns only after
            // that process has ended. The arguments after -reset are the id to wait for, the
            // program to start and the folder to delete.
            using (var running = Process.Start("sleep", "2"))
            {
                Run("HouseBoxHelper", "-reset", running.Id.ToString(), MarkProgram(mark), folder);

                Assert.True(running.HasExited);
            }
            // The folder is removed together with its nested plans subfolder and file.
            Assert.False(Directory.Exists(folder));
            WaitFor(mark);
        }
    }
}
