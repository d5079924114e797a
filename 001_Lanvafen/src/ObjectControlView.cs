/*
 * Floating control panel for a placed object that turns pointer input into rotate, scale and
 * command events for listeners. Awake fans four buttons out, caches the hidden "plane" sub-panel
 * widgets, and disables the height row for the texture variant. PassValue loads position, angle,
 * scale and size into the widgets. OnPointerDown picks the target into lastPress, OnDrag reads
 * lastPress to rotate or scale, and OnPointerUp reads it to pick a command. Changes are reported
 * through OnObjectBehaviour (float payload) or OnScaleBehaviour (Vector3 payload).
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectControlView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IGUIControl
{
    const string scalePointName = "scalepoint";
    const string rotatePointName = "rotatepoint";

    RectTransform rectTransform;
    /// <summary>
    /// Element the current press targets. It is set on pointer down and read by drag and release to
    /// choose what to do. After a hit on the rotation ring it is replaced by rotateTrans, so a
    /// following drag rotates.
    /// </summary>
    RectTransform lastPress;

    RectTransform rotateTrans;
    Transform rotateChild;
    Text rotateText;

    RectTransform scaleTrans;
    Text scaleText;

    Transform valueTips;
    Text valueTipsText;

    Image lengthImage;
    Text lengthValue;
    Text lengthText;

    Image widthImage;
    Text widthValue;
    Text widthText;

    Image heightImage;
    Text heightValue;
    Text heightText;

    /// <summary>
    /// True for the "TextureControl(Clone)" object, which has no height row. Every height widget
    /// access is skipped then, because those fields stay unassigned.
    /// </summary>
    bool disableHeight = false;
    Transform plane;

    /// <summary>
    /// Current per-axis scale factor, loaded by PassValue and changed only on enabled axes by
    /// ChangeScale.
    /// </summary>
    Vector3 scaleValue = Vector3.one;
    /// <summary>
    /// Unscaled object size. Each displayed dimension is sizeValue times scaleValue on the same
    /// axis.
    /// </summary>
    Vector3 sizeValue = Vector3.one;

    /// <summary>
    /// Per-axis scale lock flags stored as 1 (enabled) or 0 (disabled). A release on a
    /// length/width/height row flips them with (v + 1) % 2.
    /// </summary>
    Vector3 scaleEnable = Vector3.one;

    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    void Awake()
    {

        rectTransform = transform as RectTransform;
        // Buttons 0, 1, 3 and 4 under "button" start stacked at (0, 40) and tween over 0.5s into
        // an arc. Child 2 is not moved.
        Transform buttonTran = GetComponent<Transform>().Find("button");
        RectTransform transDel = buttonTran.GetChild(0).GetComponent<RectTransform>();
        transDel.anchoredPosition = new Vector2(0, 40);
        transDel.DOAnchorPos(new Vector2(-225, -40), 0.5f).Play();

        RectTransform transRotate = buttonTran.GetChild(1).GetComponent<RectTransform>();
        transRotate.anchoredPosition = new Vector2(0, 40);
        transRotate.DOAnchorPos(new Vector2(-115, 25), 0.5f).Play();

        RectTransform transMore = buttonTran.GetChild(3).GetComponent<RectTransform>();
        transMore.anchoredPosition = new Vector2(0, 40);
        transMore.DOAnchorPos(new Vector2(115, 25), 0.5f).Play();

        RectTransform transSwitch = buttonTran.GetChild(4).GetComponent<RectTransform>();
        transSwitch.anchoredPosition = new Vector2(0, 40);
        transSwitch.DOAnchorPos(new Vector2(225, -40), 0.5f).Play();

        plane = GetComponent<Transform>().Find("plane");
        if (plane)
        {
            // The sub-panel starts inactive and fully transparent. The "more" toggle in
            // OnPointerUp only reacts when alpha is exactly 0 or 1.
            plane.GetComponent<CanvasGroup>().gameObject.SetActive(false);
            plane.GetComponent<CanvasGroup>().alpha = 0;
            Transform rotateTran = plane.Find(rotatePointName);
            if (rotateTran)
            {
                rotateTrans = rotateTran.GetComponent<RectTransform>();
                // The rotation handle and its child share the name "rotatepoint". OnPointerDown
                // relies on this when it climbs from the pressed child to the handle.
                rotateChild = rotateTrans.Find(rotatePointName);
                rotateText = rotateTrans.Find("text").GetComponent<Text>();
            }
            scaleTrans = plane.Find(scalePointName).GetComponent<RectTransform>();
            scaleText = scaleTrans.Find(scalePointName).GetComponent<Text>();

            valueTips = plane.Find("valuetips");
            valueTipsText = valueTips.Find("text").GetComponent<Text>();

            //size

            lengthImage = plane.Find("scale/length").GetComponent<Image>();
            lengthValue = plane.Find("scale/length/value").GetComponent<Text>();
            lengthText = plane.Find("scale/length/text").GetComponent<Text>();

            widthImage = plane.Find("scale/width").GetComponent<Image>();
            widthValue = plane.Find("scale/width/value").GetComponent<Text>();
            widthText = plane.Find("scale/width/text").GetComponent<Text>();

            if (gameObject.name == "TextureControl(Clone)")
            {
                disableHeight = true;
            }
            else
            {
                heightImage = plane.Find("scale/height").GetComponent<Image>();
                heightValue = plane.Find("scale/height/value").GetComponent<Text>();
                heightText = plane.Find("scale/height/text").GetComponent<Text>();
            }
        }
    }

    /// <summary>
    /// obj must hold, in order: Vector3 position (screen pixels), float angle in degrees, Vector3
    /// scale, Vector3 size. Only the position is applied when there is no sub-panel.
    /// </summary>
    public void PassValue(params object[] obj)
    {
        Position = (Vector3)obj[0];

        if (plane == null) return;
        SetAngelValue((float)obj[1]);

        scaleValue = (Vector3)obj[2];
        // Inverse of the mapping in ChangeScale, placing the handle from scale.x. For example, 0.5
        // gives -180, 1.25 gives 0 and 2.0 gives 180.
        scaleTrans.anchoredPosition = new Vector2((scaleValue.x - 0.5f) * 240 - 180, 0);
        scaleText.text = scaleValue.x.ToString("f1");

        sizeValue = (Vector3)obj[3];

        // The "0cm" format rounds to a whole number and appends the letters literally. For
        // example, 120.4 shows as "120cm".
        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");
        if (!disableHeight)
        {
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
        }
    }

    public Vector2 Position
    {
        set
        {
            // Maps screen pixels to a 2048x1536 layout centred on the origin, then clamps to keep
            // the panel on screen. For example, x = 960 on a 1920-wide screen gives 0, and x is
            // held within ±735 and y within -480..245.
            rectTransform.anchoredPosition = new Vector2(Mathf.Clamp(value.x / Screen.width * 2048 - 1024, -735, 735), Mathf.Clamp(value.y / Screen.height * 1536 - 768, -480, 245));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            // A press on the inner element of a handle is redirected to the handle itself. The
            // value tip fades in, and a scale press applies the scale straight away.
            if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
            {
                lastPress = lastPress.parent as RectTransform;
                CanvasGroup group = valueTips.GetComponent<CanvasGroup>();
                group.DOFade(1, 0.5f).Play();

                if (lastPress.name == scalePointName)
                {
                    ChangeScale();
                }
            }

            RaycastHit hit;
            // A second check against 3D colliders on the UI layer. Only a hit on an object named
            // "collider" (the rotation ring) starts rotation.
            if (Physics.Raycast(eventData.pressEventCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("UI"))))
            {
                if (hit.transform.name == "collider")
                {
                    float angle;
                    // Presses on the ring marks "0", "90", "180" and "270" snap to that angle.
                    // Elsewhere the angle comes from the pointer direction around the object's
                    // screen position.
                    if (lastPress.name == "0")
                    {
                        angle = 0f;
                    }
                    else if (lastPress.name == "90")
                    {
                        angle = 90f;
                    }
                    else if (lastPress.name == "180")
                    {
                        angle = 180f;
                    }
                    else if (lastPress.name == "270")
                    {
                        angle = 270f;
                    }
                    else
                    {
                        Vector3 point = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                        angle = Vector2.Angle(Vector2.right, Input.mousePosition - point);
                        // Vector2.Angle is unsigned (0..180), so the angle is negated below the
                        // centre and wrapped into 0..360. For example, a pointer straight below
                        // gives -90, which wraps to 270.
                        angle = ((Input.mousePosition.y > point.y ? angle : -angle) + 360) % 360;
                    }

                    // Unwraps the target to within 180° of the current angle so the tween takes
                    // the short way. For example, going from 350 to 10 gives 10 - 350 = -340, so
                    // the target becomes 370.
                    if (angle - rotateChild.eulerAngles.z > 180)
                    {
                        angle -= 360;
                    }
                    else if (angle - rotateChild.eulerAngles.z < -180)
                    {
                        angle += 360;
                    }

                    // Dragging the handle applies the angle at once, while a mark or ring click
                    // tweens to it over 0.25s.
                    if (lastPress.name == rotatePointName)
                    {
                        ChangeAngle(angle);
                    }
                    else
                    {
                        DOTween.To(() => rotateChild.eulerAngles.z, myValue =>
                        {
                            ChangeAngle(myValue);
                        }, angle, 0.25f).Play();
                    }

                    lastPress = rotateTrans;
                }
            }

        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (lastPress)
        {
            if (lastPress.name == rotatePointName)
            {
                // Same pointer-to-angle conversion as in OnPointerDown, without unwrapping, so the
                // result stays in 0..360.
                Vector3 point = eventData.pressEventCamera.WorldToScreenPoint(transform.position);
                float angle = Vector2.Angle(Vector2.right, Input.mousePosition - point);
                angle = ((Input.mousePosition.y > point.y ? angle : -angle) + 360) % 360;

                ChangeAngle(angle);
            }
            else if (lastPress.name == scalePointName)
            {
                Vector3 point;
                // The pointer is projected onto the handle's rectangle plane and the handle moved
                // there. ChangeScale then clamps it back onto the track.
                if (eventData.pointerEnter && RectTransformUtility.ScreenPointToWorldPointInRectangle(scaleTrans, Input.mousePosition, eventData.enterEventCamera, out point))
                {
                    scaleTrans.position = point;
                    ChangeScale();
                }
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Release commands fire only when the pointer is still over some object. Button commands
        // carry -1 as a placeholder payload.
        if (lastPress && eventData.pointerEnter)
        {
            if (lastPress.name == scalePointName || lastPress.name == rotatePointName)
            {
                CanvasGroup group = valueTips.GetComponent<CanvasGroup>();
                group.DOFade(0, 0.5f).Play();
            }
            else if (lastPress.name == "remove")
            {
                BehaviourHandle(Behaviour.Remove, -1);
            }
            else if (lastPress.name == "rotate" && rotateChild)
            {
                DOTween.To(() => rotateChild.eulerAngles.z, myValue =>
                {
                    ChangeAngle(myValue);
                }, (int)(rotateChild.localEulerAngles.z + 90) / 90 * 90, 0.25f).Play();
            }
            else if (lastPress.name == "face")
            {
                BehaviourHandle(Behaviour.Face, -1);
            }
            else if (lastPress.name == "replace")
            {
                BehaviourHandle(Behaviour.Replace, -1);
            }
            else if (lastPress.name == "720")
            {
                BehaviourHandle(Behaviour.Panoramic, -1);
            }
            else if (lastPress.name == "buy")
            {
                BehaviourHandle(Behaviour.Buy, -1);
            }
            else if (lastPress.name == "switch")
            {
                BehaviourHandle(Behaviour.Switch, -1);
            }
            else if (lastPress.name == "more")
            {
                CanvasGroup group = GetComponent<Transform>().Find("plane").GetComponent<CanvasGroup>();
                // Mid-fade alpha is neither 0 nor 1, so clicks during a fade are ignored. The
                // panel is deactivated only after its fade-out completes.
                if (group.alpha == 0)
                {
                    group.gameObject.SetActive(true);
                    group.DOFade(1, 0.5f).Play();
                }
                else if (group.alpha == 1)
                {
                    group.DOFade(0, 0.5f).OnComplete(() => { group.gameObject.SetActive(false); }).Play();
                }
            }
            else if (lastPress.parent.name == "length")
            {
                scaleEnable.x = (scaleEnable.x + 1) % 2;
                EnableScale(scaleEnable.x == 1, lengthImage, lengthValue, lengthText);
            }
            else if (lastPress.parent.name == "width")
            {
                scaleEnable.y = (scaleEnable.y + 1) % 2;
                EnableScale(scaleEnable.y == 1, widthImage, widthValue, widthText);
            }
            else if (lastPress.parent.name == "height")
            {
                scaleEnable.z = (scaleEnable.z + 1) % 2;
                EnableScale(scaleEnable.z == 1, heightImage, heightValue, heightText);
            }
        }
    }

    /// <summary>
    /// Enabled rows are drawn opaque cyan with black text. Disabled rows are yellow at half alpha
    /// with half-alpha text.
    /// </summary>
    void EnableScale(bool enable, Image image, Text value, Text text)
    {
        if (enable)
        {
            image.color = new Color32(0, 255, 255, 255);
            value.color = new Color32(0, 255, 255, 255);
            text.color = new Color32(0, 0, 0, 255);
        }
        else
        {
            image.color = new Color32(255, 255, 0, 128);
            value.color = new Color32(255, 255, 0, 128);
            text.color = new Color32(0, 0, 0, 128);
        }
    }

    void ChangeScale()
    {
        // The handle is kept on a horizontal track from -180 to 180. Its position maps linearly to
        // a factor from 0.5 to 2.0.
        scaleTrans.anchoredPosition = new Vector2(Mathf.Clamp(scaleTrans.anchoredPosition.x, -180, 180), 0);

        float scaleFloat = 0.5f + (scaleTrans.anchoredPosition.x + 180) / 360f * 1.5f;
        // Truncates, not rounds, to one decimal. For example, x = 0 gives 1.25, then 12, then 1.2.
        scaleFloat = (int)(scaleFloat * 10) / 10f;

        scaleText.text = scaleFloat.ToString("f1");

        // With every axis disabled the tip shows a fixed message instead of the factor, and no
        // axis changes.
        if (scaleEnable == Vector3.zero)
        {
            valueTipsText.text = "无效";
        }
        else
        {
            valueTipsText.text = scaleText.text + "倍";
        }

        scaleValue.x = (scaleEnable.x == 0) ? scaleValue.x : scaleFloat;
        scaleValue.y = (scaleEnable.y == 0) ? scaleValue.y : scaleFloat;
        lengthValue.text = (sizeValue.x * scaleValue.x).ToString("0cm");
        widthValue.text = (sizeValue.y * scaleValue.y).ToString("0cm");
        if (!disableHeight)
        {
            scaleValue.z = (scaleEnable.z == 0) ? scaleValue.z : scaleFloat;
            heightValue.text = (sizeValue.z * scaleValue.z).ToString("0cm");
        }
        // The whole scale vector is sent, including untouched axes, so listeners receive the
        // complete current scale.
        BehaviourHandle(Behaviour.Scale, scaleValue);
    }

    void ChangeAngle(float angle)
    {
        SetAngelValue(angle);

        valueTipsText.text = rotateText.text + "°";

        // The raw angle is reported, and it can lie outside 0..360 during an unwrapped tween (for
        // example 370).
        BehaviourHandle(Behaviour.Rotate, angle);
    }

    void SetAngelValue(float angle)
    {
        if (rotateChild)
        {
            rotateChild.localEulerAngles = new Vector3(0, 0, angle);
            // Places the handle on a circle of radius 235 around the panel centre at the given
            // angle. The label is then read back from the transform rather than taken from the
            // argument.
            rotateTrans.anchoredPosition = new Vector2(235 * Mathf.Cos(angle * 3.14f / 180), 235 * Mathf.Sin(angle * 3.14f / 180));
            rotateText.text = rotateChild.localEulerAngles.z.ToString("f0");
        }
    }

    /// <summary>
    /// The float and Vector3 overloads route to separate events. Both do nothing when no listener
    /// is attached.
    /// </summary>
    void BehaviourHandle(Behaviour behaviour, float result)
    {
        OnObjectBehaviour?.Invoke(behaviour, result);
    }

    void BehaviourHandle(Behaviour behaviour, Vector3 result)
    {
        OnScaleBehaviour?.Invoke(behaviour, result);
    }
}
