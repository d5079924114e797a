/*
 * Process-wide settings held as public static fields: camera object names, asset path strings, and
 * defaults for furniture angle, highlight colour, wall texture, material, size and texture
 * rotation. The highlight colour divides 0–255 channel values by 255, which gives about (1, 0.235,
 * 0.039, 1).
 */
using UnityEngine;

public class Global
{
	/// <summary>
	/// None of these fields is const or readonly, so any code can reassign them at runtime, and
	/// every later reader sees the new value.
	/// </summary>
	public static string MainCam = "Main View";
	public static string CloseUpCam="Close-up View";
	public static string BottomCam = "BottomView";
	public static string TopCam = "2D/TopView";
	public static string FirstCam = "First Person Controller";

	public static string MobileCam="MobileView";

	public static string LuoPanName ="Perfab/LuoPan";
	public static string FsvjoyName = "UI_New/Prefabs/Control/CameraControl";
	public static string ObjCtrlName = "UI_New/Prefabs/Control/ObjectControl";
	public static string DoorCtrlName = "UI_New/Prefabs/Control/DoorWindowControl";
	public static string TexCtrlName = "UI_New/Prefabs/Control/TextureControl";
	public static string BuyUIName = "UI_New/Prefabs/Temp/SoftPurchaseUI";
	public static string DecerateListUIName=  "UI_New/Prefabs/Temp/DecerateListUI";

	public static string WallDoor = "Door/walldoor";
	public static string WallWin = "Door/wallwin";
	public static string SimpleWall = "Door/wall";

	public static string DoorWayPath = "Door/doorwinbox";
	public static string FilllightPath = "Perfab/FilllightSFX2";

	//家具朝向角度变化
	public static float DecorateTowardAngle = -90f;

	//高亮红色
	public static Color HighLightColor = new Color(255f,60f,10f,255f)/255f;

	public static string defaultwalltex = "201601180509292208";
	/// <summary>
	/// Starts false, and nothing in this class changes it, so its value depends entirely on other
	/// code that assigns it.
	/// </summary>
	public static bool IsBatchWallpaper = false;
	public static string defaultmaterial = "Materials/Default/shuinidefault";
	public static Vector3 defaultsize = new Vector3(120, 120, 1);

	//贴图旋转角度
	public static float TextureRotateAngle = 45;

	//0表示自己的操作习惯
	//1表示后台的操作习惯
	public static int OperationScheme=0;
}
