/*
 * A product purchase panel that loads the details for one goods id and lets the user browse that
 * product's styles. PassValue parses the id and an optional style id and calls FillInfo.
 * FillInfo's API callback fills in the name, brand, size and price, picks the matching style or
 * else the first one, and builds one thumbnail per style from the template item. Hovering a
 * thumbnail previews that style, and clicking the mask commits it and raises
 * OnChangeStyleBehaviour. The arrow buttons shift the thumbnail row, and Visible fades the panel
 * through its CanvasGroup.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class BuyControllerView : MonoBehaviour, IGUIControl
{
    public RawImage rawImage;
    public ScrollRect styleItemList;
	public Button leftBtn;
 	public Button rightBtn;
 	public Text nameText;
 	public Text brand;
 	public Text size;
 	public Text infoPrice;
    /// <summary>
    /// 购买商品父节点
    /// </summary>
	public Transform content;
    /// <summary>
    /// 子节点
    /// </summary>
    public GameObject item;
    /// <summary>
    /// 遮照
    /// </summary>
    public Button mask;
    /// <summary>
    /// 选中状态
    /// </summary>
    public Transform selected;

    public event ObjectBehaviour<string> OnChangeStyleBehaviour;

    private Tweener tweener;

    private string curGoodsStyleID;

    /// <summary>
    /// args needs at least two entries: args[0] must parse as an int goods id, while args[1] may be
    /// null to mean no preselected style. The id is also kept for the right-Control prefix in
    /// OnEnable.
    /// </summary>
    public void PassValue(params object[] args)
    {
        string styleId = string.Empty;
        if (args[1] != null)
        {
            // 风格的ID
            styleId = args[1].ToString();
        }
        id = int.Parse(args[0].ToString());

        FillInfo(int.Parse(args[0].ToString()), styleId);
    }

    public void Start()
    {
        leftBtn.onClick.AddListener(LeftBtnClick);
        rightBtn.onClick.AddListener(RightBtnClick);
        mask.onClick.AddListener(RawImageClick);
    }

    private void RawImageClick()
    {
        Debug.Log("curSelectGoodItem.Id:" + curSelectGoodItem.Id);
        // The hovered style becomes the committed one, so later hovers compare against it when
        // deciding between the selected marker and the mask.
        curGoodsStyleID = curSelectGoodItem.Id;
        mask.gameObject.SetActive(false);
        selected.gameObject.SetActive(true);
        OnChangeStyleBehaviour(Behaviour.ChangeStyle, curGoodsStyleID);
    }

    /// <summary>
    /// 鼠标移出
    /// </summary>
    /// <param name="obj"></param>
    private void RawImageMouseExit(GameObject obj)
    {
        mask.gameObject.SetActive(false);
    }

    private void RawImageMouseEnter(GameObject obj)
    {
        // The mask is offered only when the hovered style differs from the committed one.
        if (curSelectGoodItem.Id != curGoodsStyleID)
        {
            mask.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("相同的id");
        }
    }

    /// <summary>
    /// 重置名字
    /// </summary>
    void OnDisable()
    {
        // Restores the product name, which drops any id prefix added in OnEnable, even when the
        // current style has its own name.
        nameText.text = goodName;
    }

    void OnEnable()
    {
        // Holding right Control at enable time prefixes the goods id, e.g. id 42 turns "Sofa" into
        // "42 Sofa".
        if (Input.GetKey(KeyCode.RightControl))
        {
            nameText.text = id + " " + nameText.text;
        }
    }

    private string goodName;

    private int id;


    public void FillInfo(int id, string styleID)
    {
        curGoodsStyleID = styleID;
        selected.gameObject.SetActive(true);

        APIHelper.GetGoodsDetail(id, (detail, status) =>
        {
            if (status == HTTPStatus.success && detail != null)
            {
                // 如果风格数量小于4个，需要进行特殊处理
                if (detail.Styles.Count < 4)
                {
                    // With fewer than 4 styles the arrows are hidden and the list moves to x =
                    // -55; otherwise the arrows show and the list sits at x = 0.
                    leftBtn.gameObject.SetActive(false);
                    rightBtn.gameObject.SetActive(false);
                    (styleItemList.transform as RectTransform).anchoredPosition = new Vector2(-55, 140);
                }
                else
                {
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(true);
                    (styleItemList.transform as RectTransform).anchoredPosition = new Vector2(0, 140);
                }

                // Defaults to the first style, so Styles must hold at least one entry; a style
                // whose Id equals styleID replaces it.
                curSelectGoodItem = detail.Styles[0];
                if (!string.IsNullOrEmpty(styleID))
                {
                    for (int i = 0; i < detail.Styles.Count; i++)
                    {
                        if (detail.Styles[i].Id == styleID.ToString())
                        {
                            curSelectGoodItem = detail.Styles[i];
                            break;
                        }
                    }
                }

                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods,curSelectGoodItem.Thumb, rawImage);
                this.goodName = detail.Name;

                if (string.IsNullOrEmpty(curSelectGoodItem.Name))
                {
                    nameText.text = detail.Name;
                }
                else
                {
                    nameText.text = curSelectGoodItem.Name;
                }
                if (Input.GetKey(KeyCode.RightControl))
                {
                    nameText.text = id + " " + nameText.text;
                }
                brand.text = "品牌：" + (string.IsNullOrEmpty(detail.Brand) ? "无" : detail.Brand);
                size.text =
                    "尺寸：" + detail.Size.X + " * " + detail.Size.Y + " * " + detail.Size.Z + "cm";
                var price = string.Empty;
                // A price of 0 leaves the label blank. The opening price comes from the selected
                // style.
                if (curSelectGoodItem.Price != 0)
                {
                    price = "¥  " + curSelectGoodItem.Price;
                }
                infoPrice.text = price;


                // Earlier thumbnails are cleared from content before this product's are added.
                foreach (Transform child in content)
                {
                    // The template item lives inside content and is skipped because it is cloned
                    // below; each clone is activated explicitly.
                    if (child.gameObject != item)
                    {
                        Destroy(child.gameObject);
                    }
                }
                for (int i = 0; i < detail.Styles.Count; i++)
                {
                    var ins = Instantiate(item, content);
                    ins.gameObject.SetActive(true);
                    var sty = ins.GetComponent<GoodItemStyle>();
                    sty.goodsStyle = detail.Styles[i];
                    var thumb = ins.transform.Find("RawImage").GetComponent<RawImage>();
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, detail.Styles[i].Thumb, thumb);
                    // Only mouse-enter is hooked, so hovering a thumbnail is what previews a
                    // style.
                    UIClickListener.Get(ins).MouseEnterHandler = SytleItemMouseEnter;
                }
            }
        });
    }

    public void Visible(bool show)
    {
        // Kill(true) completes a running fade first, so a pending hide's OnComplete deactivation
        // runs before a new show reactivates the panel, not after it.
        if (tweener != null)
            tweener.Kill(true);
        var cg = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = cg.DOFade(1f, .5f).Play();
        }
        else
        {
            tweener = cg.DOFade(0f, .5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            }).Play();
        }
    }

    GoodsStyleDetail curSelectGoodItem;

    private void SytleItemMouseEnter(GameObject obj)
    {
        var script = obj.GetComponent<GoodItemStyle>();
        // Compares the hovered style with the committed id: a match shows the selected marker, and
        // a differing style shows the mask so a click can commit it.
        if(curGoodsStyleID==script.goodsStyle.Id)
        {
            selected.gameObject.SetActive(true);
            mask.gameObject.SetActive(false);
        }
        else
        {
            selected.gameObject.SetActive(false);
            mask.gameObject.SetActive(true);
        }

        curSelectGoodItem = script.goodsStyle;

        string thumb = script.goodsStyle.Thumb;
        var pr = string.Empty;
        if (script.goodsStyle.Price != 0)
        {
            pr = "¥  " + script.goodsStyle.Price;
        }
        infoPrice.text = pr;
        if (string.IsNullOrEmpty(script.goodsStyle.Name))
        {
            nameText.text = goodName;
        }
        else
        {
            nameText.text = script.goodsStyle.Name;
        }

        // Tints the hovered thumbnail blue; the loop below resets every sibling, including the
        // template, to gray.
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(106 / 255f, 152 / 255f, 241 / 255f);

        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods,thumb, rawImage);

        foreach (Transform item in obj.transform.parent)
        {
            if (item.gameObject != obj)
            {
                item.Find("Image").GetComponent<Image>().color = new Color(163 / 255f, 163 / 255f, 163 / 255f);
            }
        }
    }



    private void RightBtnClick()
    {
        (content as RectTransform).anchoredPosition = new Vector2((content as RectTransform).anchoredPosition.x - (44 * 2), (content as RectTransform).anchoredPosition.y);
    }

    private void LeftBtnClick()
    {
        (content as RectTransform).anchoredPosition = new Vector2((content as RectTransform).anchoredPosition.x + (44 * 2), (content as RectTransform).anchoredPosition.y);
    }
}
