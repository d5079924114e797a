/*
 * Binds the camera settings panel to the roaming camera. It controls the eye height and the field
 * of view. The eye height can be set from the input field, two sliders or step buttons. The
 * sliders and the field feed each other through their change listeners: a slider value s stands
 * for a height of s * height + 0.1. Each accepted height moves the roaming camera. The view slider
 * and preset toggles set the camera's field of view and the DrawSquald fill, then raise
 * ChangeAngleView.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CameraSettingView : ViewPresenter
{
    public Transform topPanel;      //顶部屋顶可视部分
    public Slider roofSlider;//屋顶的滑动条滑动控制
    public Transform viewObj;       //可视部分图片
    public Text roofHeight;//屋顶的高度
    public Transform hightPanel;//热游浏览相机的高度设置
    public InputField hightInputField;//浏览相机的高度输入框
    public Button heightUpBtn;//增加浏览相机的高度
    public Button heightDownBtn;          //减少浏览相机的高度
    public Slider heightSlider;
    public Transform viewPanel;  //视角调整
    public Slider viewSlider;             //视角大小
    public Toggle longfocusToggle;          //长   焦
    public Toggle eyeToggle;               //人   眼
    public Toggle standardToggle;        //标   准
    public Toggle wideAngleToggle;          //广   角
    public Button defaultBtn;               //默   认
    public DrawSquald drawSquald;            //结合屋顶绘制一个扇形的UI渲染面片
    public Camera roamingViewCamera;          //找到漫游相机
    /// <summary>
    /// Usable height range. Show resets it to the floor height minus 0.2, so eye heights run from
    /// 0.1 to height + 0.1.
    /// </summary>
    public float height = 2.8f;
    /// <summary>
    /// Degrees spanned by the view slider. A slider value v gives a field of view of v * 80 + 20.
    /// </summary>
    private float rota = 80f;               //视野的度数

    protected override void WhenAwake()
    {
        topPanel = m_transform.Find("TopPanel");
        roofSlider = topPanel.Find("RoofSlider").GetComponent<Slider>();//星空屋顶滑动条
        viewObj = roofSlider.transform.Find("HandleSlideArea/Handle/ViewObj");//可视部分
        roofHeight = topPanel.Find("RoofHeight").GetComponent<Text>();//屋顶的高度
        drawSquald = viewObj.GetComponent<DrawSquald>();//扇形绘制脚本
        hightPanel = m_transform.Find("HightPanel");//高度面板
        hightInputField = hightPanel.Find("HeightInputField").GetComponent<InputField>();//当前漫游模式下眼睛的高度
        heightUpBtn = hightPanel.Find("HeightUpBtn").GetComponent<Button>();//高度增加的按钮
        heightDownBtn = hightPanel.Find("HeightDownBtn").GetComponent<Button>();//高度减少的按钮
        heightSlider = hightPanel.Find("HeightSlider").GetComponent<Slider>();//上下滑动条
        viewPanel = m_transform.Find("ViewPanel");//视角面板
        viewSlider = viewPanel.Find("ViewSlider").GetComponent<Slider>();//视角滑动条
        longfocusToggle = viewPanel.Find("ToggleList/LongfocusToggle").GetComponent<Toggle>();//长焦的视角
        eyeToggle = viewPanel.Find("ToggleList/EyeToggle").GetComponent<Toggle>();//人眼
        standardToggle = viewPanel.Find("ToggleList/StandardToggle").GetComponent<Toggle>();//标准
        wideAngleToggle = viewPanel.Find("ToggleList/WideAngleToggle").GetComponent<Toggle>();//广角
        defaultBtn = m_transform.Find("DefaultBtn").GetComponent<Button>();//默认按钮
        roofSlider.onValueChanged.AddListener(RoofSliderChanged);//屋顶的数值变化
        hightInputField.onValueChanged.AddListener(HightInputChanged);//高度数值的输入
        heightUpBtn.onClick.AddListener(HeightUpClick);                            //高度增加的按钮的监听
        heightDownBtn.onClick.AddListener(HeightDownClick);                        //高度减少的按钮的监听
        heightSlider.onValueChanged.AddListener(HeightSlderChanged);               //高度的单独的监听
        viewSlider.onValueChanged.AddListener(ViewSliderChanged);                  //视角数值改变的监听
        longfocusToggle.onValueChanged.AddListener(LongfocusToggleChanged);        //监听长焦的开
        eyeToggle.onValueChanged.AddListener(EyeToggleChanged);                    //监听人眼的开
        standardToggle.onValueChanged.AddListener(StandardToggleChanged);          //监听标准的开
        wideAngleToggle.onValueChanged.AddListener(WideAngleToggleChanged);        //监听广角的开
        defaultBtn.onClick.AddListener(DefaluetBtnClick);//默认视角设置
        base.WhenAwake();
    }

    private void DefaluetBtnClick()
    {
        HightInputChanged("1.2");
        // Flips eyeToggle rather than setting it, so the eye preset is applied only when the
        // toggle was off.
        eyeToggle.isOn = !eyeToggle.isOn;
    }

    protected override void WhenStart()
    {
        roamingViewCamera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
        // Calling the handler directly sets both sliders. The roof slider's listener then writes
        // the matching text back into the field.
        HightInputChanged("1.2");
        eyeToggle.isOn = true;
        base.WhenStart();
    }
    private void HeightSlderChanged(float arg0)//高度单独的滑动条
    {
        Debug.Log("高度");
        // Forwards to the roof slider, which updates the text and the camera. Unity sliders do not
        // fire when the value is unchanged, so the mutual updates stop.
        this.roofSlider.value = arg0;
    }
    private void WideAngleToggleChanged(bool arg0)//广角
    {
        Debug.Log("广角");
        if (arg0)
        {
            // Each preset stores degrees / rota. 70 / 80 = 0.875 gives a field of view of 0.875 *
            // 80 + 20 = 90. The other presets give 45, 60 and 30. Turning a toggle off changes
            // nothing.
            this.viewSlider.value = 70 / rota;
        }
    }
    private void StandardToggleChanged(bool arg0)//标准
    {
        Debug.Log("人眼");
        if (arg0)
        {
            this.viewSlider.value = 25 / rota;
        }

    }
    private void EyeToggleChanged(bool arg0)//人眼
    {
        Debug.Log("标准");
        if (arg0)
        {
            this.viewSlider.value = 40 / rota;
        }
    }

    private void LongfocusToggleChanged(bool arg0)//长焦的开关
    {
        if (arg0)
        {
            this.viewSlider.value = 10 / rota;
        }
        Debug.Log("长焦的操作");
    }

    private void ViewSliderChanged(float arg0)//视角滑动的大小
    {
        Debug.Log("视角的数值");
        drawSquald.FillAmount = arg0;
        // With the slider at 0.5, the field of view is 0.5 * 80 + 20 = 60.
        roamingViewCamera.fieldOfView = arg0 * rota + 20;//自己加的是视野的最小开始范围
        EventDispatcher.TriggerEvent(MyEventType.ChangeAngleView);//改变视角后触发相机的重新计算瞄点
    }

    private void HeightDownClick()//高度中的下降按钮
    {
        Debug.Log("减少高度");
        float currentHeight = float.Parse(hightInputField.text) - 0.1f;
        // Floors at 0.1. From 0.15 the result 0.05 is replaced by "0.1". Writing the text fires
        // HightInputChanged.
        if (currentHeight > 0.1f)
        {
            this.hightInputField.text = (float.Parse(hightInputField.text) - 0.1f).ToString();
        }
        else
        {
            hightInputField.text = "0.1";
        }
    }

    private void HeightUpClick()//高度中的上升按钮
    {
        Debug.Log("增加高度");
        float currentHeight = float.Parse(hightInputField.text) + 0.1f;
        // Caps at height + 0.1. With height 2.8, a press at 2.85 gives 2.95, which is not below
        // 2.9, so the text becomes "2.9".
        if (currentHeight < height + 0.1f)//顶部变为 height+0.1
        {
            this.hightInputField.text = (float.Parse(hightInputField.text) + 0.1f).ToString();
        }
        else
        {
            hightInputField.text = (height + 0.1f).ToString();
        }
    }

    private void HightInputChanged(string arg0)//高度中的输入框的监听事件
    {
        Debug.Log("输入高度" + arg0);
        // An empty field is ignored. Any other text goes to float.Parse, so it must be a number.
        if (string.IsNullOrEmpty(arg0)) return;
        if (float.Parse(arg0) > height + 0.1f)
        {
            Debug.Log("超过房屋的高度");
            // The clamped text re-enters this handler; this pass also continues with the
            // clamped value.
            arg0 = (height + 0.1f).ToString();
            this.hightInputField.text = arg0;
        }
        // Inverse of the text mapping. With height 2.8, input "1.5" sets both sliders to (1.5 -
        // 0.1) / 2.8 = 0.5.
        this.roofSlider.value = (float.Parse(arg0) - 0.1f) / height;
        this.heightSlider.value = (float.Parse(arg0) - 0.1f) / height;//添加热游浏览相机的高度滑动条的取值范围为0-height-0.2f
        Camera camera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
        // The eye height becomes the roaming camera's local Y.
        camera.transform.localPosition = new Vector3(0, float.Parse(arg0), 0);
    }

    private void RoofSliderChanged(float arg0)      //Slider发生变化 对应游览相机的高度变化
    {
        Debug.Log("改变相机的高度");
        this.heightSlider.value = arg0;
        // Skips rewriting the text while the user is typing, so their edit is not overwritten. The
        // camera then follows only the typed value.
        if (!hightInputField.isFocused)
        {
            this.hightInputField.text = (arg0 * height + 0.1f).ToString();
        }
    }
    public override void Show(Action callback = null)
    {
        // A floor height of 3.0 gives height 2.8. The label still shows the full floor height.
        height = HousePlanHelper.FloorHeight - 0.2f;
        this.roofHeight.text = HousePlanHelper.FloorHeight.ToString() + "m";
        // Re-applies the current slider position under the new height, so the text and camera
        // follow. At slider 0.5 the height becomes 1.5.
        RoofSliderChanged(roofSlider.value);
        base.Show(callback);
    }

}
