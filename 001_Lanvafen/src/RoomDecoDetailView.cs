/*
 * Looks up and holds the widgets of the room decoration detail panel. On awake it finds every
 * child it needs by hierarchy path, stores it in its public fields, and then lets the base
 * presenter continue. The panel has three item sections: main, auxiliary and jd. Each section has
 * a content container, a price and count label pair, and an add-new row with a button. The panel
 * also holds a totals block, several top toggles and a close button. ChangeItemColor stripes
 * whatever rows a caller passes in.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class RoomDecoDetailView : ViewPresenter
{
    public Transform roomTag;
    public Transform roomTagContent;
    public Transform tagToggle;
    public Transform roomDetails;
    public Transform roomDetailContent;
    public Transform mainCaiPanel;
    public Transform mainContent;
    public Transform infoItem;
    public Transform auxCaiPanel;
    public Transform auxContent;
    public Transform jdPanel;
    public Transform jdContent;
    public Transform totalDataPanel;

    public Text mainPrice;
    public Text mainNum;
    public Text auxPrice;
    public Text auxNum;
    public Text jdPrice;
    public Text jdNum;
    public ImageView closeBtn;
    public Button edit;
    public Toggle showHide;
    public Toggle showSKU;
    public Text tolNum;
    public Text area;
    public Text price;

    public Transform mainAddNewItem;
    public Transform auxAddNewItem;
    public Transform jdAddNewItem;

    public Button mainAddBtn;
    public Button auxAddBtn;
    public Button jdAddBtn;
    
    public Toggle manualMaterial;
    public Toggle furniture;
    public Toggle electrical;


    /// <summary>
    /// Any values set on these public fields in the inspector are overwritten by the lookups here.
    /// </summary>
    protected override void WhenAwake()
    {
        // Paths are resolved in order, because later lookups search under earlier results.
        // Transform.Find returns null for a missing path, so a renamed node makes the next Find or
        // GetComponent call throw.
        roomTag = transform.Find("BottomPanel/RoomTag");
        roomTagContent = roomTag.Find("ScrollView/Viewport/Content");
        tagToggle = roomTag.Find("ScrollView/TagToggle");

        roomDetails = transform.Find("BottomPanel/RoomDetails");
        roomDetailContent = roomDetails.Find("ScrollView/Viewport/Content");
        mainCaiPanel = roomDetailContent.Find("MainCaiPanel");
        mainContent = mainCaiPanel.Find("Content");
        infoItem = mainCaiPanel.Find("InfoItem");
        mainPrice = mainCaiPanel.Find("MainLabel/Price").GetComponent<Text>();
        mainNum = mainCaiPanel.Find("MainLabel/Num").GetComponent<Text>();

        auxCaiPanel = roomDetailContent.Find("AuxCaiPanel");
        auxPrice = auxCaiPanel.Find("AuxLabel/Price").GetComponent<Text>();
        auxNum = auxCaiPanel.Find("AuxLabel/Num").GetComponent<Text>();
        auxContent = auxCaiPanel.Find("Content");

        totalDataPanel = roomDetailContent.Find("TotalDataPanel");
        tolNum = totalDataPanel.Find("TolNum").GetComponent<Text>();
        area = totalDataPanel.Find("Area").GetComponent<Text>();
        price = totalDataPanel.Find("Price").GetComponent<Text>();

        closeBtn = transform.Find("Title/Close").GetComponent<ImageView>();

        edit = transform.Find("Top/Edit").GetComponent<Button>();

        showHide = transform.Find("Top/ShowHide").GetComponent<Toggle>();
        showSKU = transform.Find("Top/ShowSKU").GetComponent<Toggle>();

        mainAddNewItem = mainCaiPanel.Find("MainAddNewItem");
        auxAddNewItem = auxCaiPanel.Find("AuxAddNewItem");
        mainAddBtn = mainAddNewItem.Find("Button").GetComponent<Button>();
        auxAddBtn = auxAddNewItem.Find("Button").GetComponent<Button>();
        manualMaterial = transform.Find("Top/ManualMaterial").GetComponent<Toggle>();
        furniture = transform.Find("Top/Furniture").GetComponent<Toggle>();
        electrical = transform.Find("Top/Electrical").GetComponent<Toggle>();
        
        // The jd section is looked up under the same details content as the main and auxiliary
        // sections, so roomDetailContent must already be set.
        jdPanel = roomDetailContent.Find("JdPanel");
        jdContent = jdPanel.Find("Content");
        jdPrice = jdPanel.Find("JdLabel/Price").GetComponent<Text>();
        jdNum = jdPanel.Find("JdLabel/Num").GetComponent<Text>();
        
        jdAddNewItem = jdPanel.Find("JdAddNewItem");
        jdAddBtn = jdAddNewItem.Find("Button").GetComponent<Button>();

        // The base call comes last, after every field has been assigned.
        base.WhenAwake();
    }

    /// <summary>
    /// Only active rows count toward the alternation, so hidden rows don't break the stripes. For
    /// rows [active, inactive, active], the first gets white, the second is skipped and the third
    /// gets the grey of 240/255 on each channel. Every active row must carry an Image component.
    /// </summary>
    public void ChangeItemColor(List<GameObject> itemList)
    {
        int count = 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].activeSelf)
            {
                if (count % 2 == 0)
                {
                    itemList[i].GetComponent<Image>().color = Color.white;
                }
                else
                {
                    itemList[i].GetComponent<Image>().color = new Color(240/255f, 240/255f, 240/255f);
                }
                count++;
            }
        }
    }
}
