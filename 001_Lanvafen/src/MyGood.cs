/*
 * Drives one list entry for a goods record: name, brand, main thumbnail, a row of style
 * thumbnails, a status badge, and edit and delete buttons shown on hover. Awake resolves children
 * by name and wires hover and button handlers. The owner then calls FillData, possibly again on
 * the same instance, to bind a record, its list index and callbacks. Hovering a style swaps the
 * main image and sets the style that Edit reports. Delete asks for confirmation, calls the delete
 * API and reports the index through DeleteAction.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using System;
using DG.Tweening;

public class MyGood : GoodBase
{
    public GoodsStyle selectGoodsStyle;

    private MJTextureLoader loader;

    private GoodsDetail goodDetaile;

    private RawImage rawImage;

    private Text txName;

    private Text brandName;

    private Transform deleteAndEditView;

    private Button editBtn;
    private Button deleteBtn;
    private Button leftMoveBtn;
    private Button rightMoveBtn;

    private string curStyleID;

    /// <summary>
    /// Receives the index given to FillData once the server confirms a delete.
    /// </summary>
    public Action<int> DeleteAction;

    /// <summary>
    /// Called with the goods Id, the current style Id, the edit button object and the goods status.
    /// </summary>
    public Action<int,string,GameObject,int> EditAction;

    public DragPanel dragItem;

    private RectTransform m_Transform;
    
    /// <summary>
    /// Badge colours for status 0, 1 and 2, applied in FillData.
    /// </summary>
    private Color successingColor = new Color(113f/255f,205f/255f,251f/255f);

    private Color waitColor = new Color(252/255f, 173/255f, 140/255f);

    private Color failColor = new Color(251/255f, 111/255f, 98/255f);

    private Image statusImg; 

    private Text statusText;

    private GameObject statusInfo;

    private Text statusInfoText;

    /// <summary>
    /// Style Id of the latest main thumbnail request. The load callback compares against it, so a
    /// texture arriving for an earlier binding is dropped.
    /// </summary>
    private string sendName;

    private int index;

    private void Awake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        txName = transform.Find("Name").GetComponent<Text>();
        brandName = transform.Find("BrandName").GetComponent<Text>();
        deleteAndEditView = transform.Find("DeleteAndEditView");
        editBtn = deleteAndEditView.Find("EditBtn").GetComponent<Button>();
        deleteBtn = deleteAndEditView.Find("DeleteBtn").GetComponent<Button>();
        leftMoveBtn = transform.Find("LeftMoveBtn").GetComponent<Button>();
        rightMoveBtn = transform.Find("RightMoveBtn").GetComponent<Button>();

        statusImg = transform.Find("StatusImg").GetComponent<Image>();
        statusText = statusImg.transform.Find("StatusText").GetComponent<Text>();
        statusInfo = statusImg.transform.Find("StatusInfo").gameObject;
        statusInfoText = statusInfo.transform.Find("Text").GetComponent<Text>();
        
        // The badge and the edit/delete view start hidden; FillData and the hover handlers reveal
        // them.
        statusImg.gameObject.SetActive(false);
        deleteAndEditView.gameObject.SetActive(false);

        UIClickListener.Get(this.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(this.gameObject).MouseExitHandler = MouseExit;

        editBtn.onClick.AddListener(EditBtnClick);
        deleteBtn.onClick.AddListener(DeldeteBtnClick);

        m_Transform = transform as RectTransform;
        // Horizontal drag helper for this item's rect, advanced every frame from Update.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);

    }

    void Update()
    {
        if (dragItem!=null)
        {
            dragItem.Update();
        }
    }

    private void DeldeteBtnClick()
    {
        Debug.Log("删除按钮");
        // Id is read before the dialog opens, so confirming deletes the record bound when the
        // button was pressed. DeleteAction fires only on an OK status.
        int Id = goodDetaile.Id;
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt,
            MessageInfoStr.Deletions + ":" + txName.text.ToString(), MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, delegate
            {
                APIHelper.DeleteGoods(Id.ToString(), (r, s) =>
                {
                    if (s == HTTPStatus.OK)
                    {
                        Debug.Log("删除成功");
                        if (DeleteAction != null)
                        {
                            DeleteAction(index);
                        }
                    }
                });
            }, null, null);
      
    }

    private void MouseExit(GameObject obj)
    {
        deleteAndEditView.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        deleteAndEditView.gameObject.SetActive(true);
    }

    private void EditBtnClick()
    {
        Debug.Log("编辑点击");
        int Id = goodDetaile.Id;
        // curStyleID is the first style after FillData, then follows the last hovered style
        // thumbnail.
        string styleId = curStyleID;
        if (EditAction != null)
        {
            EditAction(Id,styleId, editBtn.gameObject, goodDetaile.Status);
        }
    }

    public void FillData(MJTextureLoader loader,int index, GoodsDetail goodDetaile,Action<int> DeleteAction, Action<int,string, GameObject,int> EditAction)
    {
        this.index = index;
        this.goodDetaile = goodDetaile;
        this.loader = loader;
        this.DeleteAction = DeleteAction;
        this.EditAction = EditAction;


        txName.text = goodDetaile.Name;

        if (string.IsNullOrEmpty(goodDetaile.Brand))
        {
            brandName.text = "品牌：无";
        }
        else
        {
            brandName.text = goodDetaile.Brand;
        }
        
        // Move buttons appear only when there are five or more styles.
        if (goodDetaile.Styles.Count < 5) 
        {
            leftMoveBtn.gameObject.SetActive(false);
            rightMoveBtn.gameObject.SetActive(false);
        }
        else
        {
            leftMoveBtn.gameObject.SetActive(true);
            rightMoveBtn.gameObject.SetActive(true);
        }

        // With no styles, the main image is cleared and curStyleID keeps its previous value.
        if (goodDetaile.Styles.Count != 0)
        {
            curStyleID = goodDetaile.Styles[0].Id;
            string url = goodDetaile.Styles[0].Thumb;
            sendName = goodDetaile.Styles[0].Id.ToString();
            MyGoodModel.Instance.LoadTexture(index, goodDetaile.Styles[0].Thumb, goodDetaile.Styles[0].Id.ToString(), rawImage, (Texture2D text, string name) =>
            {
                if (sendName.Equals(name))
                {
                    rawImage.texture = text;
                }
            });
        }
        else
        {
            rawImage.texture = null;
        }

        // The status hover handlers are removed first so a rebound item shows no failure tip for a
        // record that did not fail; only status 2 adds them back. Status -1 hides the badge, and
        // an unlisted value leaves it as it was.
        UIClickListener.Get(statusImg.gameObject).MouseEnterHandler -= StatusMouseEnter;
        UIClickListener.Get(statusImg.gameObject).MouseExitHandler -= StatusMouseExit;
        switch (goodDetaile.Status)
        {
            case -1:
                statusImg.gameObject.SetActive(false);
                break;
            case 0:
                statusImg.gameObject.SetActive(true);
                statusText.text = "处理中";
                statusImg.color = successingColor;
                break;
            case 1:
                statusImg.gameObject.SetActive(true);
                statusText.text = "队列等待";
                statusImg.color = waitColor;
                break;
            case 2:
                statusImg.gameObject.SetActive(true);
                statusText.text = "处理失败";
                statusImg.color =failColor;
                statusInfoText.text = goodDetaile.Tips;
                UIClickListener.Get(statusImg.gameObject).MouseEnterHandler = StatusMouseEnter;
                UIClickListener.Get(statusImg.gameObject).MouseExitHandler = StatusMouseExit;
                break;
        }
        CreateStylesImage(goodDetaile);
    }

    private void StatusMouseExit(GameObject obj)
    {
        statusInfo.SetActive(false);
    }

    private void StatusMouseEnter(GameObject obj)
    {
        statusInfo.SetActive(true);
    }

    private void CreateStylesImage(GoodsDetail goodsDetail)
    {
        //显示大图标
        Transform contentTran = transform.Find("GoodItemList/Content");

        // Old thumbnails are destroyed before clones are made from the template. Unity destroys
        // them at the end of the frame, so they still exist during this loop.
        foreach (Transform trans in contentTran)
        {
            Destroy(trans.gameObject);
        }

        Transform originalItem = transform.Find("GoodItemList/RawImageitem");

        for (int i = 0; i < goodsDetail.Styles.Count; i++)
        {
            GameObject added = Instantiate<GameObject>(originalItem.gameObject, contentTran);

            RawImage itemRawImage = added.transform.GetComponent<RawImage>();

            GoodItemStyle goodsDetailStyle = added.GetComponent<GoodItemStyle>();

            added.SetActive(true);

            goodsDetailStyle.goodsStyle = goodsDetail.Styles[i];

            // The indexer's result is shown at once and the callback replaces it. The null check
            // covers an image destroyed by a later rebind before loading finished.
            itemRawImage.texture = loader[ConfigHelper.WebConfig.PicturePath +  goodsDetail.Styles[i].Thumb, t =>
             {
                 if (itemRawImage != null)
                 {
                     itemRawImage.texture = t;
                 }
             }, borrow:false, placeHolder: PlaceHolderType.X1x1];

            UIClickListener.Get(added).MouseEnterHandler = GoodsDetailStyleMouseEnter;//订阅鼠标事件

        }
    }

    private void GoodsDetailStyleMouseEnter(GameObject obj)//鼠标移入切换模型图
    {
        // Climbs three parents from the style item to this entry's root to reach its main
        // RawImage.
        RawImage rawImage1 = obj.transform.parent.parent.parent.Find("RawImage").transform.GetComponent<RawImage>();

        GoodItemStyle goodsDetailStyle = obj.GetComponent<GoodItemStyle>();

        string url = goodsDetailStyle.goodsStyle.Thumb;

        Image image2 = obj.transform.Find("Image").GetComponent<Image>();
        // The hovered style's marker takes the highlight colour, and ChangeNoSelectStyleColor
        // turns every sibling's marker green.
        image2.color = new Color(106f/255f,152f/255f,241f/255f);

        RawImageManager.Instance.SetRawImage(RawImageFlag.ModelBase, url, rawImage1, placeHolder: PlaceHolderType.X1x1);

        // Makes a later Edit click report the hovered style.
        curStyleID = goodsDetailStyle.goodsStyle.Id;

        ChangeNoSelectStyleColor( obj);
    }

    private void ChangeNoSelectStyleColor( GameObject obj)
    {
        foreach (Transform trans in obj.transform.parent)
        {
            if (obj.transform != trans)
            {
                Image image1 = trans.transform.Find("Image").GetComponent<Image>();
                image1.color = Color.green;
            }
        }
    }
}
