/*
 * Forwards a pointer click on a grid item to materialActon with the item's data, which
 * MaterialEditorView sets to its OnMaterial handler.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MaterialIteam : MonoBehaviour, IPointerClickHandler
{
    public MaterialItem materialItem;
    public Action<MaterialItem> materialActon;
    public void OnPointerClick(PointerEventData eventData)  //图片点击
    {
        if (materialActon != null)
        {
            materialActon(materialItem);
        }

    }
}
