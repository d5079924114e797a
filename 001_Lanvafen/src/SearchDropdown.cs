/*
 * A dropdown that fills its option group from ThirdLevel entries, one text item per entry, cloned
 * from the sibling InitType object.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class SearchDropdown : BaseDropdown {

    private RectTransform parent;

    private RectTransform initType;

    public Color normalColor;

    protected override void Init() {
        initType = m_Transform.parent.Find("InitType") as RectTransform;
    }

    public override void FillTypeGroup(List<ThirdLevel> types) {
        // CheckItem gets the count and template; the loop then assumes typeGroup has at least that
        // many children.
        UIUtility.CheckItem(types.Count, initType.gameObject, typeGroup, ItemClick);
        for (int i = 0, max = types.Count; i < max; i++) {
            RectTransform skillBtn = typeGroup.GetChild(i) as RectTransform;
            // Each option's object name holds the entry Id as text, with its display name as the
            // label.
            skillBtn.name = types[i].Id.ToString();
            skillBtn.GetComponent<UnityEngine.UI.Text>().text = types[i].Name;
            skillBtn.GetComponent<UnityEngine.UI.Text>().color = normalColor;
            skillBtn.gameObject.SetActive(true);
            UIClickListener.Get(skillBtn.gameObject).ClickHandler = ItemClick;
        }
        SelectItemGroup(true);
    }
}
