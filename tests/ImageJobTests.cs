using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The images job from the Player: on a drawn room in 3D two pictures are captured, named and uploaded, both are seen in
    /// the design's photo editor and one is deleted; the panorama is shared, refused with an empty phone, then sent to one; a
    /// video is recorded along a route of two points.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class ImageJobTests : IDisposable
    {
        private const string Menu = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/";
        private const string Tools = "UIRoot/UIBack/ToolsView(Clone)/UpTools/";
        private const string Capture = "UIRoot/UIForward/CaptureEditorView(Clone)/Tools/";
        private const string Editor = "UIRoot/UIForward/PhotoEditorView(Clone)/Panel/";
        private const string Share = "UIRoot/UITop/PanoramaTipsView(Clone)/";
        private const string Plan = "UIRoot/UITop/EditPlanView(Clone)/";
        private const string Sorting = "UIRoot/UITop/ThumbSortingView(Clone)/";
        private const string Record = "UIRoot/UIBack/RecordVideoView(Clone)/";

        private readonly PlanServerFixture server;
        private readonly PlayerSession player;

        public ImageJobTests(PlanServerFixture server)
        {
            this.server = server;
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void TwoCapturesAreSeenInThePhotoEditorOneIsDeletedAndThePanoramaIsShared()
        {
            player.SignInBehindTheCheck("13918000001", "secret123");
            player.StartDesign();
            player.Command("click UIRoot/UIBack/DrawView(Clone)/Draw/Line");
            foreach (string point in new[] { "0 0", "4 0", "4 3", "0 3", "0 0" })
            {
                player.Command("point " + point);
                player.Command("press");
                player.Command("release");
            }
            player.Command("key Escape");
            player.Command("click UIRoot/UIBack/MiniView(Clone)/displayPanel/goDecorate");
            player.Command("frames 30");
            player.Command("key Alpha2");

            // The first picture saves the new plan under its name before it is uploaded.
            CapturePicture("客厅一角");
            player.Command("type UIRoot/MessageBoxView/Input/InputField 两室");
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            player.Command("frames 60");
            Assert.DoesNotContain("CaptureEditorView", player.WaitUntilIdle());
            CapturePicture("窗边");
            Assert.DoesNotContain("CaptureEditorView", player.WaitUntilIdle());

            player.Command("click " + Tools + "More/Switch");
            player.Command("click " + Tools + "More/Items/Panorama");
            player.WaitFor(Share + "startPanel/sendMessBtn");
            player.WaitUntilIdle();
            // Its link, which its QR code carries too, is the panorama's full address on the server.
            Assert.Contains("[url] " + server.Url + "Files/", player.Click(Share + "startPanel/openWebBtn"));
            player.Command("click " + Share + "startPanel/sendMessBtn");
            player.Command("click " + Share + "sendMessPanel/Action/sendBtn");
            player.WaitFor("UIRoot/InfoTipsView/Waiting/Text \"The phone number is empty.\"");
            Assert.Contains(Share + "sendMessPanel/Action/sendBtn", player.WaitUntilIdle());
            player.Command("type " + Share + "sendMessPanel/accountInput/InputField 13918000002");
            player.Command("click " + Share + "sendMessPanel/Period/weekToggle");
            player.Command("click " + Share + "sendMessPanel/Action/sendBtn");
            Assert.DoesNotContain(Share, player.WaitUntilIdle());

            // 录像: a new route can't be exported while it is empty; with two points drawn on the floor, its recording runs
            // along it into the chosen folder, ends at its last point and opens the folder; closing goes back to the design.
            string folder = Directory.CreateTempSubdirectory("video").FullName;
            Click(Tools + "More/Items/VideoRecord");
            string route = Record + "VideoPlanPanel/PlanGroup/ItemPlan(Clone)/";
            Assert.Contains(route + "PlanName \"新路线\"", Click(Record + "VideoPlanPanel/CreateBtn"));
            Assert.Contains("请输入内容", Click(route + "OutBtn"));
            foreach (string step in new[] { "mouse 960 540", "press", "release", "mouse 960 420", "press", "release" })
                player.Command(step);
            Click(route + "OutBtn");
            player.Command("file " + folder);
            Assert.Contains(Record + "RecordVideoPanel/PathPanel/Pathtxt \"" + folder + "\"", Click(Record + "RecordVideoPanel/PathPanel/BrowseBtn"));
            Assert.Contains(Record + "EndRecordBtn \"结束录制\"", Click(Record + "RecordVideoPanel/RecordBtn"));
            player.WaitFor(Record + "RecordVideoPanel/RecordBtn \"开始录制\"");
            Assert.Contains("[open] " + folder + "/", player.Errors);
            string[] video = File.ReadAllLines(Assert.Single(Directory.GetFiles(folder)));
            Assert.Equal("size 1920x1080 format NORMAL", video[0]);
            Assert.True(video.Length > 10, string.Join("\n", video));
            Directory.Delete(folder, true);
            Click(Record + "Title/Close");
            player.WaitFor(Tools + "Menus/Capture");

            // The design's pictures in the photo editor, from 我的方案.
            Click(Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/MyDesignBtn/Button");
            string designs = player.WaitFor("/PlanName/Text \"两室\"");
            string item = Regex.Match(designs, @"(\S+)/PlanName/Text ""两室""").Groups[1].Value;
            player.WaitUntilIdle();

            // 方案信息: the first picture's description changed, the second dragged before it in 排序 and the order sent.
            player.Command("click " + item + "/Know");
            player.WaitFor(Plan + "PictureDescription/Field \"客厅一角\"");
            player.Command("type " + Plan + "PictureDescription/Field 客厅全景");
            player.Command("click " + Plan + "Bar/Sort");
            player.WaitFor(Sorting + "TextureGroup/1/Thumb");
            player.Command("frames 30");
            foreach (string step in new[] { "mouse 750 701", "press", "frames 2", "mouse 560 701", "frames 2", "mouse 300 701", "frames 2", "release", "frames 30" })
                player.Command(step);
            player.Command("click " + Sorting + "Bar/Close");
            Assert.Contains(Plan + "PictureDescription/Field \"窗边\"", player.WaitUntilIdle());
            player.Command("click " + Plan + "Bar/Close");
            player.Command("frames 30");

            player.Command("click " + item + "/Pic");
            player.WaitFor(Editor + "Tools/delete/Button");
            Assert.Contains(Editor + "Tools/descript/InputField \"窗边\"", player.Command("frames 30"));
            player.Command("click " + Editor + "TurnEffectPicRight");
            Assert.Contains(Editor + "Tools/descript/InputField \"客厅全景\"", player.Command("frames 60"));
            // The deleted picture gives its place to the next one, the panorama.
            player.Command("click " + Editor + "Tools/delete/Button");
            Assert.Contains(Editor + "Tools/descript/InputField \"\"", player.WaitUntilIdle());
        }

        /// <summary>Clicks once the camera switch's mask over the UI is gone; the click must be taken.</summary>
        private string Click(string path)
        {
            string screen = player.Command("click " + path);
            for (int i = 0; i < 20 && screen.Contains("UIRoot/uiMask is over it"); i++)
            {
                player.Command("frames 30");
                screen = player.Command("click " + path);
            }
            Assert.DoesNotContain("nothing took", screen);
            return screen;
        }

        private void CapturePicture(string description)
        {
            player.Command("click " + Tools + "Menus/Capture");
            player.WaitFor(Capture + "save/Button");
            player.Command("type " + Capture + "descript/InputField " + description);
            player.Command("click " + Capture + "save/Button");
            player.Command("frames 20");
        }
    }
}
