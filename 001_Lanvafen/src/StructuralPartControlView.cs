/*
 * Panel for editing the size of a structural element. Open stores the StructuralPart passed as the
 * first argument. Unity runs Start later, which builds the title, the delete and rotate buttons
 * and three size slider groups from that part. Each user action, from a button, slider or key, is
 * forwarded by name through ViewHelper.Execute to the controller method registered under that
 * action name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;


#region 装修控制界面
/// <summary>
/// 空间设计控制界面
/// </summary>
public class StructuralPartControlView : MonoBehaviour, IControlView
{
    /// <summary>
    /// 装饰信息
    /// </summary>
    private StructuralPart structural;

    /// <summary>
    /// 打开
    /// </summary>
    /// <param name="args">参数</param>
    public void Open(params object[] args)
    {
        structural = (StructuralPart)args[0];
    }

	/// <summary>
	/// 最大宽度
	/// </summary>
	private float maxWidth = 1.0f;

    /// <summary>
    /// 启动
    /// </summary>
    private void Start()
    {
        //类型
        var texts = new string[] { "独立墙", "柱子", "烟道", "横梁", "墙洞" };
        // structural.Type indexes this five-entry array, so it must be in the range 0 to 4.
        var title = texts[structural.Type];
        var titleText = transform.Find("Title/Text").GetComponent<Text>();
        titleText.text = title;

        //删除按钮
        var deleteBtn = transform.Find("Title/Delete").GetComponent<Button>();
        deleteBtn.onClick.AddListener(
            delegate ()
            {
                ViewHelper.Execute("Delete");
            });

        //旋转按钮
        var rotateTrans = transform.Find("Title/Rotate");

        // Beams show the rotate button and have their Length group dimmed to 0.3 alpha and made
        // non-interactive; every other type hides the rotate button and dims Height instead.
        if (structural.Type == GlobalValue.BeamType)
        {
            rotateTrans.gameObject.SetActive(true);

            var rotateBtn = rotateTrans.GetComponent<Button>();
            rotateBtn.onClick.AddListener(
                delegate ()
                {
                    ViewHelper.Execute("Rotate");
                });

            var width = transform.Find("Length").GetComponent<CanvasGroup>();

            width.alpha = 0.3f;
            width.interactable = false;
        }
        else
        {
            rotateTrans.gameObject.SetActive(false);

            var height = transform.Find("Height").GetComponent<CanvasGroup>();

            height.alpha = 0.3f;
            height.interactable = false;
        }


        //长宽高参数初始化
        new SliderGroup(transform.Find("Length"), structural.Size.X, 0.1f, maxWidth, 1f,
            delegate (float value)
            {
                // Size.X, Y and Z drive Length, Width and Height respectively, each ranging from
                // 0.1 to maxWidth with a multiplier of 1, so the sliders show values in the
                // configured unit while callbacks receive unscaled values.
                ViewHelper.Execute("Length", value);
            });

        new SliderGroup(transform.Find("Width"), structural.Size.Y, 0.1f, maxWidth, 1f,
            delegate (float value)
            {
                ViewHelper.Execute("Width", value);
            });

        new SliderGroup(transform.Find("Height"), structural.Size.Z, 0.1f, maxWidth, 1f,
            delegate (float value)
            {
                ViewHelper.Execute("Height", value);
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
            // The input-field check keeps the Delete key from removing the element while the user
            // is editing text.
            ViewHelper.Execute("Delete");
        }

        //按下旋转按键
        if (Input.GetKeyUp(KeyCode.R))
        {
            // Unlike Delete, this key is not suppressed while an input field has focus.
            ViewHelper.Execute("Rotate");
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // ViewHelper.Close runs the controller's "Close" action before calling this.
        Destroy(gameObject);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
    }
}
#endregion
