/*
 * Lays out strings as bare Text clones on top of ScrollView, sizing each along the scroll axis by
 * its character count times the font size. Assigning Texts runs Excute. A null or empty array only
 * hides the template, leaving the clones of an earlier fill in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScrollView : ScrollView
{
    /// <summary>
    /// 要填充的文字
    /// </summary>
    public string[] Texts
    {
        get { return texts; }
        set
        {
            texts = value;
            if (texts == null || texts.Length == 0)
            {
                item.gameObject.SetActive(false);
                return;
            }
            Excute();
        }
    }
    private string[] texts;

    protected override void Excute()
    {
        // The template itself must carry the Text component, not a child of it.
        Text text = item.GetComponent<Text>();
        if (!text)
        {
            Debug.Log("init error");
        }
        item.gameObject.SetActive(false);
        if (direction == Direction.Honrizontal)
            size = new Vector2(text.fontSize, item.rect.height);
        else
            size = new Vector2(item.rect.width, text.fontSize);
        itemCount = texts.Length;
        base.Excute();
    }
    /// <summary>
    /// Returns the total character count, so base.Excute sizes the grid as that count times the
    /// font size.
    /// </summary>
    protected override float CalLength()
    {
        int length = 0;
        foreach (var text in texts)
        {
            length += text.Length;
        }
        return length;
    }

    protected override void SetItem(int index, RectTransform rt, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            rt.anchoredPosition = new Vector2(hasLength, 0);
            CalHasLength(index, direction, ref hasLength);
            // Example: font size 20 and text "cde" give a width of 60, and with space.x 10 the
            // next item starts 10 + 60 further on.
            rt.sizeDelta = new Vector2(texts[index].Length * size.x, size.y);
            rt.GetComponent<Text>().text = texts[index];
        }
        else
        {
            rt.anchoredPosition = new Vector2(0, hasLength);
            CalHasLength(index, direction, ref hasLength);
            rt.sizeDelta = new Vector2(size.x, texts[index].Length * size.y);
            rt.GetComponent<Text>().text = texts[index];
        }
    }

    void CalHasLength(int index, Direction direction, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            hasLength += space.x + texts[index].Length * size.x;
        }
        else
        {
            hasLength -= space.y + texts[index].Length * size.y;
        }
    }
}
