/*
 * Works as a pop-up colour picker. The ColorValue button toggles the ColorPicker panel, and a
 * click anywhere outside the open panel closes it. Pressing or dragging on the plane proxy sets
 * hue and saturation, and an inverted slider sets brightness. Init must run before dragging,
 * because it reads the plane's width and height. Every change goes through ColorChanged, which
 * recolours the button and raises OnValueChange.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PaletteSubIIView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// 颜色改变回调
    /// </summary>
    public event Action<Color> OnValueChange;

    //最后一次点击的目标
    private RectTransform lastPress;
    public HSBColor color = Color.white;
    //颜色显示按钮
    private Button colorValue;
    //亮度滑动条
    private Slider brightnessSlider;
    // 色相、饱和度调色板
    private PaletteHueSaturation hueSaturationGraphic;
    // 亮度代理
    public Graphic brightnessGraphic;

    //饱和度调色板的代理
    private RectTransform colorPlaneProxy;
    //饱和度选择器
    private RectTransform colorPicker;

    //饱和度图像的长度
    private float width;
    //饱和度图像的高度
    private float height;

    //饱和度图像的颜色 亮度改变 所以在每一性分了字段
    private Image pickerImage;
    //调色板面板
    private Transform hueSaturation;

    private PaletteBrightness paletteBrightness;
   
    void Awake()
    {
        //获取修改的颜色
        colorValue = transform.Find("ColorValue").GetComponent<Button>();

        hueSaturation = this.transform.Find("ColorPicker");

        // The button only toggles the panel. It does not change the colour.
        colorValue.onClick.AddListener(() =>
        {
            hueSaturation.gameObject.SetActive(!hueSaturation.gameObject.activeSelf);
        });

        //饱和度调色板的代理
        colorPlaneProxy = transform.Find("ColorPicker/HueSaturation/Proxy") as RectTransform;


        // 饱和度图像选择器               
        colorPicker = transform.Find("ColorPicker/HueSaturation/Picker") as RectTransform;

        pickerImage = colorPicker.GetComponent<Image>();

        hueSaturationGraphic = transform.Find("ColorPicker/HueSaturation").GetComponent<PaletteHueSaturation>();

        brightnessSlider = brightnessGraphic.transform.Find("Slider").GetComponent<Slider>();

        paletteBrightness = brightnessGraphic.GetComponent<PaletteBrightness>();
    }

    /// <summary>
    /// 初始化颜色菜单
    /// </summary>
    /// <param name="color"></param>
    public void Init(HSBColor color)
    {
        this.color = color;

        hueSaturationGraphic.color = color;
        // The brightness strip is recoloured only when a PaletteBrightness component sits on
        // brightnessGraphic.
        if (paletteBrightness)
        {
            brightnessGraphic.color = color;
        }
        // The slider is inverted: slider value 0.2 stands for brightness 0.8. If Start has already
        // added its listener and the value changes, that listener also runs ColorChanged.
        brightnessSlider.value = 1 - color.Brightness;
        colorValue.targetGraphic.color = color;

        OnValueChange(color);

        var temp = hueSaturationGraphic.GetComponent<RectTransform>();

        // These sizes are used in both directions of the position↔colour mapping. Until Init runs
        // they are 0, and drags clamp to the origin.
        width = temp.sizeDelta.x;
        height = temp.sizeDelta.y;

        // The picker is placed from the colour. Hue 180 on a 200-wide plane gives x = 180/359*200
        // ≈ 100.3, and saturation 0.5 on a 100-high plane gives y = 50.
        colorPicker.anchoredPosition = new Vector2(color.Hue / 359 * width, color.Saturation * height);
    }

    void Start()
    {
        //设置亮度变化的监听事件
        brightnessSlider.onValueChanged.AddListener((float value) =>
        {
            color.Brightness = 1 - value;

            hueSaturationGraphic.color = color;

            ColorChanged();

        });

    }

    public void OnDrag(PointerEventData eventData)
    {
        // A drag acts only when the press began on the plane proxy, as recorded in lastPress.
        // Drags that start on the slider or elsewhere are ignored here.
        if (eventData.pointerEnter && lastPress && lastPress == colorPlaneProxy)
        {
            Vector2 localPos;

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out localPos))
            {
                // Clamping keeps the derived saturation within 0..1 and the hue within 0..359.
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

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // When the left button goes down while the panel is shown and UIUtility.IsHitUI
            // reports no hit on it, the panel is hidden.
            if (hueSaturation.gameObject.activeInHierarchy && !UIUtility.IsHitUI(hueSaturation.GetComponent<RectTransform>(), null, null))
            {
                hueSaturation.gameObject.SetActive(false);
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
        // This inverts the mapping in Init. With x=100 on a 200-wide plane, hue = 179.5, and y=25
        // of 100 gives saturation 0.25.
        color.Saturation = localPoint.y / height;
        color.Hue = localPoint.x / width * 359;
        if (paletteBrightness)
        {
            brightnessGraphic.color = color;
        }
        ColorChanged();
    }

    /// <summary>
    /// 设置图片的颜色 以及最后触发回调事件
    /// </summary>
    private void ColorChanged()
    {
        // The marker and the brightness colour contrast: the marker is white on darker colours
        // (brightness below 0.5) and black otherwise.
        if (color.Brightness < 0.5f)
        {
            pickerImage.color = Color.white;
        }
        else
        {
            pickerImage.color = Color.black;
        }
   
        //最后显示的地方的颜色
        colorValue.targetGraphic.color = color;

        if (OnValueChange != null)
        {
            OnValueChange(color);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }

}
