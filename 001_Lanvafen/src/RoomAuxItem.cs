/*
 * An editable row for one PublicDecoItem: it shows name, unit, quantity, unit price, total and
 * remark, and writes edits straight back to the bound item. FillItem needs the references that
 * Awake collects, and it binds the item and the owner's callbacks. Quantity or price edits
 * recompute the total and report only the change since the last total through priceDiffAction. The
 * eye buttons toggle the item's Hide flag. Name and remark are edited inline, and new items open
 * directly in edit mode with a delete button.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoomAuxItem : MonoBehaviour
{
	private PublicDecoItem pubDecoItem;
	public PublicDecoItem PubDecoItem { get { return pubDecoItem; } }

	private Text itemName;
	private Text unit;
	private Text tolPrice;
	private Text remarks;
	private Button openEye, closeEye;
	private InputField priceInput;
	private InputField countInput;
	private Transform normalPanel;
	private Button modifyName;
	private Button modifyRemarks;
	/// <summary>
	/// The last total that was reported; the next difference is measured from it.
	/// </summary>
	private float lastTolPrice;
	public Action<PublicDecoItem> openAction;
	public Action<float> priceDiffAction;

	private Transform editPanel;
	private InputField itemNameInput;
	private InputField remarkInput;
	private Button deleteBtn;
	/// <summary>
	/// Whether hidden items stay visible in the list instead of deactivating their row.
	/// </summary>
	private bool showHide;
	/// <summary>
	/// New items keep their edit panel open after editing ends.
	/// </summary>
	private bool isNewItem;
	public Action<PublicDecoItem, GameObject> deleteAction;

	private void Update()
	{
	}

	/// <summary>
	/// The child paths are fixed names: a missing child makes Find return null, and GetComponent
	/// then throws. The modify buttons stay hidden until the pointer enters the row.
	/// </summary>
	void Awake()
	{
		normalPanel = transform.Find("NormalPanel");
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

	/// <summary>
	/// Passes both the item and this row's object, so the owner can remove both.
	/// </summary>
	private void DeleteBtnClick()
	{
		if (deleteAction != null)
		{
			deleteAction(pubDecoItem,gameObject);
		}
	}

	/// <summary>
	/// For existing items, leaving the field folds the editor back into the plain remark text; new
	/// items keep the editor open.
	/// </summary>
	private void RemarkInputEndEdit(string arg0)
	{
		if (!isNewItem)
		{
			editPanel.gameObject.SetActive(false);
			remarkInput.gameObject.SetActive(false);
			remarks.gameObject.SetActive(true);
		}
	}

	private void ItemNameInputEndEdit(string arg0)
	{
		if (!isNewItem)
		{
			editPanel.gameObject.SetActive(false);
			itemNameInput.gameObject.SetActive(false);
			itemName.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each keystroke updates the model and the label together.
	/// </summary>
	private void RemarkInputChanged(string arg0)
	{
		pubDecoItem.Remark = arg0;
		remarks.text = arg0;
	}

	private void ItemNameInputChanged(string arg0)
	{
		pubDecoItem.Name = arg0;
		itemName.text = arg0;
	}

	/// <summary>
	/// An empty field or a lone "-" counts as 0, and the field is blanked. Example: amount 2 at
	/// price 10 gives a total of 20; changing the amount to 3 gives 30 and reports +10.
	/// </summary>
	private void CountInputChanged(string arg0)
	{
		if (arg0 == string.Empty || arg0 == "-")
		{
			arg0 = "0";
			countInput.text = string.Empty;
		}

		pubDecoItem.Amount = float.Parse(arg0);

		float currentTolPrice = pubDecoItem.Amount * pubDecoItem.Price;
		tolPrice.text = "¥" + (pubDecoItem.Amount * pubDecoItem.Price).ToString("#0.00");


		float tolDiffPrice = currentTolPrice - lastTolPrice;

		if (priceDiffAction != null)
			priceDiffAction(tolDiffPrice);

		lastTolPrice = currentTolPrice;
	}

	/// <summary>
	/// Follows the same rules as CountInputChanged, but writes Price instead of Amount.
	/// </summary>
	private void PriceInputChanged(string arg0)
	{
		if (arg0 == string.Empty || arg0 == "-")
		{
			arg0 = "0";
			priceInput.text = string.Empty;
		}

		pubDecoItem.Price = float.Parse(arg0);
		float currentTolPrice = pubDecoItem.Amount * pubDecoItem.Price;
		tolPrice.text = "¥" + currentTolPrice.ToString("#0.00");

		float tolDiffPrice = currentTolPrice - lastTolPrice;

		if (priceDiffAction != null)
			priceDiffAction(tolDiffPrice);

		lastTolPrice = currentTolPrice;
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

	private void CloseEyeClick()
	{
		openEye.gameObject.SetActive(true);
		closeEye.gameObject.SetActive(false);
		PubDecoItem.Hide = false;
	}


	/// <summary>
	/// Sets Hide. Without showHide, the row deactivates itself and reports the item through
	/// openAction; with showHide, it stays visible and only swaps to the closed-eye icon.
	/// </summary>
	private void OpenEyeClick()
	{
		PubDecoItem.Hide = true;
		if (!showHide)
		{
			gameObject.SetActive(false);
			closeEye.gameObject.SetActive(true);
			openEye.gameObject.SetActive(false);
			modifyName.gameObject.SetActive(false);
			modifyRemarks.gameObject.SetActive(false);
			if (openAction != null)
				openAction(pubDecoItem);
		}
		else
		{
			closeEye.gameObject.SetActive(true);
			openEye.gameObject.SetActive(false);
		}


	}

	/// <summary>
	/// Unit "件" switches the count field to integers shown without decimals; other units show two
	/// decimals.
	/// </summary>
	public void FillItem(PublicDecoItem pubDecoItem,bool showHide,bool isNewItem, Action<PublicDecoItem> openAction, Action<float> priceDiffAction,Action<PublicDecoItem,GameObject> deleteAction)
	{
		this.pubDecoItem = pubDecoItem;
		this.showHide = showHide;
		this.isNewItem = isNewItem;
		this.openAction = openAction;
		itemName.text = pubDecoItem.Name;
		this.deleteAction = deleteAction;

		unit.text = Singleton<RoomDecoDetailModel>.Instance.ConvertSymbol(pubDecoItem.Unit);

		if (pubDecoItem.Unit == "件")
		{
			countInput.contentType = InputField.ContentType.IntegerNumber;
			countInput.text = pubDecoItem.Amount.ToString("0");
		}
		else
		{
			countInput.text = pubDecoItem.Amount.ToString("#0.00");
		}
		priceInput.text = pubDecoItem.Price.ToString("#0.00");
		tolPrice.text = "¥" + (pubDecoItem.Price * pubDecoItem.Amount).ToString("#0.00");
		this.priceDiffAction = priceDiffAction;
		remarks.text = pubDecoItem.Remark;

		// priceDiffAction and lastTolPrice are set after the fields are filled, so later
		// differences start from the item's stored Price × Amount.
		lastTolPrice = pubDecoItem.Price * pubDecoItem.Amount;

		// A hidden item shows the closed eye, and without showHide its whole row is deactivated.
		if (pubDecoItem.Hide)
		{
			openEye.gameObject.SetActive(false);
			closeEye.gameObject.SetActive(true);
			if (!showHide)
			{
				gameObject.SetActive(false);
			}
		}
		remarkInput.text = pubDecoItem.Remark;
		itemNameInput.text = pubDecoItem.Name;

		// A new item hides the normal panel and opens the name and remark editors together with
		// the delete button.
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
		return PubDecoItem.Hide;
	}

	/// <summary>
	/// This affects only later eye clicks; rows that are already shown or hidden are not changed.
	/// </summary>
	public void SetShowHide(bool setHide)
	{
		showHide = setHide;
	}

	/// <summary>
	/// Only the normal panel is switched; the edit panel is left as it is.
	/// </summary>
	public void EditState(bool isTrue)
	{
		normalPanel.gameObject.SetActive(!isTrue);
	}
}
