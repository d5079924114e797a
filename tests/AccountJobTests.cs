using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The account from the Player: the name, the password and the avatar changed in MyInfoView, kept by the server
    /// stand-in and shown by a new start that signs in with the new password.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class AccountJobTests : IDisposable
    {
        private const string Phone = "13913000001";
        private const string PersonalInfo = "UIRoot/UITop/NewPurePersonalView(Clone)/PersonalInfo";
        private const string MyInfo = "UIRoot/UITop/MyInfoView(Clone)";
        private const string SetPassword = "UIRoot/UITop/SetPasswordView(Clone)";

        private readonly PlanServerFixture server;
        private readonly string picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        private PlayerSession player;

        public AccountJobTests(PlanServerFixture server)
        {
            this.server = server;
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
            File.Delete(picture);
        }

        [Fact]
        public void NamePasswordAndAvatarChangedInMyInfoStayForANewStart()
        {
            player.SignInBehindTheCheck(Phone, "secret123");
            player.Command("click " + PersonalInfo);
            player.Command("click " + PersonalInfo + "/PurePersonalInfo/SettingBtn/Button");
            player.WaitFor(MyInfo + "/PhoneNum \"" + Phone + "\"");

            player.Command("type " + MyInfo + "/NameInputField Alice");
            Assert.Contains(PersonalInfo + "/AvatorName \"Alice\"", player.WaitUntilIdle());

            // The new password comes with an SMS code; one too short is refused by the view before anything is sent.
            player.Command("click " + MyInfo + "/SetPwd");
            player.WaitUntilIdle();
            player.Command("click " + SetPassword + "/GetCode");
            string code = server.AuthCode(Phone);
            player.WaitUntilIdle();
            player.Command("type " + SetPassword + "/CodeInput/InputField " + code);
            player.Command("type " + SetPassword + "/PasswordInput/InputField abc");
            Assert.Contains("TipBar(Clone)/Text \"字母和数字组合密码限长6-20\"", player.Command("click " + SetPassword + "/SubmitBtn/Button"));
            player.Command("type " + SetPassword + "/PasswordInput/InputField newpass1");
            player.Command("click " + SetPassword + "/SubmitBtn/Button");
            Assert.DoesNotContain(SetPassword, player.WaitUntilIdle());

            // A picture picked in the file dialog, cropped to the frame's square and uploaded, comes back from the server.
            var texture = new Texture2D(64, 48);
            texture.SetPixels(new Color[64 * 48]);
            File.WriteAllBytes(picture, texture.EncodeToPNG());
            player.Command("file " + picture);
            player.Command("click " + MyInfo + "/SetAvatar");
            player.WaitFor("CropToolView(Clone)/Confirm");
            player.WaitUntilIdle();
            Assert.DoesNotContain("nothing took", player.Command("click UIRoot/UITop/CropToolView(Clone)/Confirm"));
            player.WaitUntilIdle();
            string shown = WaitForPicture(MyInfo + "/RawImage");
            Assert.True(shown.Contains(MyInfo + "/RawImage shows 28x24"), shown + "\n" + player.Screen + "\n" + string.Join("\n", player.Errors));

            player.Dispose();
            player = new PlayerSession(server);
            Assert.Contains(PersonalInfo + "/AvatorName \"Alice\"", player.SignIn(Phone, "newpass1"));
            Assert.Contains("shows 28x24", WaitForPicture(PersonalInfo + "/Avator"));
        }

        // The avatar loads from the server's address after the account's info has come.
        private string WaitForPicture(string path)
        {
            for (int i = 0; i < 20 && !player.Command("picture " + path).Contains("shows 28x24"); i++) player.Command("frames 30");
            return player.Command("picture " + path);
        }
    }
}
