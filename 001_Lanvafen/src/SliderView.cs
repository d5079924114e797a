/*
 * Wraps a Slider and its images so callers can toggle interactivity and swap sprites through
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderView : ViewPresenter
{
	public Slider slider;

	public Image background;

	public Image fill;

	public Image handle;

    public bool Interactable { get { return slider.interactable; } set { slider.interactable = value; } }

    /// <summary>
    /// The sprite properties tolerate an unassigned Image: get returns null and set does nothing.
    /// Interactable, by contrast, needs slider assigned.
    /// </summary>
    public Sprite BackgrounSprite
    {
        get { return background == null ? null : background.sprite; }
        set { if (background == null) return; background.sprite = value; }
    }

    public Sprite FillSprite
    {
        get { return fill == null ? null : fill.sprite; }
        set { if (fill == null) return; fill.sprite = value; }
    }

    public Sprite HandleSprite
    {
        get { return handle == null ? null : handle.sprite; }
        set { if (handle == null) return; handle.sprite = value; }
    }
}
