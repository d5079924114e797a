/*
 * Builds one dropdown per ToggleButton found under a transform, and tracks which toggle is open
 * and which item each dropdown has chosen. Clicking a toggle reports its index through
 * dropdownClick, so the owner can fetch entries and pass them back through SelectCallback to fill
 * that dropdown. Choosing an entry stores its parsed id in selectArray and then raises
 * dropdownItemClick. selectIndex holds the open toggle, or -1 when none is open.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class DropdownController
{
	public ToggleButton[] selects;
	public BaseDropdown[] dropdown;
	/// <summary>
	/// Groups the toggles; its childrens count sets the size of the dropdown array.
	/// </summary>
	MyToggleGroup toggleButton;
	

	public Action<int> dropdownClick;
	public Action dropdownItemClick;
	/// <summary>
	/// Index of the toggle whose dropdown is open, -1 when none is open.
	/// </summary>
	int selectIndex = -1;
	/// <summary>
	/// Chosen item id per dropdown, with -1 meaning nothing is chosen; its length follows
	/// selectTex.
	/// </summary>
	public int[] selectArray;

	/// <summary>
	/// selectTex is indexed alongside the found toggles, so it needs at least one caption per
	/// toggle. charLimit and arrawspace are copied onto every dropdown.
	/// </summary>
	public DropdownController(Transform m_Transform,string[] selectTex,bool charLimit = true,float arrawspace = 38)
	{
		selects = m_Transform.GetComponentsInChildren<ToggleButton>(true);
		toggleButton = new MyToggleGroup(selects);
		dropdown = new BaseDropdown[toggleButton.childrens.Length];

		
		for (int i = 0; i < selects.Length; i++)
		{
			selects[i].image = selects[i].transform.Find ("Icon").GetComponent<Image> ();
			// The stored index lets Select and ItemClick map a clicked GameObject back to its
			// slot.
			selects[i].index = i;
			selects [i].ClickAction += Select;
			dropdown [i] = selects [i].GetComponent<BaseDropdown> ();
			dropdown [i].content = selectTex [i];
			dropdown[i].ItemClickAction = ItemClick;
			dropdown[i].charLimit = charLimit;
			dropdown[i].arrawSpace = arrawspace;
		}

		selectArray = new int[selectTex.Length];
		for (int i = 0; i < selectArray.Length; i++)
		{
			selectArray[i] = -1;
		}
	}

	public string GetSelectName(int index)
	{
		return selects[index].text.text;
	}



	public void Destroy()
	{
		for (int i = 0; i < selects.Length; i++)
		{
			selects[i].ClickAction -= Select;
		}
	}
	/// <summary>
	/// A click on a different toggle makes it current and raises dropdownClick; a second click on
	/// the current toggle closes its item group. Example: clicking 2 and then 2 again calls
	/// dropdownClick(2), then closes the group and sets selectIndex to -1.
	/// </summary>
	void Select(GameObject go)
	{
		int temp = go.GetComponent<ToggleButton> ().index;
		if (selectIndex != temp)
		{
			selectIndex = temp;
			if (dropdownClick != null)
			{
				dropdownClick(selectIndex);
			}
		} else
		{
			go.GetComponent<BaseDropdown> ().SelectItemGroup (false);
			selectIndex = -1;
		}
	}



	/// <summary>
	/// selectIndex is set only for the duration of the call and is cleared again afterwards.
	/// </summary>
	public void SetSelect(int index,string typeName)
	{
		selectIndex = index;
		dropdown[selectIndex].ItemClick(typeName);
		selectIndex = -1;
	}

	/// <summary>
	/// Replays a click on the open toggle through its UIClickListener and then clears selectIndex;
	/// it does nothing when no toggle is open.
	/// </summary>
	public void ResetSelect()
	{
		if (selectIndex != -1)
		{
			UIClickListener.Get(selects[selectIndex].gameObject).OnClick();
			selectIndex = -1;
		}
	}

	public void SelectToggleSet(bool enable)
	{
		for (int i = 0; i < selects.Length; i++)
		{
		     SelectToggleSet(i, enable);
		}
	}

	/// <summary>
	/// Without a CanvasGroup only the two components are switched; with one, the toggle also dims
	/// to half alpha.
	/// </summary>
	public void SelectToggleSet(int index, bool enable)
	{
		selects[index].GetComponent<UIClickListener>().enabled = enable;

		selects[index].enabled = enable;

		CanvasGroup group = selects[index].GetComponent<CanvasGroup>();


		if (group)
		{
			group.alpha = enable ? 1 : 0.5f;
			group.interactable = enable;
		}
	}



	/// <summary>
	/// A null item resets the slot to -1; otherwise the text is read as an int. Example: item "12"
	/// on toggle 1 stores 12 in selectArray[1].
	/// </summary>
	void ItemClick(GameObject parent,string item)
	{
		int parentIndex = parent.GetComponent<ToggleButton>().index;

		if (item != null)
		{
			selectArray[parentIndex] = int.Parse(item);
		} else
		{
			selectArray[parentIndex] = -1;
		}
		

		if (dropdownItemClick != null)
		{
			dropdownItemClick();
		}
	}

	public void SelectCallback(int index,List<ThirdLevel> list)
	{
		dropdown[index].FillTypeGroup(list);
	}
}
