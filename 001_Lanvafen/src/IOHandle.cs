/*
 * Static helpers over System.IO for checking that a file exists, reading the extension or file
 * name from a path, and writing a byte array to disk.
 */
using System.IO;

public class IOHandle
{
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// 文件或网址的扩展名，带点，如".zip"
    /// </summary>
    public static string GetExtension(string path)
    {
        return Path.GetExtension(path);
    }

    /// <summary>
    /// 文件或网址的文件名，带扩展名
    /// </summary>
    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    /// <summary>
    /// 写入文件，目录不存在时先创建，已有文件被覆盖
    /// </summary>
    public static void Save(byte[] bytes, string path)
    {
        // Path.GetDirectoryName returns an empty string for a bare name like "a.zip" and null for
        // a root path, so nothing is created in those cases.
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllBytes(path, bytes);
    }
}
