/// <summary>
/// Holds string keys for prompts, titles and button labels. Each field's value is the same text as
/// its name, followed by a comment in Chinese. The fields are public static but neither const nor
/// readonly, so any code can reassign them while the program runs. No method reads them here.
/// </summary>
public static class MessageInfoStr
{
    /// <summary>
    /// The value is a copy of the field name, so renaming a field does not change its key text
    /// unless the value is edited as well.
    /// </summary>
    public static string Sure = "Sure"; //确认          
    public static string Cancel = "Cancel"; //取消
    public static string Prompt = "Prompt";  //提示
    public static string Cancellation_Of_Number = "Cancellation_Of_Number"; //是否退出至登录界面？
    public static string Wipe_Cache = "Wipe_Cache"; //确认温度缓存？
    public static string No_Wipe_Cache = "No_Wipe_Cache"; //尚未清除温度缓存？
    public static string End_Of_Experience = "End_Of_Experience";//您的体验时间已到！
    /// <summary>
    /// The value holds no format placeholder itself; only the trailing comment shows one.
    /// </summary>
    public static string Residual_experience_Time = "Residual_experience_Time";//您还有<{0}>分钟的体验时间

    public static string End_Experience_Buy = "End_Experience_Buy"; //体验结束，请购买后进行一键设计或预览。

    public static string Buy_A_Meal = "Buy_A_Meal"; //立即购买
    public static string Sign_Out = "Sign_Out"; //退出登录
    public static string Wait_Upload_Look_Progress = "Wait_Upload_Look_Progress"; //查看进度
    public static string Continue_Uploading = "Continue_Uploading"; //继续上传
    public static string Return_To_Model = "Return_To_Model"; //返回建模

    public static string Determine_Floor_Height = "Determine_Floor_Height";//请确认吊顶层高和吊顶高度！

    public static string Before_Saving_Upload_Image = "Before_Saving_Upload_Image"; //该效果图未保存，是否在上传之前需要保存？
    public static string Reboot_Software_Save_Plan = "Reboot_Software_Save_Plan";//重启软件后，您是否需要将当前方案保存在效果列表中？
    public static string Reset = "Reset"; //重置
    public static string Leave_Cur_View = "Leave_Cur_View";//装饰设计界面未保存，是否离开
    public static string Delete_A_Tap = "Delete_A_Tap"; //删除记录点;
    public static string Delete = "Delete"; //删除
    public static string Delete_Design_Plan = "Delete_Design_Plan"; //删除方案
    public static string Forever_Delete_Design_Plan = "Forever_Delete_Design_Plan"; //永久删除方案
    public static string Forever_Delete = "Forever_Delete"; //永久删除
    public static string Deletions = "Deletions"; //删除
    public static string Edit_Good_Go_Save = "Edit_Good_Go_Save"; //您已经修改了方案应用的物品，是否需要保存修改？
    public static string Clear = "Clear"; //清理
    public static string Clear_All_Renovation = "Clear_All_Renovation"; //所有设计的物品绑定数据都将清理，确定是否清理？
    public static string Clear_Select_Renovation = "Clear_Select_Renovation"; //将清理指定点位所有绑定的装潢数据，确定是否清理？
    public static string Delete_All_Renovation = "Delete_All_Renovation"; //您当前位置已绑定装潢数据，删除当前位置配置将导致以上装潢数据清空，确认要继续移除吗？
    public static string Whether_Save_Plan = "Whether_Save_Plan"; //是否需要保存方案？
    public static string Save = "Save"; //保存
    public static string Not_Save = "Not_Save"; //不保存
    public static string Decide_To_Quit = "Decide_To_Quit"; //是否确认退出？
    public static string Not_Submit = "Not_Submit"; //确定不提交反馈吗 ？ 
    public static string Not_Empty_Feedback = "Not_Empty_Feedback"; //反馈意见不能为空 
    public static string Edit_Plan_Replace = "Edit_Plan_Replace"; //请保存方案后，替换户型！ 
    /// <summary>
    /// These two hold the strings "True" and "False", not bool values.
    /// </summary>
    public static string True = "True"; //确认 
    public static string False = "False"; //确认 
    public static string Delete_Effect_Image = "Delete_Effect_Image"; //删除该条效果图，不可恢复。 
    public static string Sure_Delete_Effect_Image = "Sure_Delete_Effect_Image"; //确认删除效果图？ 
    public static string Not_Save_Go_Save = "Not_Save_Go_Save";//当前方案未保存，是否保存？
    public static string Go_To_Save = "Go_To_Save"; //去保存
    public static string Direct_Quit = "Direct_Quit"; //直接退出
    public static string Notice = "Notice";//公告
    public static string Regenerate_A_list = "Regenerate_A_list";//重新生成方案清单？
    public static string Update_A_list = "Update_A_list";// 更新清单
    public static string Update_Hints = "Update_Hints";//即将重启进行更新，请保存当前方案，是否保存？
    public static string NewVersion_Restart = "NewVersion_Restart";//发现新版本，请点击现在进入Calculater更新！
    public static string Reboot_Immediate = "Reboot_Immediate"; //是否立即重启软件？
    public static string Next_Time = "Next_Time"; //暂不重启
    public static string NewVersion_Need_Restart = "NewVersion_Need_Restart";//新版本发现，重启软件已更新到最新版本。
    public static string Performance_Warning = "Performance_Warning";//性能警告
    public static string Lack_Configuration_Not = "Lack_Configuration_Not";//当前预览配置较低，拉伸装修时，将会导致缩放时效果不佳，建议缩放时不要太过频繁
    public static string Continue_To_Use = "Continue_To_Use";//继续使用
    public static string Close_The_Software = "Close_The_Software";//关闭软件
    public static string Sure_Remove = "Sure_Remove"; //确认移除
    public static string Whether_Create_Plane = "Whether_Create_Plane"; //当前户型已修改，是否基于该户型新建方案？
    public static string Create_Plane = "Create_Plane"; //保存并新建方案
    public static string Direct_Playback = "Direct_Playback"; //直接播放
    public static string Element_Inequality = "Element_Inequality"; //数量不等
    public static string Replace_ALL = "Replace_ALL"; //统一替换为此物品
    public static string Cancel_Add = "Cancel_Add"; //取消添加
    public static string Access_Verification = "Access_Verification"; //接入验
    public static string Verification = "Verification"; //验收
    public static string PlanName = "PlanName";//方案名
    public static string Plan_Save_As = "Plan_Save_As";//另存为
}
