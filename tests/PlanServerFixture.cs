using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Lanvafen.MelvoVio;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The tests that talk to the server stand-in share one: APIHelper.Init binds only once in a process.
    /// They run alone, because the engine stand-in's frame loop is one for the process.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class PlanServerCollection : ICollectionFixture<PlanServerFixture>
    {
        public const string Name = "PlanServer";
    }

    /// <summary>
    /// Starts stubs/PlanServer on a free 127.0.0.1 port, with the local storage in a new folder, and points the
    /// application at it as Driver does (after the scene's StorageHelper has woken with its key).
    /// </summary>
    public class PlanServerFixture : IDisposable
    {
        private readonly Process server;
        private readonly string storage = Directory.CreateTempSubdirectory("persistent").FullName;
        private readonly Dictionary<string, string> authCodes = new Dictionary<string, string>();
        private readonly HashSet<string> periods = new HashSet<string>();

        public PlanServerFixture()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", storage);
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";

            var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "PlanServer")) { RedirectStandardOutput = true, RedirectStandardInput = true };
            info.ArgumentList.Add("--urls");
            info.ArgumentList.Add("http://127.0.0.1:" + port);
            server = Process.Start(info);
            server.OutputDataReceived += (sender, line) => KeepAuthCode(line.Data);
            server.BeginOutputReadLine();
            WaitForPort(port);

            var storageObject = new GameObject("StorageHelper");
            storageObject.SetActive(false);
            storageObject.AddComponent<StorageHelper>().key = "tests-storage-key";
            storageObject.SetActive(true);

            APIHelper.Init(Url, StorageHelper.Key, SystemInfo.deviceUniqueIdentifier);
        }

        public string Url { get; }

        public void Dispose()
        {
            server.Kill(true);
            server.WaitForExit();
            server.Dispose();
            Directory.Delete(storage, true);
        }

        /// <summary>The SMS code that the server printed for the phone since the last call: a phone that asks twice gets the newer code.</summary>
        public string AuthCode(string phone)
        {
            RunUntil(() => { lock (authCodes) return authCodes.ContainsKey(phone); });
            lock (authCodes)
            {
                string code = authCodes[phone];
                authCodes.Remove(phone);
                return code;
            }
        }

        /// <summary>
        /// Gives the account a paid period on the server's console, as tests and tries go behind the application's expiry
        /// check; waits until the server has taken it.
        /// </summary>
        public void GivePeriod(string phone, int seconds)
        {
            lock (authCodes) periods.Remove(phone);
            server.StandardInput.WriteLine("period " + phone + " " + seconds);
            RunUntil(() => { lock (authCodes) return periods.Contains(phone); });
        }

        /// <summary>Runs frames while requests are in flight, until done() holds; at most ten seconds.</summary>
        public static void RunUntil(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
        }

        private void KeepAuthCode(string line)
        {
            Match period = Regex.Match(line ?? string.Empty, @"^Period for (\S+): ");
            if (period.Success)
            {
                lock (authCodes) periods.Add(period.Groups[1].Value);
            }
            Match match = Regex.Match(line ?? string.Empty, @"^Auth code for (\S+): (\d+)$");
            if (!match.Success) return;
            lock (authCodes) authCodes[match.Groups[1].Value] = match.Groups[2].Value;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void WaitForPort(int port)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                Assert.False(server.HasExited, "the server stand-in ended");
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "the server stand-in did not listen");
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
