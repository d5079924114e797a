/*
 * Keeps a Unity Slider and an InputField found under a target transform in step, along with
 * optional "Plus"/"Minus" buttons and a "Unit" label, and reports user-driven changes through a
 * callback. The slider holds the value. Text typed into the field is parsed, clamped and written
 * back to the slider. The slider's onValueChanged listener then rewrites the text and calls the
 * callback. The float constructor that takes a multiplier scales every value by unitFactor, so the
 * slider shows display units while the callback and Value return unscaled numbers; the other two
 * constructors leave unitFactor at 1. InitValue sets a value without invoking the callback by
 * raising reInit around the assignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slider 组（用于统一滑块和输入框的数据）
/// </summary>
public class SliderGroup
{
    /// <summary>
    /// 滑块
    /// </summary>
    private Slider slider;

    /// <summary>
    /// 输入框
    /// </summary>
    private InputField input;

    /// <summary>
    /// 加按钮
    /// </summary>
    private Button plus;

    /// <summary>
    /// 减按钮
    /// </summary>
    private Button minus;

    /// <summary>
    /// 是否重新初始化赋值操作
    /// </summary>
    private bool reInit;

    /// <summary>
    /// 数值显示格式
    /// </summary>
    private string format;

    /// <summary>
    /// 单位：1.0
    /// </summary>
    private float unitFactor = 1f;

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="target">查找的目标</param>
    /// <param name="initValue">初始化值</param>
    /// <param name="minValue">最小值</param>
    /// <param name="maxValue">最大值</param>
    /// <param name="multiples">倍数</param>
    /// <param name="onValueChanged">监听数值变化</param>
    public SliderGroup(Transform target, float initValue, float minValue, float maxValue, float multiples, Action<float> onValueChanged)
    {
        // Conversion factor between stored and displayed values; for example, with a configured
        // factor of 100 and multiples of 1, a stored 0.5 shows on the slider as 50, and the
        // callback receives 50 / 100 = 0.5.
        unitFactor = ConfigHelper.Unit.Factor * multiples;
        format = ConfigHelper.Unit.Format;

        slider = target.GetComponentInChildren<Slider>();
        input = target.GetComponentInChildren<InputField>();

        slider.wholeNumbers = false;
        input.contentType = InputField.ContentType.DecimalNumber;

        // Clears runtime listeners left by an earlier SliderGroup built on the same controls, so a
        // reused panel does not call a stale callback.
        slider.onValueChanged.RemoveAllListeners();
        input.onEndEdit.RemoveAllListeners();

        //加按钮事件
        var plusTrans = target.Find("Plus");
        var minusTrans = target.Find("Minus");

        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();
            plus.onClick.RemoveAllListeners();

            plus.onClick.AddListener(
                delegate ()
                {
                    // Steps by 0.001 in unscaled units, because the step is multiplied by
                    // unitFactor; the Slider clamps the result to its range, and the assignment
                    // also fires onValueChanged, which calls the callback.
                    slider.value += 0.001f * unitFactor;
                    input.text = slider.value.ToString(format);
                });
        }

        //减按钮事件
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();
            minus.onClick.RemoveAllListeners();

            minus.onClick.AddListener(
                delegate ()
                {
                    slider.value -= 0.001f * unitFactor;
                    input.text = slider.value.ToString(format);
                });
        }

        //单位信息
        var unitTrans = target.Find("Unit");

        if (unitTrans)
        {
            var unit = unitTrans.GetComponent<Text>();

            unit.text = ConfigHelper.Unit.Unit;
        }


        // The range is set before the value so that the initial value is clamped against this
        // range and not a previous one; min, max and initial value are all multiplied by
        // unitFactor.
        slider.minValue = minValue * unitFactor;
        slider.maxValue = maxValue * unitFactor;

        slider.value = initValue * unitFactor;
        // The slider listener is added only after this initial assignment, so building the group
        // never invokes onValueChanged.
        input.text = slider.value.ToString(format);

        //滑块变化
        slider.onValueChanged.AddListener(
            delegate (float value)
            {
                // reInit is true only while InitValue runs, so programmatic initialisation updates
                // neither the text here nor the caller.
                if (!reInit)
                {
                    input.text = slider.value.ToString(format);
                    onValueChanged(slider.value / unitFactor);
                }
            });

        //输入
        input.onEndEdit.AddListener(
            delegate (string value)
            {
                float data = 0;
                // A failed parse leaves data at 0, which the next line clamps into range; for
                // example, with a range of 0.1 to 1 and a factor of 1, typing "abc" yields 0.1.
                // The typed number is read in display units, because the clamp bounds are the
                // scaled slider limits.
                float.TryParse(value, out data);

                data = Mathf.Clamp(data, slider.minValue, slider.maxValue);

                // Assigning the value the slider already holds does not fire onValueChanged, so
                // the text would keep the rejected entry; this rewrites it to the current
                // formatted value, for example when an out-of-range entry clamps to the value
                // already shown.
                if (Mathf.Approximately(slider.value, data))
                {
                    input.text = slider.value.ToString(format);
                }

                slider.value = data;
            });
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="target">查找的目标</param>
    /// <param name="initValue">初始化值</param>
    /// <param name="minValue">最小值</param>
    /// <param name="maxValue">最大值</param>
    /// <param name="onValueChanged">监听数值变化</param>
    public SliderGroup(Transform target, float initValue, float minValue, float maxValue, Action<float> onValueChanged)
    {
        // Unscaled variant: unitFactor stays 1, the text is always shown with two decimals, and
        // the buttons step by a fixed 0.01.
        format = "F2";

        slider = target.GetComponentInChildren<Slider>();
        input = target.GetComponentInChildren<InputField>();

        slider.wholeNumbers = false;
        input.contentType = InputField.ContentType.DecimalNumber;

        slider.onValueChanged.RemoveAllListeners();
        input.onEndEdit.RemoveAllListeners();


        //加按钮事件
        var plusTrans = target.Find("Plus");
        var minusTrans = target.Find("Minus");

        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();
            plus.onClick.RemoveAllListeners();

            plus.onClick.AddListener(
                delegate ()
                {
                    slider.value += 0.01f;
                    input.text = slider.value.ToString(format);
                });
        }

        //减按钮事件
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();
            minus.onClick.RemoveAllListeners();

            minus.onClick.AddListener(
                delegate ()
                {
                    slider.value -= 0.01f;
                    input.text = slider.value.ToString(format);
                });
        }


        slider.minValue = minValue;
        slider.maxValue = maxValue;

        slider.value = initValue;
        input.text = slider.value.ToString(format);

        //滑块变化
        slider.onValueChanged.AddListener(
            delegate (float value)
            {
                if (!reInit)
                {
                    input.text = slider.value.ToString(format);
                    onValueChanged(slider.value);
                }
            });

        //输入
        input.onEndEdit.AddListener(
            delegate (string value)
            {
                float data = 0;
                float.TryParse(value, out data);

                data = Mathf.Clamp(data, slider.minValue, slider.maxValue);

                if (Mathf.Approximately(slider.value, data))
                {
                    input.text = slider.value.ToString(format);
                }

                slider.value = data;
            });
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="target">查找的目标</param>
    /// <param name="initValue">初始化值</param>
    /// <param name="minValue">最小值</param>
    /// <param name="maxValue">最大值</param>
    /// <param name="onValueChanged">监听数值变化</param>
    public SliderGroup(Transform target, int initValue, int minValue, int maxValue, Action<int> onValueChanged)
    {
        // Integer variant: wholeNumbers makes the slider round to integers, the field accepts only
        // integers, and format stays unset, so the text uses the default ToString.
        slider = target.GetComponentInChildren<Slider>();
        input = target.GetComponentInChildren<InputField>();

        slider.wholeNumbers = true;
        input.contentType = InputField.ContentType.IntegerNumber;

        //加按钮事件
        var plusTrans = target.Find("Plus");
        var minusTrans = target.Find("Minus");

        if (plusTrans)
        {
            plus = plusTrans.GetComponent<Button>();

            plus.onClick.AddListener(
                delegate ()
                {
                    // With wholeNumbers on, each press moves the value by exactly 1, clamped by
                    // the slider.
                    slider.value++;
                    input.text = slider.value.ToString();
                });
        }

        //减按钮事件
        if (minusTrans)
        {
            minus = minusTrans.GetComponent<Button>();

            minus.onClick.AddListener(
                delegate ()
                {
                    slider.value--;
                    input.text = slider.value.ToString();
                });
        }


        slider.minValue = minValue;
        slider.maxValue = maxValue;

        slider.value = initValue;
        input.text = slider.value.ToString();

        //滑块变化
        slider.onValueChanged.AddListener(
            delegate (float value)
            {
                if (!reInit)
                {
                    input.text = slider.value.ToString();
                    // The cast is exact because wholeNumbers keeps the slider value integral.
                    onValueChanged((int)slider.value);
                }
            });

        //输入
        input.onEndEdit.AddListener(
            delegate (string value)
            {
                int data = 0;
                int.TryParse(value, out data);

                // Clamps against the slider bounds truncated to int; an unparsable entry becomes 0
                // before clamping.
                data = Mathf.Clamp(data, (int)slider.minValue, (int)slider.maxValue);

                if (Mathf.Approximately(slider.value, data))
                {
                    input.text = slider.value.ToString();
                }

                slider.value = data;
            });
    }


    /// <summary>
    /// 初始化值
    /// </summary>
    /// <param name="value">初始化值</param>
    public void InitValue(float value)
    {
        // onValueChanged runs synchronously inside the setter, so the listener sees reInit as true
        // and skips both the text update and the callback; the text is then written here instead.
        reInit = true;
        slider.value = value * unitFactor;
        input.text = slider.value.ToString(format);
        reInit = false;
    }

    /// <summary>
    /// 获取当前输入值
    /// </summary>
    public float Value
    {
        get
        {
            // Returns the unscaled value; for example, a slider at 50 with a factor of 100 returns
            // 0.5.
            return slider.value / unitFactor;
        }
    }

    /// <summary>
    /// 外部设置值
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(float value)
    {
        // Unlike InitValue, this fires the slider listener when the value changes, so the caller's
        // callback is invoked.
        slider.value = value * unitFactor;
        input.text = slider.value.ToString(format);
    }

    /// <summary>
    /// 外部设置取值范围
    /// </summary>
    /// <param name="minValue"></param>
    /// <param name="maxValue"></param>
    public void SetRanges(float minValue, float maxValue)
    {
        // Uses the same unitFactor scaling as the constructor, so callers pass unscaled bounds.
        slider.minValue = minValue * unitFactor;
        slider.maxValue = maxValue * unitFactor;
    }

    /// <summary>
    /// 初始化值
    /// </summary>
    /// <param name="value">初始化值</param>
    public void InitValue(int value)
    {
        // Applies no unitFactor scaling, so the value is taken as a raw slider value.
        reInit = true;
        slider.value = value;
        input.text = slider.value.ToString();
        reInit = false;
    }

    /// <summary>
    /// 外部设置值
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(int value)
    {
        // Raw slider value with no scaling; the callback runs if the value changes.
        slider.value = value;
        input.text = slider.value.ToString();
    }
}
