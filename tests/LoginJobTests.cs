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
    }
}
