/*
 * Side panel for editing a room's name. It offers a grid of preset room types as toggles plus a
 * free-text custom field. Open must supply the Room before Start runs, because Start reads
 * room.Name to preselect a toggle or fill the custom field. Every name change and deletion is sent
 * as a named command through ViewHelper.Execute.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RoomControlView : MonoBehaviour, IControlView
{

    Room room;
    GameObject customCheckmark;
    ToggleGroup typeGroup;

    public void Open(params object[] args)
    {
        room = (Room)args[0];
    }

    void Start()
    {
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Delete");
        });
        Transform typeTran = transform.Find("Type");
        typeGroup = typeTran.GetComponent<ToggleGroup>();
        InputField customInputField = typeTran.Find("Custom").GetComponent<InputField>();
        customCheckmark = customInputField.transform.Find("Checkmark").gameObject;
        GameObject inputItem = typeTran.Find("Template").gameObject;
        List<RoomType> roomTypes = ConfigHelper.Category.RoomTypes;
        for (int i = 0; i < roomTypes.Count; i++)
        {
            GameObject item = Instantiate(inputItem);
            item.SetActive(true);
            Text itemText = item.GetComponentInChildren<Text>();
            itemText.text = roomTypes[i].Name;
            item.transform.SetParent(typeTran, false);
            // Lays the toggles out in three columns 137.5 wide and rows 50 apart. For example, i =
            // 4 goes to (137.5, -50).
            Vector2 itemPos = new Vector2(137.5f * (i % 3), -50 * (i / 3));
            item.GetComponent<RectTransform>().anchoredPosition = itemPos;

            // Copies the loop variable so each listener keeps its own index.
            int index = i;
            item.GetComponent<Toggle>().onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ViewHelper.Execute("Name", ConfigHelper.Category.RoomTypes[index].Name);
                    itemText.color = Color.white;
                    if (!string.IsNullOrEmpty(customInputField.text))
                    {
                        customInputField.text = string.Empty;
                        customCheckmark.SetActive(false);
                        customInputField.textComponent.color = new Color32(255, 255, 255, 152);
                    }
                }
                else
                {
                    // When the last toggle turns off, the name falls back to the fixed literal.
                    // SetCustomName treats that same literal as "no custom name".
                    if (!typeGroup.AnyTogglesOn())
                    {
                        ViewHelper.Execute("Name", "未命名");
                    }
                    itemText.color = new Color32(255, 255, 255, 152);
                }
            });

            if (roomTypes[i].Name == room.Name)
            {
                // Setting isOn after the listener is attached fires it, so the matching name is
                // executed during Start.
                item.GetComponent<Toggle>().isOn = true;
            }
        }

        if (roomTypes.FindIndex(m => m.Name == room.Name) == -1)
        {
            SetCustomName(customInputField, room.Name);
        }
        customInputField.onEndEdit.AddListener((value) =>
        {
            if (!string.IsNullOrEmpty(value))
            {
                SetCustomName(customInputField, value);
                // All toggles are turned off before the name is sent. Their off handlers may send
                // the fallback name first, and the custom value executed next then wins.
                typeGroup.SetAllTogglesOff();
                ViewHelper.Execute("Name", value);
            }
        });
        // The custom field takes the slot after the last preset. The panel height grows with the
        // row count, so 4 presets give 100 + (5 / 3 + 1) * 50 = 200.
        customInputField.GetComponent<RectTransform>().anchoredPosition = new Vector2(137.5f * (roomTypes.Count % 3), -50 * (roomTypes.Count / 3));
        (transform as RectTransform).sizeDelta = new Vector2(425, 100 + ((roomTypes.Count + 1) / 3 + 1) * 50);
    }

    private void Update()
    {
        // The Delete key deletes only when no input field has focus, so typing in the custom field
        // does not remove the room.
        if (Input.GetKeyUp(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            ViewHelper.Execute("Delete");
        }
    }

    void SetCustomName(InputField inputField, string value)
    {
        if (value != "未命名")
        {
            inputField.text = value;
            inputField.textComponent.color = Color.white;
            customCheckmark.SetActive(true);
        }
        else
        {
            inputField.text = string.Empty;
            customCheckmark.SetActive(false);
            inputField.textComponent.color = new Color32(255, 255, 255, 152);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
