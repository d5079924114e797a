/*
 * Lays out one fixed-size slot per image path on top of ScrollView. Assigning Images clears or
 * rebuilds the slots, using the template's sizeDelta as each slot's size. DownLoadImageFill then
 * loads each path into the RawImage of the matching slot through RawImageManager. Slots carry no
 * text, so SetItem only positions them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageScrollView : ScrollView
{
    /// <summary>
    /// 要填充的内容
    /// </summary>
    public string[] Images
    {
        get { return images; }
        set
        {
            images = value;
            if (images == null || images.Length == 0)
            {
                item.gameObject.SetActive(false);
                OnDestroy();
                return;
            }
            Excute();
        }
    }
    private string[] images;

    /// <summary>
    /// 下载成功后再填充
    /// </summary>
    public void DownLoadImageFill()
    {
        if (images == null || images.Length == 0)
            return;
        // Relies on grid children being in image order, which FillItem gives by appending each
        // clone as the last sibling. Each lambda captures its own rawImage because the variable is
        // declared inside the loop.
        for (var i = 0; i < grid.childCount; i++)
        {
            var rawImage = grid.GetChild(i).GetChild(0).GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, images[i], rawImage, false, () =>
              {
                  UIUtility.ImageResize(rawImage);
              }, PlaceHolderType.X1x1);
        }
    }

    /// <summary>
    /// 强制选中某一条
    /// </summary>
    /// <param name="index"></param>
    public void ForceSelect(int index)
    {
        if (images == null || images.Length == 0)
            return;
        // Simulates a click on the slot at index through its UIClickListener; index must be a
        // valid child position.
        UIClickListener.Get(grid.GetChild(index).gameObject).OnClick();
    }

    protected override void Excute()
    {
        var text = item.GetComponentsInChildren<RawImage>(true)[0];
        if (!text)
        {
            Debug.Log("init error");
        }
        item.gameObject.SetActive(false);
        itemCount = images.Length;
        size = item.sizeDelta;
        base.Excute();
    }
    protected override float CalLength()
    {
        return itemCount;
    }

    protected override void SetItem(int index, RectTransform rt, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            // Example: top padding 10 and bottom padding 6 put every slot at y = -8 in a
            // horizontal list.
            rt.anchoredPosition = new Vector2(hasLength, -(padding.top + padding.bottom) * 0.5f);
            CalHasLength(index, direction, ref hasLength);
        }
        else
        {
            rt.anchoredPosition = new Vector2(0, hasLength);
            CalHasLength(index, direction, ref hasLength);
        }
    }

    void CalHasLength(int index, Direction direction, ref float hasLength)
    {
        if (direction == Direction.Honrizontal)
        {
            hasLength += space.x + size.x;
        }
        else
        {
            hasLength -= space.y + size.y;
        }
    }
}
