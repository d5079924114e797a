using UnityEngine;

/// <summary>
/// 调试用：在场景中标出点
/// </summary>
public static class CommonTest
{
    /// <summary>
    /// 在位置上放一个边长为size的小方块
    /// </summary>
    public static GameObject TestGameobject(Vector3 position, float size = 0.05f)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.name = "Test";
        go.transform.position = position;
        go.transform.localScale = Vector3.one * size;
        return go;
    }
}
