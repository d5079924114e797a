using UnityEngine;

public class ClassifyItem : MonoBehaviour
{
    public int id;
    /// <summary>
    /// Category code, 1 to 9, as listed.
    /// </summary>
    public int type;        //1 基础 2 基础mat 3 配饰 4 边角 5 挂件 6 灯带 7 背景 8 辅料 9 其它

    public string layer=string.Empty;
}
