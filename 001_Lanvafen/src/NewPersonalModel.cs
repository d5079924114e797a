/*
 * Personal-area model: Init creates an empty design list and measures the temporary cache
 * directory in megabytes. DeleteCache empties a given directory, and UpdateAvatar and UpdateName
 * forward to the personal controller only while its UI is loaded.
 */
using System.Collections.Generic;
using System.IO;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class NewPersonalModel : Singleton<NewPersonalModel>
{
    public List<HousePlanInfo> designList;
    public float cacheLength;

    protected override void Init()
    {
        designList = new List<HousePlanInfo>();

        CacheSize();
    }

    public void CacheSize()
    {
        DirectoryInfo df = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long len = DirectorySize(df);

        // len/1048576 is integer division on a long, so the fraction is gone before Mathf.Round:
        // 3,500,000 bytes gives 3, not 3.34.
        cacheLength = Mathf.Round(len/1048576);
    }

    /// <summary>
    /// Removes every file and subdirectory but keeps the directory itself; cacheLength is not
    /// updated, so CacheSize must be called again to refresh it.
    /// </summary>
    public void DeleteCache(string path)
    {
        DirectoryInfo df = new DirectoryInfo(path);
        FileSystemInfo[] fileinfo = df.GetFileSystemInfos();
        foreach (var info in fileinfo)
        {
            if (info is DirectoryInfo)     //判断是否文件夹
            {
                DirectoryInfo subdir = new DirectoryInfo(info.FullName);
                subdir.Delete(true);          //删除子目录和文件
            }
            else
            {
                File.Delete(info.FullName);      //删除指定文件
            }
        }
    }

    /// <summary>
    /// Adds up file lengths through all nested subdirectories recursively.
    /// </summary>
    private long DirectorySize(DirectoryInfo df)
    {
        long len = 0;

        FileInfo[] fi = df.GetFiles();
        foreach (FileInfo f in fi)
        {
            len += f.Length;           
        }

        DirectoryInfo[] childs = df.GetDirectories();

        foreach (DirectoryInfo child in childs)
        {
            len += DirectorySize(child);
        }

        return len;
    }

    public void UpdateAvatar()
    {
        // Nothing happens when the personal view is not loaded.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewPurePersonalView))
        {
            NewPurePersonalController personalController =
                Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController;
            personalController.UpdateAvatar();
        }
    }

    public void UpdateName()
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewPurePersonalView))
        {
            NewPurePersonalController personalController =
                Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController;
            personalController.UpdateInfoName();
        }
    }
}
