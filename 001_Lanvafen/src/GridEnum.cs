/// <summary>
/// ChatView里可伸缩高度的列表
/// </summary>
public enum GridEnum
{
    AddressbookGrid,
    GroupGrid
}
