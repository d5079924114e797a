using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The drawing job from the Player: 开始设计 opens the design tab, walls are drawn with the mouse on the 2D plan, a door
    /// is dragged onto a wall and a flue into a room, a window on an outer wall goes to 3D with the rooms' lamps, the plan
    /// is saved, and it opens again after a new start.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class DrawJobTests : IDisposable
    {
        private const string DrawView = "UIRoot/UIBack/DrawView(Clone)/";
        private const string RoomArea = "RoomName(Clone)";
        private const string MiniView = "UIRoot/UIBack/MiniView(Clone)/displayPanel/";

        private readonly PlayerSession player;

        public DrawJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
        }

        [Fact]
        public void RoomSplitByAWallWithADoorIsSavedAndOpensAgainAsTwoRooms()
        {
            player.SignInBehindTheCheck("13921000001", "secret123");
            player.StartDesign();

            // A door where no wall is yet is refused.
            player.Command("point 1 0");
            Assert.Contains("没有墙体，不能放置门窗", player.Command("click " + DrawView + "Widget/Door"));

            // Four corners and back to the first close a room; a wall across splits it in two.
            player.Command("click " + DrawView + "Draw/Line");
            float whole = Assert.Single(Areas(Draw(0, 0, 4, 0, 4, 3, 0, 3, 0, 0)));
            Draw(2, 0, 2, 3);
            player.Command("press 1");
            float[] halves = Areas(player.Command("release 1"));
            Assert.Equal(2, halves.Length);
            Assert.True(halves.Sum() < whole && halves.All(area => area > whole / 3), string.Join(" ", halves));

            // Delete pressed while editing a room's custom name is for the field: the room stays on the plan with its panel.
            Draw(3, 1);
            player.Click("UIRoot/UIBack/RoomView/Type/Custom");
            string screen = player.Command("key Delete");
            Assert.Equal(halves, Areas(screen));
            Assert.Contains("UIRoot/UIBack/RoomView/Title/Text \"房间\"", screen);

            // A door dragged from the panel onto the bottom wall docks there and opens its panel.
            Assert.Contains("[input] UIRoot/UIBack/DoorwayView/Width/InputField \"900\"", Drop("Door", "1 0", "1 0.05"));

            // A 烟道 dragged from the panel into a room is a flue.
            Assert.Contains("UIRoot/UIBack/StructuralPartView/Title/Text \"烟道\"", Drop("Flue", "3 1.5", "3 1.5"));

            // A window on the left outer wall gets a fill light in 3D, and both rooms still get their lamps.
            Drop("Window", "0 1.5", "0.05 1.5");
            player.Command("click " + MiniView + "goDecorate");
            player.WaitFor(MiniView + "godraw");
            player.Command("frames 90");
            Assert.Equal(2, Regex.Matches(player.ListTheLamps(), Regex.Escape(PlayerSession.Lamps) + @"[^/]+/Name ""点光源""").Count);
            player.Command("click " + MiniView + "godraw");
            player.WaitFor(MiniView + "goDecorate");

            player.Command("click UIRoot/UIBack/ToolsView(Clone)/DownTools/Save");
            player.Command("frames 20");
            player.Command("type UIRoot/MessageBoxView/Input/InputField 两室");
            player.Command("click UIRoot/MessageBoxView/Action/True/TrueAct/Button");
            player.WaitUntilIdle();

            player.Restart();
            const string saved = "UIRoot/UIForward/NewRichHomeView(Clone)/Background/RecentDesignPanel/MyDesign/DesignGrid/SingleMyDesignView0/TipTxt/Text";
            player.WaitFor(saved + " \"两室\"");
            player.WaitUntilIdle();
            player.Command("click " + saved);
            Assert.Equal(halves, Areas(player.WaitFor(RoomArea)));
        }

        /// <summary>Clicks the plan's points one after another (x, z pairs) and gives back the screen after the last.</summary>
        private string Draw(params int[] points)
        {
            string screen = string.Empty;
            for (int i = 0; i < points.Length; i += 2)
            {
                player.Command("point " + points[i] + " " + points[i + 1]);
                player.Command("press");
                screen = player.Command("release");
            }
            return screen;
        }

        /// <summary>Drags the panel's widget from the plan's point at and drops it at the point to; gives back the screen.</summary>
        private string Drop(string widget, string at, string to)
        {
            player.Command("point " + at);
            player.Command("click " + DrawView + "Widget/" + widget);
            foreach (string step in new[] { "point " + to, "frames 5", "press", "release" })
                player.Command(step);
            return player.Command("frames 5");
        }

        private static float[] Areas(string screen)
        {
            return Regex.Matches(screen, Regex.Escape(RoomArea) + @"(\[\d+\])?/Area ""([\d.]+)m²").Select(match => float.Parse(match.Groups[2].Value)).ToArray();
        }
    }
}
