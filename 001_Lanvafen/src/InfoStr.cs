/// <summary>
/// 
/// 【字符串】相关的功能函数
/// </summary>
public static class InfoStr {
    /// <summary>方案名字不能为空</summary>
    public static string Empty_PlanName = "Empty_PlanName";
    /// <summary>方案数量没有</summary>
    public static string Empty_Draw = "Empty_Draw";
    /// <summary>方案图片没有</summary>
    public static string Empty_Pic = "Empty_Pic";
    /// <summary>相同方案不需要重复打开</summary>
    public static string Plan_Has_Open = "Plan_Has_Open";
    /// <summary>你已经打开的方案，是否要删除继续尝试打开新方案</summary>
    public static string Plan_Has_Open_To_Delete = "Plan_Has_Open_To_Delete";

    /// <summary>
    /// Like every field here, its value repeats the field name exactly, spelling included. The
    /// fields are static but not readonly, so any code may reassign them.
    /// </summary>
    public static string Pic_DownLoad_Succee = "Pic_DownLoad_Succee";

    /// <summary>滚轨到底了</summary>
    public static string Scroll_Reach_End = "Scroll_Reach_End";
    /// <summary>绘图情况下不允许操作</summary>
    public static string Drawing_Forbid_Operation = "Drawing_Forbid_Operation";
    /// <summary>墙上没有放置门窗不可移动</summary>
    public static string NoWall_To_Put_Doorway = "NoWall_To_Put_Doorway";
    /// <summary>公司名不能为空</summary>
    public static string Empty_CompanyName = "Empty_CompanyName";
    /// <summary>姓名不能为空</summary>
    public static string Empty_Name = "Empty_Name";
    /// <summary>联系电话不能为空</summary>
    public static string Empty_Contactphone = "Empty_Contactphone";
    /// <summary>公司规模不能为空</summary>
    public static string Empty_Companysize = "Empty_Companysize";
    /// <summary>服务区域不能为空</summary>
    public static string Empty_ServerArea = "Empty_ServerArea";
    /// <summary>执照不能为空</summary>
    public static string Empty_Businesslicense = "Empty_Businesslicense";
    /// <summary>从业年限不能为空</summary>
    public static string Empty_WorkingYears = "Empty_WorkingYears";
    /// <summary>擅长风格不能为空</summary>
    public static string Empty_GoodatStyle = "Empty_GoodatStyle";
    /// <summary>身份证不能为空</summary>
    public static string Empty_Idnumber = "Empty_Idnumber";
    /// <summary>身份证照片不能为空</summary>
    public static string Empty_Idnumber_Pic = "Empty_Idnumber_Pic";
    /// <summary>需要方案名方可进行移动功能</summary>
    public static string UnSetName_To_Decorate = "UnSetName_To_Decorate";
    /// <summary>都没有创建房间</summary>
    public static string EmptyRoom_To_Decorate = "EmptyRoom_To_Decorate";
    /// <summary>都没有创建房间</summary>
    public static string EmptyRoom_To_RoomInRoom = "EmptyRoom_To_RoomInRoom";
    /// <summary>中凹槽没有创建</summary>
    public static string EmptyRoom_To_WallInWall = "EmptyRoom_To_WallInWall";
    /// <summary>开启光带没有创建光带</summary>
    public static string EmptyRoom_To_OpenLightWindow = "EmptyRoom_To_OpenLightWindow";
    /// <summary>电话号码和密码不能为空</summary>
    public static string Empty_PhoneNum_Or_Psw = "Empty_PhoneNum_Or_Psw";
    /// <summary>电话号码和验证码不能为空</summary>
    public static string Empty_PhoneNum_Or_Code = "Empty_PhoneNum_Or_Code";
    /// <summary>验证码不能为空</summary>
    public static string Empty_Code = "Empty_Code";
    /// <summary>密码不能为空</summary>
    public static string Empty_Pwd = "Empty_Pwd";
    /// <summary>字母和数字组合密码限长6-20</summary>
    public static string Psw_Limit = "Psw_Limit";
    /// <summary>输出两次密码输入不一致</summary>
    public static string Pwd_Diff = "Pwd_Diff";
    public static string GetPlanPic_Failure = "GetPlanPic_Failure";

