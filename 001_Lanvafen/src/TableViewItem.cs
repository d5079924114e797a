using UnityEngine;

/// <summary>
/// 列表中的一格，记录它显示的是第几条
/// </summary>
public class TableViewItem : MonoBehaviour
{
    public int Index;
}
