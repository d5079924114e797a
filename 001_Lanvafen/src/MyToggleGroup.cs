/*
 * Keeps at most one ToggleButton on through CheckState: the array constructor numbers each button
 * by its position and subscribes CheckState to its ClickAction, and CheckState turns off every
 * other active button.
 */
using UnityEngine;

public class MyToggleGroup
{
    public ToggleButton[] childrens;

    public MyToggleGroup()
    {
        childrens = new ToggleButton[0];
    }

    public MyToggleGroup(ToggleButton[] childrens)
    {
        this.childrens = childrens;
        for (int i = 0; i < childrens.Length; i++)
        {
            childrens[i].index = i;
            childrens[i].ClickAction += CheckState;
        }
    }

    public void ResetButton()
    {
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].isActive)
            {
                childrens[i].IsOn(false);
            }
        }
    }

    /// <summary>
    /// 用代码模拟选中
    /// </summary>
    /// <param name="index"></param>
    public void ForceChangeState(int index)
    {
        // Out-of-range indices are ignored; otherwise OnClick is called on the button whose index
        // matches.
        if (index < 0 || index > childrens.Length - 1)
            return;
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].index == index)
            {
                childrens[i].OnClick();
            }
        }
    }

    public int GetIsOnIndex()
    {
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].isActive)
            {
                return childrens[i].index;
            }
        }
        // Returns -1 when no button is active.
        return -1;
    }

    void CheckState(GameObject go)
    {
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].gameObject != go && childrens[i].isActive)
            {
                childrens[i].IsOn(false);
            }
        }
    }

    /// <summary>
    /// Unlike ResetButton, this calls IsOn(false) on every button, active or not.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < childrens.Length; i++)
        {
            childrens[i].IsOn(false);
        }
    }
}
