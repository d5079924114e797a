using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The plan job: walls drawn into a new plan close into rooms, the plan is kept and submitted to the server
    /// stand-in, and opened again from it; and the rules of drawing that the job rests on.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class PlanJobTests
    {
        private const string Phone = "13900000000";

        private static bool sceneOpened;

        /// <summary>
        /// Once: the scene's objects that the plan's code looks up (described in Resources/Scene), the server's config
        /// synced as Driver syncs it, and an account registered and signed in.
        /// </summary>
        public PlanJobTests(PlanServerFixture server)
        {
            if (sceneOpened)
            {
                return;
            }
            sceneOpened = true;
            TestScene.Open();
            ConfigHelper.SyncWebConfig();
            PlanServerFixture.RunUntil(() => ConfigHelper.Category.DefaultGoods != null);

            APIHelper.ApplyAuthCode(Phone, 1, null);
            HTTPStatus? registered = null;
            UserHelper.Register("Planner", Phone, "secret123", server.AuthCode(Phone), status => registered = status);
            PlanServerFixture.RunUntil(() => registered.HasValue);
            Assert.Equal(HTTPStatus.OK, registered);
        }

        [Fact]
        public void DrawnRoomIsSubmittedAndOpenedAgainFromTheServer()
        {
            HousePlanInfo info = NewPlan();
            Vector2[] corners = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };
            Draw(corners.Select((corner, i) => new[] { corner, corners[(i + 1) % corners.Length] }).Append(new[] { new Vector2(2, 0), new Vector2(2, -2) }).ToArray());

            Room room = Assert.Single(HousePlanHelper.Plan.Rooms);
            Assert.Equal(5, room.VertexIds.Count);
            Assert.Equal(4, room.WallSurfaces.Count);
            Assert.Equal(6, HousePlanHelper.Plan.Walls.Count);
            Assert.Equal(5, HousePlanHelper.Plan.Walls.Count(HousePlanHelper.IsRoomWall));
            Assert.Equal(12f, HousePlanHelper.InnerArea(), 3);

            bool? submitted = null;
            HousePlanHelper.Submit(success => submitted = success);
            PlanServerFixture.RunUntil(() => submitted.HasValue);
            Assert.True(submitted);

            // Closed as the plan's tab closes it (its objects and its managers' entries go), then opened again as the
            // design list opens it, on a machine without the local copy: the plan comes from the server.
            HousePlan drawn = HousePlanHelper.Plan;
            UnityEngine.Object.Destroy(GlobalValue.PlanRoot.Find(info.Id).gameObject);
            ManagerHelper.RemovePlan(info.Id);
            Singleton<DataController>.Instance.CurPlanId = string.Empty;
            EngineLoop.RunFrame();
            StorageHelper.Delete("houseplan" + info.Id);
            bool synced = false;
            HousePlanHelper.Sync(info, () => synced = true);
            PlanServerFixture.RunUntil(() => synced);
            Singleton<DataController>.Instance.CheckInit(info.Id);
            HousePlanHelper.Load2DData();

            Assert.Equal(new[] { room.Id }, RoomManager.Instance.rooms[info.Id].Keys);
            Assert.Equal(drawn.Walls.Select(w => w.Id).OrderBy(id => id), WallManager.Instance.walls[info.Id].Keys.OrderBy(id => id));
            Assert.NotSame(drawn, HousePlanHelper.Plan);
            Room loaded = Assert.Single(HousePlanHelper.Plan.Rooms);
            Assert.Equal(room.Id, loaded.Id);
            Assert.Equal(room.VertexIds, loaded.VertexIds);
            Assert.Equal(room.WallSurfaces.Select(w => w.StartId + w.EndId), loaded.WallSurfaces.Select(w => w.StartId + w.EndId));
            Assert.Equal(drawn.Walls.Select(w => w.Id + w.StartId + w.EndId), HousePlanHelper.Plan.Walls.Select(w => w.Id + w.StartId + w.EndId));
            Assert.Equal(Sorted(corners.Append(new Vector2(2, 0))), Sorted(HousePlanHelper.GetRoomMeshV(loaded.Id)));
        }

        [Fact]
        public void WallsSplitWhereTheyCrossOrTouchAMiddleAndJoinWhereTheyOverlap()
        {
            NewPlan();
            Draw(new[] { new Vector2(0, 2), new Vector2(4, 2) }, new[] { new Vector2(2, 0), new Vector2(2, 4) });
            Assert.Equal(4, HousePlanHelper.Plan.Walls.Count);
            Assert.Equal(Sorted(new[] { new Vector2(0, 2), new Vector2(2, 0), new Vector2(2, 2), new Vector2(2, 4), new Vector2(4, 2) }), Sorted(VertexPositions()));
            Assert.True(HousePlanHelper.Plan.Walls.All(w => Ends(w).Contains(new Vector2(2, 2))));

            // A T-junction splits only the wall that is touched in its middle.
            NewPlan();
            Draw(new[] { new Vector2(0, 0), new Vector2(4, 0) }, new[] { new Vector2(2, 0), new Vector2(2, 3) });
            Assert.Equal(Sorted(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 3), new Vector2(4, 0) }), Sorted(VertexPositions()));
            Assert.Equal(3, HousePlanHelper.Plan.Walls.Count);
            Assert.Contains(HousePlanHelper.Plan.Walls, w => Ends(w).Contains(new Vector2(2, 3)) && Ends(w).Contains(new Vector2(2, 0)));

            // Walls that share an end split nothing.
            NewPlan();
            Draw(new[] { new Vector2(0, 0), new Vector2(4, 0) }, new[] { new Vector2(4, 0), new Vector2(4, 3) });
            Assert.Equal(2, HousePlanHelper.Plan.Walls.Count);
            Assert.Equal(3, HousePlanHelper.Plan.Vertexs.Count);

            // A wall drawn later along part of a wall lengthens it: no two walls lie over each other.
            NewPlan();
            Draw(new[] { new Vector2(0, 0), new Vector2(4, 0) });
            Draw(new[] { new Vector2(2, 0), new Vector2(6, 0) });
            Wall lengthened = Assert.Single(HousePlanHelper.Plan.Walls);
            Assert.Equal(Sorted(new[] { new Vector2(0, 0), new Vector2(6, 0) }), Sorted(Ends(lengthened)));
        }

        /// <summary>A new plan as GlobalFunc.NewPlan starts one: the plan's data, then its objects' parents in the scene.</summary>
        private static HousePlanInfo NewPlan()
        {
            HousePlanHelper.Create();
            Singleton<DataController>.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            EventDispatcher.TriggerEvent(MyEventType.CreatePlan, HousePlanHelper.PlanInfo.Id);
            return HousePlanHelper.PlanInfo;
        }

        /// <summary>Lines as the drawing tool hands them over: each added, then the plan generated from them when drawing ends.</summary>
        private static void Draw(params Vector2[][] lines)
        {
            foreach (Vector2[] line in lines)
            {
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(line[0], line[1]));
            }
            Singleton<DataGenerator>.Instance.Generate();
        }

        private static IEnumerable<Vector2> VertexPositions()
        {
            return HousePlanHelper.Plan.Vertexs.Select(v => (Vector2)v.Data);
        }

        private static Vector2[] Ends(Wall wall)
        {
            return new[] { HousePlanHelper.Plan.GetVertexData(wall.StartId), HousePlanHelper.Plan.GetVertexData(wall.EndId) };
        }

        private static IEnumerable<Vector2> Sorted(IEnumerable<Vector2> points)
        {
            return points.OrderBy(p => p.x).ThenBy(p => p.y);
        }
    }
}
