/*
 * Drives a goods list panel: on awake it hides the goods detail card and sets up the paged scroll
 * list as a two-column vertical grid, then Show and Hide swing the panel in and out by rotating it
 * about Y, placed around a horizontal offset that depends on whether the camera is in VR view.
 * Clicking a goods item opens the detail card at that item's height, loads its thumbnail and fills
 * name, size and brand from a details request. Every left mouse press hands GoodItemHide to
 * UIUtility.IsHitUI, and GoodItemHide closes the card. Close slides the panel out and then
 * destroys it through UIManager.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class DecorateGoodView : ViewPresenter
{
    public ImageView back;
    public ImageView close;
    public InputFieldView search;
    public ImageView searchExcute;
    public ScrollViewPage scrollView;          //商品列表的滚动视图
    private RectTransform itemGroup;
    public RectTransform goodItemInfo;
    public RectTransform itemClickHover;
    public Transform select;                   //商品是否选中的对号
    private float positionOffset;

    protected override void WhenAwake()
    {
        //商品列表物体
        itemGroup = this.m_transform.Find("ItemGroup") as RectTransform;

        //商品物体信息
        goodItemInfo = itemGroup.Find("GoodItemInfo") as RectTransform;
        // The detail card stays hidden until GoodItemClick activates it.
        goodItemInfo.gameObject.SetActive(false);

        //商品选中时的界面变化
        itemClickHover = itemGroup.Find("Hover") as RectTransform;

        //商品列表
        scrollView = itemGroup.GetComponentsInChildren<ScrollViewPage>(true)[0];
        scrollView.direction = Direction.Vertical;
        scrollView.constraintCount = 2;
        scrollView.pageSize = 6;
        scrollView.padding = new RectOffset(10, 10, 5, 5);
        scrollView.cellSize = new Vector2(354.3f, 395f);
        scrollView.space = new Vector2(25, 20);
        scrollView.touchDelta = 20f;
        scrollView.loop = false;
        scrollView.Excute();
        select = m_transform.Find("Select");
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(m_transform, null, GoodItemHide);
        }
    }
    public override void Show(Action callback = null)
    {
        // In VR view the panel is centred: with a 1920-wide root and an 800-wide panel,
        // positionOffset is 960 - 400 = 560 and the anchored x becomes 560 + 400 = 960. In other
        // views the offset is 0 and x is half the panel width.
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - m_transform.rect.width * 0.5f;
        }
        else
        {
            positionOffset = 0;
        }

        this.m_transform.anchoredPosition = new Vector2(positionOffset + m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y);
        // The panel starts edge-on at -90 degrees about Y, so the 0.2 s tween to zero swings it
        // into view. ShowTween is assigned before base.Show is called.
        m_transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        ShowTween = m_transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.Linear);
        base.Show(callback);
    }
    public override void Hide(Action callback = null)
    {
        // Runs through the combined callback and moves the panel one full width left of its shown
        // x.
        Action _callback = () =>
        {
            this.m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y);
        };
        UIUtility.CombineAction(ref callback, _callback);

        HideTween = m_transform.DOLocalRotate(new Vector3(0, -90, 0), 0.2f).SetEase(Ease.Linear);
        base.Hide(callback);
    }

    //关闭整个列表
    public void Close()
    {
        // Unlike Hide, this slides to the same off-panel x over 0.3 s and only then turns the
        // panel edge-on and destroys the whole view through UIManager.
        this.m_transform.DOAnchorPos(new Vector2(positionOffset - m_transform.rect.width * 0.5f, this.m_transform.anchoredPosition.y), 0.3f).OnComplete(() =>
        {
            m_transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));
            Singleton<UIManager>.Instance.DestroyUI(UIType.DecorateGoodsView);
        }).Play();
    }

    //商品信息
    public void GoodItemClick(GoodsInfo info,bool activeReplace)
    {
        if (goodItemInfo.gameObject.activeSelf==false)
        {
            goodItemInfo.gameObject.SetActive(true);
        }

        //替换操作  是否显示
        goodItemInfo.Find("GoodBuy").gameObject.SetActive(activeReplace);


        var offset = info.transform.position.y;
        // Aligns the card with the clicked item in world Y but never below -4.5. An item at y -6
        // puts the card at -4.5, and an item at y 1.2 keeps 1.2.
        if (info.transform.position.y < -4.5f)
        {
            offset = -4.5f;
        }
        goodItemInfo.DOMoveY(offset, 0.5f).Play();

        RawImage img = goodItemInfo.Find("GoodRawImage").GetComponent<RawImage>();
        Text goodName = goodItemInfo.Find("GoodInfo/GoodName").GetComponent<Text>();
        Text goodChiCun = goodItemInfo.Find("GoodInfo/GoodChiCun").GetComponent<Text>();
        Text goodBrand = goodItemInfo.Find("GoodInfo/GoodBrand").GetComponent<Text>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Goods, info.item.Thumb, img);
        // The texts are filled only when the details reply succeeds with data, so on failure the
        // previous item's texts remain. A blank brand shows as 无.
        APIHelper.GetGoodsDetail(info.id, (detail, status) =>
         {
             if (status == HTTPStatus.SUCCEEDED && detail != null)
             {
                 goodName.text = detail.Name;
                 goodChiCun.text = "尺寸：" + detail.Size.X + " * " + detail.Size.Y + " * " + detail.Size.Z + "cm";
                 goodBrand.text = "品牌：" + (string.IsNullOrEmpty(detail.Brand) ? "无" : detail.Brand);
             }
         });
    }
    public void GoodItemHide()
    {
        if (goodItemInfo.gameObject.activeSelf)
        {
            goodItemInfo.gameObject.SetActive(false);
            // Hover is returned to the card's parent, keeping its local layout, before it is
            // hidden.
            itemClickHover.SetParent(goodItemInfo.parent, false);
            itemClickHover.gameObject.SetActive(false);
        }
    }
}
