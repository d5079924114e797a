using System;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Browsing from the home view and the menu's 图库, behind the expiry check: an estate's house types, a design's info
    /// with its comments, the search view with an empty keyword, a sample room, and plans opened for design (体验, the new plan
    /// dialog) with a house type's own works.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class BrowseJobTests : IDisposable
    {
        private const string Estates = "UIRoot/UITop/NewEstatesView(Clone)/";
        private const string Layouts = Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/LayoutName ";
        private const string Menu = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/";
        private const string RichHome = "UIRoot/UIForward/RichHomeView(Clone)/";
        private const string DesignInfo = "UIRoot/UIForward/DesignInfoView(Clone)/";
        private const string Comments = DesignInfo + "Content/RightContent/";
        private const string Search = "UIRoot/UIForward/SearchView(Clone)/Search/";
        private const string Main = "UIRoot/UIBack/MainView(Clone)/PlanBg/";
        private const string SelectType = "UIRoot/UIBack/SelectTypeView(Clone)/SelectView/";

        private readonly PlayerSession player;

        public BrowseJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void EstateHouseTypesDesignCommentsAndAnEmptySearch()
        {
            player.SignInBehindTheCheck("13914000001", "secret123");

            // A link at the foot of the home view opens its page outside the application.
            Assert.Contains("[url] http://homedesign.example/jc.html", player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/DownLine/AboutUs"));

            // 搜索户型: the first estate's house types, then another estate picked from the search box.
            player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/Background/SearchBtn/Button");
            string screen = player.WaitFor(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)[1]/LayoutName \"B户型\"");
            Assert.Contains(Layouts + "\"A户型\"", screen);
            player.Command("type " + Estates + "Search/InputFieldPanel/InputField 海珠");
            player.Command("click " + Estates + "Search/InputFieldPanel/InputField");
            // The search box lists only the estate that matches what was typed, once its reply is in.
            string matches = Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑/Name \"海珠新苑\"\n" + Estates + "ItemGroup/";
            player.WaitFor(matches);
            player.Click(Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑");
            screen = player.WaitFor(Layouts + "\"C户型\"");
            Assert.DoesNotContain(Layouts + "\"A户型\"", screen);
            player.Command("click " + Estates + "Close/Image");

            // 图库, and from its close the designs: one opens with its info; an empty comment is not sent.
            player.Command("click " + Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/ImageBtn/Button");
            player.WaitFor("/Button/Text \"卧室效果图\"");
            player.WaitUntilIdle();
            player.Command("click UIRoot/UIForward/PictureGallerysView(Clone)/Close/Image");
            player.WaitFor(RichHome + "Background/ExDesignPanel/Grid/HouseItemView/DName \"现代客厅\"");
            player.WaitUntilIdle();
            player.Command("click " + RichHome + "Background/ExDesignPanel/Grid/HouseItemView/Picture");
            player.WaitFor(Comments + "AllComment/CommentCountText \"全部评论(0)\"");
            player.WaitUntilIdle();
            player.Command("click " + Comments + "CommentInputField/SendComment/CommentButton");
            Assert.Contains(Comments + "AllComment/CommentCountText \"全部评论(0)\"", player.WaitUntilIdle());
            player.Command("type " + Comments + "CommentInputField/InputField 很好看");
            player.Command("click " + Comments + "CommentInputField/SendComment/CommentButton");
            screen = player.WaitFor(Comments + "AllComment/CommentCountText \"全部评论(1)\"");
            Assert.Contains("FirstCommentRoot/DesignInfoViewCommentItem(Clone)/CommentContent \"很好看\"", screen);

            // The search view, from the designs' close: an empty keyword lists every estate of the city.
            player.WaitUntilIdle();
            player.Command("click " + DesignInfo + "Bar/Close/Image");
            player.WaitUntilIdle();
            player.Command("click " + RichHome + "Background/Top/Mainclose/Image");
            player.WaitUntilIdle();
            player.Command("click " + Search + "InputField");
            screen = player.WaitFor(Search + "List/Background/Label2 \"南山雅居\"");
            Assert.Contains(Search + "List/Background/Label0 \"朝阳花园\"", screen);
        }

        [Fact]
        public void ADesignsPlanOpenedForDesignThenAHouseTypesFromTheNewPlanDialog()
        {
            player.SignInBehindTheCheck("13914000002", "secret123");

            // 样板间二's 进入 (under the pointer) opens it in a tab of its own; the tab closed, the home view is back.
            const string Room = "UIRoot/UIForward/NewRichHomeView(Clone)/Background/ModelRoomPanel/RoomsModelGrid/RoomsItemView1/";
            player.Click(Room + "RoomName");
            player.Click(Room + "Eject/EnterBtn/Button");
            player.WaitFor("TitleToggleGroup/SampleRoom/Label \"样板间二\"");
            player.WaitUntilIdle();
            player.Click("UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/SampleRoom/Close");

            // 搜索户型: a house type's 方案 lists its own works, A户型's one and not its estate's other.
            const string Works = "UIRoot/UITop/NewLayoutWorksView(Clone)/";
            player.Click("UIRoot/UIForward/NewRichHomeView(Clone)/Background/SearchBtn/Button");
            player.WaitFor(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)[1]/LayoutName");
            player.WaitUntilIdle();
            player.Click(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/Info/Button");
            Assert.DoesNotContain("NewWorksView(Clone)[1]", player.WaitFor(Works + "SupScrollView/Viewport/Content/NewWorksView(Clone)/WorkName \"北欧小居\""));
            player.Click(Works + "CloseBtn");
            player.Click(Estates + "Close/Image");

            // 体验 on a design of the home view opens its plan; the plan bar's + opens SelectTypeView, which a press on its
            // panel (its title) keeps and a press beside it closes.
            player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/Background/ExDesignPanel/Grid/DesignItemView0/ExperBtn/Button");
            player.WaitFor(Main + "HousePlans/Plan0/Text \"现代客厅\"");
            player.WaitUntilIdle();
            player.Command("click " + Main + "planAdd");
            player.Command("mouse 720 630");
            player.Command("press");
            player.Command("release");
            Assert.Contains(SelectType + "Search", player.Command("frames 30"));
            player.Command("mouse 5 5");
            player.Command("press");
            player.Command("release");
            Assert.DoesNotContain(SelectType, player.Command("frames 30"));

            // Its 搜索户型 lists the house types; 体验 on one (A户型) opens that house type's plan beside the first plan.
            SearchHouseTypes();
            player.Command("click " + Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/AddBtn");
            player.WaitFor(Main + "HousePlans/Plan1/Text \"A户型\"");

            // Another estate's C户型: 体验 opens its plan.
            player.WaitUntilIdle();
            SearchHouseTypes();
            player.Command("type " + Estates + "Search/InputFieldPanel/InputField 海珠");
            player.Command("click " + Estates + "Search/InputFieldPanel/InputField");
            player.WaitFor(Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑/Name");
            player.Click(Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑");
            player.WaitFor(Layouts + "\"C户型\"");
            player.WaitUntilIdle();
            player.Click(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/AddBtn");
            player.WaitFor(Main + "HousePlans/Plan2/Text \"C户型\"");
        }

        /// <summary>The plan bar's + and its 搜索户型: the first estate's house types, listed.</summary>
        private void SearchHouseTypes()
        {
            player.Command("click " + Main + "planAdd");
            player.Command("click " + SelectType + "Search");
            player.WaitFor(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)[1]/AddBtn");
            player.WaitUntilIdle();
        }
    }
}
