/*
 * Forwards UI clicks to delegates. A click passes the stored index. OnDoubleClick raises its
 * delegate only when it is called twice within 0.3 seconds of game time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickIndexHelper : MonoBehaviour
{
    public int index;

    public Click onClick;

    public DoubleClick onDoubleClick;

    public delegate void Click(int index);

    public delegate void DoubleClick();

    private float time = 0;

    public void OnClick(GameObject go)
    {
        if (onClick != null)
        {
            onClick(index);
        }
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(index);
        }
    }

    public void OnDoubleClick()
    {
        // Example: calls at 1.00 s and 1.25 s differ by 0.25, so the second call fires. Time
        // starts at 0, so a first call within 0.3 s of startup also fires. The stamp is updated on
        // every call.
        if (Time.time - time < 0.3f)
        {
            if (onDoubleClick != null)
            {
                onDoubleClick();
            }
        }

        time = Time.time;
    }
}
