using System;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Browsing from the home view and the menu's 图库, behind the expiry check: designs found by area and house type, an
    /// estate's house types, the home view shown again after a tab, a sample room, and plans opened for design (体验, the
    /// new plan dialog) with a house type's own works, found by a keyword.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class BrowseJobTests : IDisposable
    {
        private const string Estates = "UIRoot/UITop/NewEstatesView(Clone)/";
        private const string Layouts = Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/LayoutName ";
        private const string LayoutWorks = "UIRoot/UITop/NewLayoutWorksView(Clone)/";
        private const string Works = LayoutWorks + "SupScrollView/Viewport/Content/NewWorksView(Clone)/";
        private const string Tabs = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/";
        private const string Menu = Tabs + "MenuView/";
        private const string ModelRoom = "UIRoot/UIForward/NewRichHomeView(Clone)/Background/ModelRoomPanel/RoomsModelGrid/RoomsItemView0/RoomName \"样板间一\"";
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
        public void EstateHouseTypesThenTheHomeViewBackFromTheGalleryAndTheDesignTab()
        {
            player.SignInBehindTheCheck("13914000001", "secret123");

            // A link at the foot of the home view opens its page outside the application.
            Assert.Contains("[url] http://homedesign.example/about.html", player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/DownLine/AboutUs"));

            // 优秀设计's 更多 lists the designs; 面积 50-80㎡ lists C户型's (75㎡) alone, and then 房型 一居室, which no house type
            // has, none.
            const string Find = "UIRoot/UITop/NewFindDesignView(Clone)/";
            const string Found = Find + "SupScrollView/Viewport/Content/NewWorksView(Clone)";
            player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/Background/ExDesignPanel/EXDesignMore/Text");
            player.WaitFor(Found + "[3]/WorkName");
            player.Click(Find + "Filters/AreaDropBox/MainToggle");
            player.Click(Find + "Filters/AreaDropBox/List/ItemToggle(Clone)[1]");
            string found = player.WaitWhile(Found + "[1]/");
            Assert.Contains(Found + "/WorkName \"新中式书房\"", found);
            Assert.DoesNotContain(Found + "[1]/", found);
            player.Click(Find + "Filters/HouseTypeDropBox/MainToggle");
            player.Click(Find + "Filters/HouseTypeDropBox/List/ItemToggle(Clone)[1]");
            Assert.DoesNotContain(Found, player.WaitWhile(Found));
            player.Command("click " + Find + "Close");

            // 搜索户型: the first estate's house types, then another estate picked from the search box.
            player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/Background/SearchBtn/Button");
            string screen = player.WaitFor(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)[1]/LayoutName \"B户型\"");
            Assert.Contains(Layouts + "\"A户型\"", screen);
            Assert.DoesNotContain(Layouts + "\"A户型\"", PickTheSecondEstate());
            player.Command("click " + Estates + "Close/Image");

            // 图库's close, with no plan open, goes back to the home view, which lists its model rooms again. Closing the design
            // tab shows the tab left, 图库, and closing that last tab the home view again.
            player.Command("click " + Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/ImageBtn/Button");
            player.WaitFor("/Button/Text \"卧室效果图\"");
            player.WaitUntilIdle();
            player.Command("click UIRoot/UIForward/PictureGallerysView(Clone)/Close/Image");
            player.WaitFor(ModelRoom);
            player.StartDesign();
            Assert.DoesNotContain(ModelRoom, player.Screen);
            player.Command("click " + Tabs + "PlanDesign/Close");
            player.WaitFor("PictureGallerysView(Clone)");
            player.Command("click " + Tabs + "Gallery/Close");
            player.WaitFor(ModelRoom);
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

            // 搜索户型: a house type's 方案 lists its own works, A户型's one and not its estate's other; a keyword that it doesn't
            // hold lists none.
            player.Click("UIRoot/UIForward/NewRichHomeView(Clone)/Background/SearchBtn/Button");
            player.WaitFor(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)[1]/LayoutName");
            player.WaitUntilIdle();
            player.Click(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/Info/Button");
            Assert.DoesNotContain("NewWorksView(Clone)[1]", player.WaitFor(Works + "WorkName \"北欧小居\""));
            player.Command("type " + LayoutWorks + "SearchBar/SearchInputField 现代");
            player.Click(LayoutWorks + "SearchBar/SearchBtn");
            Assert.DoesNotContain(Works, player.WaitWhile(Works));
            player.Click(LayoutWorks + "CloseBtn");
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
            PickTheSecondEstate();
            player.WaitUntilIdle();
            player.Click(Estates + "ItemGroup/SupScrollView/Viewport/Content/LayoutItem(Clone)/AddBtn");
            player.WaitFor(Main + "HousePlans/Plan2/Text \"C户型\"");
        }

        /// <summary>
        /// 海珠 typed in the estates' search box, which lists only the estate that matches once its reply is in; that estate
        /// picked, its house types are listed. Returns the screen.
        /// </summary>
        private string PickTheSecondEstate()
        {
            player.Command("type " + Estates + "Search/InputFieldPanel/InputField 海珠");
            player.Command("click " + Estates + "Search/InputFieldPanel/InputField");
            player.WaitFor(Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑/Name \"海珠新苑\"\n" + Estates + "ItemGroup/");
            player.Click(Estates + "Search/InputFieldPanel/EstateItemGroups/海珠新苑");
            return player.WaitFor(Layouts + "\"C户型\"");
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
