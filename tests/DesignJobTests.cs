using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The designs job through the Player's commands: designs saved from the design tab, listed in 我的方案, copied, moved
    /// to the recycle bin and restored, exported to a plan file that the Player opens with /o.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class DesignJobTests : IDisposable
    {
        private const string Tabs = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/";
        private const string Menu = Tabs + "MenuView/";
        private const string Tools = "UIRoot/UIBack/ToolsView(Clone)/DownTools/";
        private const string Box = "UIRoot/MessageBoxView/";
        private const string List = "UIRoot/UIForward/NewMyDesignView(Clone)/";
        private const string Rows = List + "SupScrollView/Viewport/Content/";
        private const string Bin = "UIRoot/UITop/NewRecycleBinView(Clone)/";

        private readonly PlayerSession player;
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".m3d");

        public DesignJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void SavedDesignsAreCopiedRecycledRestoredAndExportedToAFileThatOpens()
        {
            player.SignInBehindTheCheck("13917000001", "secret123");
            // A design work from the home page opens in the design tab; it is saved under a name, then saved as a copy.
            player.Command("click UIRoot/UIForward/NewRichHomeView(Clone)/Background/ExDesignPanel/Grid/DesignItemView0/ExperBtn/Button");
            player.WaitFor("RoomName(Clone) \"客厅\"");
            player.WaitUntilIdle();
            player.Command("click " + Tools + "Save");
            player.Command("frames 30");
            player.Command("type " + Box + "Input/InputField 客厅方案");
            player.Command("click " + Box + "Action/True/TrueAct/Button");
            player.WaitUntilIdle();
            player.Command("click " + Tools + "SaveAs");
            player.Command("frames 30");
            player.Command("click " + Box + "Action/True/TrueAct/Button");
            player.WaitUntilIdle();

            player.Command("click " + Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/MyDesignBtn/Button");
            string screen = player.WaitFor(Rows + "work-plan-1/PlanName/Text \"客厅方案\"");
            string copyId = Regex.Match(screen, Regex.Escape(Rows) + "([^/]+)/PlanName/Text \"客厅方案副本\"").Groups[1].Value;
            Assert.NotEmpty(copyId);
            player.WaitUntilIdle();
            // The design's tab and the designs' tab lie apart, each taking its own clicks.
            player.Click(Tabs + "PlanDesign/Label");
            player.WaitFor(Tools + "Save");
            player.Click(Tabs + "PlanList/Label");
            player.WaitFor(Rows + "work-plan-1/Copy");
            player.WaitUntilIdle();

            player.Command("click " + Rows + "work-plan-1/Copy");
            screen = player.WaitUntilIdle();
            Assert.Equal(2, Regex.Matches(screen, "/PlanName/Text \"客厅方案\"").Count);

            player.Command("click " + Rows + "work-plan-1/Delete");
            screen = player.WaitUntilIdle();
            Assert.DoesNotContain(Rows + "work-plan-1/", screen);
            player.Command("click " + List + "Bar/RecycleBin");
            player.WaitFor(Bin + "ImageList/ImageGrid/work-plan-1/Text \"客厅方案\"");
            player.WaitUntilIdle();
            player.Click(Bin + "ImageList/ImageGrid/work-plan-1/BackGroud");
            // 彻底删除 asks in its own words; closed, the design stays.
            Assert.Contains(Box + "Action/True/TrueAct/Button \"永久删除\"", player.Command("click " + Bin + "Bar/Delete"));
            player.Command("frames 30");
            player.Click(Box + "Close");
            player.WaitWhile(Box);
            player.Command("click " + Bin + "Bar/Restore");
            Assert.DoesNotContain(Bin + "ImageList/ImageGrid/work-plan-1/", player.WaitWhile(Bin + "ImageList/ImageGrid/work-plan-1/"));
            player.Command("click " + Bin + "Bar/Close");
            player.WaitFor(Rows + "work-plan-1/PlanName/Text \"客厅方案\"");
            // The list is read again as the bin closes: a new row takes a click once it has started, and none is taken while a view animates (UIManager.UIAnimation).
            player.WaitUntilIdle();

            player.Command("file " + file);
            player.Click(Rows + "work-plan-1/Export");
            player.WaitFor("导出成功！");
            // The copy saved last is open in the design tab: opening it again is refused.
            player.Command("click " + Rows + copyId + "/StartDesign");
            player.WaitFor("相同方案不需要重复打开");

            player.Restart("/o", file);
            screen = player.WaitFor("HousePlans/Plan0/Text \"客厅方案\"");
            Assert.Contains("RoomName(Clone) \"客厅\"", screen);
        }
    }
}
