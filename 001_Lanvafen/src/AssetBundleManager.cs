using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 资源包管理: bundles download one at a time into the cache folder and load from there. Progress
/// reports a download's part done below 1, 1 when the bundle is in the cache, 2 while it waits in
/// the queue and 3 when it is neither (never asked for, cancelled or failed). Assets load for a
/// group (a plan, a view) so that the group can drop its bundles at once.
/// </summary>
public static class AssetBundleManager
{
    private const float Queued = 2f;

    private const float NotLoading = 3f;

    private static readonly List<string> queue = new List<string>();

    private static WWW download;

    private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    private static readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();

    private static string sceneName;

    /// <summary>
    /// The bundle of the sample-room scene now loaded.
    /// </summary>
    public static string SceneUrl { get; private set; }

    public static bool BundleExists(string url)
    {
        return File.Exists(CachePath(url));
    }

    /// <summary>
    /// Queues the bundle for download unless it is in the cache or queued already.
    /// </summary>
    public static void DownLoad(string url)
    {
        if (BundleExists(url) || queue.Contains(url))
        {
            return;
        }
        queue.Add(url);
        if (queue.Count == 1)
        {
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(DownloadQueue());
        }
    }

    public static float Progress(string url)
    {
        if (BundleExists(url))
        {
            return 1f;
        }
        if (queue.Count > 0 && queue[0] == url && download != null)
        {
            return Mathf.Min(download.progress, 0.99f);
        }
        return queue.Contains(url) ? Queued : NotLoading;
    }

    /// <summary>
    /// The progress of the bundle downloading now.
    /// </summary>
    public static float Progress()
    {
        return queue.Count > 0 ? Progress(queue[0]) : NotLoading;
    }

    /// <summary>
    /// Cancels the bundle's download.
    /// </summary>
    public static void Destroy(string url)
    {
        if (queue.Count > 0 && queue[0] == url && download != null)
        {
            download.Dispose();
        }
        queue.Remove(url);
    }

    /// <summary>
    /// isAsync hands the asset over on a later frame, as an asynchronous load does; a bundle that
    /// cannot be had reaches the callback as null only with receiveNullValue.
    /// </summary>
    public static void LoadAsset<T>(string url, string group, Action<T> callback, bool isAsync = false, bool receiveNullValue = false) where T : UnityEngine.Object
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadBundle(url, group, bundle =>
        {
            if (bundle != null || receiveNullValue)
            {
                callback(bundle == null ? null : bundle.LoadAllAssets<T>().FirstOrDefault());
            }
        }, isAsync));
    }

    public static void LoadAllAsset(string url, string group, Action<UnityEngine.Object[]> callback, bool isAsync = false, bool receiveNullValue = false)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadBundle(url, group, bundle =>
        {
            if (bundle != null || receiveNullValue)
            {
                callback(bundle == null ? null : bundle.LoadAllAssets());
            }
        }, isAsync));
    }

    public static void LoadMainAsset(string url, string group, Action<UnityEngine.Object> callback)
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadBundle(url, group, bundle =>
        {
            callback(bundle == null ? null : bundle.LoadAllAssets().FirstOrDefault());
        }));
    }

    /// <summary>
    /// Frees the bundle and keeps the assets taken from it.
    /// </summary>
    public static void UnloadBundle(string url)
    {
        if (bundles.ContainsKey(url))
        {
            bundles[url].Unload(false);
            bundles.Remove(url);
        }
    }

    /// <summary>
    /// Frees the group's bundles together with the assets taken from them.
    /// </summary>
    public static void DestroyByGroup(string group)
    {
        if (!groups.ContainsKey(group))
        {
            return;
        }
        foreach (string url in groups[group])
        {
            if (bundles.ContainsKey(url))
            {
                bundles[url].Unload(true);
                bundles.Remove(url);
            }
        }
        groups.Remove(group);
    }

    /// <summary>
    /// Loads the scene of a scene bundle beside the running one, in place of the scene loaded
    /// before.
    /// </summary>
    public static IEnumerator LoadScene(string url, Action<bool> callback)
    {
        UnLoadScene();
        AssetBundle sceneBundle = null;
        yield return LoadBundle(url, url, bundle => sceneBundle = bundle);
        if (sceneBundle == null || sceneBundle.GetAllScenePaths().Length == 0)
        {
            callback(false);
            yield break;
        }
        sceneName = Path.GetFileNameWithoutExtension(sceneBundle.GetAllScenePaths()[0]);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        SceneUrl = url;
        callback(true);
    }

    /// <summary>
    /// Shows or hides the loaded scene's objects.
    /// </summary>
    public static void SetActiveScene(bool active)
    {
        if (sceneName == null)
        {
            return;
        }
        foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
        {
            root.SetActive(active);
        }
    }

    public static void UnLoadScene()
    {
        if (sceneName == null)
        {
            return;
        }
        SceneManager.UnloadSceneAsync(sceneName);
        DestroyByGroup(SceneUrl);
        sceneName = null;
        SceneUrl = null;
    }

    private static string CachePath(string url)
    {
        return MJPath.TemporaryCacheFilePath + "AssetBundles/" + Md5Hash.GetMd5Hash(url);
    }

    private static IEnumerator DownloadQueue()
    {
        while (queue.Count > 0)
        {
            string url = queue[0];
            download = new WWW(url);
            yield return download;
            // Cancelled downloads have left the queue already.
            if (queue.Count > 0 && queue[0] == url)
            {
                if (download.error == null)
                {
                    Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "AssetBundles");
                    File.WriteAllBytes(CachePath(url), download.bytes);
                }
                else
                {
                    Debug.Log("download bundle failed: " + url + " " + download.error);
                }
                queue.RemoveAt(0);
            }
            download = null;
        }
    }

    /// <summary>
    /// Downloads the bundle if needed, loads it once and records it for the group; null when it
    /// cannot be had.
    /// </summary>
    private static IEnumerator LoadBundle(string url, string group, Action<AssetBundle> callback, bool isAsync = false)
    {
        if (isAsync)
        {
            yield return null;
        }
        DownLoad(url);
        while (Progress(url) < 1f || Progress(url) == Queued)
        {
            yield return null;
        }
        if (!bundles.ContainsKey(url) && BundleExists(url))
        {
            AssetBundle loaded = AssetBundle.LoadFromFile(CachePath(url));
            if (loaded != null)
            {
                bundles.Add(url, loaded);
            }
        }
        if (!bundles.ContainsKey(url))
        {
            callback(null);
            yield break;
        }
        if (!groups.ContainsKey(group))
        {
            groups.Add(group, new List<string>());
        }
        if (!groups[group].Contains(url))
        {
            groups[group].Add(url);
        }
        callback(bundles[url]);
    }
}
