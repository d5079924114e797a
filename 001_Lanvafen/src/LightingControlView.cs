/*
 * Presents a Lighting in a property panel and writes each edit back into it, reporting through
 * OnLightingBehaviour. The panel has a name field, a power toggle, type toggles, three
 * slider/field pairs and a palette. PassValue fills the widgets, and Start wires the listeners,
 * using a white default Lighting when nothing was passed. Name edits go out, and power changes
 * come in, through EventDispatcher's ModifyLighting event, which carries the lighting Id and an
 * AttributeType code.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class LightingControlView : MonoBehaviour, IGUIControl
{
    private Lighting lighting;
    private Tweener tweener;

    public event ObjectBehaviour<Lighting> OnLightingBehaviour;

    #region 控制照明的属性

    public InputField nameField;
    public Toggle powerSwitch;

    public Toggle pointToggle;
    public Toggle spotToggle;
    public Slider intensitySlider;
    public InputField intensityValue;
    public Slider rangeSlider;
    public InputField rangeValue;
    public Slider angleSlider;
    public InputField angleValue;
    public CanvasGroup angleGroup;
    public PaletteSubView palette;

    /// <summary>
    /// Loads the fifth argument into the widgets. Once Start has run, setting the sliders here
    /// fires their listeners, so a load can itself report the lighting.
    /// </summary>
    public void PassValue(params object[] args)
    {

        lighting = (Lighting)args[4];

        powerSwitch.isOn = lighting.Power;
        if (lighting.Power)
        {
            // The switch label follows the power state, and the Start listener keeps it matched
            // afterwards.
            powerSwitch.GetComponentInChildren<Text>().text = "开灯";
        }
        else
        {
            powerSwitch.GetComponentInChildren<Text>().text = "关灯";
        }

        // The listener of an earlier call is removed first, so one edit runs the handler once.
        nameField.onEndEdit.RemoveAllListeners();
        nameField.onEndEdit.AddListener(delegate (string value)
        {
            lighting.Name = value;
            // Name edits are broadcast by Id with AttributeType.Name rather than through
            // OnLightingBehaviour.
            EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lighting.Id, (int)AttributeType.Name);
        });

        #region 滑动条
        if (lighting.Type == (int)LightingType.Point)
        {
            pointToggle.isOn = true;
            spotToggle.isOn = false;
            angleGroup.alpha = 0.3f;
            angleGroup.interactable = false;
        }
        else
        {
            pointToggle.isOn = false;
            spotToggle.isOn = true;
            angleGroup.alpha = 1;
            angleGroup.interactable = true;
        }
        nameField.text = lighting.Name;
        intensitySlider.value = lighting.Intensity;
        rangeSlider.value = lighting.Range;
        angleSlider.value = lighting.Angle;
        intensityValue.text = intensitySlider.value.ToString("0.0");
        rangeValue.text = rangeSlider.value.ToString("0.0");
        // The angle field shows whole numbers, while the other two fields show one decimal.
        angleValue.text = angleSlider.value.ToString("0");
        palette.color = (Color)lighting.Color;

        #endregion
    }

    /// <summary>
    /// Wires the toggles, sliders, palette and dispatcher once. Each handler edits lighting and
    /// then reports it.
    /// </summary>
    void Start()
    {
        if (lighting == null)
        {
            PassValue(null, null, null, null, new Lighting
            {
                Color = Color.white
            });
        }

        pointToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                angleGroup.DOFade(0.3f, 0.5f).Play();
                angleGroup.interactable = false;
                lighting.Type = (int)LightingType.Point;
                BehaviourHandle();
            }
        });
        spotToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                angleGroup.DOFade(1, 0.5f).Play();
                angleGroup.interactable = true;
                lighting.Type = (int)LightingType.Spot;
                BehaviourHandle();
            }
        });
        powerSwitch.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                powerSwitch.GetComponentInChildren<Text>().text = "开灯";
            }
            else
            {
                powerSwitch.GetComponentInChildren<Text>().text = "关灯";
            }

            // The guard keeps a reload or a ModifyLighting echo from reporting again, since both
            // set the toggle to the value lighting already holds.
            if (lighting.Power != isOn)
            {
                lighting.Power = isOn;
                BehaviourHandle();
            }
        });
        InitSlider(intensitySlider, intensityValue, delegate (float result)
        {
            lighting.Intensity = result;
        });
        InitSlider(rangeSlider, rangeValue, delegate (float result)
        {
            lighting.Range = result;
        });
        InitSlider(angleSlider, angleValue, delegate (float result)
        {
            lighting.Angle = result;
        });
        palette.OnValueChange += delegate (Color color)
        {
            lighting.Color = color;
            BehaviourHandle();
        };

        // Power changes made elsewhere come back through this event and move the toggle here.
        EventDispatcher.AddListener<string, int>(MyEventType.ModifyLighting, ModifyLigthHandle);
    }

    /// <summary>
    /// Only AttributeType.Power is mirrored; any other attribute code is ignored.
    /// </summary>
    private void ModifyLigthHandle(string id, int type)
    {
        if (type == (int)AttributeType.Power)
        {
            powerSwitch.isOn = lighting.Power;
        }
    }

    /// <summary>
    /// Couples a slider and its field. The field is rewritten from the slider only when it is not
    /// focused, so text being typed is not replaced. Values use f0 when the slider takes whole
    /// numbers and one decimal otherwise. Each field change sets the slider, and unparsable text
    /// becomes 0.
    /// </summary>
    void InitSlider(Slider slider, InputField inputField, System.Action<float> callback)
    {
        bool wholeNumbers = slider.wholeNumbers;
        slider.onValueChanged.AddListener(delegate (float value)
        {
            if (!inputField.isFocused)
            {
                inputField.text = wholeNumbers ? slider.value.ToString("f0") : slider.value.ToString("0.0");
            }

            callback(value);

            BehaviourHandle();
        });
        inputField.onValueChanged.AddListener(delegate (string value)
        {
            float result;
            float.TryParse(value, out result);
            slider.value = result;
        });
        // When editing ends, the slider takes the parsed value and the text shows it clamped to
        // the slider range; 12 against a maximum of 10 shows 10.0.
        inputField.onEndEdit.AddListener(delegate (string value)
        {
            float result;
            float.TryParse(value, out result);
            slider.value = result;
            result = Mathf.Clamp(result, slider.minValue, slider.maxValue);
            inputField.text = wholeNumbers ? result.ToString("f0") : result.ToString("0.0");
        });
    }

    void BehaviourHandle()
    {
        OnLightingBehaviour(Behaviour.Light, lighting);
    }

    /// <summary>
    /// Flipping the toggle runs its listener, which updates the label and lighting.Power and
    /// reports the change.
    /// </summary>
    public void LightSwitch()
    {
        powerSwitch.isOn = !powerSwitch.isOn;
    }

    /// <summary>
    /// Same fade as the other panels: any running tween is completed first, and a hide deactivates
    /// the object when its fade ends.
    /// </summary>
    public void Visible(bool show)
    {
        if (tweener != null)
        {
            tweener.Kill(true);
        }
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = group.DOFade(0, 0.5f).OnComplete(delegate
            {
                gameObject.SetActive(false);
            }).Play();
        }
    }
    #endregion
}
