/*
 * Turns a clicked object into a two-state button. Awake registers ClickEvent, and optionally a
 * bounce animation, on the object's UIClickListener; each click flips isActive through IsOn and
 * then calls ClickAction. IsOn applies the state to the visuals chosen by the flags, by swapping
 * sprites, tweening the text color or tinting the image.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;



public class ToggleButton : MonoBehaviour
{
    public Action<GameObject> ClickAction;
    public int index;
    public Sprite normal;   //正常未选中状态
    public Sprite highting;
    public bool faderTexture = false;   
    public bool faderText = false;
    public bool isActive;
    public bool clickAnim = false;
    public bool faderTextureColor = false;
    public Color normalColor = Color.white;
    public Color hightingColor = Color.white;
    public bool canSamePress;   //选中状态下能否重复点击
    public RectTransform rectTransform;
    public Image image;
    public Text text;

    /// <summary>
    /// Resting local y recorded in Awake; the click animation drops from here.
    /// </summary>
    private float yPos;
    // Use this for initialization
    void Awake()
    {

        // Falls back to the Image on this object when none is assigned.
        if (!image)
        {
            image = transform.GetComponent<Image>();
        }
        UIClickListener.Get(gameObject).ClickHandler += ClickEvent;
        if (clickAnim)
        {
            UIClickListener.Get(gameObject).ClickHandler += ClickAnim;
        }
        if (faderText)
        {
            text = transform.GetComponentInChildren<Text>();
            // The text starts in the color that matches the initial isActive.
            text.color = isActive ? hightingColor : normalColor;
        }

        if (faderTextureColor)
        {
            // With faderTextureColor set, the image is replaced by the first Image found on this
            // object or its children.
            image = transform.GetComponentInChildren<Image>();
            image.color = normalColor;
        }
        rectTransform = transform as RectTransform;
        yPos = rectTransform.localPosition.y;

    }

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }

    public void ClickEvent(GameObject go)
    {
        // With canSamePress false, an active button ignores clicks, so it cannot switch itself
        // off.
        if (!canSamePress && isActive)
        {
            return;
        }
        IsOn(!isActive);
        if (ClickAction != null)
        {
            ClickAction(this.gameObject);
        }
    }


    private void ClickAnim(GameObject go)
    {
        //按钮点击动画
       float  temp= go.transform.localPosition.y;
        // Drops the button 10 units below its rest height, then tweens it back to the y it had at
        // click time over 0.2 s.
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, yPos - 10, go.transform.localPosition.z);
        go.transform.DOLocalMoveY(temp, 0.2f).Play();

    }

    public void IsOn(bool isOn)
    {
        this.isActive = isOn;
        if (faderTexture)
        {
            this.image.sprite = this.isActive ? highting : normal;
        }
        if (faderText)
        {
            this.text.DOColor(isActive ? hightingColor : normalColor, 0.2f).Play();
        }
        // The plain tint applies only when neither sprite nor text fading is on.
        if (!faderTexture && !faderText && this.image != null)
        {
            this.image.color = isActive ? hightingColor : normalColor;
        }
        if (faderTextureColor && this.image != null)
        {
            this.image.color = isActive ? hightingColor : normalColor;
        }
    }
}
