/*
 * Shows the info popup for one goods item. FillInfo tweens the panel to a clamped height near the
 * clicked item, clears old style thumbnails and requests the goods detail. On success it fills the
 * name, price, size and brand and builds one thumbnail per style. Hovering a style shows that
 * style's image, name and price and highlights it. The arrow buttons shift the style strip by 73
 * units. Clicking the main image calls the action given to FillInfo with the image and the goods
 * item passed in.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class JoinGoodsInfoView : MonoBehaviour {
    /// <summary>
    /// Same object as content: conent is used as the GameObject parent for clones, and content as
    /// the RectTransform that is scrolled.
    /// </summary>
    private GameObject conent;

    /// <summary>
    /// Hidden template cloned for each style thumbnail.
    /// </summary>
    private GameObject rawImage;

    private RawImage goodImage;

    private Text goodName;

    private Text goodPrice;

    private Text goodSize;

    private Text goodBrand;

    private Button leftBtn;

    private Button rightBtn;

    private GameObject mask;

    private RectTransform m_Transform;

    private RectTransform content;

    /// <summary>
    /// Recorded in Awake so the strip can go back to its start when there are too few styles to
    /// scroll.
    /// </summary>
    private Vector2 contentStartPos;

    private GoodsItem info;

    /// <summary>
    /// Replaced on every FillInfo call, so a click always uses the latest caller's action.
    /// </summary>
    private System.Action<RawImage, GoodsItem> ItemClickAction;

    private void Awake () {
        conent = transform.Find ("StyleItemList/Content").gameObject;
        rawImage = transform.Find ("RawImageitem").gameObject;
        goodImage = transform.Find ("RawImage").GetComponent<RawImage> ();
        goodName = transform.Find ("InfoName").GetComponent<Text> ();
        goodPrice = transform.Find ("InfoPrice").GetComponent<Text> ();
        goodSize = transform.Find ("Size").GetComponent<Text> ();
        goodBrand = transform.Find ("Brand").GetComponent<Text> ();
        leftBtn = transform.Find ("LeftBtn").GetComponent<Button> ();
        rightBtn = transform.Find ("RightBtn").GetComponent<Button> ();
        mask = transform.Find ("RawImage/Mask").gameObject;
        content = transform.Find ("StyleItemList/Content").GetComponent<RectTransform> ();
        contentStartPos = content.anchoredPosition;
        // Both arrow buttons move the strip. Hovering the main image toggles its mask, and
        // clicking it triggers StyleAddBtnClick.
        UIClickListener.Get (leftBtn.gameObject).ClickHandler = LeftBtnClick;
        UIClickListener.Get (rightBtn.gameObject).ClickHandler = RightBtnXClick;
        UIClickListener.Get (goodImage.gameObject).MouseEnterHandler = RawImageMouseEnter;
        UIClickListener.Get (goodImage.gameObject).MouseExitHandler = RawImageMouseExit;
        UIClickListener.Get (goodImage.gameObject).ClickHandler = StyleAddBtnClick;
    }

    private void StyleAddBtnClick (GameObject obj) {
        if (ItemClickAction != null) {
            ItemClickAction (goodImage, info);
        }
    }

    /// <summary>
    /// 填充信息
    /// </summary>
    /// <param name="goodId"></param>
    public void FillInfo (GameObject obj, GoodsItem info, System.Action<RawImage, GoodsItem> ItemClickAction) {
        this.info = info;
        // Clamps y to the range -4.5 to 3.6; for example, 5.0 becomes 3.6. The panel then tweens
        // there over 0.5 seconds.
        var y = obj.transform.position.y;
        this.ItemClickAction = ItemClickAction;
        Debug.Log(obj.name + "  " + obj.transform.position.y);
        if(obj.transform.position.y < -4.5f) {
            y = -4.5f;
        }
        if(obj.transform.position.y > 3.6f) {
            y = 3.6f;
        }
        transform.DOMoveY(y,0.5f).Play();      
        gameObject.SetActive (true);
        // Old style thumbnails are removed before the request, so a failed request leaves the
        // strip empty.
        foreach(Transform t in conent.transform) {
            Destroy (t.gameObject);
        }
        APIHelper.GetGoodsDetail (info.Id, (detail, status) => {
            if(status == HTTPStatus.OK && detail != null) {
                RawImageManager.Instance.SetRawImage (RawImageFlag.Goods, info.Thumb, goodImage);               
                goodImage.name = info.Id.ToString ();
                string priceStr = string.Empty;
                var cutName = StringUtility.CutString(detail.Name,10);
                // Holding LeftShift puts the goods id before the name.
                if(Input.GetKey(KeyCode.LeftShift)) {
                    cutName = detail.Id + "  " + cutName;
                }
                goodName.text = cutName;              
                // The price shown comes from the first style, and a price of 0 shows nothing.
                if(detail.Styles[0].Price != 0) {
                    priceStr = "¥  " + detail.Styles[0].Price.ToString ();
                }
                goodPrice.text = priceStr;
                Debug.Log("价格：" + detail.Styles[0].Price);
                goodSize.text = "尺寸：" + detail.Size.X + " * " + detail.Size.Y + " * " + detail.Size.Z + "cm";
                goodBrand.text = "品牌：" + (string.IsNullOrEmpty (detail.Brand) ? "无" : detail.Brand);
                Debug.Log("款式数据" + detail.Styles.Count);
                // With fewer than 5 styles, the arrows are hidden and the strip is reset to its
                // start. With 5 or more, the arrows show and the strip's parent moves to x -2.
                if(detail.Styles.Count < 5) {
                    leftBtn.gameObject.SetActive (false);
                    rightBtn.gameObject.SetActive (false);
                    (content.transform.parent as RectTransform).anchoredPosition = new Vector2 (-35, -127);
                    content.anchoredPosition = contentStartPos;
                }else {
                    leftBtn.gameObject.SetActive (true);
                    rightBtn.gameObject.SetActive (true);
                    (content.transform.parent as RectTransform).anchoredPosition = new Vector2 (-2, -127);
                }
                // Each style gets a clone that holds its data in GoodItemStyle, loads its
                // thumbnail and reacts to hover.
                for(int i = 0; i < detail.Styles.Count; i++) {
                    var styleItem = GameObject.Instantiate (rawImage, conent.transform);
                    styleItem.gameObject.SetActive (true);
                    var goodStyle = styleItem.GetComponent<GoodItemStyle> ();
                    var r = goodStyle.transform.Find ("RawImage").GetComponent<RawImage> ();
                    goodStyle.goodsStyle = detail.Styles [i];
                    RawImageManager.Instance.SetRawImage (RawImageFlag.Goods, detail.Styles [i].Thumb, r);
                    UIClickListener.Get (styleItem).MouseEnterHandler = SytleItemMouseEnter;
                }
            }
        });

    }

    /// <summary>
    /// 款式的mouse enter回掉
    /// </summary>
    /// <param name="obj"></param>
    private void SytleItemMouseEnter (GameObject obj) {
        // Reads the hovered style from its GoodItemStyle and shows that style's name, price and
        // thumbnail in the main area.
        var goodStyle = obj.GetComponent<GoodItemStyle> ();
        string url = goodStyle.goodsStyle.Thumb;
        var priceStr = string.Empty;
        string cutName = StringUtility.CutString(goodStyle.goodsStyle.Name,10);
        if (Input.GetKey (KeyCode.LeftShift)) {
            cutName = info.Id + "  " + cutName;
        }
        goodName.text = cutName;
        goodName.text = goodStyle.goodsStyle.Name;

        if (goodStyle.goodsStyle.Price != 0) {
            priceStr = "¥  " + goodStyle.goodsStyle.Price.ToString ();
        }
        goodPrice.text = priceStr;
        // Colours the hovered item's frame blue and turns every sibling's frame grey.
        obj.transform.Find ("Image").GetComponent<Image> ().color = new Color (105 / 255.0f, 152 / 255.0f, 241 / 255.0f);
        RawImageManager.Instance.SetRawImage (RawImageFlag.Goods, url, goodImage);
        foreach (Transform t in obj.transform.parent) {
            if (t.gameObject != obj) {
                t.Find ("Image").GetComponent<Image> ().color = new Color (163 / 255.0f, 163 / 255.0f, 163 / 255.0f);
            }
        }
    }
    /// <summary>
    /// 左边移动
    /// </summary>
    /// <param name="obj"></param>
    private void RightBtnXClick (GameObject obj) {
        // Moves the strip 73 units left, showing styles further right.
        content.anchoredPosition = new Vector2 (content.anchoredPosition.x - 73, content.anchoredPosition.y);
    }
    /// <summary>
    /// 右边移动
    /// </summary>
    /// <param name="obj"></param>
    private void LeftBtnClick (GameObject obj) {
        // Moves the strip 73 units right.
        content.anchoredPosition = new Vector2 (content.anchoredPosition.x + 73, content.anchoredPosition.y);
    }
    /// <summary>
    /// The mask on the main image shows only while the pointer is over it.
    /// </summary>
    private void RawImageMouseExit (GameObject obj) {
        mask.SetActive (false);
    }

    private void RawImageMouseEnter (GameObject obj) {
        mask.SetActive (true);
    }
}
