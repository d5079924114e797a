/// <summary>
/// 全局回调, run by General one frame after Startd.
/// </summary>
public delegate void GlobleCallBack();
