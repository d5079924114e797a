/*
 * Displays one scroll entry of the gallery list. With a picture, it shows a thumbnail and the
 * picture's name. Without one, it shows a gallery header with name, layout and style. Awake caches
 * the child elements and routes clicks to ImageClick, which opens the detail view with the stored
 * picture once a thumbnail texture is present.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysItem : MonoBehaviour
{
    private RawImage rawImage;
    private Text label;
    private bool loadText = false;
    public EffectPicture effectPicture;
    public float pos;

    private Transform headInfo;
    private Text style;
    private Text layout;
    private Text nameText;

    string sendName;
    private void Awake()
    {
        rawImage = GetComponentInChildren<RawImage>();
        label = transform.Find("Button/Text").GetComponent<Text>();
        headInfo = transform.Find("HeadInfo");
        style = headInfo.Find("Style").GetComponent<Text>();
        layout = headInfo.Find("Layout").GetComponent<Text>();
        nameText = headInfo.Find("Name").GetComponent<Text>();
        headInfo.gameObject.SetActive(false);
        UIClickListener.Get(gameObject).ClickHandler = ImageClick;
    }

    /// <summary>
    /// 放置图片的按钮事件
    /// </summary>
    void ImageClick(GameObject obj)
    {
        // Header entries clear the texture, so clicking them opens nothing.
        if (rawImage.texture != null)
        {

            Singleton<UIManager>.Instance.ShowUI(UIType.PictureGallerysItemView, null, effectPicture);
        }
    }
    public void FillData(EffectPicture effectPicture, Gallery gallery)
    {
        if (effectPicture != null)
        {
            headInfo.gameObject.SetActive(false);
            label.transform.parent.gameObject.SetActive(true);
            rawImage.transform.gameObject.SetActive(true);
            this.effectPicture = effectPicture;
            // Remembers which picture this item is waiting for; the load callback compares the
            // name it receives against this value.
            sendName = effectPicture.Id.ToString();
            Singleton<RawImageManager>.Instance.SupSetRawImage(RawImageFlag.Picture, effectPicture.Thumb, effectPicture.Id.ToString(), rawImage, (text, name) =>
            {
                // If the item was refilled with another picture before this load finished, the ids
                // differ and the late texture is dropped.
                if (sendName.Equals(name))
                {
                    rawImage.texture = text;
                }
            }, PlaceHolderType.X16x9);
            label.text = effectPicture.Name;
        }
        else
        {
            // Clearing the texture keeps ImageClick from opening anything for a header entry;
            // gallery must be non-null in this branch.
            rawImage.texture = null;
            headInfo.gameObject.SetActive(true);
            label.transform.parent.gameObject.SetActive(false);
            rawImage.transform.gameObject.SetActive(false);

            Debug.Log("不需要放置图片");

            label.text = gallery.Layout;
            this.style.text = gallery.Style;
            this.layout.text = gallery.Layout;
            this.nameText.text = gallery.Name;
        }
    }



}
