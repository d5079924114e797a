/*
 * Wraps a UI Image for the view code. ImageColor reads and writes its colour directly, and click
 * handlers are added to or removed from the UIClickListener that UIClickListener.Get returns for
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageView : ViewPresenter
{
    public Image image;

    public Color ImageColor { get { return image.color; } set { image.color = value; } }

    public void AddClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler += click;
    }

    public void RemoveClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler -= click;
    }

    public void RemoveAllListenter()
    {
        UIClickListener.Get(gameObject).RemoveAllListenter();
    }
}
