/*
 * Boots a sample house plan straight into a 3D bird's-eye view. Start runs as a coroutine: it
 * initialises the API, syncs the web config and waits for it, then reads a plan from a sandbox
 * JSON file, registers it and loads it. It then prepares walls, doorways, rooms and the camera
 * before firing the select and 3D load events.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.IO;
using DG.Tweening;
using MJLitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SimpleEnter : MonoBehaviour
{
    public IEnumerator Start()
    {
        StorageHelper.Key = "zz";
        Lanvafen.MelvoVio.APIHelper.Init(ConfigHelper.Address, StorageHelper.Key, ConfigHelper.DeviceId);
        ConfigHelper.SyncWebConfig();
        // Polls once per frame until Category is set; if it never is, the coroutine waits forever.
        while (ConfigHelper.Category == null)
        {
            yield return null;
        }

        string path = Application.dataPath + "/Sandbox/ExamplePlan.txt";
        string content = File.ReadAllText(path);
        HousePlan plan = JsonMapper.ToObject<HousePlan>(content);

        HousePlanInfo info = new HousePlanInfo();
        HousePlanHelper.Create(info, plan);
        Singleton<DataController>.Instance.CheckInit(info.Id);
        EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, info.Id);
        HousePlanHelper.Load2DData();
        Singleton<DataController>.Instance.SelectView(false);

        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.CurColor = GlobalValue.normal3DWallColor;
        }

        // Runs from the end so the remaining indices stay valid if DeleteDoorway removes the
        // doorway from Doorways. Doorways without a wall are deleted, and the rest get 3D objects.
        for (int i = HousePlanHelper.Plan.Doorways.Count-1; i >= 0; i--)
        {
            Doorway doorway = HousePlanHelper.Plan.Doorways[i];
            if (string.IsNullOrEmpty(doorway.WallId))
            {
                Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
            }
            else
            {
                Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(doorway);
            }
        }

        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.HideSideFace();
            item.Value.ChangeFloorShader(true);
        }

        Vector3 layoutCenter = Vector3.zero;
        Vector2 layoutSize = Vector2.zero;
        Vector3 wanderCenter = Vector3.zero;
        Vector3 roomCenter = Vector3.zero;
        MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);
        CameraControl.Instance.CorrectCamera(layoutCenter, wanderCenter, roomCenter, layoutSize);
        CameraControl.Instance.SwitchCameraView(CameraView.BirdView);

        EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, info.Id);
        // Load3DData fires 0.6 seconds of scaled game time after SelectPlan.
        yield return new WaitForSeconds(0.6f);
        EventDispatcher.TriggerEvent(MyEventType.Load3DData);
    }
}
