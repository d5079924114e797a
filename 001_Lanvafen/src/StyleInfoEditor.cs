/*
 * On Awake, fills a style grid and a colour grid with one entry per item in
 * ConfigHelper.Category.Styles and ConfigHelper.Category.Colors. Each entry is a copy of the Item
 * template under the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class StyleInfoEditor : MonoBehaviour
{
    private GameObject item;
    private Transform colorGrid;

    private Transform styleGrid;
    private GameObject closeBtn;
    void Awake()
    {
        colorGrid = transform.Find("ColorView/Grid");
        styleGrid = transform.Find("StyleView/Grid");
        item = transform.Find("Item").gameObject;
        AddListener();
        CreateStyles();
        CreateTones();
    }

    private void AddListener()
    {
    }
    private void CloseBtnClick(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }

    private void CreateStyles()
    {
        for (int i = 0, length = ConfigHelper.Category.Styles.Count; i < length; i++)
        {
            CreateOption(ConfigHelper.Category.Styles[i].Name, styleGrid, ConfigHelper.Category.Styles[i].Id);
        }
    }
    private void CreateOption(string text, Transform parent, int id)
    {
        // Each copy is switched on, named after its id and given the config name as its label.
        GameObject go = GameObject.Instantiate(item);
        go.SetActive(true);
        go.name = id.ToString();
        // Passing false keeps the template's local layout values instead of its world position
        // under the grid.
        go.transform.SetParent(parent, false);
        go.GetComponentInChildren<Text>().text = text;
    }

    private void CreateTones()
    {
        for (int i = 0, length = ConfigHelper.Category.Colors.Count; i < length; i++)
        {
            CreateOption(ConfigHelper.Category.Colors[i].Name, colorGrid, ConfigHelper.Category.Colors[i].Id);
        }
    }
}
