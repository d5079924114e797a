/// <summary>
/// 录制状态
/// </summary>
public enum RecordStation
{
    None,
    Editting,
    Preview,
    Record
}
