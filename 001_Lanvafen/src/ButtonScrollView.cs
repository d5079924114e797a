/*
 * Builds a row or column of toggle buttons from a string array on top of ScrollView. Assigning
 * Texts either clears the list or runs Excute, which sets each slot's size and then lets
 * base.Excute clone the template once per string. SetItem labels and positions each clone and
 * stores its ToggleButton in buttons. FillItemEnd then wraps that array in a MyToggleGroup, whose
 * CheckState turns the other buttons off whenever one raises ClickAction. With adjustByText, each
 * character counts as one font-size unit, so a button's length follows its text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonScrollView : ScrollView
{
    /// <summary>
    /// 自适应文字大小
    /// </summary>
    public bool adjustByText = false;
    /// <summary>
    /// 要填充的文字
    /// </summary>
    public string[] Texts {
        get { return texts; }
        set
        {
            texts = value;
            if (texts == null || texts.Length == 0)
            {
                item.gameObject.SetActive(false);
                // ScrollView.OnDestroy removes the clones of an earlier fill.
                OnDestroy();
                return;
            }
            Excute();
        }
    }
    private string[] texts;
    /// <summary>
    /// 自适应间距
    /// </summary>
    private float textSpace = 20f;
    private bool textSpaceApplied = false;
    public Action<GameObject> SelectAction;

    private ToggleButton[] buttons;
    private MyToggleGroup toggleGroup;

    /// <summary>
    /// 强制选中某一条
    /// </summary>
    /// <param name="index"></param>
    public void ForceSelect(int index)
    {
        // Needs a non-empty Texts assignment first, because toggleGroup is only created in
        // FillItemEnd; index must lie in 0..Texts.Length-1.
        toggleGroup.childrens[index].OnClick();
    }

    protected override void Excute()
    {
        Text text = item.GetComponentInChildren<Text>();
        if (!text)
        {
            Debug.Log("init error");
        }
        item.gameObject.SetActive(false);
        // With adjustByText, size holds one character's extent along the scroll axis, which is the
        // font size, and SetItem multiplies it by each string's length.
        if (adjustByText)
        {
            if (direction == Direction.Honrizontal)
                size = new Vector2(text.fontSize, item.rect.height);
            else
                size = new Vector2(item.rect.width, text.fontSize);
        }
        else
        {
            size = new Vector2(item.rect.width, item.rect.height);
        }
        itemCount = texts.Length;
        buttons= new ToggleButton[itemCount];
        // Added to the spacing only on the first fill, so reassigning Texts keeps the same gaps.
        if (!textSpaceApplied)
        {
            space += new Vector2(textSpace, textSpace);
            textSpaceApplied = true;
        }
        base.Excute();
    }
    protected override void FillItemEnd()
    {
        toggleGroup = new MyToggleGroup(buttons);
    }
    protected override float CalLength()
    {
        if (adjustByText)
        {
            // Returns the number of size units along the axis that base.Excute multiplies by size:
            // total characters with adjustByText, otherwise one per item.
            int length = 0;
            foreach (var text in texts)
            {
                length += text.Length;
            }
            return length;
        }
        else
        {
            return itemCount;
        }
    }

    protected override void SetItem(int index, RectTransform rt, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            rt.anchoredPosition = new Vector2(hasLength, 0);
            CalHasLength(index, direction, ref hasLength);
            if (adjustByText)
            {
                // Example: font size 24 and text "abc" give a width of 3 * 24 + 20 = 92. The
                // advance in CalHasLength is space.x + 72, and space.x already carries the extra
                // 20, so an original spacing of 10 leaves a gap of 10 before the next button.
                rt.sizeDelta = new Vector2(texts[index].Length * size.x + textSpace, size.y);
            }
            rt.GetComponentInChildren<Text>().text = texts[index];
        }
        else
        {
            rt.anchoredPosition = new Vector2(0, hasLength);
            CalHasLength(index, direction, ref hasLength);
            if (adjustByText)
            {
                rt.sizeDelta = new Vector2(size.x, texts[index].Length * size.y + textSpace);
            }
            rt.GetComponentInChildren<Text>().text = texts[index];
        }
        // Records the clone's ToggleButton so FillItemEnd can group it; the index set here equals
        // the position MyToggleGroup assigns as well.
        buttons[index] = rt.GetComponent<ToggleButton>();
        buttons[index].index = index;
        if (SelectAction != null)
            UIClickListener.Get(buttons[index].gameObject).ClickHandler += SelectAction;
    }

    /// <summary>
    /// Moves hasLength past the item just placed: it grows along x, or shrinks along y for a
    /// vertical list.
    /// </summary>
    private void CalHasLength(int index, Direction direction, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            if (adjustByText)
                hasLength += space.x + texts[index].Length * size.x;
            else
                hasLength += space.x + size.x;
        }
        else
        {
            if (adjustByText)
                hasLength -= space.y + texts[index].Length * size.y;
            else
                hasLength -= space.y + size.y;
        }
    }
}
