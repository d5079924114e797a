using UnityEngine;
using UnityEngine.UI;

public class ButtonView : ViewPresenter
{
    public Button button;

    public Text text;

    public Image background;

    /// <summary>
    /// Reads and writes the label directly, so an unassigned text field fails here.
    /// </summary>
    public string TextContent { get { return text.text; } set { text.text = value; } }

    public Color ImageColor { get { return background.color; } set { background.color = value; } }

    public Sprite ImageSprite { get { return background.sprite; } set { background.sprite = value; } }

    public bool Interactable { get { return button.interactable; } set { button.interactable = value; } }

    /// <summary>
    /// Get adds a UIClickListener on first use and activates the object if it is inactive.
    /// </summary>
    public void AddMouseEnterListener(System.Action<GameObject> enter)
    {
        UIClickListener.Get(gameObject).MouseEnterHandler += enter;
    }

    public void RemoveMouseEnterListener(System.Action<GameObject> enter)
    {
        UIClickListener.Get(gameObject).MouseEnterHandler -= enter;
    }

    public void AddMouseExitListener(System.Action<GameObject> exit)
    {
        UIClickListener.Get(gameObject).MouseExitHandler += exit;
    }

    public void RemoveMouseExitListener(System.Action<GameObject> exit)
    {
        UIClickListener.Get(gameObject).MouseExitHandler -= exit;
    }
}
