using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The lighting job (a lamp in a room of a plan, its power and colour changed) and the camera job (switching the
    /// layout, bird and walking views of a plan with one room), in the engine stand-in's scene.
    /// </summary>
    [Collection(Name)]
    public class LightingCameraJobTests : IDisposable
    {
        public const string Name = "LightingCamera";

        private readonly List<string> exceptions = new List<string>();

        public LightingCameraJobTests()
        {
            TestScene.Open();
            Application.logMessageReceived += HeardLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= HeardLog;
        }

        [Fact]
        public void LampInARoomKeepsItsLightingInThePlanAndItsEditsDriveTheEngineLight()
        {
            Room room = OpenPlanWithOneRoom(new Vector2(0, 0), new Vector2(4, 3));
            BuildHouse();
            var events = new List<KeyValuePair<string, int>>();
            Action<string, int> heard = (id, type) => events.Add(new KeyValuePair<string, int>(id, type));
            EventDispatcher.AddListener(MyEventType.ModifyLighting, heard);
            try
            {
                // The lamp as DecoratePlan places it: its goods in the room, its model with a spot light at its light
                // point, and the item that DecorateItem.InitItem makes when the model has a light point.
                var goods = new Goods { Id = "lamp1", GoodsId = "g1", RoomId = room.Id, AttachId = room.Id };
                HousePlanHelper.AddDecorateItem(goods);
                var model = new GameObject(goods.Id);
                var point = new GameObject("lightpoint");
                point.transform.SetParent(model.transform, false);
                point.transform.localPosition = new Vector3(0, 2.5f, 0);
                Light modelLight = point.AddComponent<Light>();
                modelLight.type = LightType.Spot;
                modelLight.color = new Color(1, 0.9f, 0.8f);
                modelLight.intensity = 2;
                modelLight.range = 6;
                modelLight.spotAngle = 40;
                var item = new DecorateItem { itemid = goods.Id, itemgameobj = model };
                item.itemlight = new LightItem(item, true);
                ISingleton<LightManager>.Instance.AddRoomLightitem(room.Id, item.itemlight);
                var furniture = model.AddComponent<FurnitureItem>();
                furniture.decitem = item;
                EngineLoop.RunFrame();

                // The model's own light goes dark; a generated light at the point takes its values, and the plan
                // keeps them as the lamp's Lighting record.
                Lighting lighting = HousePlanHelper.GetLighting(goods.Id);
                Assert.NotNull(lighting);
                Assert.Same(lighting, Assert.Single(HousePlanHelper.GetLightings(room.Id)));
                Assert.Same(lighting, Assert.Single(HousePlanHelper.GetLightingsByAttachId(room.Id)));
                Assert.Equal((int)LightingType.Spot, lighting.Type);
                Assert.True(lighting.Power);
                Assert.Equal(2f, lighting.Intensity);
                Assert.Equal(6f, lighting.Range);
                Assert.Equal(40f, lighting.Angle);
                Assert.Equal(new Color(1, 0.9f, 0.8f), (Color)lighting.Color);
                Assert.False(modelLight.enabled);
                Light light = model.transform.Find("light/light1").GetComponent<Light>();
                Assert.True(light.enabled);
                Assert.Equal(LightType.Spot, light.type);
                Assert.Equal(new Vector3(0, 2.5f, 0), light.transform.position);
                Assert.Equal(new Color(1, 0.9f, 0.8f), light.color);
                Assert.Contains(new KeyValuePair<string, int>(goods.Id, (int)LightingModifyState.Add), events);

                // The lighting panel gets the item's record when the lamp is picked (FurnitureItem.ItemInit), edits it
                // (switched off, red, brighter) and hands it back as the Light behaviour, which GameobjectManager
                // passes to the picked item.
                Lighting edited = item.itemlight.lighting;
                Assert.Same(lighting, edited);
                edited.Power = false;
                edited.Color = Color.red;
                edited.Intensity = 3;
                furniture.SetParam(ObjBehaviour.Light, edited);

                Assert.False(light.enabled);
                Assert.Equal(Color.red, light.color);
                Assert.Equal(3f, light.intensity);
                Lighting kept = HousePlanHelper.GetLighting(goods.Id);
                Assert.False(kept.Power);
                Assert.Equal(Color.red, (Color)kept.Color);
                Assert.Contains(new KeyValuePair<string, int>(goods.Id, (int)LightingModifyState.Ignit), events);

                // Deleting the lamp takes its record out of the plan.
                item.itemlight.DeleteLight();
                Assert.Null(HousePlanHelper.GetLighting(goods.Id));
                Assert.Empty(HousePlanHelper.GetLightings(room.Id));
                Assert.Contains(new KeyValuePair<string, int>(goods.Id, (int)LightingModifyState.Delete), events);
                Assert.Empty(exceptions);
            }
            finally
            {
                EventDispatcher.RemoveListener(MyEventType.ModifyLighting, heard);
            }
        }

        [Fact]
        public void LayoutBirdAndWalkingViewsFrameThePlansRoom()
        {
            OpenPlanWithOneRoom(new Vector2(1, 2), new Vector2(5, 5));
            DecorateMenuModel.curSelectRoomId = string.Empty;
            CameraControl control = BuildCameraRig();
            var switches = new List<KeyValuePair<CameraView, CameraView>>();
            SwitchCameraView started = (last, current) => { };
            SwitchCameraView ended = (last, current) => switches.Add(new KeyValuePair<CameraView, CameraView>(last, current));
            control.OnStartSwitchCamera += started;
            control.OnEndSwitchCamera += ended;
            try
            {
                // A plan opened for drawing shows the 2D layout at once (GlobalFunc.NewPlan).
                control.SetCameraView(CameraView.LayoutView);
                Camera layout = control.GetCamera(CameraView.LayoutView);
                Assert.True(layout.isActiveAndEnabled);
                Assert.True(layout.orthographic);
                Assert.Equal(new KeyValuePair<CameraView, CameraView>(CameraView.BirdView, CameraView.LayoutView), Assert.Single(switches));
                Assert.Equal(ViewState.VLayoutView, (ViewState)switches[0].Value);

                // Going to decorate (MiniController.GoDecorate): the cameras are fitted to the plan, then the bird view
                // eases in from the layout view.
                Vector3 layoutCenter = Vector3.zero, wanderCenter = Vector3.zero, roomCenter = Vector3.zero;
                Vector2 layoutSize = Vector2.zero;
                MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);
                control.CorrectCamera(layoutCenter, wanderCenter, roomCenter, layoutSize);
                control.SwitchCameraView(CameraView.BirdView);
                RunUntil(() => control.CurrentView == CameraView.BirdView);
                EngineLoop.RunFrames(5);

                Camera bird = control.GetCamera(CameraView.BirdView);
                Assert.True(bird.isActiveAndEnabled);
                Assert.False(bird.orthographic);
                Assert.False(layout.isActiveAndEnabled);
                Assert.False(control.easingCamera.isActiveAndEnabled);
                Assert.Equal(ViewState.VOverlook, (ViewState)switches[1].Value);
                // The bird camera keeps its pitch and looks at the layout's centre, half a storey up, from twice the
                // half diagonal of the 4 x 3 layout plus a tenth: 2.5 * 1.1 * 2.
                var center = new Vector3(3, HousePlanHelper.FloorHeight / 2, 3.5f);
                AssertNear(new Vector3(45, 0, 0), bird.transform.eulerAngles);
                AssertNear(center - bird.transform.forward * 5.5f, bird.transform.position);
                // The layout camera moved over the layout's centre, keeping its height.
                AssertNear(new Vector3(3, 20, 3.5f), layout.transform.position);

                // The walking view (the view buttons, CameraNavView): the walker stands on the room's floor a metre
                // short of the room's centre, looking at it.
                control.SwitchCameraView(CameraView.RoamingView);
                EngineLoop.RunFrames(5);
                Camera walking = control.GetCamera(CameraView.RoamingView);
                Assert.Equal(CameraView.RoamingView, control.CurrentView);
                Assert.True(walking.isActiveAndEnabled);
                Assert.False(walking.orthographic);
                AssertNear(new Vector3(3, 1.6f, 2.5f), walking.transform.position);
                AssertNear(Vector3.forward, walking.transform.forward);
                Assert.Equal(ViewState.VFspView, (ViewState)switches[2].Value);

                // Back to the layout: it eases in from the walking view and looks straight down on the layout.
                control.SwitchCameraView(CameraView.LayoutView);
                RunUntil(() => control.CurrentView == CameraView.LayoutView);
                Assert.True(layout.isActiveAndEnabled);
                Assert.False(walking.isActiveAndEnabled);
                AssertNear(Vector3.down, layout.transform.forward);
                AssertNear(new Vector3(3, 20, 3.5f), layout.transform.position);
                Assert.Equal(new KeyValuePair<CameraView, CameraView>(CameraView.RoamingView, CameraView.LayoutView), switches[3]);
                Assert.Empty(exceptions);
            }
            finally
            {
                UnityEngine.Object.Destroy(control.gameObject);
                UnityEngine.Object.Destroy(GameObject.Find("/Floor"));
                EngineLoop.RunFrame();
            }
        }

        /// <summary>
        /// A new plan (HousePlanHelper.Create, as GlobalFunc.NewPlan makes one) with one rectangular room from min to
        /// max, as the drawing hands its vertices and room to the plan.
        /// </summary>
        private static Room OpenPlanWithOneRoom(Vector2 min, Vector2 max)
        {
            HousePlanHelper.Create();
            Vector2[] corners = { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) };
            var room = new Room { Id = "room1", Name = "客厅", VertexIds = new List<string>(), MidVert = (min + max) / 2, Size = max - min };
            for (int i = 0; i < corners.Length; i++)
            {
                var vertex = new Vertex("v" + i, corners[i]);
                HousePlanHelper.AddVertex(vertex);
                room.VertexIds.Add(vertex.Id);
            }
            HousePlanHelper.AddRoom(room);
            HousePlanHelper.FillData();
            return room;
        }

        /// <summary>
        /// The plan's house object with its sun, as the house prefab brings it, and the plan's HomePlan, which finds
        /// the house by the plan's id and starts the plan's lights with the sun.
        /// </summary>
        private static void BuildHouse()
        {
            var house = new GameObject(HousePlanHelper.PlanInfo.Id);
            house.transform.SetParent(SceneObject("Homes").transform, false);
            var sunLight = new GameObject("light");
            sunLight.transform.SetParent(new GameObject("Sun").transform, false);
            sunLight.transform.parent.SetParent(new GameObject("Lights").transform, false);
            sunLight.transform.parent.parent.SetParent(house.transform, false);
            sunLight.AddComponent<Light>().type = LightType.Directional;
            new HomePlan(HousePlanHelper.PlanInfo.Id);
        }

        /// <summary>
        /// The scene's camera rig: one child per view named after its CameraView, each with its camera and its
        /// behaviour; the easing camera; the map and light panels (hidden outside the design tab, as TabpageManager
        /// leaves them); the UI root that the switch masks; and the room's floor that the walker stands on.
        /// </summary>
        private static CameraControl BuildCameraRig()
        {
            if (!GameObject.Find("/UIRoot")) new GameObject("UIRoot", typeof(RectTransform));
            if (!GameObject.Find("/UIRoot/UICamera")) UiChild("UICamera").AddComponent<Camera>();
            if (!GameObject.Find("/UIRoot/EventSystem")) UiChild("EventSystem");
            var floor = new GameObject("Floor");
            floor.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);
            floor.transform.position = new Vector3(0, -0.05f, 0);

            var root = new GameObject("Cameras");
            root.SetActive(false);
            CameraControl control = root.AddComponent<CameraControl>();
            control.easingCamera = ViewCamera(root, "EasingCamera", Vector3.zero, Vector3.zero);
            control.easingCamera.gameObject.SetActive(false);

            Camera layout = ViewCamera(root, "LayoutView", new Vector3(0, 20, 0), new Vector3(90, 0, 0));
            layout.orthographic = true;
            layout.gameObject.AddComponent<TopViewBehaviour>();
            foreach (string view in new[] { "TopView", "BottomView" })
            {
                Camera top = ViewCamera(root, view, new Vector3(0, 30, 0), new Vector3(90, 0, 0));
                top.orthographic = true;
                top.gameObject.AddComponent<TopViewBehaviour>();
            }

            Camera bird = ViewCamera(root, "BirdView", Vector3.zero, new Vector3(45, 0, 0));
            var birdView = new GameObject("BirdView");
            birdView.transform.SetParent(root.transform, false);
            bird.transform.SetParent(birdView.transform, false);
            var target = new GameObject("Target");
            target.transform.SetParent(birdView.transform, false);
            bird.gameObject.AddComponent<BirdViewBehaviour>().target = target.transform;

            Camera walking = ViewCamera(root, "Camera", new Vector3(0, 0.6f, 0), Vector3.zero);
            var walker = new GameObject("RoamingView");
            walker.transform.SetParent(root.transform, false);
            walker.transform.position = new Vector3(0, 1, 0);
            walking.transform.SetParent(walker.transform, false);
            var roaming = walker.AddComponent<RoamingViewBehaviour>();
            roaming.myCamera = walking;
            roaming.controller = walker.AddComponent<CharacterController>();

            Camera vr = ViewCamera(root, "Camera", Vector3.zero, Vector3.zero);
            var vrRig = new GameObject("VRView");
            vrRig.transform.SetParent(root.transform, false);
            new GameObject("[CameraRig]").transform.SetParent(vrRig.transform, false);
            vr.transform.SetParent(vrRig.transform.GetChild(0), false);
            vrRig.AddComponent<VRViewBehaviour>().myCamera = vr;

            Camera map = ViewCamera(Panel(root, "NavPanel"), "NavCamera", new Vector3(0, 20, 0), new Vector3(90, 0, 0));
            map.orthographic = true;
            var navigation = map.gameObject.AddComponent<NavigationViewBehaviour>();
            navigation.sector = new GameObject("Sector");
            navigation.background = new GameObject("Background");
            navigation.topsurface = new GameObject("TopSurface");
            control.navBehaviour = navigation;
            Camera lights = ViewCamera(Panel(root, "LightPanel"), "LightCamera", new Vector3(0, 20, 0), new Vector3(90, 0, 0));
            lights.orthographic = true;
            control.lightManageBehaviour = lights.gameObject.AddComponent<LightManageBehaviour>();

            foreach (Transform view in root.transform)
            {
                if (view.name.EndsWith("View") && view.name != "BirdView") view.gameObject.SetActive(false);
            }
            root.SetActive(true);
            control.EnableNavView = false;
            control.EnableLightView = false;
            return control;
        }

        private static GameObject UiChild(string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(GameObject.Find("/UIRoot").transform, false);
            return child;
        }

        /// <summary>A panel of the rig whose camera sits one object below it, as the panels that CameraControl hides.</summary>
        private static GameObject Panel(GameObject root, string name)
        {
            var panel = new GameObject(name);
            panel.transform.SetParent(root.transform, false);
            var frame = new GameObject("Frame");
            frame.transform.SetParent(panel.transform, false);
            return frame;
        }

        private static Camera ViewCamera(GameObject parent, string name, Vector3 position, Vector3 angles)
        {
            var camera = new GameObject(name);
            camera.transform.SetParent(parent.transform, false);
            camera.transform.localPosition = position;
            camera.transform.localEulerAngles = angles;
            camera.tag = "MainCamera";
            return camera.AddComponent<Camera>();
        }

        private static void RunUntil(Func<bool> done)
        {
            for (int frame = 0; !done(); frame++)
            {
                Assert.True(frame < 600, "timed out");
                EngineLoop.RunFrame();
            }
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
        }

        /// <summary>The scripts' exceptions, which the frame loop logs instead of throwing.</summary>
        private void HeardLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) exceptions.Add(condition + "\n" + stackTrace);
        }

        private static GameObject SceneObject(string name)
        {
            return GameObject.Find("/" + name) ?? new GameObject(name);
        }
    }

    /// <summary>The tests of this class run alone: the engine stand-in's scene and frame loop are one for the process.</summary>
    [CollectionDefinition(LightingCameraJobTests.Name, DisableParallelization = true)]
    public class LightingCameraCollection
    {
    }
}
