/*
 * Lists the event names for the home-design editor as shared string keys. They cover uploading and
 * loading, rooms and plans, material replacement, sun and ambient lighting, light sources,
 * decoration images, undo and redo, paving, exploded view, units, projection and deleting 2D
 * items. Each value is spelled exactly like its field name, so a sender and a listener using the
 * same field always match.
 */
using UnityEngine;

/// <summary>
/// The names are static fields rather than constants, so they are read at run time and cannot serve
/// as switch case labels. Assigning a new value to one changes it for every later sender and
/// listener.
/// </summary>
public static class MyEventType
{
    /// prefab上传
    public static string UploadButton = "UploadButton";
    /// <summary>
    /// 下载单元完毕
    /// </summary>
    public static string DownLoadUnitMap = "DownLoadUnitMap";
    /// <summary>
    /// 实例化sprite完毕
    /// </summary>
    public static string InstantiateModel = "InstantiateModel";
    /// <summary>
    /// 通过prefab物件实例化完毕
    /// </summary>
    public static string GetPrefabHouse = "GetPrefabHouse";
    /// <summary>
    /// 加载解析户型完毕通知
    /// </summary>
    public static string LoadDecorate = "LoadDecorate";
    /// <summary>
    /// 选中房间
    /// </summary>
    public static string SelectRoom = "SelectRoom";
    /// <summary>
    /// 创建计划
    /// </summary>
    public static string CreatePlan = "CreatePlan";
    /// <summary>
    /// 删除计划
    /// </summary>
    public static string DeletePlan = "DeletePlan";
    /// <summary>
    /// 选择计划
    /// </summary>
    public static string SelectPlan = "SelectPlan";
    /// <summary>
    /// 材料替换刷新list
    /// </summary>
    public static string ReplaceList = "ReplaceList";
    /// <summary>
    /// 材料替换材料
    /// </summary>
    public static string ReplaceGoodItem = "ReplaceGoodItem";
    /// <summary>
    /// 新材质修改材质
    /// </summary>
    public static string ModifiedMaterial = "ModifiedMaterial";
    /// <summary>
    /// 修改全局层高
    /// </summary>
    public static string UpdateFloorHeight = "UpdateFloorHeight";
    /// <summary>
    /// 对多次点击显示隐藏的数据进行加载
    /// </summary>
    public static string Load3DData = "Load3DData";
    /// <summary>
    /// 对多次点击显示隐藏的数据进行清除
    /// </summary>
    public static string UnLoad3DData = "UnLoad3DData";
    /// <summary>
    /// 清除场景
    /// </summary>
    public static string Clear = "Clear";
    /// <summary>
    /// 创建房间
    /// </summary>
    public static string CreateRoom = "CreateRoom";
    /// <summary>
    /// 删除房间
    /// </summary>
    public static string DeleteRoom = "DeleteRoom";
    /// <summary>
    /// 修改门窗位置
    /// </summary>
    public static string DooywayMove = "DooywayMove";
    /// <summary>
    /// 修改太阳位置
    /// </summary>
    public static string UpdateSun = "UpdateSun";
    /// <summary>
    /// 日夜间切换
    /// </summary>
    public static string SwitchDayNight = "SwitchDayNight";
    /// <summary>
    /// 修改环境光颜色
    /// </summary>
    public static string ChangeAmbientColor = "ChangeAmbientColor";
    /// <summary>
    /// 修改太阳光颜色
    /// </summary>
    public static string ChangeSunColor = "ChangeSunColor";
    /// <summary>
    /// 修改太阳光强度
    /// </summary>
    public static string ChangeSunIntensity = "ChangeSunIntensity";
    /// <summary>
    /// 修改环境光系数
    /// </summary>
    public static string ChangeEnvironmentSetting = "ChangeEnvironmentSetting";
    /// <summary>
    /// 修改Display Quality
    /// </summary>
    public static string ChangeDisplayQuality = "ChangeDisplayQuality";
    /// <summary>
    /// 复制家装图片
    /// </summary>
    public static string CopyDecorate = "CopyDecorate";
    /// <summary>
    /// 粘贴家装图片
    /// </summary>
    public static string PasteDecorate = "PasteDecorate";
    /// <summary>
    /// 家装图片列表
    /// </summary>
    public static string DecorateList = "DecorateList";
    /// <summary>
    /// 重置户型
    /// </summary>
    public static string ClearDecorate = "ClearDecorate";
    /// <summary>
    /// 旋转家装图片
    /// </summary>
    public static string RotateDecorate = "RotateDecorate";
    /// <summary>
    /// 计划重命名
    /// </summary>
    public static string PlanSaveAs = "PlanSaveAs";
    /// <summary>
    /// 撤销操作
    /// </summary>
    public static string Undo = "Undo";
    /// <summary>
    /// 重做操作
    /// </summary>
    public static string Redo = "Redo";
    /// <summary>
    /// 修改房间环境光亮度
    /// </summary>
    public static string ChangeAmbientBrightness = "ChangeAmbientBrightness";
    /// <summary>
    /// 光源开关
    /// </summary>
    public static string SwitchLighting = "SwitchLighting";
    /// <summary>
    /// 创建光源
    /// </summary>
    public static string CreateLighting = "CreateLighting";
    /// <summary>
    /// 选中光源
    /// </summary>
    public static string SelectLighting = "SelectLighting";
    /// <summary>
    /// 多选光源
    /// </summary>
    public static string MulSelectLightings = "MulSelectLightings";
    /// <summary>
    /// 修改光源
    /// </summary>
    public static string ModifyLighting = "ModifyLighting";
    /// <summary>
    /// 添加铺贴
    /// </summary>
    public static string AddPaving = "AddPaving";
    /// <summary>
    /// 检查Plan方案大小
    /// </summary>
    public static string ActivePlanDesign = "ActivePlanDesign";
    /// <summary>
    /// 编辑已经替换过的商品
    /// </summary>
    public static string EditReplaceGoodItem = "EditReplaceGoodItem";
    /// <summary>
    /// 户型爆炸图
    /// </summary>
    public static string ExplodedView = "ExplodedView";
    /// <summary>
    /// 替换单块地砖
    /// </summary>
    public static string ReplaceOneBrick = "ReplaceOneBrick";
    /// <summary>
    /// 对齐方式改变
    /// </summary>
    public static string AlignType = "AlignType";
    /// <summary>
    /// 户型尺寸单位转换
    /// </summary>
    public static string SwitchUnit = "SwitchUnit";
    /// <summary>
    /// 切换正交投影
    /// </summary>
    public static string ChangeAngleView = "ChangeAngleView";
    /// <summary>
    /// 删除单个物件
    /// </summary>
    public static string Delete2DItem = "Delete2DItem";
}
