using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The account from the Player: the name, the password and the avatar changed in MyInfoView, kept by the server
    /// stand-in and shown by a new start that signs in with the new password; there a designer certification is applied
    /// with its two photos and read back.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class AccountJobTests : IDisposable
    {
        private const string Phone = "13913000001";
        private const string PersonalInfo = "UIRoot/UITop/NewPurePersonalView(Clone)/PersonalInfo";
        private const string MyInfo = "UIRoot/UITop/MyInfoView(Clone)";
        private const string SetPassword = "UIRoot/UITop/SetPasswordView(Clone)";
        private const string Menu = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/";
        private const string Authentication = "UIRoot/UIForward/AuthenticationView(Clone)";
        private const string Designer = Authentication + "/Content/Grid/DesignerContent/";
        private const string Company = Authentication + "/Content/Grid/CompanyContent/FoundedTimeDropdown/";
        private const string Files = "UIRoot/UITop/FileBrowserView(Clone)/";
        private const string Home = "UIRoot/UITop/PersonalHomeView(Clone)/";

        private readonly PlanServerFixture server;
        private readonly string picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        private readonly string desktop = Directory.CreateTempSubdirectory("desktop").FullName;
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
            Directory.Delete(desktop, true);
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

            // The personal home's working years are chosen from its drop-down's list, and saved.
            player.Command("click " + MyInfo + "/Grid/PersonalHomeView");
            player.WaitUntilIdle();
            player.Click(Home + "Dropdown");
            Assert.Contains(Home + "Dropdown/Label \"3年\"", player.Click(Home + "Dropdown/Dropdown List/Item 2: 3年"));
            player.Command("click " + Home + "SubmitBtn");
            player.WaitUntilIdle();
            player.Command("click " + Home + "Close");

            // The new password comes with an SMS code; one too short, or one that its confirmation doesn't repeat, is refused by
            // the view before anything is sent.
            player.Command("click " + MyInfo + "/SetPwd");
            player.WaitUntilIdle();
            player.Command("click " + SetPassword + "/GetCode");
            string code = server.AuthCode(Phone);
            player.WaitUntilIdle();
            player.Command("type " + SetPassword + "/CodeInput/InputField " + code);
            player.Command("type " + SetPassword + "/PasswordInput/InputField abc");
            Assert.Contains("TipBar(Clone)/Text \"字母和数字组合密码限长6-20\"", player.Command("click " + SetPassword + "/SubmitBtn/Button"));
            player.Command("type " + SetPassword + "/PasswordInput/InputField newpass1");
            player.Command("type " + SetPassword + "/ConfigPasswordInput/InputField newpass2");
            Assert.Contains("/Text \"两次密码输入不一致\"", player.Command("click " + SetPassword + "/SubmitBtn/Button"));
            player.Command("type " + SetPassword + "/ConfigPasswordInput/InputField newpass1");
            player.Command("click " + SetPassword + "/SubmitBtn/Button");
            Assert.DoesNotContain(SetPassword, player.WaitUntilIdle());

            // A picture picked in the file dialog, cropped to the frame's square and uploaded, comes back from the server.
            var texture = new Texture2D(64, 48);
            texture.SetPixels(new Color[64 * 48]);
            File.WriteAllBytes(picture, texture.EncodeToPNG());
            PickAndCrop(MyInfo + "/SetAvatar");
            string shown = WaitForPicture(MyInfo + "/RawImage");
            Assert.True(shown.Contains(MyInfo + "/RawImage shows 28x24"), shown + "\n" + player.Screen + "\n" + string.Join("\n", player.Errors));

            // The next start has the second photo on its desktop, where the file browser lists it first.
            player.Dispose();
            File.Copy(picture, Path.Combine(desktop, "back.png"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            player = new PlayerSession(server);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            Assert.Contains(PersonalInfo + "/AvatorName \"Alice\"", player.SignIn(Phone, "newpass1"));
            Assert.Contains("shows 28x24", WaitForPicture(PersonalInfo + "/Avator"));

            // Certification opens under the Forward layer's last view: from 模型库, where the home view is hidden.
            player.Command("click " + Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/ModelBtn/Button");
            player.WaitFor("MyGoodView(Clone)/NoDataText");
            player.WaitUntilIdle();
            player.Command("click " + PersonalInfo);
            player.Command("click " + PersonalInfo + "/PurePersonalInfo/SettingBtn/Button");
            player.WaitFor(MyInfo + "/PhoneNum");
            player.WaitUntilIdle();
            player.Click(MyInfo + "/Grid/SetAuthentic");
            player.WaitFor(Designer + "SelectLocationBtn/Button");
            player.WaitUntilIdle();
            // A company's founding year is chosen from its drop-down's list.
            string year = (DateTime.Now.Year - 3).ToString();
            player.Command("click " + Authentication + "/Content/Grid/Taps/HGrid/Item(Clone)[1]");
            player.Click(Company + "Dropdown");
            Assert.Contains(Company + "Dropdown/Label \"" + year + "\"", player.Click(Company + "Dropdown/Dropdown List/Item 3: " + year));
            player.Command("click " + Authentication + "/Content/Grid/Taps/HGrid/Item(Clone)");
            player.Command("type " + Designer + "NameInput/InputField 王小明");
            player.Command("click " + Designer + "SelectLocationBtn/Button");
            player.WaitFor("CitysGrid/Toggle(Clone)[1]/Label \"广州\"");
            Assert.Contains(Designer + "Location \"广州\"", player.Command("click " + Designer + "SelectLocationBtn/List/Citys/CitysGrid/Toggle(Clone)[1]"));
            player.Command("click " + Designer + "ServerContent/Year3");
            player.Command("click " + Designer + "GoodAtStyleContent/Grid/Item(Clone)[2]");
            player.Command("type " + Designer + "IdentityNumInput/InputField 110101199001011234");
            player.Command("click " + Designer + "SelectAntiIDPic");
            player.WaitFor(Files + "ScrollRect/ItemContent/Item(Clone)/Button \"桌面\"");
            player.WaitUntilIdle();
            player.Command("click " + Files + "ScrollRect/ItemContent/Item(Clone)/Button");
            player.Command("click " + Files + "ScrollRect/ItemContent/Item(Clone)/Button");
            player.WaitFor(Files + "ScrollRect/ItemContent/Item(Clone)/Button \"back.png\"");
            player.Command("click " + Files + "ScrollRect/ItemContent/Item(Clone)/Button");
            player.Click(Files + "OK/Button");
            Assert.DoesNotContain(Files, player.WaitUntilIdle());
            PickAndCrop(Designer + "SelectPic/Button");
            player.Click(Authentication + "/ApplyAuthentic/Button");
            Assert.DoesNotContain(Authentication, player.WaitUntilIdle());

            // Opened again, the form shows the application from GetDesignerCert, its photos from the server, masked.
            player.Command("click " + MyInfo + "/Grid/SetAuthentic");
            string shownCert = player.WaitFor(Designer + "IdentityNumInput/InputField \"110101199001011234\"");
            Assert.Contains(Designer + "NameInput/InputField \"王小明\"", shownCert);
            Assert.Contains(Designer + "Location \"广州\"", shownCert);
            Assert.Contains("shows 28x24", WaitForPicture(Designer + "Pic/RawImage"));
            Assert.Contains("shows 64x48", WaitForPicture(Designer + "AntiIndentiPic", "64x48"));
            Assert.Contains("Content/Mask is over it", player.Command("click " + Designer + "ServerContent/Year1"));
        }

        // The picture is picked in the file dialog and cropped in CropToolView.
        private void PickAndCrop(string button)
        {
            player.Command("file " + picture);
            player.Command("click " + button);
            player.WaitFor("CropToolView(Clone)/Confirm");
            player.WaitUntilIdle();
            player.Click("UIRoot/UITop/CropToolView(Clone)/Confirm");
            player.WaitUntilIdle();
        }

        // A picture loads from the server's address after the account's info (or the certification) has come.
        private string WaitForPicture(string path, string size = "28x24")
        {
            for (int i = 0; i < 20 && !player.Command("picture " + path).Contains("shows " + size); i++) player.Command("frames 30");
            return player.Command("picture " + path);
        }
    }
}
