using System;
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
        private const string MenuButton = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/MenuBtn/Button";
        private const string StartDesignButton = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/MenuDrowBox/StartDesginBtn/Button";
        private const string Password = "secret123";

        private readonly PlanServerFixture server;
        private readonly PlayerSession player;

        public LoginJobTests(PlanServerFixture server)
        {
            this.server = server;
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void EmptyAccountIsRefusedAndRegisteredAccountSignsInToHome()
        {
            player.Register("13800000000", Password);

            string screen = player.WaitFor(LoginView + "/AccountLoginGroup/AccountInput");
            Assert.Contains("[button] " + LoginView + "/Login/Button", screen);
            player.WaitUntilIdle();

            screen = player.Command("click " + LoginView + "/Login/Button");
            Assert.Contains("UIRoot/InfoTipsView/TipBar(Clone)/Text \"电话号码和密码不能为空\"", screen);

            screen = player.SignIn("13800000000", Password);
            Assert.DoesNotContain(LoginView, screen);
        }

        [Fact]
        public void TrialMessageTakesTheClicksUntilAPeriodIsGivenAndLocalDataStaysAcrossStarts()
        {
            player.Register("13800000010", Password);
            string screen = player.SignIn("13800000010", Password);
            Assert.Contains("UIRoot/MessageBoxView/Title/Text \"您的体验时间已到！\"", screen);

            // The message's mask lies over the menu behind it; only the message's own buttons take a click.
            screen = player.Command("click " + MenuButton);
            Assert.Contains("nothing took the click at " + MenuButton + ": UIRoot/MessageBoxView/Mask is over it", screen);
            Assert.DoesNotContain(StartDesignButton, screen);

            // 立即购买 opens the purchase page and signs out; with a period the next sign-in passes the check.
            server.GivePeriod("13800000010", 7200);
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            screen = player.SignIn("13800000010", Password);
            Assert.DoesNotContain("UIRoot/MessageBoxView", screen);
            Assert.Contains(StartDesignButton, player.Command("click " + MenuButton));

            // A second start reads the kept config and the kept sign-in.
            player.Restart();
            player.WaitFor(MenuButton);
            Assert.DoesNotContain(player.Errors, line => line.Contains("对象转换出错"));
        }

        [Fact]
        public void RegisteringTakesOnlyTheSentCodeAndAResetPasswordSignsIn()
        {
            const string phone = "13912000001";
            const string register = "UIRoot/UIForward/HomeRegisterView(Clone)/";
            const string modify = "UIRoot/UIForward/HomeModifyView(Clone)/";
            const string tips = "UIRoot/InfoTipsView/";
            player.WaitFor(LoginView + "/Register/Text");
            player.WaitUntilIdle();

            // 注册账号: the code is sent (the button counts down), a wrong one is refused with the server's message.
            player.Command("click " + LoginView + "/Register/Text");
            player.Command("type " + register + "PhoneInput/InputField " + phone);
            player.Command("click " + register + "SendCode/Button");
            string code = server.AuthCode(phone);
            player.WaitFor("s后重新发送\"");
            player.Command("type " + register + "CheckCodeInput/InputField 12345");
            player.Command("type " + register + "PasswordInput/InputField " + Password);
            player.Command("click " + register + "Register/Button");
            player.WaitFor(tips + "Waiting/Text \"The auth code is wrong.\"");
            player.Command("click " + tips + "Background");
            player.WaitUntilIdle();
            player.Command("type " + register + "CheckCodeInput/InputField " + code);
            player.Command("click " + register + "Register/Button");
            player.WaitFor("UIRoot/MessageBoxView/Title/Text \"您的体验时间已到！\"");

            // 立即购买 signs out; 忘记密码 sets a new password with a new code.
            server.GivePeriod(phone, 7200);
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            player.WaitFor(LoginView + "/ForgetPassword/Text");
            player.WaitUntilIdle();
            player.Command("click " + LoginView + "/ForgetPassword/Text");
            player.Command("type " + modify + "PhoneInput/InputField " + phone);
            player.Command("click " + modify + "SendCode/Button");
            player.Command("type " + modify + "CheckCodeInput/InputField " + server.AuthCode(phone));
            player.Command("type " + modify + "PasswordInput/InputField newpass456");
            player.Command("click " + modify + "ModifyPassword/Button");
            player.WaitFor(LoginView + "/Login/Button");
            player.WaitUntilIdle();

            // The old password no longer signs in, the new one does.
            player.Command("type " + LoginView + "/AccountLoginGroup/AccountInput/InputField " + phone);
            player.Command("type " + LoginView + "/AccountLoginGroup/PasswordInput/InputField " + Password);
            player.Command("click " + LoginView + "/Login/Button");
            player.WaitFor(tips + "Waiting/Text \"The account or password is wrong.\"");
            player.Command("click " + tips + "Background");
            player.WaitUntilIdle();
            player.SignIn(phone, "newpass456");

            // 退出登录 in the account menu forgets the kept account: a new start shows the sign-in screen.
            player.Command("click UIRoot/UITop/NewPurePersonalView(Clone)/PersonalInfo/Avator");
            player.Command("click UIRoot/UITop/NewPurePersonalView(Clone)/PersonalInfo/PurePersonalInfo/CancelBtn/Button");
            Assert.Contains("UIRoot/MessageBoxView/Context/Text \"是否退出至登录界面？\"", player.Screen);
            Assert.Contains(LoginView + "/Login/Button", player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button"));
            player.Restart();
            player.WaitFor(LoginView + "/Login/Button");
        }
    }
}
