/*
 * Shows one slot of the goods scroll list. FillItem stores the goods item and two callbacks, shows
 * the name cut to 10 characters and asks JoinGoodsModel to load the thumbnail. Clicking the slot
 * calls the item action. Clicking the info tip calls the info action with the slot's own
 * GameObject. Hovering shows the mask.
 */
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class JoinGoodsItemView : MonoBehaviour {
    private RawImage rawImage;

    private GoodsItem goodsItem;

    private Transform mask;

    private Text joinName;

    private Transform infoTip;

    private Action<GameObject, GoodsItem> InfoTipAction;

    private Action<RawImage,GoodsItem> ItemClickAction;

    /// <summary>
    /// 发送请求用的字段
    /// </summary>
    private string sendName;

    private void Awake () {
        rawImage = transform.Find ("RawImage").GetComponent<RawImage> ();
        mask = transform.Find ("Mask");
        infoTip = transform.Find ("infoTip");
        joinName = transform.Find ("Name").GetComponent<Text> ();
        mask.gameObject.SetActive (false);
        UIClickListener.Get (gameObject).MouseEnterHandler = MaskMouseEnter;
        UIClickListener.Get (gameObject).MouseExitHandler = MaskMouseExit;
        UIClickListener.Get (infoTip.gameObject).ClickHandler = InfoTipClick;
        // A click anywhere on the slot counts as selecting the item.
        UIClickListener.Get(gameObject).ClickHandler = Clicke;
    }

    private void Clicke (GameObject obj) {
        if (ItemClickAction != null) {
            ItemClickAction (rawImage,goodsItem);
        }
    }

    private void InfoTipClick (GameObject obj) {
        if (InfoTipAction != null) {
            InfoTipAction (gameObject, goodsItem);
        }
    }

    private void MaskMouseExit (GameObject obj) {
        mask.gameObject.SetActive (false);
    }

    private void MaskMouseEnter (GameObject obj) {
        mask.gameObject.SetActive (true);
    }

    /// <summary>
    /// Items the specified goodsItem.
    /// </summary>
    /// <param name="goodsItem">Goods item.</param>
    public void FillItem(int index, GoodsItem goodsItem, Action<GameObject, GoodsItem> InfoTipAction,Action<RawImage,GoodsItem> ItemClickAction) {
        this.goodsItem = goodsItem;
        this.InfoTipAction = InfoTipAction;
        this.ItemClickAction = ItemClickAction;
        if(joinName != null)
            joinName.text = StringUtility.CutString(goodsItem.Name,10);
        sendName = goodsItem.Id.ToString();
        // Passes the id string as the texture name, which the callback compares with sendName.
        Singleton<JoinGoodsModel>.Instance.LoadTexture(index,goodsItem.Thumb,goodsItem.Id.ToString(),rawImage,(text,name) =>{
            if(sendName.Equals(name))
                rawImage.texture = text;
        });
    }
}
