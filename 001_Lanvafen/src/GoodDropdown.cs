/*
 * Lays out dropdown entries as a two-column grid of 80-unit rows, 760 wide. Init finds the line
 * containers and the InitType and InitLine templates. FillTypeGroup sizes the panels and reuses or
 * clones entries through UIUtility.CheckItem. It labels each entry with its Name, draws a line
 * between each pair of rows, and then opens the item group.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class GoodDropdown : BaseDropdown
{
	RectTransform lineGroup;
	RectTransform initType;
	RectTransform initLine;
	RectTransform v_line;


	const float width = 760;

	protected override void Init()
	{
		lineGroup = selectGrid.Find("LineGroup") as RectTransform;
		v_line = selectGrid.Find("V_Line") as RectTransform;
		initType = m_Transform.parent.Find("InitType") as RectTransform;
		initLine = m_Transform.parent.Find("InitLine") as RectTransform;
	}

	public override void FillTypeGroup(List<ThirdLevel> types)
	{
		
		// Rows are ceil(count / 2): 5 types give 3 rows, so 240 units of height.
		int columns = Mathf.CeilToInt(types.Count * 1f / 2f);
		// The outer panel is capped at 1210.6 units, while the inner grid below keeps its full
		// height.
		float parentheight = 80 * columns > 1210.6f ? 1210.6f : 80 * columns;


		(selectGrid.parent as RectTransform).sizeDelta = new Vector2(width, parentheight);
		selectGrid.sizeDelta = new Vector2(width, 80 * columns);
		typeGroup.sizeDelta = new Vector2(width, 80 * columns);
		lineGroup.sizeDelta = new Vector2(width, 80 * columns);

		v_line.sizeDelta = new Vector2(v_line.rect.width, lineGroup.sizeDelta.y);


		UIUtility.CheckItem(types.Count, initType.gameObject, typeGroup, ItemClick);


		for (int i = 0,count = types.Count; i < count; i++)
		{
			RectTransform item = typeGroup.GetChild(i) as RectTransform;
			// i % 2 picks x 0 or 380, and i / 2 picks the row; for example, i = 3 lands at (380,
			// -80).
			item.anchoredPosition = new Vector2(380 * (i % 2),-80 * (i / 2));
			// The entry name carries the Id as text.
			item.name = types[i].Id.ToString();
			item.GetComponent<Text>().text = types[i].Name;
			item.GetComponent<Text>().color = Singleton<DecorateMenuModel>.Instance.normalColor;
			item.gameObject.SetActive(true);
			UIClickListener.Get(item.gameObject).ClickHandler = ItemClick;
		}


		// One line per boundary between rows: 3 rows give 2 lines, at y -80 and -160.
		UIUtility.CheckItem(columns - 1,initLine.gameObject,lineGroup, null);
		for (int i = 0; i < columns - 1; i++)
		{
			RectTransform item = lineGroup.GetChild(i) as RectTransform;
			item.anchoredPosition = new Vector2(380, -80 * (i + 1));
			item.gameObject.SetActive(true);
		}
		SelectItemGroup(true);
	}
}
