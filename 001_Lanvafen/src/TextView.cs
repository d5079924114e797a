/*
 * Exposes a Text's content and color. Click subscriptions are routed to a UIClickListener that is
 * found or added on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextView : ViewPresenter
{
	public Text text;

    public string TextContent { get { return text.text; } set { text.text= value; } }

    public Color TextColor { get { return text.color; } set { text.color = value; } }

    /// <summary>
    /// Each call goes through UIClickListener.Get, which also activates this object if it is
    /// inactive.
    /// </summary>
    public void AddClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler += click;
    }

    public void RemoveClickListener(System.Action<GameObject> click)
    {
        UIClickListener.Get(gameObject).ClickHandler -= click;
    }


    /// <summary>
    /// Subtracts each entry taken from a snapshot of the invocation list, which leaves ClickHandler
    /// null.
    /// </summary>
    public void RemoveAllListenter()
    {
        if (UIClickListener.Get(gameObject).ClickHandler == null)
        {
            return;
        }

        System.Delegate[] delegateList = UIClickListener.Get(gameObject).ClickHandler.GetInvocationList();
        for (int i = 0; i < delegateList.Length; i++)
        {
            UIClickListener.Get(gameObject).ClickHandler -= delegateList[i] as System.Action<GameObject>;
        }
    }

    public void OnClick()
    {
        UIClickListener.Get(gameObject).OnClick();
    }
}
