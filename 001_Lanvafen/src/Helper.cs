using UnityEngine;
using MJLitJson;

public class Helper
{
    public Helper()
    {
    }

    /// <summary>
    /// 调试输出
    /// </summary>
    /// <param name="s"></param>
    public void Debug(string s)
    {
        UnityEngine.Debug.Log(s);
    }

    //向量转换

    /// <summary>
    /// Vector2转Vector3
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="y">高度</param>
    /// <returns></returns>
    public static Vector3 Vec2ToVec3(Vector2 vec, float y)
    {
        // Plan coordinates use x and z on the ground, so the 2D y becomes world z and the height
        // goes in y.
        return new Vector3(vec.x, y, vec.y);
    }

    /// <summary>
    /// Vector3转Vector2
    /// </summary>
    /// <param name="vec"></param>
    /// <returns></returns>
    public static Vector2 Vec3ToVec2(Vector3 vec)
    {
        return new Vector2(vec.x, vec.z);
    }

    /// <summary>
    /// 修正向量的值
    /// </summary>
    /// <param name="vec"></param>
    /// <returns></returns>
    public static Vector3 Vec3Fix(Vector3 vec)
    {
        // Moves z into y and drops the height, for example (1, 5, 2) becomes (1, 2, 0).
        return new Vector3(vec.x, vec.z, 0);
    }

    /// <summary>
    /// Deep copy by writing to JSON and reading back; only what LitJson serialises survives, and a
    /// null input gives default(T).
    /// </summary>
    public static T Clone<T>(T source)
    {
        if (object.ReferenceEquals(source, null))
        {
            return default(T);
        }

        return JsonMapper.ToObject<T>(JsonMapper.ToJson(source));
    }
}
