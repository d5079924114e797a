/*
 * Shows a progress bar for an asset bundle, identified by its URL, and builds it from a prefab
 * through one of two static Show overloads. Neither overload builds anything when
 * AssetBundleManager.Progress already reads 1 or 3. While the bar is enabled, a coroutine polls
 * the progress: it shows a queued label while the value is 2, then a fill and a percentage until
 * the value reaches 1 or more, and then destroys the view. The world-position variant also
 * re-projects its stored point through the main camera every frame. A static counter tracks how
 * many views are alive.
 */
using System.Collections;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条界面
/// </summary>
public class BundleProgressView : MonoBehaviour
{
    private IVector3 targetPosition;
    private string url;

    private RectTransform rect;
    private Image progressImg;
    private Text valueText;

    private Coroutine progressRoutine;

    /// <summary>
    /// 计数
    /// </summary>
    private static int count;

    /// <summary>
    /// 计数
    /// </summary>
    public static int Count
    {
        get { return count; }
    }

    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 Position
    {
        // targetPosition stays null unless this setter runs, and only the Vector3 overload of Show
        // calls it; Update relies on that null to decide whether to follow a world point.
        set { targetPosition = (IVector3)value; }
    }

    /// <summary>
    /// 资源URL
    /// </summary>
    public string Url
    {
        set { url = value; }
    }

    /// <summary>
    /// 显示一个进度
    /// </summary>
    /// <param name="position"></param>
    /// <param name="url"></param>
    public static void Show(Vector3 position, string url)
    {
        // AssetBundle的状态
        float progress = AssetBundleManager.Progress(url);
        if (progress == 1f || progress == 3f)
        {
            // 下载完成或者出现错误的时候，就不该显示进度条
            return;
        }
        // UI 窗口初始化
        GameObject prefab = Resources.Load<GameObject>("NewUI/Prefabs/Control/BundleProgressView");
        GameObject obj = GameObject.Instantiate(prefab);
        obj.name = prefab.name;
        // 初始化父节点
        obj.transform.SetParent(Singleton<UIManager>.Instance.uiBack, false);
        // As the first sibling under uiBack, the bar draws behind that parent's other children.
        obj.transform.SetAsFirstSibling();

        BundleProgressView component = obj.GetComponent<BundleProgressView>();
        // 初始化控件的位置
        component.Position = position;
        // 初始化控件的URL
        component.Url = url;
    }

    /// <summary>
    /// 显示一个进度
    /// UI版本的进度条
    /// </summary>
    /// <param name="position"></param>
    /// <param name="url"></param>
    public static void Show(RectTransform position, string url, float scale = 1)
    {
        // AssetBundle的状态
        float progress = AssetBundleManager.Progress(url);
        if (progress == 1f || progress == 3f)
        {
            // 下载完成或者出现错误的时候，就不该显示进度条
            return;
        }
        // UI 窗口初始化
        GameObject prefab = Resources.Load<GameObject>("NewUI/Prefabs/Control/BundleProgressView");
        GameObject obj = GameObject.Instantiate(prefab);
        obj.name = prefab.name;
        // 初始化父节点
        obj.transform.SetParent(position, false);
        // Multiplies the prefab's own scale, so 0.5 halves it and the default 1 leaves it
        // unchanged.
        obj.transform.localScale *= scale;

        BundleProgressView component = obj.GetComponent<BundleProgressView>();
        // 初始化控件的URL
        component.Url = url;
    }

    private void Awake()
    {
        count++;
        rect = transform as RectTransform;
        // 进度条控件
        progressImg = transform.Find("Progress").GetComponent<Image>();
        // 进度控制文本
        valueText = transform.Find("Progress/Value").GetComponent<Text>();
        // 关闭按钮的处理
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Closing does not remove the view directly; it hands url to
            // AssetBundleManager.Destroy.
            AssetBundleManager.Destroy(url);
        });
    }

    private void OnEnable()
    {
        progressRoutine = StartCoroutine(CalcuProgress());
    }

    private void OnDisable()
    {
        // 关闭控件的时候，结束协程
        if (progressRoutine != null)
        {
            StopCoroutine(progressRoutine);
            progressRoutine = null;
        }
    }

    #region 进度条刷新

    /// <summary>
    /// 进度计算
    /// </summary>
    private IEnumerator CalcuProgress()
    {
        // 开启的当前帧，暂停
        yield return null;
        // The first-frame yield matters: when the prefab is active, OnEnable starts this coroutine
        // inside Instantiate, before Show assigns Url, so reading any earlier would use no URL.
        float progress = AssetBundleManager.Progress(url);
        // 当前队列等待
        if (progress == 2f)
        {
            valueText.text = "队列中";

            yield return new WaitUntil(() =>
            {
                progress = AssetBundleManager.Progress(url);
                // 等待进行完毕
                return progress != 2f;
            });
        }
        // 进度条
        while (progress < 1f)
        {
            yield return null;
            // 获取状态
            progress = AssetBundleManager.Progress(url);
            // 更新进度条
            progressImg.fillAmount = progress;
            // 进度条显示
            valueText.text = progress.ToString("p0");
        }
        // 销毁控件
        Destroy(gameObject);
    }

    #endregion

    private void Update()
    {
        if (targetPosition != null)
        {
            // 视图坐标列化
            Vector2 tmp = Camera.main.WorldToScreenPoint((Vector3)targetPosition);
            // UI 位置进行变化
            rect.anchoredPosition = new Vector2(tmp.x / Screen.width * 2048 - 1024, tmp.y / Screen.height * 1536 - 768);
        }
    }

    private void OnDestroy()
    {
        // Pairs with the increment in Awake, so Count equals the number of views currently alive.
        count--;
    }
}
