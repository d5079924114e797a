/*
 * Drives the similar-goods replacement panel. PassValue takes a goods id and loads the first page
 * of 16 similar goods into JoinGoodsModel's dictionary, keyed by position, and SetView hooks the
 * scroll view so each row is filled from that dictionary and later pages are requested on demand.
 * Paging appends with keys continuing from the current count, so keys stay 0..n-1 in load order.
 * Clicking an item or a style in the info popup raises ReplaceGoodItem with that GoodsItem. The
 * response handlers use replaceGoodsView, which SetView assigns.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceGoodsController : UIController
{
    private ReplaceGoodsView replaceGoodsView;
    /// <summary>
    /// Goods id from PassValue, reused by BeginChangePage for later pages.
    /// </summary>
    private int id;
    public ReplaceGoodsController() : base(UIType.ReplaceGoodsView, UILayer.Back, UIDepth.Forward)
    {

    }

    public override void PassValue(params object[] args)
    {
        // Empty args leave the previous id and list as they are; args[0] is parsed from its string
        // form, so an int or a numeric string both work, while anything else throws
        // FormatException.
        if (args.Length != 0)
        {
            id = int.Parse(args[0].ToString());
            FillScrollView(id);
        }
    }

    private void FillScrollView(int id)
    {
        //第一次获取后icon会变成贴图，再次生成会超出上限 ，所以在清理所有贴图
        Singleton<JoinGoodsModel>.Instance.ReleaseTexture();
        // Requests page 1 with a page size of 16.
        APIHelper.GetSimilarGoodsItems(id, 1, 16, (GoodsItems list, HTTPStatus status) =>
        {
            if (status == HTTPStatus.OK)
            {
                //给GoodsDict赋值
                replaceGoodsView.supScrollView.DestoryItem();
                // The dictionary is replaced rather than cleared; 16 received items get keys 0 to
                // 15.
                Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, GoodsItem>();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(i, list.Items[i]);
                }
                // Passes list.Count together with the number of items actually received.
                replaceGoodsView.supScrollView.FillCurScrollView(list.Count, list.Items.Count);
            }
        });
    }

    protected override void SetView()
    {
        base.SetView();

        replaceGoodsView = view as ReplaceGoodsView;

        //每个item的初始化
        replaceGoodsView.supScrollView.FillItem = FillItemHandler;
        replaceGoodsView.supScrollView.BeginChangePage = BeginChangePage;

        replaceGoodsView.closeBtn.onClick.AddListener(CloseBtnClick);
        replaceGoodsView.upPageBtn.onClick.AddListener(UpPageBtnClick);
        replaceGoodsView.downPageBtn.onClick.AddListener(DownPageBtnClick);
        UIClickListener.Get(replaceGoodsView.closeBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
        UIClickListener.Get(replaceGoodsView.closeBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;
    }

    void CloseBtnMouseExit(GameObject obj)
    {
        obj.transform.Find("Close").GetComponent<Image>().color = Color.white;
    }
    void CloseBtnMouseEnter(GameObject obj)
    {
        obj.transform.Find("Close").GetComponent<Image>().color = new Color(0 / 255f, 76 / 255f, 255 / 255f);
    }

    void DownPageBtnClick()
    {
        // With eight or fewer items loaded, the down button does nothing.
        if (replaceGoodsView.supScrollView.CurCount <= 8)
        {
            return;
        }
        // The viewport height (the content's parent) is the size of one page step.
        float maxHeight = replaceGoodsView.supScrollView.content.parent.GetComponent<RectTransform>().rect.height;

        // Clamped at the bottom: with viewport 400 and content 1000, y 300 gives 700 > 600 and
        // moves to 600, while y 100 moves to 500.
        if (replaceGoodsView.supScrollView.content.localPosition.y + maxHeight > replaceGoodsView.supScrollView.content.rect.height - maxHeight)
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.rect.height - maxHeight, 1).Play();
        }
        else
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.localPosition.y + maxHeight, 1).Play();
        }
    }

    void UpPageBtnClick()
    {
        float maxHeight = replaceGoodsView.content.parent.GetComponent<RectTransform>().rect.height;

        // Clamped at the top: y 300 with viewport 400 would go to -100, so it moves to 0 instead.
        if (replaceGoodsView.supScrollView.content.localPosition.y - maxHeight < 0)
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(0, 1).Play();
        }
        else
        {
            replaceGoodsView.supScrollView.content.DOLocalMoveY(replaceGoodsView.supScrollView.content.localPosition.y - maxHeight, 1).Play();
        }
    }

    public void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
    }

    void BeginChangePage()
    {
        // Asks for page CurPage of the same goods id; status is not checked, and only a non-zero
        // list.Count triggers the append.
        APIHelper.GetSimilarGoodsItems(id, replaceGoodsView.supScrollView.CurPage, 16, (GoodsItems list, HTTPStatus status) =>
        {
            if (list.Count != 0)
            {
                // New keys continue after the existing ones, so with 16 already loaded the next
                // page gets keys 16 to 31.
                int index = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                for (int i = 0; i < list.Items.Count; i++)
                {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add(index + i, list.Items[i]);
                }

                // CurCount is updated before AddNewInfo so the scroll view sees the new total.
                replaceGoodsView.supScrollView.CurCount = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;

                replaceGoodsView.supScrollView.AddNewInfo();
            }
        });
    }

    void FillItemHandler(int index, Transform tra)
    {
        JoinGoodsItemView view = tra.GetComponent<JoinGoodsItemView>();
        // A row whose index has no data yet is left as it is.
        if (Singleton<JoinGoodsModel>.Instance.goodsItemDict.ContainsKey(index))
        {
            view.FillItem(index, Singleton<JoinGoodsModel>.Instance.goodsItemDict[index], InfoTipActionHandler, ItemClickHandler);
        }
    }

    /// <summary>
    /// The RawImage argument is not read; only the GoodsItem is broadcast.
    /// </summary>
    void ItemClickHandler(RawImage raw, GoodsItem goodsItem)
    {
        Debug.Log("点击");
        //调用旧的功能
        EventDispatcher.TriggerEvent<GoodsItem>(MyEventType.ReplaceGoodItem, goodsItem);
    }

    void InfoTipActionHandler(GameObject obj, GoodsItem goodsItem)
    {
        // Shows the popup, and clicks on its styles go to InfoItemClickHandler, which raises the
        // same event as an item click.
        replaceGoodsView.infoView.gameObject.SetActive(true);
        JoinGoodsInfoView view = replaceGoodsView.infoView.GetComponent<JoinGoodsInfoView>();
        view.FillInfo(obj, goodsItem, InfoItemClickHandler);
    }

    void InfoItemClickHandler(RawImage rawImage, GoodsItem goodsItem)
    {
        Debug.Log("款式点击");
        //调用旧的功能
        EventDispatcher.TriggerEvent<GoodsItem>(MyEventType.ReplaceGoodItem, goodsItem);
    }
}
