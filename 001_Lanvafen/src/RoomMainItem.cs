/*
 * Shows one editable row for a DecoItem and writes user edits straight back into the item it was
 * filled with. The row displays name, unit, count, price, total, remark, thumbnail and an SKU
 * marker. FillItem must run after Awake has found the child widgets and before any input handler
 * fires, since every handler reads the stored item. Count and price edits recompute the total and
 * report the change against the previous total through priceDiffAction. The eye buttons toggle the
 * item's Hide flag. Name and remark are edited in an edit panel, which new items keep open and
 * existing ones close after editing. The delete button hands the item and the row to deleteAction.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class RoomMainItem : MonoBehaviour
{
    private DecoItem decoItem;
    public DecoItem DecoItem
    {
        get { return decoItem; }
    }

    private RawImage rawimage;
    private Image SKUImage;//是否有SKU
    private Text itemName;
    private Text unit;

    private Text tolPrice;

    private Text remarks;

    private Button openEye;
    private Button closeEye;

    private Transform normalPanel;

    private InputField priceInput;
    private InputField countInput;

    private Button modifyName;
    private Button modifyRemarks;

    /// <summary>
    /// Total from the last fill or edit. Each edit reports its new total minus this value, so the
    /// reported diffs add up to the change in the running total.
    /// </summary>
    private float lastTolPrice;

    public Action<DecoItem> openAction;
    public Action<DecoItem, float> priceDiffAction;

    private Transform editPanel;
    private InputField itemNameInput;
    private InputField remarkInput;
    private Button deleteBtn;

    /// <summary>
    /// When true, rows marked hidden stay on screen with the closed-eye icon. When false, they are
    /// deactivated.
    /// </summary>
    private bool showHide;
    private bool isNewItem;
    public Action<DecoItem, GameObject> deleteAction;

    private void Update()
    {
    }

    private void Awake()
    {
        normalPanel = transform.Find("NormalPanel");
        rawimage = transform.Find("RawImage").GetComponent<RawImage>();
        SKUImage = transform.Find("SKU").GetComponent<Image>();
        itemName = transform.Find("NormalPanel/ItemName").GetComponent<Text>();
        unit = transform.Find("Unit").GetComponent<Text>();
        tolPrice = transform.Find("TolPrice").GetComponent<Text>();
        remarks = transform.Find("NormalPanel/Remarks").GetComponent<Text>();
        openEye = transform.Find("NormalPanel/OpenEye").GetComponent<Button>();
        closeEye = transform.Find("NormalPanel/CloseEye").GetComponent<Button>();
        countInput = transform.Find("CountInput").GetComponent<InputField>();
        priceInput = transform.Find("PriceInput").GetComponent<InputField>();
        modifyName = transform.Find("NormalPanel/ModifyName").GetComponent<Button>();
        modifyRemarks = transform.Find("NormalPanel/ModifyRemarks").GetComponent<Button>();

        openEye.onClick.AddListener(OpenEyeClick);
        closeEye.onClick.AddListener(CloseEyeClick);
        // The row starts with the normal panel shown. The modify buttons appear only while the
        // pointer is over the row.
        EditState(false);
        modifyName.gameObject.SetActive(false);
        modifyRemarks.gameObject.SetActive(false);
        UIClickListener.Get(transform.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(transform.gameObject).MouseExitHandler = MouseExit;
        modifyName.onClick.AddListener(ModifyNameClick);
        modifyRemarks.onClick.AddListener(ModifyRemarksClick);
        priceInput.onValueChanged.AddListener(PriceInputChanged);
        countInput.onValueChanged.AddListener(CountInputChanged);
        
        editPanel = transform.Find("EditPanel");
        itemNameInput = editPanel.Find("ItemNameInput").GetComponent<InputField>();
        remarkInput = editPanel.Find("RemarkInput").GetComponent<InputField>();
        deleteBtn = editPanel.Find("DeleteBtn").GetComponent<Button>();
     
        itemNameInput.onValueChanged.AddListener(ItemNameInputChanged);
        remarkInput.onValueChanged.AddListener(RemarkInputChanged);
        itemNameInput.onEndEdit.AddListener(ItemNameInputEndEdit);
        remarkInput.onEndEdit.AddListener(RemarkInputEndEdit);
        deleteBtn.onClick.AddListener(DeleteBtnClick);
    }

    private void DeleteBtnClick()
    {
        // The row doesn't remove itself. The receiver gets the row's GameObject so it can do that.
        if (deleteAction != null)
        {
            deleteAction(decoItem,this.gameObject);
        }

        Debug.Log("删除增加的项");
    }

    private void RemarkInputEndEdit(string arg0)
    {
        // New items keep their edit panel and delete button open after editing ends.
        if (isNewItem == false)
        {
            editPanel.gameObject.SetActive(false);
            remarkInput.gameObject.SetActive(false);
            remarks.gameObject.SetActive(true);
        }
    }

    private void ItemNameInputEndEdit(string arg0)
    {
        if (isNewItem == false)
        {
            editPanel.gameObject.SetActive(false);
            itemNameInput.gameObject.SetActive(false);
            itemName.gameObject.SetActive(true);
        }
    }

    private void RemarkInputChanged(string arg0)
    {
        decoItem.Remark = arg0;
        remarks.text = arg0;
    }
    private void ItemNameInputChanged(string arg0)
    {
        decoItem.Name = arg0;
        itemName.text = arg0;
    }

    private void CountInputChanged(string arg0)
    {
        // An empty field or a lone minus sign counts as 0, and the field is cleared. Any other
        // text goes to float.Parse, which throws if it can't parse it.
        if (arg0 == string.Empty || arg0 == "-")
        {
            arg0 = "0";
            countInput.text = string.Empty;
        }

        decoItem.Amount = float.Parse(arg0);

        float tolPriceResult = decoItem.Amount * decoItem.Price;
        tolPrice.text = "¥" + (decoItem.Amount * decoItem.Price).ToString("#0.00");

        // With amount 2 and price 10, lastTolPrice is 20. Typing amount 3 gives a total of 30,
        // reports +10 and stores 30.
        float diffMoney = tolPriceResult - lastTolPrice;
        if (priceDiffAction != null)
        {
            priceDiffAction(decoItem, diffMoney);
        }

        lastTolPrice = tolPriceResult;
    }

    private void PriceInputChanged(string arg0)
    {
        if (arg0 == string.Empty || arg0 == "-")
        {
            arg0 = "0";
            priceInput.text = string.Empty;
        }

        decoItem.Price = float.Parse(arg0);

        float tolPriceResult = decoItem.Amount * decoItem.Price;
        tolPrice.text = "¥" + tolPriceResult.ToString("#0.00");
        
        // This diff works the same way as in the count handler. With price 10 changed to 12 at
        // amount 2, the total goes from 20 to 24 and +4 is reported.
        float diffMoney = tolPriceResult - lastTolPrice;
        if (priceDiffAction != null)
        {
            priceDiffAction(decoItem, diffMoney);
        }

        lastTolPrice = tolPriceResult;
    }

    private void ModifyRemarksClick()
    {
        remarks.gameObject.SetActive(false);
        editPanel.gameObject.SetActive(true);
        remarkInput.gameObject.SetActive(true);
        remarkInput.ActivateInputField();
    }

    private void ModifyNameClick()
    {
        itemName.gameObject.SetActive(false);
        editPanel.gameObject.SetActive(true);
        itemNameInput.gameObject.SetActive(true);
        itemNameInput.ActivateInputField();
    }

    private void MouseExit(GameObject obj)
    {
        modifyName.gameObject.SetActive(false);
        modifyRemarks.gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        modifyName.gameObject.SetActive(true);
        modifyRemarks.gameObject.SetActive(true);
    }


    /// <summary>
    /// Un-hiding only swaps the icons and clears the flag. No callback runs.
    /// </summary>
    private void CloseEyeClick()
    {
        openEye.gameObject.SetActive(true);
        closeEye.gameObject.SetActive(false);
        DecoItem.Hide = false;
    }

    private void OpenEyeClick()
    {
        // Hide is set before the check. With showHide off, the row disappears and openAction is
        // told. Otherwise, only the icons swap.
        DecoItem.Hide = true;

        if (!showHide)
        {
            this.gameObject.SetActive(false);
            closeEye.gameObject.SetActive(true);
            openEye.gameObject.SetActive(false);
            modifyName.gameObject.SetActive(false);
            modifyRemarks.gameObject.SetActive(false);
            if (openAction != null)
            {
                openAction(DecoItem);
            }
        }
        else
        {
            closeEye.gameObject.SetActive(true);
            openEye.gameObject.SetActive(false);
        }
    }

    public void FillItem(DecoItem decoItem, bool showHide, bool isNewItem, Action<DecoItem> openAction,
        Action<DecoItem, float> priceDiffAction, Action<DecoItem,GameObject> deleteAction)
    {
        this.decoItem = decoItem;
        this.showHide = showHide;
        this.isNewItem = isNewItem;
        this.openAction = openAction;
        itemName.text = decoItem.Name;
        unit.text = RoomDecoDetailModel.Instance.ConvertSymbol(decoItem.Unit);
        // Items with the unit 件 get integer-only input and a whole-number count. Other units show
        // two decimals.
        if (decoItem.Unit == "件")
        {
            countInput.contentType = InputField.ContentType.IntegerNumber;
            countInput.text = decoItem.Amount.ToString("0");
        }
        else
        {
            countInput.text = decoItem.Amount.ToString("#0.00");
        }

        priceInput.text = decoItem.Price.ToString("#0.00");
        // '#0.00' keeps at least one integer digit and two decimals, so 0.5 shows as ¥0.50.
        tolPrice.text = "¥" + (decoItem.Price * decoItem.Amount).ToString("#0.00");
        remarks.text = decoItem.Remark;

        this.priceDiffAction = priceDiffAction;
        this.deleteAction = deleteAction;

        // The text assignments above can raise the input change handlers. Resetting lastTolPrice
        // after them makes the next edit's diff start from the loaded total.
        lastTolPrice = decoItem.Price * decoItem.Amount;
        // A thumbnail is requested only when the item has one. Otherwise the raw image keeps
        // whatever it already shows.
        if (decoItem.Thumb != null)
        {
            RawImageManager.Instance.SetRawImage(RawImageFlag.None, decoItem.Thumb, rawimage, false, null, PlaceHolderType.X1x1);
        }

        // A hidden item shows the closed-eye icon. Unless hidden items are being shown, it also
        // deactivates the whole row.
        if (decoItem.Hide)
        {
            openEye.gameObject.SetActive(false);
            closeEye.gameObject.SetActive(true);
            if (!showHide)
            {
                this.gameObject.SetActive(false);
            }
        }

        // These assignments can run the name and remark change handlers, which write the same
        // values back into the item and labels.
        remarkInput.text = decoItem.Remark;
        itemNameInput.text = decoItem.Name;

        if (isNewItem)
        {
            normalPanel.gameObject.SetActive(false);
            HideOrShowEditPanel(true);
        }
        else
        {
            normalPanel.gameObject.SetActive(true);
            HideOrShowEditPanel(false);
        }

        if (!string.IsNullOrEmpty(decoItem.SKU))
        {
            SKUImage.gameObject.SetActive(true);
        }
    }

    private void HideOrShowEditPanel(bool isTrue)
    {
        editPanel.gameObject.SetActive(isTrue);
        itemNameInput.gameObject.SetActive(isTrue);
        remarkInput.gameObject.SetActive(isTrue);
        deleteBtn.gameObject.SetActive(isTrue);
    }

    public bool GetItemIsHide()
    {
        return DecoItem.Hide;
    }

    /// <summary>
    /// This changes only how later eye clicks behave. The row's current visibility is left as it
    /// is.
    /// </summary>
    public void SetShowHide(bool setHide)
    {
        showHide = setHide;
        Debug.Log("设置为:" + setHide);
    }

    /// <summary>
    /// true hides the normal panel and false shows it.
    /// </summary>
    public void EditState(bool isTrue)
    {
        normalPanel.gameObject.SetActive(!isTrue);
    }
}
