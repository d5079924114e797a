/// <summary>
/// Event name strings; GoodBasicInfoPanel listens on AddTag for a tag name and id.
/// </summary>
public class ModelEventType
{
	public static string AddTag = "AddTag";
	public static string GoRendering = "GoRendering";
	//材质库item点击
	public static string MatLibraryClick = "MatLibraryClick";
	// 更换模型成功
	public static string ReplaceModelClick = "ReplaceModelClick";
	public static string ModelRotate = "ModelRotate";
}
