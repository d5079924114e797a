using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Lights and cameras from the Player: two rooms drawn on the plan, with a door, get their lamps, which the light
    /// manager lists; one's intensity is changed in the lighting panel, a virtual light is dropped in, the views switch
    /// from 2D to the bird view and back, and the saved plan opens again with the changed lamp and the virtual light;
    /// the lamp is deleted, and the walking and layout views frame the plan as the bird view does.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class LightCameraPlayerTests : IDisposable
    {
        private const string MiniView = "UIRoot/UIBack/MiniView(Clone)/displayPanel/";
        private const string LightManager = "UIRoot/UIBack/PictureAdjustView(Clone)/LightManageView(Clone)/BottomPanel/";
        private const string Lights = PlayerSession.Lamps;
        private static readonly string VirtualLight = Regex.Escape(LightManager) + @"VirScrollView/Viewport/Content/[^/]+/Name ""点光源""";
        private const string Intensity = "UIRoot/UIBack/DecorateControl/LightingControl/Intensity/InputField";

        private readonly PlayerSession player;

        public LightCameraPlayerTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void LampIntensityChangedInThePanelStaysInTheSavedPlan()
        {
            player.SignInBehindTheCheck("13916000001", "secret123");
            player.StartDesign();

            // The bird view needs a room to look at.
            Assert.Contains("方案中没有房间，不能装修", player.Command("click " + MiniView + "goDecorate"));

            // Two rooms, a wall across one, and a door in the bottom wall: each room gets its lamp in 3D.
            player.Command("click UIRoot/UIBack/DrawView(Clone)/Draw/Line");
            foreach (string point in new[] { "0 0", "4 0", "4 3", "0 3", "0 0", "2 0", "2 3" })
            {
                player.Command("point " + point);
                player.Command("press");
                player.Command("release");
            }
            player.Command("press 1");
            player.Command("release 1");
            player.Command("point 1 0");
            player.Command("click UIRoot/UIBack/DrawView(Clone)/Widget/Door");
            player.Command("point 1 0.05");
            player.Command("frames 5");
            player.Command("press");
            player.Command("release");

            string lamp = OpenTheLamp();
            player.Command("type " + Intensity + " 3.5");
            Assert.Contains(Intensity + " \"3.5\"", player.Command("frames 10"));

            // A virtual point light dragged from 虚拟灯光 into the view is listed beside the lamps.
            player.Command("click " + LightManager + "TopToggleList/VirLightToggle");
            player.Command("click " + LightManager + "VirScrollView/0");
            player.Command("mouse 960 540");
            player.Command("frames 5");
            player.Command("press");
            player.Command("release");
            Assert.Matches(VirtualLight, player.WaitFor(LightManager + "VirScrollView/Viewport/Content/"));

            player.Command("click " + MiniView + "godraw");
            player.WaitFor(MiniView + "goDecorate");
            player.Command("click UIRoot/UIBack/ToolsView(Clone)/DownTools/Save");
            player.Command("frames 20");
            player.Command("type UIRoot/MessageBoxView/Input/InputField 灯光");
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            player.WaitUntilIdle();

            player.Restart();
            const string saved = "UIRoot/UIForward/NewRichHomeView(Clone)/Background/RecentDesignPanel/MyDesign/DesignGrid/SingleMyDesignView0/TipTxt/Text";
            player.WaitFor(saved + " \"灯光\"");
            player.WaitUntilIdle();
            player.Command("click " + saved);
            player.WaitFor("RoomName(Clone)/Area");
            Assert.Equal(lamp, OpenTheLamp());
            Assert.Contains(Intensity + " \"3.5\"", player.Screen);
            Assert.Matches(VirtualLight, player.Screen);

            // The picked lamp deleted: the plan keeps no lighting for it, so the light manager lists the other alone.
            player.Command("key Delete");
            Assert.Single(Regex.Matches(player.Command("frames 30"), Regex.Escape(Lights) + @"[^/]+/Name ""点光源"""));
            Assert.DoesNotContain(Lights + lamp, player.Screen);

            // The walking view (漫游 of the nav view) stands a metre short of the centre of the larger room (the first
            // of the two of a size), looking at it; the bird view stays behind it.
            player.Command("click UIRoot/UIBack/CameraNavView(Clone)/view/RoamingView");
            player.Command("frames 10");
            Assert.Contains("camera Main/CameraControl/RoamingView/Camera at (3.0, 1.6, 0.5) looking (0.0, 0.0, 1.0)", Cameras());
            // Back to 2D, the layout camera eases in over the layout's centre and looks straight down on it.
            player.Command("click " + MiniView + "godraw");
            player.Command("frames 90");
            string[] cameras = Cameras();
            Assert.Contains("camera Main/CameraControl/LayoutView at (2.0, 20.0, 1.5) looking (0.0, -1.0, 0.0)", cameras);
            Assert.DoesNotContain(cameras, camera => camera.Contains("RoamingView"));
        }

        /// <summary>
        /// Goes to the bird view, which frames the plan, opens the light manager from the picture settings, finds the two
        /// rooms' lamps listed and picks the first, which opens its lighting panel; gives back the lamp's id.
        /// </summary>
        private string OpenTheLamp()
        {
            player.Command("click " + MiniView + "goDecorate");
            player.WaitFor(MiniView + "godraw");
            // The switch masks the UI until the camera has come round. The bird camera keeps its pitch (45°) and looks at
            // the 4 x 3 layout's centre, half a storey up, from twice its half diagonal plus a tenth: 2.5 * 1.1 * 2.
            player.Command("frames 90");
            Assert.Equal(new[] { "camera Main/CameraControl/BirdView/Camera at (2.0, 5.3, -2.4) looking (0.0, -0.7, 0.7)" }, Cameras());
            MatchCollection lamps = Regex.Matches(player.ListTheLamps(), Regex.Escape(Lights) + @"([^/]+)/Name ""点光源""");
            Assert.Equal(2, lamps.Count);
            string lamp = lamps[0].Groups[1].Value;
            player.Command("click " + Lights + lamp + "/Name");
            player.WaitFor(Intensity);
            return lamp;
        }

        /// <summary>The cameras that view the scene, where each stands and looks, as the Player tells them.</summary>
        private string[] Cameras()
        {
            return Array.FindAll(player.Command("cameras").Split('\n'), line => line.StartsWith("camera "));
        }
    }
}
