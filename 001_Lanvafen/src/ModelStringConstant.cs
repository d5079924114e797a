/// <summary>
/// Chinese UI text for the upload labels, a too-many-faces warning, and the ceiling, floor and wall
/// prompts; DrawBox picks among the click-to-set surface prompts.
/// </summary>
public class ModelStringConstant
{
    public static string UploadModel = "上传模型";
    public static string UploadMap = "上传贴图";
    public static string ModelLimit = "模型面数太高";
    public static string DDDependencySurface = "点击设为吸顶面";
    public static string DMDependencySurface = "点击设为落地面";
    public static string QMDependencySurface = "点击设为靠墙面";
    public static string DDDependency = "说明：旋转模型使之正确【挂在天花板上】。";
    public static string DMDependency = "说明：旋转模型使之正确【落在地面上】。";
    public static string QMDependency = "说明：旋转模型使之正确【靠在墙面上】。";
}
