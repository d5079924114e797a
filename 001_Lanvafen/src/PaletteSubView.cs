/*
 * Works as a full colour editor. It has a hue/saturation plane, a brightness slider, a hex input,
 * an RGB label and a swatch. Awake looks up the child parts by path. Start reads the plane size,
 * places the picker and hooks up the slider and hex listeners. Each input path ends in
 * ColorChanged, which refreshes every display and raises OnValueChange. The hexColorChange flag
 * stops ColorChanged from rewriting the hex field while a typed value is being applied.
 * InitByColor sets the colour from outside after Start. The lazy properties at the end look up the
 * same children on first access.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PaletteSubView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// 颜色改变回调
    /// </summary>
    public event Action<Color> OnValueChange;

    //最后一次点击的目标
    private RectTransform lastPress;
    public HSBColor color = Color.white;
    //颜色显示
    private Image colorValue;
    //亮度滑动条
    private Slider brightnessSlider;
    // 色相、饱和度代理
    private Graphic hueSaturationGraphic;
    // 色相代理
    private Graphic brightnessGraphic;

    //饱和度调色板的代理
    private RectTransform colorPlaneProxy;
    //饱和度选择器
    private RectTransform colorPicker;

    //饱和度图像的长度
    private float width;
    //饱和度图像的高度
    private float height;
    //滑动条图像
    private Image handleImage;
    //饱和度图像的颜色 亮度改变 所以在每一性分了字段
    private Image pickerImage;
    //十六机制的检索
    private InputField hexColor;
    //改变RGB的值的时候 改变站得是 RGB的值
    private Text colorLabel;
    //改变十六进制颜色值
    bool hexColorChange;
    /// <summary>
    /// Each path here must exist under this transform, or the GetComponent call throws.
    /// </summary>
    void Awake()
    {
        //获取修改的颜色
        colorValue = transform.Find("ColorValue").GetComponent<Image>();

        //饱和度调色板的代理
        colorPlaneProxy = transform.Find("HueSaturation/Proxy") as RectTransform;

        // 饱和度图像选择器               
        colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;

        pickerImage = colorPicker.GetComponent<Image>();

        hueSaturationGraphic = transform.Find("HueSaturation").GetComponent<Graphic>();

        //色相图像的代理
        brightnessGraphic = transform.Find("Brightness").GetComponent<Graphic>();

        //亮度选择器 即明度
        brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>();

        // The handle is recoloured in ColorChanged for contrast, alongside the plane marker.
        handleImage = brightnessSlider.handleRect.GetComponent<Image>();

        //十六机制的检索
        hexColor = transform.Find("HexColorValue").GetComponent<InputField>();

        //颜色数据的显示
        colorLabel = transform.Find("ColorLabel").GetComponent<Text>();

    }
    //初始化颜色菜单
    void Start()
    {

        hueSaturationGraphic.color = color;
        // The value is set before the listener is added, so this start-up assignment does not
        // trigger ColorChanged.
        brightnessSlider.value = color.Brightness;

        //设置亮度变化的监听事件
        brightnessSlider.onValueChanged.AddListener((float value) =>
        {
            color.Brightness = value;

            hueSaturationGraphic.color = color;

            ColorChanged();

        });

        var temp = hueSaturationGraphic.GetComponent<RectTransform>();

        width = temp.sizeDelta.x;
        height = temp.sizeDelta.y;

        // The picker is positioned with the same hue/359·width and saturation·height mapping that
        // ColorPickerChanged inverts.
        colorPicker.anchoredPosition = new Vector2(color.Hue / 359 * width, color.Saturation * height);

        //十六进制的颜色值
        hexColor.text = UnityEngine.ColorUtility.ToHtmlStringRGB(color);

        //当十六机制颜色改变的时候
        hexColor.onValueChanged.AddListener((string result) =>
        {
            // This local shadows the `color` field, so the field is reached through `this.color`
            // in this lambda.
            Color color;

            // Only edits made while the field has focus are applied. ColorChanged writes the text
            // with no focus, so its own writes do not loop back here. The "#" is added because the
            // field holds bare digits, as ToHtmlStringRGB produces.
            if (hexColor.isFocused && UnityEngine.ColorUtility.TryParseHtmlString("#" + result, out color))
            {
                // This tells ColorChanged to leave the text the user is typing untouched.
                hexColorChange = true;

                this.color = color;

                colorPicker.anchoredPosition = new Vector2(this.color.Hue / 359 * width, this.color.Saturation * height);
                // When the parsed brightness equals the current value the slider does not fire, so
                // ColorChanged is raised here instead.
                brightnessSlider.value = this.color.Brightness;
                brightnessGraphic.color = this.color;
                // The flag is still true only if the slider did not fire, because the slider
                // listener's ColorChanged resets it to false.
                if (hexColorChange)
                {
                    hueSaturationGraphic.color = this.color;
                    ColorChanged();
                }

            }
        });

        // Color32 turns 0..1 channels into 0..255 bytes, so 1.0 shows as 255.
        Color32 tempColor = color;
        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", tempColor.r, tempColor.g, tempColor.b);

        colorValue.color = color;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerEnter && lastPress && lastPress == colorPlaneProxy)
        {
            Vector2 localPos;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPos))
            {
                // Clamping keeps saturation within 0..1 and hue within 0..359.
                localPos.x = Mathf.Clamp(localPos.x, 0, width);
                localPos.y = Mathf.Clamp(localPos.y, 0, height);

                ColorPickerChanged(localPos);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            //保留最后一次点击的碰撞体
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();

            Vector2 localPos;

            //点击到饱和度调色板的地方计算其位置
            if (lastPress == colorPlaneProxy && RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPos))
            {
                ColorPickerChanged(localPos);
            }
        }
    }

    /// <summary>
    /// 设置饱和度调色板中的图片的位置以及颜色
    /// </summary>
    /// <param name="localPoint"></param>
    private void ColorPickerChanged(Vector2 localPoint)
    {
        colorPicker.anchoredPosition = localPoint;
        color.Saturation = localPoint.y / height;
        // For x = width/2, hue = 179.5.
        color.Hue = localPoint.x / width * 359;

        // The brightness strip follows the newly picked hue and saturation.
        brightnessGraphic.color = color;

        ColorChanged();
    }

    /// <summary>
    /// 设置图片的颜色 以及最后触发回调事件
    /// </summary>
    private void ColorChanged()
    {
        // Below brightness 0.5 the marker and handle turn white, and otherwise black, so they stay
        // visible.
        if (color.Brightness < 0.5f)
        {
            pickerImage.color = Color.white;
            handleImage.color = Color.white;
        }
        else
        {
            pickerImage.color = Color.black;
            handleImage.color = Color.black;
        }

        colorValue.color = color;

        //16鸡制改变的颜色显示
        if (!hexColorChange)
        {
            hexColor.text = UnityEngine.ColorUtility.ToHtmlStringRGB(color);
        }
        else
        {
            hexColorChange = false;
        }

        // This is the same 0..255 byte conversion used in Start.
        Color32 tempColor = color;
        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", tempColor.r, tempColor.g, tempColor.b);

        if (OnValueChange != null)
        {
            OnValueChange(color);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }

    //根据颜色直接赋 color 同时改变三个值
    public void InitByColor(Color _color)
    {
        // Going through Color32 rounds each channel to a byte before the HSB conversion.
        Color32 get = _color;
        //初始化 h s 
        HSBColor colorHSB = get;
        // color is assigned first so a slider listener fired here carries the new colour.
        color = get;
        // If the brightness differs from the current slider value, the slider listener runs
        // ColorChanged with the colour assigned just above.
        brightnessSlider.value = colorHSB.Brightness;
        // This uses the width and height read in Start. Before Start they are 0, and the picker
        // goes to the origin.
        colorPicker.anchoredPosition = new Vector2(colorHSB.Hue / 359 * width, colorHSB.Saturation * height);

        hexColor.text = UnityEngine.ColorUtility.ToHtmlStringRGB(colorHSB);

        colorLabel.text = string.Format("R:{0} G:{1} B:{2}", get.r, get.g, get.b);
        brightnessGraphic.color = get;
        color = get;
    }

    Slider _brightnessSlider;
    /// <summary>
    /// Finds the child on first read and caches it. The setter discards any assigned value. The
    /// same pattern applies to the three properties below.
    /// </summary>
    Slider _BrightnessSlider
    {
        get
        {
            if (_brightnessSlider == null)
                _brightnessSlider = transform.Find("Brightness/Slider").GetComponent<Slider>();
            return _brightnessSlider;
        }
        set
        {
        }
    }

    RectTransform _colorPicker;
    RectTransform _ColorPicker
    {
        get
        {
            if (_colorPicker == null)
                _colorPicker = transform.Find("HueSaturation/Picker") as RectTransform;
            return _colorPicker;
        }
        set
        {
        }
    }

    InputField _hexColor;
    InputField _HexColor
    {
        get
        {
            if (_hexColor == null)
                _hexColor = transform.Find("HexColorValue").GetComponent<InputField>();
            return _hexColor;
        }
        set
        {
        }
    }

    Text _colorLabel;
    Text _ColorLabel
    {
        get
        {
            if (_colorLabel == null)
                _colorLabel = transform.Find("ColorLabel").GetComponent<Text>();
            return _colorLabel;
        }
        set
        {
        }
    }
}
