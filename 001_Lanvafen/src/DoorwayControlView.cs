using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 门窗控制界面
/// </summary>
public class DoorwayControlView : MonoBehaviour, IControlView
{
    /// <summary>
    /// 门窗信息
    /// </summary>
    private Doorway doorway;

    /// <summary>
    /// 最大宽度：所在墙的内侧长度减0.2
    /// </summary>
    private float maxWidth;

    /// <summary>
    /// 打开
    /// </summary>
    /// <param name="args">门窗信息，最大宽度</param>
    public void Open(params object[] args)
    {
        doorway = (Doorway)args[0];
        maxWidth = (float)args[1];
    }

    /// <summary>
    /// 启动
    /// </summary>
    private void Start()
    {
        //删除按钮
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Delete");
        });

        //旋转、镜像按钮
        transform.Find("Title/Rotate").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Rotate");
        });
        transform.Find("Title/Mirror").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Mirror");
        });

        //宽高、离地参数初始化
        new SliderGroup(transform.Find("Width"), doorway.Size.X, 0.1f, maxWidth, 1f, value =>
        {
            ViewHelper.Execute("Width", value);
        });
        new SliderGroup(transform.Find("Height"), doorway.Size.Y, 0.1f, HousePlanHelper.FloorHeight - .1f, 1f, value =>
        {
            ViewHelper.Execute("Height", value);
        });
        new SliderGroup(transform.Find("Distance"), doorway.Distance, 0f, HousePlanHelper.FloorHeight - .1f, 1f, value =>
        {
            ViewHelper.Execute("Distance", value);
        });
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        //按下删除按键
        if (Input.GetKeyUp(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            ViewHelper.Execute("Delete");
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
    }
}
