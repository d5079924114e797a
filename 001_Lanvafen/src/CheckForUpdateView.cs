/*
 * Runs the update dialog. Init stores the note, sizes the release-notes text, and either shows the
 * restart prompt at once for a cached file or downloads it while showing progress. The background
 * option hides the dialog behind a small progress button, and clicking that button restores it.
 * UpdateCheck switches to the finished state. Restart launches the installer like CheckForUpdate,
 * and cancel or a failed download destroys the view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Diagnostics;
using Lanvafen.MelvoVio.Models;

public class CheckForUpdateView : ViewPresenter
{
    /// <summary>
    /// 提示框
    /// </summary>
    public GameObject mask, messagebox, completedTips;

    /// <summary>
    /// 下载进度
    /// </summary>
    public Transform progressTips;

    /// <summary>
    /// 更新重启，取消
    /// </summary>
    public Button restartBtn, cancelBtn;

    /// <summary>
    /// 更新后台按钮
    /// </summary>
    public Button bgDownload;

    /// <summary>
    /// 后台下载进度提示
    /// </summary>
    public Button bgDownloadTipsBtn;

    /// <summary>
    /// 版本更新内容
    /// </summary>
    public RectTransform content, scrollView;

    /// <summary>
    /// 取新模型对象
    /// </summary>
    UpgradeNote upgradeNote;
    /// <summary>
    /// Set in Init and read when restart is clicked; restart is shown only by UpdateCheck, which
    /// runs after Init.
    /// </summary>
    string filePath;

    protected override void WhenAwake()
    {
        restartBtn.onClick.AddListener(() =>
        {
            // Reads upgradeNote and filePath at click time, not when the listener is added in
            // WhenAwake.
            StartProcess(filePath, upgradeNote.Version);
        });

        cancelBtn.onClick.AddListener(() =>
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.CheckForUpdateView);
        });

        bgDownload.onClick.AddListener(() =>
        {
            mask.SetActive(false);
            messagebox.SetActive(false);
            bgDownloadTipsBtn.gameObject.SetActive(true);
        });

        bgDownloadTipsBtn.onClick.AddListener(() =>
        {
            mask.SetActive(true);
            messagebox.SetActive(true);
            bgDownloadTipsBtn.gameObject.SetActive(false);
        });
    }

    public void Init(UpgradeNote upgradeNote)
    {
        this.upgradeNote = upgradeNote;

        // Uses the same MD5-of-file-name scheme as CheckForUpdate, so both find the same cached
        // file.
        filePath = MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(IOHandle.GetFileName(upgradeNote.Address)) + IOHandle.GetExtension(upgradeNote.Address);
        if (!string.IsNullOrEmpty(upgradeNote.ReleaseNotes))
        {
            var text = content.GetComponent<Text>();
            text.text = upgradeNote.ReleaseNotes;
            float height = text.preferredHeight;
            // Shrinks the scroll view only when the text is shorter than 265. With a height of 120
            // both become 120 tall; with 400 the view keeps its size and the content scrolls.
            if (height < 265f) scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, height);
            content.sizeDelta = new Vector2(content.sizeDelta.x, height);
            scrollView.gameObject.SetActive(true);
        }
        if (IOHandle.Exists(filePath))
        {
            UpdateCheck();
        }
        else
        {
            // Forced updates get no background option, so the dialog stays up until the download
            // ends.
            if (!upgradeNote.Force)
            {
                bgDownload.gameObject.SetActive(true);
            }
            StartCoroutine(DownLoad(upgradeNote.Address));
        }
    }

    void UpdateCheck()
    {
        if (bgDownloadTipsBtn.gameObject.activeInHierarchy)
        {
            // If the dialog was minimised, this invokes the tips button's own handler to bring it
            // back, so the user sees the finished state.
            bgDownloadTipsBtn.onClick.Invoke();
        }
        bgDownload.gameObject.SetActive(false);
        progressTips.gameObject.SetActive(false);
        completedTips.SetActive(true);
        restartBtn.gameObject.SetActive(true);

        if (!upgradeNote.Force)
        {
            // Only optional updates can be cancelled.
            cancelBtn.gameObject.SetActive(true);
        }
    }

    IEnumerator DownLoad(string url)
    {
        var www = new WWW(url);

        // These child paths must exist in the prefab; a missing child makes Find return null and
        // GetComponent throw.
        var progressImg = progressTips.Find("Progress").GetComponent<Image>();
        var valueText = progressTips.Find("Progress/Value").GetComponent<Text>();

        var _progressImg = bgDownloadTipsBtn.transform.Find("Progress").GetComponent<Image>();
        var _valueText = bgDownloadTipsBtn.transform.Find("Progress/Value").GetComponent<Text>();

        while (www != null && !www.isDone)
        {
            // Yields first and then updates, so progress refreshes once per frame until isDone.
            yield return null;
            if (progressTips.gameObject.activeInHierarchy)
            {
                progressImg.fillAmount = www.progress;
                // Only the indicator that is currently visible is updated. "p0" shows progress as
                // a whole percentage, e.g. 0.437 appears as about 44 percent.
                valueText.text = www.progress.ToString("p0");
            }
            if (bgDownloadTipsBtn.gameObject.activeInHierarchy)
            {
                _progressImg.fillAmount = www.progress;
                _valueText.text = www.progress.ToString("p0");
            }
        }
        if (www.error != null)
        {
            // A failed download closes the whole dialog.
            Singleton<UIManager>.Instance.DestroyUI(UIType.CheckForUpdateView);
        }
        else
        {
            // Saves before UpdateCheck so the restart button finds the file on disk.
            IOHandle.Save(www.bytes, filePath);
            UpdateCheck();
        }
    }

    void StartProcess(string filePath, string version)
    {
        if (filePath.ToLower().EndsWith(".zip"))
        {
            var args = string.Format("\"{0}\" \"{1}\" \"{2}\"", filePath, Application.dataPath + "/../", Process.GetCurrentProcess().MainModule.FileName);
            ExecuteInternalMono.ProcessStart("AutoUpdate", args, true);
        }
        else Application.OpenURL(filePath);
        ConfigHelper.SetConfigValue("UpdateVersion", version);
        GlobalFunc.QuitApplication(true);
    }
}
