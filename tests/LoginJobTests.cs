using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The start and the sign-in: the Player as its built program, pointed with /s at the server stand-in, driven by its
    /// typed commands.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class LoginJobTests : IDisposable
    {
        private const string LoginView = "UIRoot/UIForward/HomeLoginView(Clone)";
        private const string Phone = "13800000000";
        private const string Password = "secret123";

        private readonly string dir = Directory.CreateTempSubdirectory("login").FullName;
        private readonly BlockingCollection<string> playerLines = new BlockingCollection<string>();
        private readonly PlanServerFixture server;
        private Process player;

        public LoginJobTests(PlanServerFixture server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            if (player != null)
            {
                if (!player.HasExited) player.Kill(true);
                player.Dispose();
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EmptyAccountIsRefusedAndRegisteredAccountSignsInToHome()
        {
            Register(server.Url);
            StartPlayer(server.Url);

            string screen = Until("frames 30", s => s.Contains(LoginView + "/AccountLoginGroup/AccountInput"));
            Assert.Contains("[button] " + LoginView + "/Login/Button", screen);

            screen = Command("click " + LoginView + "/Login/Button");
            Assert.Contains("UIRoot/InfoTipsView/TipBar(Clone)/Text \"电话号码和密码不能为空\"", screen);

            Command("type " + LoginView + "/AccountLoginGroup/AccountInput/InputField " + Phone);
            Command("type " + LoginView + "/AccountLoginGroup/PasswordInput/InputField " + Password);
            Command("click " + LoginView + "/Login/Button");
            screen = Until("frames 30", s => s.Contains("UIRoot/UIForward/NewRichHomeView(Clone)"));
            Assert.DoesNotContain(LoginView, screen);
        }

        private static Process Start(string program, BlockingCollection<string> lines, Dictionary<string, string> environment, params string[] args)
        {
            var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, program)) { RedirectStandardOutput = true, RedirectStandardInput = true };
            foreach (var arg in args) info.ArgumentList.Add(arg);
            foreach (var setting in environment) info.Environment[setting.Key] = setting.Value;
            var process = Process.Start(info);
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            return process;
        }

        // The account is made as the register view makes it: an SMS code asked for, then Register with it.
        private void Register(string address)
        {
            using (var client = new HttpClient())
            {
                Post(client, address + "Api/ApplyAuthCode", ("phone", Phone), ("type", "1"));
                string code = server.AuthCode(Phone);
                Post(client, address + "Api/Register", ("name", "Tester"), ("phone", Phone), ("password", Password), ("authcode", code));
            }
        }

        private static void Post(HttpClient client, string url, params (string, string)[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (var (key, value) in fields) form.Add(new KeyValuePair<string, string>(key, value));
            string reply = client.PostAsync(url, new FormUrlEncodedContent(form)).GetAwaiter().GetResult().EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            using (var json = JsonDocument.Parse(reply))
            {
                Assert.Equal("0", json.RootElement.GetProperty("status").GetString());
            }
        }

        private void StartPlayer(string address)
        {
            var environment = new Dictionary<string, string>
            {
                ["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(dir, "Persistent"),
                ["UNITY_TEMPORARY_CACHE_PATH"] = Path.Combine(dir, "Cache"),
                ["UNITY_DATA_PATH"] = Path.Combine(dir, "Data"),
            };
            player = Start("Player", playerLines, environment, "/s", address);
            ReadScreen();
        }

        // A screen ends with an empty line.
        private string ReadScreen()
        {
            var screen = new List<string>();
            while (true)
            {
                Assert.True(playerLines.TryTake(out string line, 20000), "the Player printed no screen; so far:\n" + string.Join("\n", screen));
                if (line.Length == 0) return string.Join("\n", screen);
                screen.Add(line);
            }
        }

        private string Command(string command)
        {
            player.StandardInput.WriteLine(command);
            return ReadScreen();
        }

        private string Until(string command, Func<string, bool> shows)
        {
            string screen = string.Empty;
            for (int i = 0; i < 20 && !shows(screen); i++) screen = Command(command);
            Assert.True(shows(screen), "not shown:\n" + screen);
            return screen;
        }
    }
}
