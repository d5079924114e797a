using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The decoration job: goods and materials chosen from the catalogue are dropped into a room of the plan, as the
    /// program joins its parts (PlansManager, HomePlan, DecorateManager, DecoratePlan, the items, the commands), and
    /// land in the plan's decorate list; undo and redo take them out and back; furniture stays inside the walls.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class DecorationJobTests : IDisposable
    {
        /// <summary>Downloaded bundles are kept in the cache: a new one for each test, so none is left from before.</summary>
        private readonly string cache = Directory.CreateTempSubdirectory("cache").FullName;

        public void Dispose()
        {
            Directory.Delete(cache, true);
        }

        [Fact]
        public void GoodsDroppedOnTheFloorLandInTheRoomAndUndoAndRedoTakeThemOutAndBack()
        {
            Lanvafen.MelvoVio.Models.Room room = OpenOneRoomPlan();

            Goods placed = DropSofa(new Vector3(2.5f, 0, 1.5f));

            // In the room's list, at the drop point: the stored position is the room-relative one that brings the
            // model back there; and so in the plan as Submit sends it.
            Assert.Equal("101", placed.GoodsId);
            Assert.Equal(room.Id, placed.RoomId);
            Assert.Equal(placed, Assert.Single(HousePlanHelper.DecorateList(room.Id)));
            GameObject model = Model(placed);
            Assert.Equal(new Vector3(2.5f, 0, 1.5f), model.transform.position);
            Assert.Equal(model.transform.position, Common.CurPlan.decoratemanager.FindAItem(placed.Id).CaculateRealPos(placed.Position));
            Goods sent = Assert.Single(JsonMapper.ToObject<HousePlan>(JsonMapper.ToJson(HousePlanHelper.Plan)).DecorateList);
            Assert.Equal((placed.Id, placed.GoodsId, placed.RoomId, (Vector3)placed.Position), (sent.Id, sent.GoodsId, sent.RoomId, (Vector3)sent.Position));

            // The menu's undo and redo.
            EventDispatcher.TriggerEvent(MyEventType.Undo);
            EngineLoop.RunFrames(2);
            Assert.Empty(HousePlanHelper.Plan.DecorateList);
            Assert.False(model);

            EventDispatcher.TriggerEvent(MyEventType.Redo);
            PlanServerFixture.RunUntil(() => HousePlanHelper.Plan.DecorateList.Count == 1);
            Goods restored = Assert.Single(HousePlanHelper.Plan.DecorateList);
            Assert.Equal(placed.Id, restored.Id);
            Assert.Equal(room.Id, restored.RoomId);
            Assert.Equal(new Vector3(2.5f, 0, 1.5f), Model(restored).transform.position);
        }

        [Fact]
        public void GoodsDroppedAgainstAWallAreKeptInsideTheRoom()
        {
            Lanvafen.MelvoVio.Models.Room room = OpenOneRoomPlan();

            // The sofa is 2.1 wide; dropped 0.5 from the left wall's line it would stick through the wall.
            GameObject model = Model(DropSofa(new Vector3(0.5f, 0, 1.5f)));

            float innerLeft = Common.CurPlan.roomsmanager.FindRoom(room.Id).InSides.Min(side => Mathf.Min(side.vertex1.x, side.vertex2.x));
            Assert.True(innerLeft > 0);
            Assert.Equal(innerLeft + 1.05f, model.transform.position.x, 3);
            Assert.Equal(1.5f, model.transform.position.z, 3);
        }

        [Fact]
        public void MaterialsDroppedOnAWallAndOnTheFloorCoverThemAndUndoAndRedoTakeThemOutAndBack()
        {
            Lanvafen.MelvoVio.Models.Room room = OpenOneRoomPlan();

            // Paint's drag ends over the left wall: the ray runs from the room's middle to the wall. It covers the
            // left wall's face in the room.
            Goods paint = Drop(CatalogueGoods(201, "白色乳胶漆", "QM", 1, "paint.bundle", new Vector3(100, 100, 1)), new Ray(new Vector3(2, 1.4f, 1.5f), Vector3.left));
            Wall leftWall = room.WallSurfaces.Single(w => HousePlanHelper.Plan.GetVertexData(w.StartId).x == 0 && HousePlanHelper.Plan.GetVertexData(w.EndId).x == 0);
            Assert.Equal(leftWall.Id, paint.AttachId);
            Assert.Equal(room.Id, paint.RoomId);
            XM.Room room3D = Common.CurPlan.roomsmanager.FindRoom(room.Id);
            Assert.Equal(new Color(0.9f, 0.85f, 0.7f, 1), room3D.WallFaces.Single(f => f.wallid == leftWall.Id).faceobj.GetComponent<Renderer>().sharedMaterial.color);

            // Oak boards on the floor.
            Goods oak = Drop(CatalogueGoods(202, "橡木地板", "DM", 1, "oak.bundle", new Vector3(90, 15, 1)), new Ray(new Vector3(2, 5, 1.5f), Vector3.down), 2);
            Assert.Equal(room.Id, oak.RoomId);
            Assert.Equal(new Color(0.6f, 0.4f, 0.2f, 1), room3D.mfloor.mfloor.GetComponent<Renderer>().sharedMaterial.color);

            EventDispatcher.TriggerEvent(MyEventType.Undo);
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { paint.Id }, HousePlanHelper.Plan.DecorateList.Select(goods => goods.Id));
            EventDispatcher.TriggerEvent(MyEventType.Undo);
            EngineLoop.RunFrames(2);
            Assert.Empty(HousePlanHelper.Plan.DecorateList);

            EventDispatcher.TriggerEvent(MyEventType.Redo);
            EventDispatcher.TriggerEvent(MyEventType.Redo);
            PlanServerFixture.RunUntil(() => HousePlanHelper.Plan.DecorateList.Count == 2);
            Assert.Equal(new[] { paint.Id, oak.Id }, HousePlanHelper.Plan.DecorateList.Select(goods => goods.Id));
        }

        /// <summary>
        /// A new plan with one 4 by 3 room drawn as the drawing tool hands its walls over, opened in 3D as the plan's
        /// 3D view opens it.
        /// </summary>
        private Lanvafen.MelvoVio.Models.Room OpenOneRoomPlan()
        {
            Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", cache);
            OpenScene();
            // Plans opened before stay open behind it, their drawings put away as switching plans puts them away.
            foreach (Transform open in GlobalValue.PlanRoot)
            {
                open.gameObject.SetActive(false);
            }
            HousePlanHelper.Create();
            string planId = HousePlanHelper.PlanInfo.Id;
            Singleton<DataController>.Instance.CheckInit(planId);
            EventDispatcher.TriggerEvent(MyEventType.CreatePlan, planId);
            Vector2[] corners = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3), new Vector2(0, 3) };
            for (int i = 0; i < corners.Length; i++)
            {
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(corners[i], corners[(i + 1) % corners.Length]));
            }
            Singleton<DataGenerator>.Instance.Generate();
            Lanvafen.MelvoVio.Models.Room room = Assert.Single(HousePlanHelper.Plan.Rooms);

            new MiniController().ChangeToDecorate();
            EventDispatcher.TriggerEvent(MyEventType.SelectPlan, planId);
            EventDispatcher.TriggerEvent(MyEventType.Load3DData);
            PlanServerFixture.RunUntil(() => GameObject.Find("Homes/" + planId + "/Floor/floor_" + room.Id) != null);
            EngineLoop.RunFrames(5);
            return room;
        }

        /// <summary>
        /// The catalogue's sofa, its drag ended over the point: a ray from above down onto the floor there.
        /// </summary>
        private static Goods DropSofa(Vector3 point)
        {
            GoodsItem sofa = CatalogueGoods(101, "布艺三人沙发", "DM", 11, "sofa.bundle", new Vector3(210, 85, 90));
            return Drop(sofa, new Ray(point + Vector3.up * 5, Vector3.down));
        }

        /// <summary>
        /// Goods as the catalogue lists them: a model (ResType above 10) or a material, in the bundle named.
        /// </summary>
        private static GoodsItem CatalogueGoods(int id, string name, string layer, int resType, string bundle, Vector3 size)
        {
            return new GoodsItem { Id = id, Name = name, Layer = layer, ResType = resType, StyleId = id + "-1", Bundle = bundle, Size = size, Parts = new List<GoodsItem>() };
        }

        /// <summary>
        /// The catalogue's drag ends as DecorateGoodsController ends it, with the ray under the pointer; the goods
        /// land once their bundle is loaded.
        /// </summary>
        private static Goods Drop(GoodsItem goods, Ray ray, int count = 1)
        {
            EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, goods, ray);
            PlanServerFixture.RunUntil(() => HousePlanHelper.Plan.DecorateList.Count == count);
            EngineLoop.RunFrames(2);
            return HousePlanHelper.Plan.DecorateList[count - 1];
        }

        private static GameObject Model(Goods goods)
        {
            return GameObject.Find(HouseType.House + "/Rooms/" + goods.RoomId + "/" + goods.Id);
        }

        /// <summary>
        /// The scene's objects that the code looks up; the catalogue's bundles are read from DecorationData, where the config's bundle path points.
        /// </summary>
        private static void OpenScene()
        {
            TestScene.Open();
            if (!ConfigHelper.SyncDone)
            {
                ConfigHelper.SyncWebConfig();
                PlanServerFixture.RunUntil(() => ConfigHelper.SyncDone && ConfigHelper.Category.DefaultGoods != null);
            }
            ConfigHelper.WebConfig.BundlePath = new Uri(Path.Combine(AppContext.BaseDirectory, "DecorationData") + "/").AbsoluteUri;
        }
    }
}
