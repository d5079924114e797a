/*
 * Each read returns a new random GUID in the default hyphenated text form.
 */
using System;

public class GUIDUtility
{
    /// <summary>
    /// 每次读取生成一个新的唯一id
    /// </summary>
    public static string GUID
    {
        get { return Guid.NewGuid().ToString(); }
    }
}
