/*
 * Holds the open plan and its info, and every read and edit on that plan's data lists. Opening
 * runs Sync (server or local copy), then Create (fills ids, makes a skybox material), then Load.
 * Load sets Plan, PlanInfo and Skybox and picks the environment for the current sun hour. FillData
 * then relinks objects not stored with the data, and all other members read Plan or PlanInfo, so
 * they need Load first. Submit saves locally, uploads the plan data, then updates the plan info.
 * Undo history is kept per plan id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using MJLitJson;
using UnityEngine;

/// <summary>
/// 当前打开的方案(HousePlan与HousePlanInfo)及对它的所有数据操作
/// </summary>
public static class HousePlanHelper
{
    /// <summary>
    /// 墙体类型，数值与WallType相同
    /// </summary>
    public enum WallMaterialType
    {
        重要墙体 = 1,
        矮墙 = 2
    }

    /// <summary>
    /// 当前保存的方案数据版本；旧版本数据在加载时做兼容(DataGenerator.LoadFormPlan)
    /// </summary>
    private const string CurrentVersion = "1.3";

    /// <summary>
    /// Prefix of the local storage key; the plan id follows directly with no separator.
    /// </summary>
    private const string StorageName = "houseplan";

    /// <summary>
    /// Keyed by PlanInfo.Id. This class never removes entries, so history survives switching
    /// between plans.
    /// </summary>
    private static readonly Dictionary<string, UndoRedo> undoRedos = new Dictionary<string, UndoRedo>();

    private static EnvironmentConfig environment;

    public static HousePlan Plan { get; private set; }

    public static HousePlanInfo PlanInfo { get; private set; }

    /// <summary>
    /// 当前方案的天空盒材质，每个方案一份(MainModel.skyboxs)
    /// </summary>
    public static Material Skybox { get; private set; }

    /// <summary>
    /// 当前方案在场景中的根节点，由DataController设置
    /// </summary>
    public static Transform PlanRoot { get; set; }

    /// <summary>
    /// 每个方案各自的撤销/重做记录
    /// </summary>
    public static UndoRedo UndoRedo
    {
        // Created on first access for the current plan id. Reading this before Load throws
        // NullReferenceException, since PlanInfo is null.
        get
        {
            UndoRedo undoRedo;
            if (!undoRedos.TryGetValue(PlanInfo.Id, out undoRedo))
            {
                undoRedo = new UndoRedo();
                undoRedos.Add(PlanInfo.Id, undoRedo);
            }
            return undoRedo;
        }
    }

    public static float FloorHeight
    {
        get { return Plan.FloorHeight; }
        set { Plan.FloorHeight = value; }
    }

    public static SunLight SunLight
    {
        get { return Plan.SunLight; }
    }

    public static bool OldWall
    {
        get { return Plan.OldWall; }
    }

    /// <summary>
    /// 方案数据的版本号，未写版本的旧数据为0
    /// </summary>
    public static float Version
    {
        get
        {
            float version;
            // Parsed with the invariant culture, so a dot decimal works under any locale. A null
            // or unparsable Version leaves the out value at 0.
            float.TryParse(Plan.Version, NumberStyles.Float, CultureInfo.InvariantCulture, out version);
            return version;
        }
    }

    /// <summary>
    /// 当前时间点的环境设置；设置时使用当前方案的天空盒材质，并把设置写入材质
    /// </summary>
    public static EnvironmentConfig Environment
    {
        get { return environment; }
        // The setter writes into Skybox, so Skybox must be set first; Load assigns it before
        // Environment. A negative SkyboxId sets the texture from the config. Otherwise the
        // material's texture is left as it is.
        set
        {
            environment = value;
            environment.SkyboxMaterial = Skybox;
            if (environment.SkyboxId < 0)
            {
                Skybox.SetTexture("_Tex", environment.Skybox);
            }
            Skybox.SetColor("_Tint", environment.SkyboxTint);
            Skybox.SetFloat("_Exposure", environment.SkyboxExposure);
            Skybox.SetFloat("_Rotation", environment.SkyboxRotation);
        }
    }

    #region 创建与加载

    /// <summary>
    /// 新建空方案
    /// </summary>
    public static void Create()
    {
        // The creation time is local time formatted as year-month-day, then hours:minutes:seconds.
        Create(new HousePlanInfo
        {
            Id = GUIDUtility.GUID,
            Name = "未命名",
            AccessLevel = 1,
            CreateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss")
        });
    }

    /// <summary>
    /// 为已有的方案信息新建空方案数据
    /// </summary>
    public static void Create(HousePlanInfo info)
    {
        // Every list starts empty rather than null, so later Add and Find calls work on a new
        // plan.
        HousePlan plan = new HousePlan
        {
            Id = info.Id,
            Version = CurrentVersion,
            FloorHeight = GlobalValue.wallHeight,
            Vertexs = new List<Vertex>(),
            Walls = new List<Wall>(),
            Rooms = new List<Room>(),
            Doorways = new List<Doorway>(),
            DecorateList = new List<Goods>(),
            Lights = new List<Lighting>(),
            PavingAreas = new List<PavingArea>(),
            StructuralParts = new List<StructuralPart>(),
            SunLight = new SunLight { Time = 9, Position = new IVector2(1f, 0f) },
            EnvironmentSettings = ConfigHelper.EnvironmentProfile.Environments.ConvertAll(m => (EnvironmentSetting)m)
        };
        Create(info, plan);
        // Runs after Create has loaded the plan, because it writes through SunLight, which reads
        // the current Plan.
        ResetSunLight(true);
    }

    /// <summary>
    /// 以已有的方案数据打开方案；方案信息没有id时用方案的id
    /// </summary>
    public static void Create(HousePlanInfo info, HousePlan plan)
    {
        // A plan without an id takes the info's id or a new GUID, and an info without an id then
        // takes the plan's. After this both have an id, and they are equal whenever one of them
        // was empty.
        if (string.IsNullOrEmpty(plan.Id))
        {
            plan.Id = string.IsNullOrEmpty(info.Id) ? GUIDUtility.GUID : info.Id;
        }
        if (string.IsNullOrEmpty(info.Id))
        {
            info.Id = plan.Id;
        }
        // Each Create makes a new cubemap skybox material. Load can instead be given an existing
        // one to reuse.
        Load(info, plan, new Material(Shader.Find("Skybox/Cubemap")));
    }

    /// <summary>
    /// 切换到指定方案，环境设置取方案当前时间点的设置
    /// </summary>
    public static void Load(HousePlanInfo info, HousePlan plan, Material skybox)
    {
        PlanInfo = info;
        Plan = plan;
        Skybox = skybox;
        // Data without sun light or environment settings gets defaults here, before the lookup
        // below reads them.
        if (Plan.SunLight == null)
        {
            Plan.SunLight = new SunLight { Time = 9, Position = new IVector2(1f, 0f) };
        }
        if (Plan.EnvironmentSettings == null || Plan.EnvironmentSettings.Count == 0)
        {
            Plan.EnvironmentSettings = ConfigHelper.EnvironmentProfile.Environments.ConvertAll(m => (EnvironmentSetting)m);
        }
        // Picks the setting whose Time equals the sun's hour, e.g. hour 9 selects the setting with
        // Time 9. If none matches, the first setting is used.
        EnvironmentSetting setting = Plan.EnvironmentSettings.Find(m => m.Time == Plan.SunLight.Time);
        Environment = setting ?? Plan.EnvironmentSettings[0];
    }

    /// <summary>
    /// 在2D中生成当前方案的顶点、墙、房间、门窗和构件
    /// </summary>
    public static void Load2DData()
    {
        Singleton<DataGenerator>.Instance.LoadFormPlan(Plan);
    }

    /// <summary>
    /// 补全不随数据保存的引用：墙与墙面的两个顶点，房间的墙(房间相邻两顶点之间的墙，与顶点一一对应)
    /// </summary>
    public static void FillData()
    {
        // Null lists become empty, so the loops below need no null checks. Lights, PavingAreas,
        // StructuralParts and GroupsList are not touched here.
        if (Plan.Vertexs == null) Plan.Vertexs = new List<Vertex>();
        if (Plan.Walls == null) Plan.Walls = new List<Wall>();
        if (Plan.Rooms == null) Plan.Rooms = new List<Room>();
        if (Plan.Doorways == null) Plan.Doorways = new List<Doorway>();
        if (Plan.DecorateList == null) Plan.DecorateList = new List<Goods>();

        // Walls store only vertex ids, so the vertex references are looked up again on every call.
        foreach (Wall wall in Plan.Walls)
        {
            LinkVertex(wall);
        }
        foreach (Room room in Plan.Rooms)
        {
            if (room.WallSurfaces == null)
            {
                room.WallSurfaces = new List<Wall>();
            }
            foreach (Wall surface in room.WallSurfaces)
            {
                LinkVertex(surface);
            }
            // room.Walls is rebuilt from scratch, one wall per vertex and the next vertex,
            // wrapping at the end. E.g. vertices A, B, C give A-B, B-C and C-A. Pairs with no wall
            // are skipped, so the list can be shorter than the vertex count.
            room.Walls = new List<Wall>();
            for (int i = 0, count = room.VertexIds.Count; i < count; i++)
            {
                Wall wall = Plan.GetWall(room.VertexIds[i], room.VertexIds[(i + 1) % count]);
                if (wall != null)
                {
                    room.Walls.Add(wall);
                }
            }
        }
    }

    private static void LinkVertex(Wall wall)
    {
        wall.StartVertex = Plan.GetVertex(wall.StartId);
        wall.EndVertex = Plan.GetVertex(wall.EndId);
    }

    /// <summary>
    /// Stamps the plan with the current data version; Submit calls it before each save.
    /// </summary>
    public static void UpdateVersion()
    {
        Plan.Version = CurrentVersion;
    }

    /// <summary>
    /// 恢复默认日光：白天取9点的预设，夜晚环境色取21点的预设；resetTime为真时回到白天
    /// </summary>
    public static void ResetSunLight(bool resetTime)
    {
        // If no preset has hour 9 or 21, the first and last presets are used. An empty preset list
        // throws when indexed.
        List<EnvironmentConfig> presets = ConfigHelper.EnvironmentProfile.Environments;
        EnvironmentConfig day = presets.Find(m => m.Time == 9) ?? presets[0];
        EnvironmentConfig night = presets.Find(m => m.Time == 21) ?? presets[presets.Count - 1];
        // Hour and sun position reset only when resetTime is true. Colour, intensity and both
        // ambient colours are always reset from the presets.
        if (resetTime)
        {
            SunLight.Time = 9;
            SunLight.Position = new IVector2(1f, 0f);
        }
        SunLight.Color = day.SunColor;
        SunLight.Intensity = day.SunIntensity;
        SunLight.DaytimeAmbientColor = day.AmbientColor;
        SunLight.NightAmbientColor = night.AmbientColor;
    }

    #endregion

    #region 服务器

    /// <summary>
    /// 打开方案前同步：本地保存的方案与服务器不一致时取服务器的方案，都没有时新建空方案
    /// </summary>
    public static void Sync(HousePlanInfo info, Action callback)
    {
        // The local copy's Flag is sent with the request, or an empty string when there is no
        // local copy. A non-null plan in the reply overwrites the local copy.
        HousePlan local = StorageHelper.Read<HousePlan>(StorageName + info.Id, true);
        APIHelper.GetHousePlan(info.Id, local == null ? string.Empty : local.Flag, 0, (plan, status) =>
        {
            if (plan != null)
            {
                local = plan;
                StorageHelper.Save(plan, StorageName + info.Id);
            }
            // The plan is opened inside the response callback, so Plan changes only after the
            // reply arrives. callback runs last.
            if (local == null)
            {
                Create(info);
            }
            else
            {
                Create(info, local);
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 保存当前方案：本地保存，再提交方案数据与方案信息
    /// </summary>
    public static void Submit(Action<bool> callback)
    {
        UpdateVersion();
        // Flag gets a new GUID on every save and is stored with the data. Sync sends it back as
        // the local copy's Flag.
        Plan.Flag = GUIDUtility.GUID;
        StorageHelper.Save(Plan, StorageName + Plan.Id);
        HousePlanInfo info = PlanInfo;
        // Serialised after Version and Flag are updated, so the upload carries both.
        byte[] data = Encoding.UTF8.GetBytes(JsonMapper.ToJson(Plan));
        APIHelper.SubmitHousePlan(info.Id, Plan.Flag, data, (e, status) =>
        {
            // The plan info is updated only after the plan data upload succeeds. Any failure
            // reports false and leaves Changed and Modified as they were.
            if (status != HTTPStatus.OK)
            {
                if (callback != null) callback(false);
                return;
            }
            // The four counts from GetHouseLayout are sent as the info's layout fields.
            int[] layout = GetHouseLayout();
            APIHelper.ModifyHousePlan(info.Id, info.CityId, info.Name, info.EstateId, info.EstateName, info.HouseLayoutId, info.HouseLayoutName, info.InnerArea.ToString(), info.StyleId, info.Picture, info.Scale.ToString(), info.Description, layout[0], layout[1], layout[2], layout[3], info.AccessLevel, info.Cost, null, info.Tag,
                (r, s) =>
                {
                    // Changed and Modified are cleared only when both requests succeed.
                    bool success = s == HTTPStatus.OK;
                    if (success)
                    {
                        Plan.Changed = false;
                        info.Modified = false;
                    }
                    if (callback != null) callback(success);
                });
        });
    }

    public static void SubmitDecoList(string planId, DecoList decoList, Action<Empty, HTTPStatus> callback)
    {
        APIHelper.SubmitDecoList(planId, Encoding.UTF8.GetBytes(JsonMapper.ToJson(decoList)), callback);
    }

    /// <summary>
    /// 下载软装定制单，另存到用户选择的位置
    /// </summary>
    public static void DownloadDecoList(string planId)
    {
        APIHelper.DownloadDecoList(planId, (file, status) =>
        {
            // Nothing happens when the download returns no file.
            if (file == null)
            {
                return;
            }
            string extension = Path.GetExtension(file.FileName);
            // The dialog filter is a description and a pattern separated by a NUL character. The
            // base64 data is decoded and written only if the user picked a path.
            string path = FileBrowser.SaveFileDialog(string.Format("软装定制单(*{0})\0*{0}", extension), "导出定制单", file.FileName);
            if (!string.IsNullOrEmpty(path))
            {
                IOHandle.Save(Convert.FromBase64String(file.Data), path);
            }
        });
    }

    #endregion

    #region 顶点、墙、房间

    public static void AddVertex(Vertex vertex)
    {
        Plan.Vertexs.Add(vertex);
    }

    public static void RemoveVertex(string id)
    {
        // Removes every vertex with this id. Walls and rooms that refer to it are not changed
        // here.
        Plan.Vertexs.RemoveAll(v => v.Id == id);
    }

    public static void UpdateVertex(string id, IVector2 data)
    {
        Vertex vertex = Plan.GetVertex(id);
        // Unknown ids are ignored, and unlike UpdateVertexSafe no overlap check is made.
        if (vertex != null)
        {
            vertex.Data = data;
        }
    }

    /// <summary>
    /// 移动顶点；目标位置已有别的顶点时不移动并返回false
    /// </summary>
    public static bool UpdateVertexSafe(string id, Vector2 position)
    {
        Vertex vertex = Plan.GetVertex(id);
        if (vertex == null)
        {
            return false;
        }
        // The moving vertex itself is skipped, so moving it to its own spot succeeds. Any other
        // vertex closer than MyMathf.ERRORVALUE blocks the move, so no two vertices end up on one
        // point.
        foreach (Vertex other in Plan.Vertexs)
        {
            if (other != vertex && Vector2.Distance(other.Data, position) < MyMathf.ERRORVALUE)
            {
                return false;
            }
        }
        vertex.Data = position;
        return true;
    }

    public static bool IsRoomVertex(Vertex vertex)
    {
        // True when any room lists this vertex id; being used by walls alone does not count.
        return Plan.Rooms.Exists(r => r.VertexIds.Contains(vertex.Id));
    }

    public static void AddWall(Wall wall)
    {
        Plan.Walls.Add(wall);
    }

    public static void RemoveWall(Wall wall)
    {
        Plan.Walls.RemoveAll(w => w.Id == wall.Id);
    }

    /// <summary>
    /// 墙是否是某个房间的边(两端是房间相邻的两个顶点)
    /// </summary>
    public static bool IsRoomWall(Wall wall)
    {
        foreach (Room room in Plan.Rooms)
        {
            for (int i = 0, len = room.VertexIds.Count; i < len; i++)
            {
                string start = room.VertexIds[i];
                string end = room.VertexIds[(i + 1) % len];
                // Both directions match, because a wall's start and end need not follow the room's
                // vertex order. The modulo also checks the closing edge from the last vertex back
                // to the first.
                if ((wall.StartId == start && wall.EndId == end) || (wall.StartId == end && wall.EndId == start))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 墙对应的墙面id；不是墙的id(墙面、地面等物体的名称)原样返回
    /// </summary>
    public static string GetWallFaceId(string wallId)
    {
        Wall wall = Plan.Walls.Find(w => w.Id == wallId);
        // An id that is not a wall comes back unchanged, so callers can pass any object name.
        return wall == null ? wallId : wall.WallFaceId;
    }

    /// <summary>
    /// 交换墙的起点与终点
    /// </summary>
    public static void ReverseWall(string id)
    {
        Reverse(Plan.Walls.Find(w => w.Id == id));
    }

    /// <summary>
    /// 交换墙面的起点与终点
    /// </summary>
    public static void ReverseWallFace(string id)
    {
        Reverse(AllWallSurfaces().Find(w => w.Id == id));
    }

    private static void Reverse(Wall wall)
    {
        if (wall == null)
        {
            return;
        }
        // Ids and the linked vertex references are swapped together, so they stay consistent
        // without running FillData again. A missing wall is ignored.
        string startId = wall.StartId;
        wall.StartId = wall.EndId;
        wall.EndId = startId;
        Vertex start = wall.StartVertex;
        wall.StartVertex = wall.EndVertex;
        wall.EndVertex = start;
    }

    /// <summary>
    /// 所有房间的墙面
    /// </summary>
    public static List<Wall> AllWallSurfaces()
    {
        // A new list on each call, but it holds the rooms' own wall objects, so editing them
        // changes the plan.
        List<Wall> surfaces = new List<Wall>();
        foreach (Room room in Plan.Rooms)
        {
            if (room.WallSurfaces != null)
            {
                surfaces.AddRange(room.WallSurfaces);
            }
        }
        return surfaces;
    }

    /// <summary>
    /// 房间的墙面
    /// </summary>
    public static List<Wall> GetWallList(string roomId)
    {
        Room room = Plan.Rooms.Find(r => r.Id == roomId);
        // An unknown room gives a new empty list. A known room returns its own list, which is null
        // until FillData fills it when the data had none.
        return room == null ? new List<Wall>() : room.WallSurfaces;
    }

    public static void AddRoom(Room room)
    {
        Plan.Rooms.Add(room);
    }

    public static void RemoveRoom(Room room)
    {
        Plan.Rooms.RemoveAll(r => r.Id == room.Id);
    }

    /// <summary>
    /// 房间顶点的平面坐标，按房间顶点顺序
    /// </summary>
    public static Vector2[] GetRoomMeshV(string roomId)
    {
        Room room = Plan.Rooms.Find(r => r.Id == roomId);
        if (room == null)
        {
            return new Vector2[0];
        }
        // Points follow the room's vertex order, which the area calculation and mesh callers rely
        // on.
        Vector2[] points = new Vector2[room.VertexIds.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Plan.GetVertexData(room.VertexIds[i]);
        }
        return points;
    }

    /// <summary>
    /// 套内面积：所有房间面积之和
    /// </summary>
    public static float InnerArea()
    {
        float area = 0;
        foreach (Room room in Plan.Rooms)
        {
            // Sums the polygon areas of each room outline, in squared vertex coordinate units.
            area += MyMathf.Ploygon_Area(GetRoomMeshV(room.Id));
        }
        return area;
    }

    /// <summary>
    /// 按房间名统计户型：[室, 厅, 卫, 厨]
    /// </summary>
    public static int[] GetHouseLayout()
    {
        // Slots are [室, 厅, 卫, 厨], as in the summary.
        int[] layout = new int[4];
        foreach (Room room in Plan.Rooms)
        {
            string name = room.Name ?? string.Empty;
            // Each room counts once, by the first keyword test that matches, so a name holding
            // both 卧 and 厅 counts only in slot 0. Names matching nothing count nowhere.
            if (name.Contains("卧") || name.Contains("书房"))
                layout[0]++;
            else if (name.Contains("厅"))
                layout[1]++;
            else if (name.Contains("卫"))
                layout[2]++;
            else if (name.Contains("厨"))
                layout[3]++;
        }
        return layout;
    }

    #endregion

    #region 门窗、构件

    public static void AddDoorway(Doorway doorway)
    {
        Plan.Doorways.Add(doorway);
    }

    public static void RemoveDoorway(Doorway doorway)
    {
        Plan.Doorways.RemoveAll(d => d.Id == doorway.Id);
    }

    /// <summary>
    /// 门窗开向转半圈
    /// </summary>
    public static void RotateDoorway(string id)
    {
        Doorway doorway = Plan.Doorways.Find(d => d.Id == id);
        if (doorway != null)
        {
            // Each call adds one step to AngleRotate; the value is not wrapped here.
            doorway.AngleRotate++;
        }
    }

    /// <summary>
    /// 把3D中门的旋转同步到2D的门窗图标
    /// </summary>
    public static void SetDoorway(string id)
    {
        Dictionary<string, DoorwayController> doorways = Singleton<DoorwayManager>.Instance.doorways[PlanInfo.Id];
        // A door id without a controller in the current plan is ignored.
        if (doorways.ContainsKey(id))
        {
            doorways[id].Rotate3D();
        }
    }

    public static void AddStructuralPart(StructuralPart part)
    {
        Plan.StructuralParts.Add(part);
    }

    public static void RemoveStructuralPart(StructuralPart part)
    {
        Plan.StructuralParts.RemoveAll(p => p.Id == part.Id);
    }

    /// <summary>
    /// 物体所属构件的id：物体是构件物体下的面时为构件id，否则为null
    /// </summary>
    public static string GetStructuralPartId(GameObject go)
    {
        Transform parent = go.transform.parent;
        // Only the direct parent's name is compared with part ids. A deeper descendant, or the
        // part object itself, gives null.
        if (parent == null || Plan.StructuralParts == null)
        {
            return null;
        }
        StructuralPart part = Plan.StructuralParts.Find(p => p.Id == parent.name);
        return part == null ? null : part.Id;
    }

    /// <summary>
    /// 构件所在房间的id
    /// </summary>
    public static string GetStructuralPartAttachId(string id)
    {
        StructuralPart part = Plan.StructuralParts.Find(p => p.Id == id);
        return part == null ? null : part.AttachId;
    }

    /// <summary>
    /// 构件在场景中的物体，没有时为null
    /// </summary>
    public static Transform GetStructuralPart(string id)
    {
        // Transform.Find matches direct children of StructuralPartParent by name, or a
        // slash-separated path.
        return Singleton<DataController>.Instance.StructuralPartParent.Find(id);
    }

    #endregion

    #region 铺装

    public static void AddPavingArea(PavingArea area)
    {
        Plan.PavingAreas.Add(area);
    }

    public static void RemovePavingArea(PavingArea area)
    {
        // Removes by reference, not by id, so the exact object from Plan.PavingAreas must be
        // passed.
        Plan.PavingAreas.Remove(area);
    }

    /// <summary>
    /// 所有铺装区域的边
    /// </summary>
    public static List<LineSeg> AllLineSeg()
    {
        List<LineSeg> lines = new List<LineSeg>();
        foreach (PavingArea area in Plan.PavingAreas)
        {
            // Lines of all areas are concatenated without removing duplicates, so an edge shared
            // by two areas appears twice.
            lines.AddRange(area.Lines);
        }
        return lines;
    }

    public static bool IsPavingVertex(Vertex vertex)
    {
        return Plan.PavingAreas.Exists(a => a.Vertexs.Exists(v => v.Id == vertex.Id));
    }

    /// <summary>
    /// 生成贴在某个面上、还未生成的铺装区域
    /// </summary>
    public static void LoadPavingArea(string attachId)
    {
        if (Plan.PavingAreas == null)
        {
            return;
        }
        Dictionary<string, PavingAreaController> areas = Singleton<PavingAreaManager>.Instance.areas[PlanInfo.Id];
        foreach (PavingArea area in Plan.PavingAreas.FindAll(a => a.AttachId == attachId))
        {
            // Only areas without a controller for the current plan are instantiated, so repeated
            // calls create no duplicates.
            if (!areas.ContainsKey(area.Id))
            {
                Singleton<PavingAreaManager>.Instance.InstantiatePaving(area);
            }
        }
    }

    /// <summary>
    /// 删除贴在某个面上的铺装区域(面换成整面材质时)
    /// </summary>
    public static void DeletePavingArea(string attachId)
    {
        DeleteAttachedPavingAreas(attachId);
    }

    /// <summary>
    /// 删除房间地面上的铺装区域
    /// </summary>
    public static void DeleteRoomPavingArea(string roomId)
    {
        DeleteAttachedPavingAreas(roomId);
    }

    private static void DeleteAttachedPavingAreas(string attachId)
    {
        if (Plan.PavingAreas == null)
        {
            return;
        }
        Dictionary<string, PavingAreaController> areas = Singleton<PavingAreaManager>.Instance.areas[PlanInfo.Id];
        // FindAll copies the matches first, so removing areas from Plan.PavingAreas inside the
        // loop does not disturb the iteration.
        foreach (PavingArea area in Plan.PavingAreas.FindAll(a => a.AttachId == attachId))
        {
            // Areas with a live controller go through the manager's DeletePaving. The others are
            // only removed from the data.
            if (areas.ContainsKey(area.Id))
            {
                Singleton<PavingAreaManager>.Instance.DeletePaving(area);
            }
            else
            {
                RemovePavingArea(area);
            }
        }
    }

    #endregion

    #region 软装、灯光、组合

    public static Goods GetDecorateItem(string id)
    {
        return Plan.DecorateList.Find(g => g.Id == id);
    }

    /// <summary>
    /// 房间的软装
    /// </summary>
    public static List<Goods> DecorateList(string roomId)
    {
        return HousePlanExtension.DecorateList(Plan, roomId);
    }

    public static void AddDecorateItem(Goods item)
    {
        Plan.DecorateList.Add(item);
    }

    /// <summary>
    /// 以id相同的新数据替换原数据，原来没有时加入
    /// </summary>
    public static void UpdateDecorateItem(Goods item)
    {
        // Only the first entry with this id is replaced.
        int index = Plan.DecorateList.FindIndex(g => g.Id == item.Id);
        if (index < 0)
            Plan.DecorateList.Add(item);
        else
            Plan.DecorateList[index] = item;
    }

    public static void DeleteDecorateItem(string id)
    {
        Plan.DecorateList.RemoveAll(g => g.Id == id);
    }

    /// <summary>
    /// 灯光的房间：灯光与它的软装同id
    /// </summary>
    public static Room GetRoomByGoodsId(string id)
    {
        Goods goods = GetDecorateItem(id);
        // Returns null when either the goods entry or its room is missing.
        return goods == null ? null : Plan.Rooms.Find(r => r.Id == goods.RoomId);
    }

    /// <summary>
    /// 写入灯光，id相同的原数据被替换
    /// </summary>
    public static void WriteLighting(Lighting lighting)
    {
        // Lights may be null in loaded data, so the list is created on first write.
        if (Plan.Lights == null)
        {
            Plan.Lights = new List<Lighting>();
        }
        int index = Plan.Lights.FindIndex(l => l.Id == lighting.Id);
        if (index < 0)
            Plan.Lights.Add(lighting);
        else
            Plan.Lights[index] = lighting;
    }

    public static void DeleteLighting(string id)
    {
        if (Plan.Lights != null)
        {
            Plan.Lights.RemoveAll(l => l.Id == id);
        }
    }

    public static Lighting GetLighting(string id)
    {
        return Plan.Lights == null ? null : Plan.Lights.Find(l => l.Id == id);
    }

    /// <summary>
    /// 房间里的灯光
    /// </summary>
    public static List<Lighting> GetLightings(string roomId)
    {
        return FindLightings(goods => goods.RoomId == roomId);
    }

    /// <summary>
    /// 挂在某个物体上的灯光
    /// </summary>
    public static List<Lighting> GetLightingsByAttachId(string attachId)
    {
        return FindLightings(goods => goods.AttachId == attachId);
    }

    /// <summary>
    /// Each light is found through the goods entry with the same id. A light without a goods entry
    /// is never returned.
    /// </summary>
    private static List<Lighting> FindLightings(Predicate<Goods> match)
    {
        List<Lighting> result = new List<Lighting>();
        if (Plan.Lights == null)
        {
            return result;
        }
        foreach (Lighting lighting in Plan.Lights)
        {
            Goods goods = GetDecorateItem(lighting.Id);
            if (goods != null && match(goods))
            {
                result.Add(lighting);
            }
        }
        return result;
    }

    /// <summary>
    /// 保存组合，id相同的原组合被替换
    /// </summary>
    public static void SaveGroupitem(DecorateItemsGroup group)
    {
        if (Plan.GroupsList == null)
        {
            Plan.GroupsList = new List<DecorateItemsGroup>();
        }
        int index = Plan.GroupsList.FindIndex(g => g.Id == group.Id);
        if (index < 0)
            Plan.GroupsList.Add(group);
        else
            Plan.GroupsList[index] = group;
    }

    /// <summary>
    /// 房间里的组合；方案没有组合时为null
    /// </summary>
    public static List<DecorateItemsGroup> GetGroupItem(string roomId)
    {
        // Returns null, not an empty list, when the plan has no group list, so callers must check.
        return Plan.GroupsList == null ? null : Plan.GroupsList.FindAll(g => g.RoomId == roomId);
    }

    /// <summary>
    /// 把另一个方案的整套装修按房间名复制到当前方案同名的房间
    /// </summary>
    public static void CopyPlanDecorate(HousePlan source)
    {
        foreach (Room room in Plan.Rooms)
        {
            // Rooms are matched by name, and only the first source room with that name is used.
            // Target rooms without a match keep their decoration.
            Room sourceRoom = source.Rooms.Find(r => r.Name == room.Name);
            if (sourceRoom != null)
            {
                CopyRoomDecorate(room.Id, sourceRoom.Id, source);
            }
        }
    }

    /// <summary>
    /// 把另一个方案中一个房间的软装和灯光复制到当前方案的房间(原有的被替换)，再按原房间大小重新摆放
    /// </summary>
    public static void CopyRoomDecorate(string targetRoomId, string sourceRoomId, HousePlan source)
    {
        Room target = Plan.Rooms.Find(r => r.Id == targetRoomId);
        if (target == null || source.DecorateList == null)
        {
            return;
        }
        // The target room's current goods and their lights are removed before anything is copied.
        foreach (Goods goods in DecorateList(targetRoomId))
        {
            DeleteLighting(goods.Id);
            DeleteDecorateItem(goods.Id);
        }
        foreach (Goods goods in HousePlanExtension.DecorateList(source, sourceRoomId))
        {
            // Each copy gets a new GUID and the target room id. Items attached to the source room
            // itself are re-attached to the target room; other attachments keep their ids.
            Goods copy = Helper.Clone(goods);
            copy.Id = GUIDUtility.GUID;
            copy.RoomId = targetRoomId;
            if (copy.AttachId == sourceRoomId)
            {
                copy.AttachId = targetRoomId;
            }
            AddDecorateItem(copy);
            // The light is found by the original goods id and stored under the copy's new id,
            // which keeps light and goods sharing one id.
            Lighting lighting = source.Lights == null ? null : source.Lights.Find(l => l.Id == goods.Id);
            if (lighting != null)
            {
                Lighting lightingCopy = lighting.Clone();
                lightingCopy.Id = copy.Id;
                WriteLighting(lightingCopy);
            }
        }
        float version;
        float.TryParse(source.Version, NumberStyles.Float, CultureInfo.InvariantCulture, out version);
        // The source version is parsed as in Version, giving 0 when absent. It is sent with the
        // LoadDecorate event together with the target room id and the size from RoomSize.
        EventDispatcher.TriggerEvent(MyEventType.LoadDecorate, targetRoomId, version, source.RoomSize(targetRoomId, sourceRoomId, version));
    }

    #endregion
}
