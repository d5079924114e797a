using System;
using System.IO;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Language, feedback and the update, from the Player as a user does them: an entry edited for English shows once
    /// English is chosen (the rest falling back to Chinese), feedback is refused empty and sent with text and a picture,
    /// and the update that the server offers to an older version is downloaded and installed by AutoUpdate.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class SettingsJobTests : IDisposable
    {
        private const string Top = "UIRoot/UITop/";
        private const string Languages = Top + "MultiLanguageView(Clone)/SelectPanel/ScrollView/Viewport/Content/";
        private const string Feedback = Top + "FeedbackView(Clone)/";
        private readonly PlayerSession player;
        private readonly string picture = Path.Combine(Path.GetTempPath(), "settings-job-picture.png");
        private readonly string data = Path.Combine(AppContext.BaseDirectory, "Player_Data");

        public SettingsJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
            File.Delete(picture);
            File.Delete(Path.Combine(data, "version.txt"));
            string update = Path.Combine(AppContext.BaseDirectory, "Update");
            if (Directory.Exists(update)) Directory.Delete(update, true);
        }

        [Fact]
        public void AnEnglishEntryShowsFeedbackIsSentAndTheOfferedUpdateIsInstalled()
        {
            player.WaitFor("BgView(Clone)/LauguageBtn");
            player.WaitUntilIdle();
            player.Command("click UIRoot/UIForward/BgView(Clone)/LauguageBtn/Button");
            player.Command("click " + Languages + "English");
            player.Command("click " + Top + "MultiLanguageView(Clone)/Linetxt");
            player.Command("type " + Top + "LanguageEntryView(Clone)/MainInfoPanel/ViewInfoScroll/Viewport/Content/TextItem(Clone)/LanguageInput Interface language");
            player.Command("click " + Top + "LanguageEntryView(Clone)/Close");
            player.Command("click " + Languages + "Chinese");
            string english = player.Command("click " + Languages + "English");
            Assert.Contains("MultiLanguageView(Clone)/Title \"Interface language\"", english);
            Assert.Contains("SureBtn \"确定\"", english);
            Assert.Contains("MultiLanguageView(Clone)/Title \"界面语言\"", player.Command("click " + Languages + "Chinese"));
            player.Command("click " + Top + "MultiLanguageView(Clone)/SelectPanel/SureBtn");

            player.SignInBehindTheCheck("13920000001", "secret123");
            player.Command("click " + Top + "NewPurePersonalView(Clone)/HelpView");
            player.Command("click " + Top + "NewPurePersonalView(Clone)/HelpView/HelpDrowBox/FeedbackBtn/Button");
            player.Command("frames 30");
            player.Command("click " + Feedback + "SubmissionButton");
            Assert.Contains("反馈意见不能为空", player.Command("frames 30"));
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            player.Command("frames 30");
            player.Command("type " + Feedback + "FeedbackInputField 墙面颜色选择太少");
            File.WriteAllBytes(picture, new UnityEngine.Texture2D(2, 2).EncodeToPNG());
            player.Command("file " + picture);
            Assert.DoesNotContain("添加图片", player.Command("click " + Feedback + "AddPictureButton"));
            player.Command("click " + Feedback + "SubmissionButton");
            Assert.Contains("FeedbackInputField \"\"", player.WaitUntilIdle());

            // An older version, with its helpers beside its data folder as a built Player has them.
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "version.txt"), "0.9.0");
            player.Settings["UNITY_DATA_PATH"] = data;
            player.Restart();
            player.WaitFor(Top + "CheckForUpdateView(Clone)/MessageBox/RestartBtn");
            player.WaitUntilIdle();
            player.Command("click " + Top + "CheckForUpdateView(Clone)/MessageBox/RestartBtn");
            // AutoUpdate installs the archive and starts the Player again, now the catalogue's version: no newer one.
            string updated = player.WaitForEnd("frames 60", "quit");
            Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "Update", "ReleaseNotes.txt")), "the update was not unpacked");
            Assert.Contains("已更新到最新版本！", updated);
            Assert.Contains(Top + "ReleaseNotesView(Clone)", updated);
        }
    }
}
