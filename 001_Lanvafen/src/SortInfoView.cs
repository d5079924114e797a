/*
 * Goods detail popup. FillInfo moves it vertically to the source item, clears the old style
 * thumbnails and requests the goods detail, then fills the image, price, name, size, brand and one
 * thumbnail per style. A version counter discards responses that belong to earlier FillInfo calls.
 * Hovering a style swaps the shown price, name and image and records that style's id. Dragging the
 * main image out raises InstantiateModel with the goods item carrying that style id and a pointer
 * ray. The left and right buttons shift the style strip by 73 units.
 */
using DG.Tweening;
using ICSharpCode.SharpZipLib.Zip;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SortInfoView : ViewPresenter
{
    private GameObject conent;
    private GameObject rawImage;
    private RawImage goodImage;
    private Text goodName;
    private Text goodSize;
    private Text goodBrand;
    private Text goodPrice;
    private Button leftBtn;
    private Button rightBtn;
    private GameObject mask;
    public DragPanel dragItem;
    private RectTransform m_Transform;
    private RectTransform content;
    private Lanvafen.MelvoVio.Models.GoodsItem info;
    /// <summary>
    /// Style id used when the image is dropped; hover changes it, clicking does not.
    /// </summary>
    private string styleID;
    /// <summary>
    /// Raised on each FillInfo call; a response is applied only if it still matches the value
    /// captured for that call.
    /// </summary>
    private int detailRequestVersion;

    void Awake()
    {
        conent = transform.Find("StyleItemList/Content").gameObject;
        // Template object cloned once per style.
        rawImage = transform.Find("RawImageitem").gameObject;

        goodImage = transform.Find("RawImage").GetComponent<RawImage>();
        goodName = transform.Find("InfoName").GetComponent<Text>();
        goodPrice = transform.Find("InfoPrice").GetComponent<Text>();
        goodSize = transform.Find("Size").GetComponent<Text>();
        goodBrand = transform.Find("Brand").GetComponent<Text>();
        leftBtn = transform.Find("LeftBtn").GetComponent<Button>();
        rightBtn = transform.Find("RightBtn").GetComponent<Button>();
        mask = transform.Find("RawImage/Mask").gameObject;
        // The same object as conent, held as a RectTransform for the arrow-button offsets.
        content = transform.Find("StyleItemList/Content").GetComponent<RectTransform>();

        UIClickListener.Get(leftBtn.gameObject).ClickHandler = LeftBtnClick;
        UIClickListener.Get(rightBtn.gameObject).ClickHandler = RightBtnXClick;

        m_Transform = goodImage.transform as RectTransform;
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        dragItem.OnEndDrag = ImageEndDrag;

        // Hands the drag panel and image to SortRawImageView.
        goodImage.GetComponent<SortRawImageView>().FillItem(dragItem, goodImage);
    }


    public void FillInfo(GameObject obj, GoodsItem info, bool isDown)
    {
        this.info = info;
        styleID = info.StyleId;
        // Example: calls A then B capture 1 and 2; if A's response arrives late, 1 != 2 and it is
        // ignored.
        int requestVersion = ++detailRequestVersion;
        float posY = obj.transform.position.y;
        // World-space y is clamped, so an item at -6 places the popup at -4.5.
        if (obj.transform.position.y < -4.5f)
        {
            posY = -4.5f;
        }

        transform.DOMoveY(posY, 0.5f).Play();
        gameObject.SetActive(true);
        // Old thumbnails are destroyed by Unity at the end of the frame.
        foreach (Transform child in conent.transform)
        {
            Destroy(child.gameObject);
        }

        //第一次进来获取图片
        APIHelper.GetGoodsDetail(info.Id, (GoodsDetail detail, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK && requestVersion == detailRequestVersion)
            {
                if (detail != null)
                {
                    // The main image uses the list item's thumbnail, not a style's.
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, info.Thumb, goodImage, false, null, PlaceHolderType.X1x1);

                    goodImage.name = info.Id.ToString();
                    string price = string.Empty;
                    // Price comes from the first style; a zero price leaves the text blank.
                    if (detail.Styles[0].Price != 0)
                    {
                        price = @"¥  " + detail.Styles[0].Price.ToString();
                    }
                    goodPrice.text = price;
                    var name = detail.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = info.Name;
                    }
                    // When isDown is set, the id is prefixed, for example "123 Sofa".
                    if (isDown)
                    {
                        goodName.text = info.Id + " " + name;
                    }
                    else
                    {
                        goodName.text = name;
                    }

                    goodSize.text = "尺寸：" + detail.Size.X + " * " + detail.Size.Y + " * " + detail.Size.Z + "cm";
                    goodBrand.text = "品牌：" + (string.IsNullOrEmpty(detail.Brand) ? "无" : detail.Brand);

                    // Fewer than five styles hide the arrows and place the strip at x -35;
                    // otherwise it sits at x -2.
                    if (detail.Styles.Count < 5)
                    {
                        leftBtn.gameObject.SetActive(false);
                        rightBtn.gameObject.SetActive(false);
                        ((RectTransform)content.transform.parent).anchoredPosition = new Vector2(-35, -127);
                    }
                    else
                    {
                        leftBtn.gameObject.SetActive(true);
                        rightBtn.gameObject.SetActive(true);
                        ((RectTransform)content.transform.parent).anchoredPosition = new Vector2(-2, -127);
                    }

                    for (int i = 0; i < detail.Styles.Count; i++)
                    {
                        var item = GameObject.Instantiate(rawImage, conent.transform);
                        item.gameObject.SetActive(true);
                        var view = item.GetComponent<GoodItemStyle>();
                        var Image = view.transform.Find("RawImage").GetComponent<RawImage>();
                        // The style is stored on the clone so the hover handler can read it later.
                        view.goodsStyle = detail.Styles[i];
                        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, detail.Styles[i].Thumb, Image, false, null, PlaceHolderType.X1x1);
                        UIClickListener.Get(item).MouseEnterHandler = SytleItemMouseEnter;

                    }
                }
            }
        });
    }

    /// <summary>
    /// 判断信息框是否有提示框
    /// </summary>
    /// <returns></returns>
    public bool IsExitImage()
    {
        // True only while a drag icon exists, meaning the image is being dragged.
        if (dragItem.m_DraggingIcon != null)
        {
            return true;
        }
        return false;
    }

    void ImageEndDrag(GameObject go)
    {
        Debug.Log("Go is name:" + go.name);
        //直接bad成模型
        Lanvafen.MelvoVio.Models.GoodsItem goodsitem = null;
        // goodsitem is the same object as info, so the style id is written back into info itself.
        goodsitem = info;
        goodsitem.StyleId = styleID;


        if (goodsitem != null)
        {

            Ray ray;
            // In VR view the ray goes from the left controller toward the first cursor; otherwise
            // it goes from the main camera through the mouse position.
            if (CameraControl.Instance.CurrentView == CameraView.VRView)
            {
                ViveControllerInput handInstance = ViveControllerInput.Instance;
                ray = new Ray(handInstance.ControllerManager.left.transform.position, (handInstance.Cursors[0].position - handInstance.ControllerManager.left.transform.position).normalized);
            }
            else
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            if (goodsitem.Parts != null)
            {
                // Add-on parts are cached before the model event is raised.
                GlobalValue.CacheAddOns(goodsitem.Parts);
            }
            EventDispatcher.TriggerEvent(MyEventType.InstantiateModel, goodsitem, ray);
        }


    }
    void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }
    void SytleItemMouseEnter(GameObject obj)
    {
        var style = obj.GetComponent<GoodItemStyle>();
        string id = style.goodsStyle.Thumb;
        // The last hovered style is the one a later drag uses.
        styleID = style.goodsStyle.Id;
        string price = string.Empty;
        if (style.goodsStyle.Price != 0)
        {
            price = @"¥  " + style.goodsStyle.Price.ToString();
        }
        goodPrice.text = price;
        goodName.text = style.goodsStyle.Name;
        // Highlights the hovered style and greys all of its siblings.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(106 / 255f, 152 / 255f, 241 / 255f);
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, id, goodImage, false, null, PlaceHolderType.X1x1);
        foreach (Transform child in obj.transform.parent)
        {
            if (child.gameObject != obj)
            {
                child.Find("Image").GetComponent<Image>().color = new Color(163 / 255f, 163 / 255f, 163 / 255f);
            }
        }

    }
    void ChangeTextInfo()
    {
    }
    void RawImageMouseExit(GameObject obj)
    {
        mask.SetActive(false);
    }
    void RawImageMouseEnter(GameObject obj)
    {
        mask.SetActive(true);
    }


    void RightBtnXClick(GameObject obj)
    {
        // Moves the strip 73 units left to show later styles; the left button moves it 73 units
        // back.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x - 73, content.anchoredPosition.y);
    }
    void LeftBtnClick(GameObject obj)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x + 73, content.anchoredPosition.y);
    }
}
