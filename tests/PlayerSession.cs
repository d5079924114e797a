using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The Player as its built program, pointed with /s at the tests' server stand-in and driven by its typed commands,
    /// as a user runs the application: the one helper that the job tests share. Its local data stays in a folder of its
    /// own across Restart, and goes with Dispose.
    /// </summary>
    public sealed class PlayerSession : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("player").FullName;
        private readonly PlanServerFixture server;
        private BlockingCollection<string> lines;
        private Process player;
        private int exceptionsSeen;

        public PlayerSession(PlanServerFixture server)
        {
            this.server = server;
            Start();
        }

        /// <summary>The last screen that the Player printed.</summary>
        public string Screen { get; private set; }

        /// <summary>Settings (UNITY_* environment variables) that each start of the Player is given besides its own.</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

        /// <summary>What the Player wrote to its error stream (errors and exceptions that the engine logged) so far.</summary>
        public ConcurrentQueue<string> Errors { get; } = new ConcurrentQueue<string>();

        public void Dispose()
        {
            Stop();
            Directory.Delete(dir, true);
            AssertNoException("the end");
        }

        /// <summary>Quits the Player and starts it again on the same local data; with arguments, on that command line in place of /s.</summary>
        public void Restart(params string[] arguments)
        {
            Stop();
            Start(arguments);
        }

        public string Command(string command)
        {
            // As a user does, a click waits until a request's waiting panel, which would take it, has gone.
            if (command.StartsWith("click ")) WaitWhile(Waiting);
            player.StandardInput.WriteLine(command);
            ReadScreen();
            AssertNoException(command);
            return Screen;
        }

        /// <summary>A step fails when the Player reports a script's exception on its error stream.</summary>
        private void AssertNoException(string step)
        {
            int count = Errors.Count(line => line.StartsWith("Exception: "));
            bool seen = count > exceptionsSeen;
            exceptionsSeen = count;
            Assert.False(seen, "an exception at or before: " + step + "\n" + string.Join("\n", Errors));
        }

        /// <summary>Clicks the object at the path, which must take the click; returns the screen.</summary>
        public string Click(string path)
        {
            string screen = Command("click " + path);
            Assert.DoesNotContain("nothing took", screen);
            return screen;
        }

        /// <summary>Runs frames until the screen shows the text; at most 40 times 30 frames.</summary>
        public string WaitFor(string text)
        {
            for (int i = 0; i < 40 && !Screen.Contains(text); i++) Command("frames 30");
            Assert.True(Screen.Contains(text), "not shown: " + text + "\n" + Screen + "\nthe Player's errors:\n" + string.Join("\n", Errors));
            return Screen;
        }

        /// <summary>
        /// Waits until the Player has ended, hands the input lines on to what it started (which shares its input and
        /// output), waits until everything that writes to its output has ended, and returns what they printed meanwhile.
        /// </summary>
        public string WaitForEnd(params string[] input)
        {
            Assert.True(player.WaitForExit(30000), "the Player did not end");
            foreach (string line in input) player.StandardInput.WriteLine(line);
            for (int i = 0; i < 600 && !lines.IsAddingCompleted; i++) System.Threading.Thread.Sleep(100);
            Assert.True(lines.IsAddingCompleted, "what the Player started did not end");
            return string.Join("\n", lines);
        }

        /// <summary>Makes the account as the register view makes it: an SMS code asked for, then Register with it.</summary>
        public void Register(string phone, string password)
        {
            using (var client = new HttpClient())
            {
                Post(client, "Api/ApplyAuthCode", ("phone", phone), ("type", "1"));
                Post(client, "Api/Register", ("name", "Tester"), ("phone", phone), ("password", password), ("authcode", server.AuthCode(phone)));
            }
        }

        /// <summary>Signs in from the sign-in view, as a user types and clicks; then waits for the home view.</summary>
        public string SignIn(string phone, string password)
        {
            const string login = "UIRoot/UIForward/HomeLoginView(Clone)/";
            WaitFor(login + "Login/Button");
            WaitUntilIdle();
            Command("type " + login + "AccountLoginGroup/AccountInput/InputField " + phone);
            Command("type " + login + "AccountLoginGroup/PasswordInput/InputField " + password);
            Command("click " + login + "Login/Button");
            WaitFor("UIRoot/UIForward/NewRichHomeView(Clone)");
            return WaitUntilIdle();
        }

        /// <summary>
        /// A new account given a paid period on the server's console, signed in: where the jobs behind the application's
        /// expiry check start.
        /// </summary>
        public string SignInBehindTheCheck(string phone, string password)
        {
            Register(phone, password);
            server.GivePeriod(phone, 7200);
            return SignIn(phone, password);
        }

        /// <summary>Opens the design tab from the menu's 开始设计, where the drawing jobs start, and waits for its tools.</summary>
        public string StartDesign()
        {
            const string menu = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/";
            Command("click " + menu + "MenuBtn/Button");
            Command("click " + menu + "MenuDrowBox/StartDesginBtn/Button");
            WaitFor("UIRoot/UIBack/DrawView(Clone)/Widget/Door");
            return WaitUntilIdle();
        }

        /// <summary>The light manager's list of the plan's lamps.</summary>
        public const string Lamps = "UIRoot/UIBack/PictureAdjustView(Clone)/LightManageView(Clone)/BottomPanel/NorScrollView/Viewport/Content/";

        /// <summary>In 3D, opens the light manager from the picture settings and waits until it lists lamps; returns the screen.</summary>
        public string ListTheLamps()
        {
            Command("click UIRoot/UIBack/ToolsView(Clone)/UpTools/Menus/PostProcessing/Button");
            Command("frames 30");
            Command("click UIRoot/UIBack/PictureAdjustView(Clone)/Top/LightManToggle");
            return WaitFor(Lamps);
        }

        /// <summary>Runs frames while the waiting panel of a request shows, which takes the clicks meanwhile.</summary>
        public string WaitUntilIdle()
        {
            WaitWhile(Waiting);
            return Command("frames 40");
        }

        private const string Waiting = "UIRoot/InfoTipsView/Waiting";

        /// <summary>Runs frames while the screen shows the text; at most 20 times 30 frames. Returns the screen.</summary>
        public string WaitWhile(string text)
        {
            for (int i = 0; i < 20 && Screen.Contains(text); i++) Command("frames 30");
            return Screen;
        }

        private void Post(HttpClient client, string route, params (string, string)[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (var (key, value) in fields) form.Add(new KeyValuePair<string, string>(key, value));
            string reply = client.PostAsync(server.Url + route, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            using (var json = JsonDocument.Parse(reply))
            {
                Assert.Equal("0", json.RootElement.GetProperty("status").GetString());
            }
        }

        private void Start(params string[] arguments)
        {
            var info = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Player")) { RedirectStandardOutput = true, RedirectStandardInput = true, RedirectStandardError = true };
            foreach (string argument in arguments.Length > 0 ? arguments : new[] { "/s", server.Url }) info.ArgumentList.Add(argument);
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(dir, "Persistent");
            info.Environment["UNITY_TEMPORARY_CACHE_PATH"] = Path.Combine(dir, "Cache");
            info.Environment["UNITY_DATA_PATH"] = Path.Combine(dir, "Data");
            foreach (var setting in Settings) info.Environment[setting.Key] = setting.Value;
            var output = new BlockingCollection<string>();
            lines = output;
            player = Process.Start(info);
            player.OutputDataReceived += (sender, e) => { if (e.Data != null) output.Add(e.Data); else output.CompleteAdding(); };
            player.ErrorDataReceived += (sender, e) => { if (e.Data != null) Errors.Enqueue(e.Data); };
            player.BeginOutputReadLine();
            player.BeginErrorReadLine();
            ReadScreen();
        }

        private void Stop()
        {
            if (player == null) return;
            if (!player.HasExited)
            {
                player.StandardInput.WriteLine("quit");
                if (!player.WaitForExit(10000)) player.Kill(true);
            }
            // What it wrote is all read once it has ended.
            player.WaitForExit();
            player.Dispose();
            player = null;
        }

        // A screen ends with an empty line.
        private string ReadScreen()
        {
            var screen = new List<string>();
            while (true)
            {
                Assert.True(lines.TryTake(out string line, 30000), "the Player printed no screen; so far:\n" + string.Join("\n", screen));
                if (line.Length == 0) break;
                screen.Add(line);
            }
            Screen = string.Join("\n", screen);
            return Screen;
        }
    }
}
