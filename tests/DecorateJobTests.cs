using System;
using System.Linq;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The decorating job from the Player: in a room drawn in 2D, a good of the 3D catalogue is commented on, a skirting is
    /// dropped on a wall and undone (清单 prices each, 明细 keeps a changed count), the catalogue's goods are dropped on the
    /// floor, one scaled and moved; a wall is painted and the paint undone, a good is replaced, another deleted and the
    /// delete undone, then shown close up (720); the ceiling gets a board and loses it by undo; 筛选 filters by colour and a
    /// category's second page comes with 下一页, as a user clicks and types.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public sealed class DecorateJobTests : IDisposable
    {
        private const string Sort = "UIRoot/UIBack/NewDecorateSortView(Clone)/";
        private const string Tools = "UIRoot/UIBack/ToolsView(Clone)/";
        private const string Control = "UIRoot/UIBack/DecorateControl/ObjectControl/";
        private const string Length = Control + "plane/scale/length/value";
        private const string Display = "UIRoot/UIBack/ModelDisplayView(Clone)/";
        private const string Comment = "UIRoot/UIBack/CommentView(Clone)/InfoPanel/";
        private const string Room = "UIRoot/UITop/DecorationListView(Clone)/ScrollView/Content/BottomBar/Scrollview/Grid/RoomItemOfDecorationList(Clone)/Title/";
        private const string Detail = "UIRoot/UITop/RoomDecoDetailView(Clone)/";
        private const string Goods = Detail + "BottomPanel/RoomDetails/ScrollView/Viewport/Content/JdPanel/";
        private const string Texture = "[input] UIRoot/UIBack/DecorateControl/TextureControl/Properties/Length/InputField";
        private readonly PlayerSession player;

        public DecorateJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void TwoGoodsAFloorAndAWallPaintDroppedInADrawnRoomOneReplacedTheOtherDeletedAndTheDeleteUndone()
        {
            player.SignInBehindTheCheck("13915000001", "secret123");
            player.StartDesign();

            // With no room drawn yet the catalogue stays shut.
            player.Command("click UIRoot/UIBack/MainView(Clone)/MenuBg/DecorateMenu/hard");
            Assert.DoesNotContain(Sort, player.Command("frames 30"));

            // An 8 by 6 room drawn from two corners, the tool put down with the right button; 硬装 goes to 3D.
            player.Command("click UIRoot/UIBack/DrawView(Clone)/Draw/Room");
            foreach (string step in new[] { "point 0 0", "press", "release", "point 8 6", "frames 2", "press", "release", "press 1", "release 1" })
                player.Command(step);
            player.WaitFor("面积: 48.00㎡");
            player.Command("click UIRoot/UIBack/MainView(Clone)/MenuBg/DecorateMenu/hard");
            string catalogue = player.WaitFor(Sort + "supScrollView/Viewport/Content/1/Name");
            Assert.Contains("\"布艺三人沙发\"", catalogue);
            Assert.Contains("\"皮质三人沙发\"", catalogue);
            // The mask that covers the views while the camera goes to 3D goes away.
            player.Command("frames 150");
            // A good's comment, from the button that shows as the mouse comes over it: refused empty, sent with text.
            player.Command("mouse 70 690");
            player.Click(Sort + "supScrollView/Viewport/Content/0/CommentBtn");
            player.WaitFor(Comment + "TitleTxt \"评价：布艺三人沙发\"");
            player.WaitUntilIdle();
            Assert.Contains("评论内容不能为空", player.Command("click " + Comment + "SubmitBtn"));
            player.Command("type " + Comment + "InputField 坐着很舒服");
            player.Click(Comment + "SubmitBtn");
            Assert.DoesNotContain(Comment, player.WaitWhile(Comment));

            // The oak skirting dropped on the far wall takes the room's own skirting's place: saved (named at the first
            // save), 清单 prices the room at the oak skirting's ¥35.00; undone and saved again, at nothing.
            player.Command("click " + Sort + "FirstMenu/1_16");
            player.WaitFor("\"黑色踢脚线\"");
            Drop(800, 620);
            player.Click(Tools + "DownTools/Save");
            // 确认, clicked again while the name's box still comes in and drops the click.
            player.WaitFor("UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            for (int i = 0; i < 10 && player.Screen.Contains("UIRoot/MessageBoxView/Action/True/TrueAct/Button"); i++)
            {
                player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
                player.Command("frames 30");
            }
            Listed("¥35.00");
            player.Command("click " + Tools + "DownTools/Undo");
            player.Command("frames 60");
            player.Click(Tools + "DownTools/Save");
            Listed("¥0.00");
            // 明细: a count changed to 2 and saved is read back when it opens again; 关闭 takes its click with 16 rows.
            player.Click(Tools + "UpTools/Menus/DecoList");
            OpenDetail();
            player.Command("type " + Goods + "Content/InfoItem(Clone)/CountInput 2");
            player.Click(Detail + "Top/Edit");
            player.WaitUntilIdle();
            player.Click(Detail + "Title/Close");
            Assert.Contains(Goods + "Content/InfoItem(Clone)/CountInput \"2\"", OpenDetail());
            for (int rows = player.Screen.Split('\n').Count(l => l.StartsWith("[input] " + Goods + "Content/") && l.Contains("/CountInput ")); rows < 16; rows++)
                player.Click(Goods + "JdAddNewItem/Button");
            player.Click(Detail + "Title/Close");
            player.WaitWhile(Detail);
            player.Command("click UIRoot/UITop/DecorationListView(Clone)/Close");
            player.WaitWhile("DecorationListView");
            player.Command("click " + Sort + "FirstMenu/1_11");
            player.WaitFor("\"皮质三人沙发\"");

            // Dropped on the ground before the room's near wall, outside every room, the fabric sofa is placed nowhere.
            Drop(960, 200);
            Assert.DoesNotContain(Control, player.Screen);

            // The fabric sofa, then the table after its category, land where they are dropped.
            Drop(888, 542);
            Assert.Equal("210cm", SelectedLength(888, 542));
            // The more panel's scale handle dragged to the left makes the sofa 0.7 times as large.
            foreach (string step in new[] { "mouse 823 383", "frames 2", "press", "mouse 811 383", "mouse 799 383", "mouse 787 383", "mouse 775 383", "mouse 763 383", "release" })
                player.Command(step);
            Assert.Equal("147cm", Shown(player.Command("frames 30")));
            // Pressed and dragged to the left, the selected sofa goes there: a press where it stood finds the floor.
            foreach (string step in new[] { "mouse 888 542", "frames 5", "press", "frames 2" })
                player.Command(step);
            for (int x = 874; x >= 720; x -= 14)
                player.Command("mouse " + x + " 542");
            player.Command("release");
            Select(888, 542);
            Assert.Contains(Texture, player.Screen);
            player.Command("click " + Sort + "FirstMenu/1_12");
            player.WaitFor("\"实木餐桌\"");
            Drop(1103, 542);
            Assert.Equal("140cm", SelectedLength(1103, 542));
            // The oak boards (1200 mm long) dropped on the floor, which undo gives its own boards (900 mm) back.
            player.Command("click " + Sort + "FirstMenu/1_13");
            player.WaitFor("\"橡木地板\"");
            DropOnSurfaceAndUndo(960, 516, "1200", "900");

            // The beige paint dropped on the far wall's face: selected, the wall's material panel shows the paint's size;
            // undo gives the wall its own paint back (the selection clicked off, then on again).
            player.Command("click " + Sort + "FirstMenu/1_14");
            player.WaitFor("\"米黄乳胶漆\"");
            DropOnSurfaceAndUndo(800, 620, "500", "1000");

            // The sofa replaced by the similar leather one from 替换, clicked once the catalogue has slid away (a click while
            // a view slides is dropped); the old sofa's control goes, and the leather one (220cm) comes selected in its place
            // at the 0.7 times that the sofa had.
            Select(720, 542);
            if (!player.Screen.Contains(Control + "button/replace"))
                Select(720, 542);
            player.Command("click " + Control + "button/replace");
            player.WaitFor("JoinGoodsItem(Clone)/Name \"皮质三人沙\"");
            for (int i = 0; i < 20 && player.Screen.Contains(Sort); i++)
                player.Command("frames 10");
            Assert.DoesNotContain(Control, player.Command("click UIRoot/UIBack/ReplaceGoodsView(Clone)/SupScrollView/Viewport/Content/JoinGoodsItem(Clone)"));
            player.WaitFor(Control + "button/more");
            player.Command("click " + Control + "button/more");
            Assert.Equal("154cm", Shown(player.Command("frames 40")));

            // The table deleted with the Delete key, and back with the undo button.
            Select(1103, 542);
            player.Command("key Delete");
            Assert.DoesNotContain(Control, player.Command("frames 60"));
            player.Command("click UIRoot/UIBack/ToolsView(Clone)/DownTools/Undo");
            player.Command("frames 120");
            Assert.Equal("140cm", SelectedLength(1103, 542));
            // The leather sofa deleted next: the redo button then has nothing to redo, and the table stays.
            Assert.Equal("154cm", SelectedLength(720, 542));
            player.Command("key Delete");
            player.Command("click UIRoot/UIBack/ToolsView(Clone)/DownTools/Redo");
            player.Command("frames 60");
            Assert.Equal("140cm", SelectedLength(1103, 542));

            // One-key decorate opens the design works (方案搭配), whose first one is named under the pointer.
            player.Command("click UIRoot/UIBack/MiniView(Clone)/displayPanel/onekey");
            player.Command("frames 60");
            player.Command("click " + Sort + "suitSupScrollView/Viewport/Content/PlaneItem(Clone)");
            player.WaitFor("suitSupScrollView/Viewport/Content/PlaneItem(Clone)/Text \"现代客厅\"");

            // 720 on the selected table (a press on it while selected clicks it off) shows it close up with its details;
            // closed, the 3D view's tools come back.
            Select(1103, 542);
            if (!player.Screen.Contains(Control))
                Select(1103, 542);
            player.Click(Control + "button/720");
            player.WaitFor(Display + "close");
            player.Command("click " + Display + "prompt");
            player.WaitFor(Display + "infoPanel/infoText \"该模型作者不愿意共享其模型");
            player.Command("click " + Display + "close");
            player.WaitFor("UIRoot/UIBack/MiniView(Clone)/displayPanel/onekey");
            Assert.DoesNotContain(Display, player.Screen);

            // The gypsum board dropped on the ceiling, seen from below (仰视): selected, the ceiling's material panel shows the
            // board's size; undo gives the ceiling its own back. 硬装 is clicked again while the mask of the camera's way back
            // to 3D takes the click.
            for (int i = 0; i < 10 && player.Command("click UIRoot/UIBack/MainView(Clone)/MenuBg/DecorateMenu/hard").Contains("nothing took"); i++)
                player.Command("frames 30");
            // 吊顶, clicked again while the catalogue still slides in and drops the click.
            for (int i = 0; i < 10 && !player.Screen.Contains("\"石膏板吊顶\""); i++)
            {
                player.Command("click " + Sort + "FirstMenu/1_15");
                player.Command("frames 30");
            }
            player.WaitFor("\"石膏板吊顶\"");
            player.Click("UIRoot/UIBack/CameraNavView(Clone)/view/BottomView");
            DropOnSurfaceAndUndo(960, 560, "600", "1000");

            // 筛选 (once its panel has slid open): its colour 原木色, confirmed, leaves the leather sofa alone of the two.
            player.Click(Sort + "FirstMenu/1_11");
            player.WaitFor(Sort + "supScrollView/Viewport/Content/1/Name \"皮质三人沙发\"");
            player.Click(Sort + "Title/ClassificationToggle");
            player.Command("frames 20");
            player.Click(Sort + "ClassificationView/ScrollView/Viewport/Content/ItemTableView(Clone)/table/tableToggle(Clone)[1]");
            player.Click(Sort + "ClassificationView/sureBtn");
            Assert.DoesNotContain("\"布艺三人沙发\"", player.WaitFor(Sort + "supScrollView/Viewport/Content/0/Name \"皮质三人沙发\""));

            // 桌子, chosen once 筛选's panel has closed (which lifts the filter), holds more than a page of goods: 下一页 brings the
            // second page.
            player.WaitWhile(Sort + "ClassificationView/sureBtn");
            player.Click(Sort + "FirstMenu/1_12");
            player.WaitFor("\"实木餐桌\"");
            player.Click(Sort + "downPageBtn");
            player.WaitFor(Sort + "supScrollView/Viewport/Content/16/Name \"边桌\"");
        }

        /// <summary>Opens 明细 of the room that 清单 lists, once its list is in; returns the screen.</summary>
        private string OpenDetail()
        {
            player.WaitFor(Room + "DetailButton");
            player.WaitUntilIdle();
            player.Click(Room + "DetailButton");
            player.WaitFor(Goods + "Content/InfoItem(Clone)/CountInput");
            return player.WaitUntilIdle();
        }

        /// <summary>The first good listed, clicked and put down at the screen point over the floor.</summary>
        private void Drop(int x, int y)
        {
            player.Click(Sort + "supScrollView/Viewport/Content/0");
            player.Command("frames 5");
            Select(x, y);
            player.Command("frames 90");
        }

        /// <summary>
        /// The first good listed dropped on the surface at the screen point: selected, its material panel shows the good's
        /// length; undone, the surface's own (the selection clicked off, then on again).
        /// </summary>
        private void DropOnSurfaceAndUndo(int x, int y, string length, string ownLength)
        {
            Drop(x, y);
            Select(x, y);
            Assert.Equal(length, Shown(player.Command("frames 10"), Texture));
            player.Command("click UIRoot/UIBack/ToolsView(Clone)/DownTools/Undo");
            player.Command("frames 120");
            Select(x, y);
            Select(x, y);
            Assert.Equal(ownLength, Shown(player.Command("frames 10"), Texture));
        }

        /// <summary>清单, once the save is done, shows the plan's total price; closed, it goes.</summary>
        private void Listed(string price)
        {
            player.WaitUntilIdle();
            player.Click(Tools + "UpTools/Menus/DecoList");
            player.WaitFor("DecorationListView(Clone)/ScrollView/Content/TopBar/Price/TotalPrice \"" + price + "\"");
            player.WaitUntilIdle();
            player.Command("click UIRoot/UITop/DecorationListView(Clone)/Close");
            player.WaitWhile("DecorationListView");
        }

        private void Select(int x, int y)
        {
            foreach (string step in new[] { "mouse " + x + " " + y, "frames 5", "press", "frames 2", "release", "frames 30" })
                player.Command(step);
        }

        /// <summary>The length that the selected good's control shows in its more panel.</summary>
        private string SelectedLength(int x, int y)
        {
            Select(x, y);
            player.Command("click " + Control + "button/more");
            return Shown(player.Command("frames 40"));
        }

        private static string Shown(string screen, string path = Length)
        {
            string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(path + " "));
            Assert.True(line != null, "no length shown:\n" + screen);
            return line.Substring(path.Length + 1).Trim('"');
        }
    }
}
