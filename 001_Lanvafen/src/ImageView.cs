using UnityEngine;

public class ImageView : ViewPresenter
{
    /// <summary>
    /// Get adds a UIClickListener on first use and activates the object if it is inactive.
    /// </summary>
    public void AddClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler += click;
    }

    public void RemoveClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler -= click;
    }
}
