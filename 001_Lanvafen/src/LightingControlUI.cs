/*
 * Drives a draggable lighting editor panel that keeps a Lighting object in sync with type toggles,
 * a hue slider, a saturation/brightness plane, RGB fields and three numeric slider/field pairs,
 * and reports edits through OnLightingBehaviour. The hue strip and the plane are drawn as raw
 * vertex meshes on CanvasRenderers. PassValue loads a Lighting into the widgets, and Start wires
 * the listeners, falling back to a default Lighting when nothing was passed. Pointer callbacks
 * record the pressed rect in lastPress, so a drag either moves the colour picker or the whole
 * panel. The color field, hue slider, picker and RGB text mirror one another, and three flags stop
 * the listener chains from echoing values back.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LightingControlUI : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler, IGUIControl, IPointerUpHandler
{
    /// <summary>
    /// Working colour in hue/saturation/brightness form; the plane, hue slider, picker and RGB
    /// fields are derived from it, and it is written back to lighting.Color.
    /// </summary>
    private HSBColor color = Color.white;
    private RectTransform rectTransform;
    /// <summary>
    /// Offset from the pointer's world position to the panel position, captured when the background
    /// is pressed, so Update moves the panel without snapping it to the cursor.
    /// </summary>
    private Vector3 offset;
    /// <summary>
    /// Camera of the press that started a panel drag, reused by Update for the same conversion.
    /// </summary>
    private Camera eventCamera;
    private CanvasRenderer colorPlaneCanvas;
    private CanvasRenderer hubCanvas;
    /// <summary>
    /// Rect under the pointer at the last press, cleared on pointer up. It decides whether a drag
    /// edits the colour plane or moves the panel, and whether typed RGB values re-sync the hue.
    /// </summary>
    private RectTransform lastPress;
    private RectTransform colorPlaneProxy;
    private RectTransform colorPicker;
    private CanvasGroup angleGroup;
    private Image colorValue;
    private Material colorPlaneMaterial;
    private Material hubMaterial;
    private Lighting lighting;
    /// <summary>
    /// Set while RGB input drives a hue update, so InitColorPlane does not overwrite the RGB text.
    /// </summary>
    private bool colorEditor = false;
    /// <summary>
    /// Set by a numeric field before it moves its slider, so the slider listener skips writing the
    /// text back.
    /// </summary>
    private bool inputFieldEditor = false;
    /// <summary>
    /// Set while a slider writes its numeric field, so the field listener does not push the value
    /// back into the slider.
    /// </summary>
    private bool sliderEditor = false;
    /// <summary>
    /// Current fade tween of Visible, finished before a new one starts.
    /// </summary>
    private Tweener tweener;

    public event ObjectBehaviour<Lighting> OnLightingBehaviour;

    #region 拖动操作面板

    public Toggle pointToggle;
    public Toggle spotToggle;
    public Slider hubSlider;
    public InputField rInput;
    public InputField gInput;
    public InputField bInput;
    public Slider intensitySlider;
    public InputField intensityValue;
    public Slider rangeSlider;
    public InputField rangeValue;
    public Slider angleSlider;
    public InputField angleValue;

    public RectTransform switchToggle;

    public RectTransform bgTransform;
    /// <summary>
    /// Looks up the child widgets by path and gives the colour plane and the hue strip their own
    /// Sprites/Default materials, because InitHub and InitColorPlane feed those renderers plain
    /// vertex lists.
    /// </summary>
    private void Awake()
    {
        rectTransform = this.transform as RectTransform;
        colorPlaneProxy = this.transform.FindChild("color/colorplane/proxy") as RectTransform;
        colorPicker = this.transform.FindChild("color/colorplane/picker") as RectTransform;
        angleGroup = this.transform.FindChild("angle").GetComponent<CanvasGroup>();
        colorValue = this.transform.FindChild("color/colorvalue").GetComponent<Image>();
        colorPlaneMaterial = new Material(Shader.Find("Sprites/Default"));
        hubMaterial = new Material(Shader.Find("Sprites/Default"));
        colorPlaneCanvas = this.transform.FindChild("color/colorplane").GetComponent<CanvasRenderer>();
        colorPlaneCanvas.SetMaterial(colorPlaneMaterial, null);
        hubCanvas = this.transform.FindChild("color/colorhub").GetComponent<CanvasRenderer>();
        hubCanvas.SetMaterial(hubMaterial, null);
    }

    /// <summary>
    /// Reassigns both materials after OnDisable has cleared the two renderers.
    /// </summary>
    private void OnEnable()
    {
        colorPlaneCanvas.SetMaterial(colorPlaneMaterial, null);
        hubCanvas.SetMaterial(hubMaterial, null);
    }

    private void OnDisable()
    {
        colorPlaneCanvas.Clear();
        hubCanvas.Clear();
    }

    /// <summary>
    /// Loads the Lighting passed as the fifth argument into the widgets. A null lighting or colour
    /// keeps the reference but leaves the widgets unchanged. Once Start has wired the listeners,
    /// setting the hue slider and the numeric sliders here fires them, so loading a value can also
    /// report it.
    /// </summary>
    public void PassValue(params object[] args)
    {
        lighting = (Lighting)args[4];
        if (lighting == null || lighting.Color == null)
        {
            return;
        }

        #region 色环

        // The hue strip does not depend on the lighting, but it is rebuilt on each load.
        InitHub();

        #endregion
        // Point lights get the angle controls dimmed to 0.3 and made non-interactive; any other
        // type enables them.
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
        // InitColorPlane redraws the plane for this hue and also writes the colour to
        // lighting.Color, the swatch and the RGB fields.
        color = (Color)lighting.Color;
        InitColorPlane(color.Hue);

        #region 颜色
        // If Start has already wired the slider, this assignment redraws the plane again through
        // HubChanged.
        if (hubSlider.value != color.Hue)
        {
            hubSlider.value = color.Hue;
        }
        // The picker maps saturation to x across 330 units and brightness to y across 246;
        // saturation 0.5 and brightness 1 give (165, 246).
        colorPicker.anchoredPosition = new Vector2(color.Saturation * 330, color.Brightness * 246);
        #endregion

        intensitySlider.value = lighting.Intensity;
        intensityValue.text = lighting.Intensity.ToString("0.0");
        rangeSlider.value = lighting.Range;
        rangeValue.text = lighting.Range.ToString("0.0");
        angleSlider.value = lighting.Angle;
        angleValue.text = lighting.Angle.ToString("0.0");
        // The switch's parent sits at x = -10 when power is on and at 10 when it is off;
        // LightSwitch uses the same mapping.
        switchToggle.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(lighting.Power ? -10 : 10, 0);
    }

    /// <summary>
    /// Gives the listeners a lighting to write to when PassValue has not run yet, then wires each
    /// control to edit lighting and report it.
    /// </summary>
    void Start()
    {
        if (lighting == null)
        {
            PassValue(null, null, null, null, new Lighting());
        }

        // The type toggles act only on the toggle that turns on, so switching types runs one
        // handler rather than two.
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
        hubSlider.onValueChanged.AddListener(delegate (float value)
        {
            HubChanged(value);
        });
        // Each RGB field replaces one channel by round-tripping color through Color32 and
        // assigning the result back.
        InitColorInput(rInput, delegate (byte result)
        {
            Color32 temp = color;
            temp.r = result;
            color = temp;
        });
        InitColorInput(gInput, delegate (byte result)
        {
            Color32 temp = color;
            temp.g = result;
            color = temp;
        });
        InitColorInput(bInput, delegate (byte result)
        {
            Color32 temp = color;
            temp.b = result;
            color = temp;
        });

        // The numeric sliders write straight into lighting, and InitSlider keeps each paired field
        // in sync and reports the change.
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
    }

    /// <summary>
    /// While the left button is held after a press on the background, the panel position becomes
    /// the pointer's world point plus the offset saved on press.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0) && lastPress == bgTransform)
        {
            Vector3 screenPosition;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, Input.mousePosition, eventCamera, out screenPosition);
            rectTransform.position = offset + screenPosition;
        }
    }

    /// <summary>
    /// Fades the panel's CanvasGroup in or out over 0.5 s. Kill(true) first completes any running
    /// fade, so an interrupted hide still runs its OnComplete and deactivates the object before a
    /// show reactivates it.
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

    /// <summary>
    /// Typed text is parsed, with unparsable text becoming 0, and clamped to 0..255 before it
    /// replaces a channel. When no plane drag is active, the hue is re-derived from the new RGB and
    /// pushed through the hue slider. If the slider already holds that hue, HubChanged is called
    /// directly, because assigning an equal value raises no event. colorEditor keeps that redraw
    /// from rewriting the RGB fields.
    /// </summary>
    void InitColorInput(InputField inputField, Action<byte> callback)
    {
        inputField.onValueChanged.AddListener(delegate (string value)
        {
            int result;
            int.TryParse(value, out result);
            result = Mathf.Clamp(result, 0, 255);
            callback((byte)result);
            // During a plane drag ColorChanged writes the RGB text itself, so the hue path is
            // skipped and only the picker is moved.
            if (lastPress != colorPlaneProxy)
            {
                colorEditor = true;
                if (hubSlider.value == color.Hue)
                {
                    HubChanged(color.Hue);
                }
                else
                {
                    hubSlider.value = color.Hue;
                }
                colorEditor = false;
            }
            colorPicker.anchoredPosition = new Vector2(color.Saturation * 330, color.Brightness * 246);
        });
        // When editing ends, the text is replaced by the clamped number; 300 becomes 255 and
        // non-numeric text becomes 0.
        inputField.onEndEdit.AddListener(delegate (string value)
        {
            float result;
            float.TryParse(value, out result);
            result = Mathf.Clamp(result, 0, 255);
            inputField.text = result.ToString();
        });
    }

    /// <summary>
    /// Couples a slider and its text field in both directions. Moving the slider rewrites the field
    /// with one decimal unless the move came from the field, then updates lighting through callback
    /// and reports it. Typing into the field moves the slider. The two flags stop the loop that
    /// each write would otherwise start.
    /// </summary>
    void InitSlider(Slider slider, InputField inputField, Action<float> callback)
    {
        slider.onValueChanged.AddListener(delegate (float value)
        {
            if (inputFieldEditor)
            {
                inputFieldEditor = false;
            }
            else
            {
                sliderEditor = true;
                inputField.text = slider.value.ToString("0.0");
                sliderEditor = false;
            }

            callback(value);

            BehaviourHandle();
        });
        inputField.onValueChanged.AddListener(delegate (string value)
        {
            if (sliderEditor)
            {
                return;
            }
            inputFieldEditor = true;
            float result;
            float.TryParse(value, out result);
            slider.value = result;
        });
        // When editing ends, the field shows the slider's own value formatted with one decimal.
        inputField.onEndEdit.AddListener(delegate (string value)
        {
            float result;
            float.TryParse(value, out result);
            result = Mathf.Clamp(result, slider.minValue, slider.maxValue);
            inputField.text = slider.value.ToString("0.0");
        });
    }

    /// <summary>
    /// Builds the vertical hue strip, 42 wide and 246 tall, as six quads of four vertices each,
    /// ordered bottom-left, top-left, top-right and bottom-right. Quad i runs from hue i*60 at its
    /// bottom to (i+1)*60 at its top, and the top edge wraps 360 to 0, so quad 5 runs from 300 to
    /// 0.
    /// </summary>
    void InitHub()
    {
        UIVertex[] vertex = new UIVertex[24];
        UIVertex block = new UIVertex();
        block.uv0 = new Vector2(0, 0);
        for (int i = 0; i < 6; i++)
        {
            //左下
            block.color = new HSBColor(i * 60, 1, 1);
            block.position = new Vector3(0, i / 6f * 246);
            vertex[i * 4] = block;
            //左上
            block.color = new HSBColor((i + 1) * 60 % 360, 1, 1);
            block.position = new Vector3(0, (i + 1) / 6f * 246);
            vertex[i * 4 + 1] = block;
            //右上
            block.color = new HSBColor((i + 1) * 60 % 360, 1, 1);
            block.position = new Vector3(42, (i + 1) / 6f * 246);
            vertex[i * 4 + 2] = block;
            //右下
            block.color = new HSBColor(i * 60, 1, 1);
            block.position = new Vector3(42, i / 6f * 246);
            vertex[i * 4 + 3] = block;
        }
        hubCanvas.SetVertices(new List<UIVertex>(vertex));
    }

    /// <summary>
    /// Builds the 330 by 246 plane for the given hue as a 10 by 10 grid of quads, with saturation
    /// rising along x and brightness along y. Quad (i, j) starts at vertex (i*10 + j)*4; for i = 2,
    /// j = 3 that is 92, covering x 66..99 and y 73.8..98.4 with saturation 0.2..0.3 and brightness
    /// 0.3..0.4. It then sets the working hue and shows the colour in the swatch and in
    /// lighting.Color.
    /// </summary>
    void InitColorPlane(float hubValue)
    {
        UIVertex block = new UIVertex();
        block.uv0 = new Vector2(0, 0);
        float width = 330f;
        float height = 246f;
        int section = 10;
        float fsection = section * 1f;
        UIVertex[] vertex = new UIVertex[section * section * 4];
        for (int i = 0; i < section; i++)
        {
            for (int j = 0; j < section; j++)
            {
                //左下
                block.color = new HSBColor(hubValue, i / fsection, j / fsection);
                block.position = new Vector3(i / fsection * width, j / fsection * height);
                vertex[(i * section + j) * 4] = block;
                //左上
                block.color = new HSBColor(hubValue, i / fsection, (j + 1) / fsection);
                block.position = new Vector3(i / fsection * width, (j + 1) / fsection * height);
                vertex[(i * section + j) * 4 + 1] = block;
                //右上
                block.color = new HSBColor(hubValue, (i + 1) / fsection, (j + 1) / fsection);
                block.position = new Vector3((i + 1) / fsection * width, (j + 1) / fsection * height);
                vertex[(i * section + j) * 4 + 2] = block;
                //右下
                block.color = new HSBColor(hubValue, (i + 1) / fsection, j / fsection);
                block.position = new Vector3((i + 1) / fsection * width, j / fsection * height);
                vertex[(i * section + j) * 4 + 3] = block;
            }
        }

        colorPlaneCanvas.SetVertices(new List<UIVertex>(vertex));
        color.Hue = hubValue;
        Color32 newColor = color;
        colorValue.color = newColor;
        lighting.Color = colorValue.color;
        // Setting these texts fires the RGB listeners. They call HubChanged with colorEditor set,
        // so the nesting stops after one level.
        if (!colorEditor)
        {
            rInput.text = newColor.r.ToString();
            gInput.text = newColor.g.ToString();
            bInput.text = newColor.b.ToString();
        }
    }

    /// <summary>
    /// Redraws the plane for a new hue and reports the lighting; both the hue slider and RGB edits
    /// go through here.
    /// </summary>
    public void HubChanged(float hubValue)
    {
        InitColorPlane(hubValue);
        BehaviourHandle();
    }

    /// <summary>
    /// Only drags that began on the plane proxy edit the colour. The point is clamped to the plane,
    /// so dragging past an edge pins saturation or brightness at 0 or 1.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerEnter && lastPress && lastPress == colorPlaneProxy)
        {
            Vector2 point;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out point))
            {
                point.x = Mathf.Clamp(point.x, 0, 330);
                point.y = Mathf.Clamp(point.y, 0, 246);
                ColorChanged(point);
            }
        }
    }

    /// <summary>
    /// Records the pressed rect. A press on the plane picks a colour at once, and a press on the
    /// background stores the camera and grab offset for Update.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            if (lastPress == colorPlaneProxy)
            {
                Vector2 point;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(colorPlaneProxy, Input.mousePosition, eventData.enterEventCamera, out point))
                {
                    ColorChanged(point);
                }
            }
            else if (lastPress == bgTransform)
            {
                eventCamera = eventData.enterEventCamera;
                Vector3 screenPosition;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, Input.mousePosition, eventData.enterEventCamera, out screenPosition);
                offset = rectTransform.position - screenPosition;
            }
        }
    }

    /// <summary>
    /// Turns a local plane point into saturation x/330 and brightness y/246 while keeping the hue;
    /// (165, 123) gives 0.5 and 0.5. The RGB writes fire their listeners, which skip the hue
    /// re-sync because lastPress is still the plane proxy.
    /// </summary>
    private void ColorChanged(Vector2 localPoint)
    {
        colorPicker.anchoredPosition = localPoint;
        color.Brightness = localPoint.y / 246f;
        color.Saturation = localPoint.x / 330f;
        Color32 newColor = color;
        colorValue.color = newColor;
        lighting.Color = colorValue.color;
        rInput.text = newColor.r.ToString();
        gInput.text = newColor.g.ToString();
        bInput.text = newColor.b.ToString();
        BehaviourHandle(); ;
    }

    /// <summary>
    /// Reports the current lighting to subscribers, tagged Behaviour.Light.
    /// </summary>
    void BehaviourHandle()
    {
        OnLightingBehaviour(Behaviour.Light, lighting);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.pointerEnter == switchToggle.gameObject)
        {
            LightSwitch();
        }
    }

    /// <summary>
    /// Flips power and moves the switch with the same ±10 mapping as PassValue before reporting.
    /// </summary>
    public void LightSwitch()
    {
        lighting.Power = !lighting.Power;
        switchToggle.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(lighting.Power ? -10 : 10, 0);
        BehaviourHandle();
    }

    /// <summary>
    /// Ending a press stops both the panel drag in Update and the colour drag in OnDrag.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        lastPress = null;
    }

    #endregion
}
