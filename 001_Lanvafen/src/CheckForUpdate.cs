/*
 * Checks the server for a newer build when the component starts and, on success, makes sure the
 * installer is in the temporary cache, downloading it with WWW if needed. It then prompts the
 * user. A forced update offers only a restart, while an optional one also offers "next time".
 * Restarting either hands a zip archive to an external AutoUpdate process or opens the file with
 * the system. It then records the version and quits. Any failure removes only this component, not
 * its GameObject.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class CheckForUpdate : MonoBehaviour
{
    void Start()
    {
        APIHelper.CheckForUpdates(ConfigHelper.Platform, ConfigHelper.Version, 0, SystemInfo.operatingSystem, (result, status) =>
        {
            if (status == HTTPStatus.ok)
            {
                // The cache name is the MD5 of the download's file name plus its extension, so a
                // later run with the same file name reuses the saved file instead of downloading
                // again.
                var filePath = MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(IOHandle.GetFileName(result.Address)) + IOHandle.GetExtension(result.Address);
                if (IOHandle.Exists(filePath))
                {
                    UpdateCheck(filePath, result.Version, result.Force);
                }
                else StartCoroutine(DownLoad(result.Address, filePath, result.Version, result.Force));
            }
            else
            {
                Destroy(this);
            }
        });
    }

    IEnumerator DownLoad(string url, string filePath, string version, bool force)
    {
        var www = new WWW(url);
        // Suspends the coroutine until the request completes, whether it succeeds or fails.
        yield return www;
        if (www.error != null)
        {
            Destroy(this);
        }
        else
        {
            // Saves the download before prompting, so declining still leaves the file cached for
            // the next launch.
            IOHandle.Save(www.bytes, filePath);
            UpdateCheck(filePath, version, force);
        }
    }

    void UpdateCheck(string filePath, string version, bool force)
    {
        if (force)
        {
            // Hiding the close button and passing empty cancel callbacks leaves restart as the
            // only way out of a forced update.
            MessageBoxView.Instance.close.gameObject.SetActive(false);
            MessageBoxView.DisplayWithContent(MessageInfoStr.Update_Hints, MessageInfoStr.NewVersion_Need_Restart, MessageInfoStr.Reboot_Immediate, string.Empty, string.Empty, () =>
             {
                 StartProcess(filePath, version);
             }, () =>
             {
             }, () =>
             {

             });
        }
        else
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Update_Hints, MessageInfoStr.NewVersion_Restart, MessageInfoStr.Reboot_Immediate, MessageInfoStr.Next_Time, string.Empty, () =>
             {
                 StartProcess(filePath, version);
             }, () =>
             {
                 // Declining only removes this checker; the cached file stays for the next start.
                 Destroy(this);
             }, () =>
             {
             });
        }
    }

    void StartProcess(string filePath, string version)
    {
        if (filePath.ToLower().EndsWith(".zip"))
        {
            // Each argument is quoted so paths with spaces survive. They are the archive, the
            // folder above the data folder, and the running executable.
            var args = string.Format("\"{0}\" \"{1}\" \"{2}\"", filePath, Application.dataPath + "/../", Process.GetCurrentProcess().MainModule.FileName);
            ExecuteInternalMono.ProcessStart("AutoUpdate", args, true);
        }
        else Application.OpenURL(filePath);
        // The version is stored before quitting so it is saved even though the application exits
        // on the next line.
        ConfigHelper.SetConfigValue("UpdateVersion", version);
        GlobalFunc.QuitApplication(true);
    }
}
