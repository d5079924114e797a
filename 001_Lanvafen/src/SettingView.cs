/*
 * Settings page: on start it shows the temporary cache folder's size in whole megabytes and the
 * app version, then binds three buttons. Clearing the cache recomputes the size, asks for
 * confirmation and empties the folder. Clearing data launches a helper process with reset
 * arguments and quits the app.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : PersonalNextView 
{
	public GameObject clearCacheButton;
    public GameObject clearDataButton;
    public GameObject IntroduceHouseBoxButton;
    public Text cacheSize;
    public Text versionText;
    private float cacheLength;
	// Use this for initialization
	void Start () 
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long allSize = DirectorySize(directoryInfo);
        // Integer division truncates before Mathf.Round, so 1,992,294 bytes (about 1.9 MB) shows
        // as 1 M and anything under 1 MB shows 0.
        cacheLength = Mathf.Round((float)(allSize / (1024L * 1024L)));
        
        cacheSize.text = cacheLength + " M";

        UIClickListener.Get(clearCacheButton).ClickHandler = OnClearCacheButtonClick;
        UIClickListener.Get(clearDataButton).ClickHandler = OnClearDataButtonClick;
        UIClickListener.Get(IntroduceHouseBoxButton).ClickHandler = OnIntroduceHouseBoxButtonClick;
	
        versionText.text = ConfigHelper.Version;
	}

    private void OnClearCacheButtonClick(GameObject go)
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(MJPath.TemporaryCacheFilePath);
        long allSize = DirectorySize(directoryInfo);
        cacheLength = Mathf.Round((float)(allSize / (1024L * 1024L)));
        // The size is measured again at click time, so a cache under 1 MB counts as empty and only
        // a notice is shown.
        if (cacheLength == 0) {
            MessageBoxView.DisplayWithContent("提示", "无需清除缓存", "确定", null, null, null, null, null);
            return;
        }
        MessageBoxView.DisplayWithContent("提示", "是否清空缓存？", "确定", null, 
        "取消", () =>
        {
            DeleteCache(MJPath.TemporaryCacheFilePath);
            cacheSize.text = "0 M";
        }, null, null);
    }

    private void OnClearDataButtonClick(GameObject go)
    {
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Reboot_Software_Save_Plan, MessageInfoStr.Reset, null, 
        MessageInfoStr.Cancel, () =>
        {
            Process curProcess = Process.GetCurrentProcess();
            // Arguments for the helper: a reset flag, this process id, the quoted executable path
            // and the quoted persistent data folder.
            string param = string.Format("-reset {0} \"{1}\" \"{2}\"", curProcess.Id, curProcess.MainModule.FileName, MJPath.PersistentDataFilePath);
            ExecuteInternalMono.ProcessStart("HouseBoxHelper", param, false);
            GlobalFunc.QuitApplication(true);
        },
        null, null);
    }

    private void OnIntroduceHouseBoxButtonClick(GameObject go)
    {

    }

    /// <summary>
    /// Sums file lengths recursively through every subdirectory; an empty tree gives 0.
    /// </summary>
    private long DirectorySize(DirectoryInfo df) 
    {
        long size = 0;

        FileInfo[] allFile = df.GetFiles();
        foreach (var item in allFile)
        {
            size += item.Length;
        }

        DirectoryInfo[] allDir = df.GetDirectories();
        foreach (var item in allDir)
        {
            size += DirectorySize(item);
        }
        return size;
    }

    /// <summary>
    /// Deletes the files directly in the folder and each subfolder recursively, leaving the folder
    /// itself in place.
    /// </summary>
    private void DeleteCache(string path)
    {
        string[] allFile = Directory.GetFiles(path);
        foreach (var item in allFile)
        {
            File.Delete(item);
        }

        string[] allDir = Directory.GetDirectories(path);
        foreach (var item in allDir)
        {
            Directory.Delete(item, true);
        }
    }

}
