/*
 * Detail view for a single goods item identified by goodID, with buttons to modify or delete it.
 * Modify opens InfoHandleView with a title, operating type 1 and goodID, and hides this view
 * through the callback given to ShowUI. Delete asks for confirmation, sends goodID alone to
 * DeleteGoods and returns to the previous UI on success.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class ThreeDHouseTypeImage : PersonalNextView
{
    public GameObject modifyButton;
    public GameObject shareButton;
    public GameObject deleteButton;

    public Text title;
    public int goodID;

    protected override void WhenAwake()
    {
        base.WhenAwake();

        // The handlers read goodID only when clicked, so it only has to be set before the user
        // presses a button.
        UIClickListener.Get(modifyButton).ClickHandler = OnModifyButtonClick;
        UIClickListener.Get(shareButton).ClickHandler = OnshareButtonClick;
        UIClickListener.Get(deleteButton).ClickHandler = OndeleteButtonClick;
    }

    /// <summary>
    /// 修改物品
    /// </summary>
    /// <param name="go"></param>
    void OnModifyButtonClick(GameObject go)
    {
        string viewTitle = "修改商品";
        Singleton<UIManager>.Instance.ShowUI(UIType.InfoHandleView, () =>
        {

            Singleton<UIManager>.Instance.HideUI(UIType.ThreeDHouseTypeImage);
        }, viewTitle, 1, goodID);
    }

    /// <summary>
    /// 分享物品
    /// </summary>
    /// <param name="go"></param>
    void OnshareButtonClick(GameObject go)
    {

    }

    /// <summary>
    /// 删除物品
    /// </summary>
    /// <param name="go"></param>
    void OndeleteButtonClick(GameObject go)
    {
        MessageBoxView.DisplayWithContent("提示", "是否删除选中的物品？", "确定", null, "取消", delegate
        {
            // A single ID is sent as its decimal string. GoodsView sends several IDs joined with
            // underscores through the same call.
            APIHelper.DeleteGoods(goodID.ToString(), (Empty result, HTTPStatus status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
        }, null, null);
    }
}
