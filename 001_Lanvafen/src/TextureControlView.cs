/*
 * Panel for adjusting a texture on a surface. Length and width sliders set a scale relative to the
 * texture size. Start-point sliders set an offset. Each change is raised through OnScaleBehaviour
 * or OnTransBehaviour. PassValue supplies position, scale and size, and builds the controls on its
 * first call only. Two toggles lock length and width together, and the Constraint button both
 * shows and flips them through the three-valued constraintState. Visible fades the panel's
 * CanvasGroup in or out with DOTween.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// 贴图控制界面
/// </summary>
public class TextureControlView : MonoBehaviour, IGUIControl
{
    /// <summary>
    /// Holds the running fade so that a new Visible call can finish it before starting another.
    /// </summary>
    private Tweener tweener;
    /// <summary>
    /// 长
    /// </summary>
    private SliderGroup length;

    /// <summary>
    /// 宽
    /// </summary>
    private SliderGroup width;

    /// <summary>
    /// 长单选框
    /// </summary>
    private UnityEngine.UI.Toggle lengthToggle;

    /// <summary>
    /// 宽单选框
    /// </summary>
    private UnityEngine.UI.Toggle widthToggle;

    /// <summary>
    /// 起点x轴
    /// </summary>
    private SliderGroup startPointX;

    /// <summary>
    /// 起点y轴
    /// </summary>
    private SliderGroup startPointY;

    /// <summary>
    /// 贴图缩放系数
    /// </summary>
    private Vector3 scaleValue;

    /// <summary>
    /// 贴图尺寸
    /// </summary>
    private Vector3 sizeValue;

    /// <summary>
    /// 贴图位移
    /// </summary>
    private Vector3 positionValue;

    /// <summary>
    /// 是否初始化成功
    /// </summary>
    private bool initialized;

    /// <summary>
    /// 约束按钮
    /// </summary>
    private Button constraint;

    /// <summary>
    /// 状态
    /// </summary>
    private ConstraintState constraintState = ConstraintState.Check;

    /// <summary>
    /// Raised from the length/width and start-point slider callbacks with the new scale or
    /// position.
    /// </summary>
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;
    public event ObjectBehaviour<Vector2> OnTransBehaviour;
    /// <summary>
    /// 初始化控件
    /// </summary>
    private void Init()
    {
        lengthToggle = transform.Find("Properties/Length/Check").GetComponent<UnityEngine.UI.Toggle>();
        lengthToggle.onValueChanged.AddListener(delegate (bool isOn) { UpdateConstraintState(); });
        // Range runs from half to twice the texture length, starting at size times scale; for
        // example, a size of 2 and a scale of 1 give an initial 2 and a range of 1 to 4. The 0.01
        // multiplier scales the display, while the callback still receives unscaled values.
        length = new SliderGroup(transform.Find("Properties/Length"), sizeValue.x * scaleValue.x, sizeValue.x * 0.5f, sizeValue.x * 2f, 0.01f,
			delegate (float value)
			{
			    // Scale is value over size; for example, a length of 3 on a texture of 2 gives x =
			    // 1.5. When both toggles are on, y takes the same ratio and width is updated with
			    // InitValue, which does not fire width's callback, so the two groups do not call
			    // each other back and forth.
			    scaleValue = new Vector3(value / sizeValue.x, width.Value / sizeValue.y, 1);
			    if (lengthToggle.isOn && widthToggle.isOn)
			    {
			        scaleValue.y = value / sizeValue.x;
			        width.InitValue(sizeValue.y * scaleValue.y);
			    }

                OnScaleBehaviour(Behaviour.Scale, scaleValue);
            });

        widthToggle = transform.Find("Properties/Width/Check").GetComponent<UnityEngine.UI.Toggle>();
        widthToggle.onValueChanged.AddListener(delegate (bool isOn) { UpdateConstraintState(); });
        width = new SliderGroup(transform.Find("Properties/Width"), sizeValue.y * scaleValue.y, sizeValue.y * 0.5f, sizeValue.y * 2f, 0.01f,
			delegate (float value)
			{
			    scaleValue = new Vector3(length.Value / sizeValue.x, value / sizeValue.y, 1);
			    if (widthToggle.isOn && lengthToggle.isOn)
			    {
			        // Mirror of the length callback: when both toggles are on, x follows the width
			        // ratio, and length is updated silently through InitValue.
			        scaleValue.x = value / sizeValue.y;
			        length.InitValue(sizeValue.x * scaleValue.x);
			    }
                OnScaleBehaviour(Behaviour.Scale, scaleValue);
            });

        // Uses the unscaled float constructor, so the offset ranges from 0 to 1 in 0.01 steps with
        // two-decimal text.
        startPointX = new SliderGroup(transform.Find("Properties/StartPointX"), positionValue.x, 0f, 1f,
            delegate (float value)
            {
                positionValue.x = startPointX.Value;
                OnTransBehaviour(Behaviour.Trans, positionValue);
            });

        startPointY = new SliderGroup(transform.Find("Properties/StartPointY"), positionValue.y, 0f, 1f,
			delegate (float value)
			{
			    positionValue.y = startPointY.Value;
			    OnTransBehaviour(Behaviour.Trans, positionValue);
			});

        var reset = transform.Find("Properties/Reset").GetComponent<Button>();
        reset.onClick.AddListener(
            delegate ()
            {
                // SetValue fires each group's callback when the value changes, so a reset also
                // raises the scale and offset events; length set to the full size gives a scale of
                // 1.
                length.SetValue(sizeValue.x);
                width.SetValue(sizeValue.y);
                startPointX.SetValue(0f);
                startPointY.SetValue(0f);
            });

        var closeBtn = transform.Find("Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(
            delegate ()
            {
                Visible(false);
            });


        constraint = transform.Find("Properties/Constraint").GetComponent<Button>();
        constraint.onClick.AddListener(
            delegate ()
            {
                // When both toggles are on, a click clears them both; when either or neither is
                // on, it sets both. Each toggle change runs UpdateConstraintState.
                if (constraintState == ConstraintState.Check)
                {
                    lengthToggle.isOn = false;
                    widthToggle.isOn = false;
                }
                else
                {
                    lengthToggle.isOn = true;
                    widthToggle.isOn = true;
                }
            });
    }

    /// <summary>
    /// 更新约束状态
    /// </summary>
    private void UpdateConstraintState()
    {
        // uncheck is true when at least one toggle is on; together with check this gives three
        // states: both on, exactly one on, or none on.
        var check = lengthToggle.isOn && widthToggle.isOn;
        var uncheck = lengthToggle.isOn || widthToggle.isOn;

        var checkmark = constraint.transform.Find("Background/Checkmark").gameObject;
        var halfCheckmark = constraint.transform.Find("Background/HalfCheckmark").gameObject;

        if (check)
        {
            constraintState = ConstraintState.Check;

            checkmark.SetActive(true);
            halfCheckmark.SetActive(false);
        }
        else
        {
            if (!uncheck)
            {
                constraintState = ConstraintState.UnCheck;

                checkmark.SetActive(false);
                halfCheckmark.SetActive(false);
            }
            else
            {
                constraintState = ConstraintState.NotAll;

                checkmark.SetActive(false);
                halfCheckmark.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 接受属性值
    /// </summary>
    /// <param name="obj">0：动作；1：贴图位移；2：贴图缩放系数；3：墙面贴图尺寸</param>
    public void PassValue(params object[] obj)
    {
        // Argument 0 is not read here; arguments 1 to 3 must be Vector3 values, or the casts
        // throw.
        var v3 = (Vector3)obj[1];
        positionValue = v3;
        scaleValue = (Vector3)obj[2];
        sizeValue = (Vector3)obj[3];

        // Controls are built once; later calls only replace the stored vectors, so slider ranges
        // keep the size from the first call, while the callbacks read the current sizeValue.
        if (!initialized)
        {
            Init();
            initialized = true;
        }
    }

    /// <summary>
    /// 显示/隐藏
    /// </summary>
    /// <param name="show"></param>
    public void Visible(bool show)
    {
        if (tweener != null)
        {
            // Kill(true) completes the previous fade first, so a pending hide runs its
            // deactivation before a new fade starts.
            tweener.Kill(true);
        }
        var canvasGroup = GetComponent<CanvasGroup>();
        if (show)
        {
            // The object is activated before fading in, so the fade is visible.
            gameObject.SetActive(true);
            tweener = canvasGroup.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = canvasGroup.DOFade(0, 0.5f).OnComplete(()=> {
                gameObject.SetActive(false);
            }).Play();
        }
    }
}