    /// <summary>
    /// Kept separate from Empty_Pic near the top; the two values differ, so code can tell them
    /// apart.
    /// </summary>
    public static string Empty_PlanPic = "Empty_PlanPic";
    public static string Empty_CopyDecorate = "Empty_CopyDecorate";
    public static string Decorate_Source_Missing = "Decorate_Source_Missing";
    public static string UnModifyName = "UnModifyName";// 你没有改动，不需要保存
    public static string Out_Of_Range = "Out_Of_Range";// 修改错误超出限定范围
    public static string Short_Distance = "Short_Distance";// 最短距离:
    public static string Both_Sides_Distance = "Both_Sides_Distance";// 墙与墙之间需要保证:
    public static string Cross_Pavingarea = "Cross_Pavingarea"; // 铺地面不允许交叉
    /// <summary>
    /// Shares its comment with Cross_Pavingarea but holds a different value, which keeps the
    /// drawing case distinct.
    /// </summary>
    public static string Cross_Pavingarea_Draw = "Cross_Pavingarea_Draw"; // 铺地面不允许交叉
    /// <summary>
    /// The trailing underscore is part of both the name and the value.
    /// </summary>
    public static string Sloping_Pavingarea_ = "Sloping_Pavingarea_";
    /// <summary>
    /// Named like the other EmptyRoom_To_ entries above, but declared apart from them.
    /// </summary>
    public static string EmptyRoom_To_Save = "EmptyRoom_To_Save";
    public static string Select_LightType = "Select_LightType";
    public static string Screenshots_Or_Uploads = "Screenshots_Or_Uploads";//截图或上传效果图
    public static string Screenshots_In_Save = "Screenshots_In_Save";// 预览模式下禁止截图
    public static string Save_One_Style = "Save_One_Style";// 保存你更改后的方案
    public static string No_VR_Setting = "No_VR_Setting";// 没有VR设置
    // 再分享
    public static string Do_Not_Redistribute = "Do_Not_Redistribute";
    public static string Price_Differences = "Price_Differences";
    public static string Most_Four_Style = "Most_Four_Style";// 最多4种风格被保存
    public static string Not_Draw = "Not_Draw"; // 做个提示：“户型不能为空，打开方案但是不能找到户型”
    public static string Replace_Main_Texture = "Replace_Main_Texture";
    public static string No_Texture_Not_Public = "No_Texture_Not_Public"; //没有贴图不能分享！
    public static string Most_Five_Tip = "Most_Five_Tip"; // 价格差异#随机最多5
    public static string Name_Not_Null = "Name_Not_Null"; // 名字不能有空格或负数
    public static string Select_Style = "Select_Style"; // “还没有选择材质效果”
    public static string Fill_Effect_Size = "Fill_Effect_Size"; // “没有填路径或宽高参数”
    public static string Model_Not_Uploads = "Model_Not_Uploads"; // 模型没有上传失败
    public static string Please_Edit_Content = "Please_Edit_Content"; // 请输入内容再保持响应按钮
    public static string Model_Not_Materials = "Model_Not_Materials"; // 模型没有材质文件
    public static string Model_MeshVertex_Much = "Model_MeshVertex_Much"; // 模型顶点过多，无法进行下去
    // 手机号验证
    public static string PhoneNumber_False = "PhoneNumber_False";// 手机号验证
    public static string Create_Num_Plan = "Create_Num_Plan";// 只允许创建第“num”个户型
    public static string Into_Renovation_View = "Into_Renovation_View";// 进入装修界面
    public static string Plese_Into_Roam = "Plese_Into_Roam";// 请分享后再进行下一步
    public static string Watting_Server = "Watting_Server";// 请等待服务器处理
    public static string Handle_Failure_Reupload = "Handle_Failure_Reupload";// 处理失败请重新上传
    public static string Height_More_Range = "Height_More_Range";// 输入高度超出范围
    public static string Most_Creaete_Five = "Most_Creaete_Five";// 做多创建5个门窗
    public static string Reach_Model_Bound = "Reach_Model_Bound";// 达到模型放置边界
    public static string Fail_Clear_Operation = "Fail_Clear_Operation";// 未完成清除操作
    public static string Data_Reading_Failure = "Data_Reading_Failure";// 数据读取失败
    public static string Set_Style_Effect = "Set_Style_Effect";// 设置风格效果
    public static string Close_Plan_New = "Close_Plan_New";// 关闭方案再新建
    public static string Model_Big_Upload = "Model_Big_Upload";// 模型范围超出上传
    public static string Experience_Not_Surplus = "Experience_Not_Surplus";// 体验次数不足
}
