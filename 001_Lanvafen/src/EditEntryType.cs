/// <summary>
/// 进入模型编辑的方式，存入UploadModelManager.EditEntry(0为新上传)：
/// 复制别人的单品重新生成时提交走复制的路径，编辑自己的单品时直接更新
/// </summary>
public static class EditEntryType
{
    /// <summary>
    /// Both values are nonzero, so neither can be mistaken for a new upload.
    /// </summary>
    public const int RecreateItem = 1;
    public const int Edit = 2;
}
