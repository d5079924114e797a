/*
 * Gives Unity's persistent-data and temporary-cache folders with a trailing slash, read anew on
 * each access, so file paths are built by concatenation.
 */
using UnityEngine;

public class MJPath
{
    /// <summary>
    /// 持久数据目录，以"/"结尾，后面直接接文件名
    /// </summary>
    public static string PersistentDataFilePath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    /// <summary>
    /// 临时缓存目录，以"/"结尾，后面直接接文件名
    /// </summary>
    public static string TemporaryCacheFilePath
    {
        get { return Application.temporaryCachePath + "/"; }
    }
}
