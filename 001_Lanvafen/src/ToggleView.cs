/*
 * Wraps a Toggle with its background, checkmark and label so callers can set interactivity,
 * sprites, and label text and color through properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleView : ViewPresenter
{
	public Toggle toggle;

    public Image background;

    public Image checkmark;

    public Text label;

    public bool Interactable { get { return toggle.interactable; } set { toggle.interactable = value; } }

    /// <summary>
    /// The sprite properties skip a missing Image, returning null or ignoring the set. The label
    /// and toggle properties require those fields to be assigned.
    /// </summary>
    public Sprite BackgrounSprite
    {
        get { return background == null ? null : background.sprite; }
        set { if (background == null) return; background.sprite = value; }
    }

    public Sprite CheckmarkSprite
    {
        get { return checkmark == null ? null : checkmark.sprite; }
        set { if (checkmark == null) return; checkmark.sprite = value; }
    }

    public string LabelContent { get { return label.text; } set { label.text = value; } }

    public Color LabelColor { get { return label.color; } set { label.color = value; } }
}
