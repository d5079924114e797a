/*
 * Represents one tag chip: clicking it reveals an InputField for renaming, the next mouse press
 * through UIUtility.IsHitUI commits or drops the edit, and the close button reports the tag's Id
 * to the owner. FillItem must run first, since it supplies the tag and both callbacks.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TagItemView : ViewPresenter, IPointerClickHandler {
    public int ID;
    Text text;
    Button btn;
    InputField inputField;
    TagItem tagItem;
    public Action<int, GameObject> closeAction;
    public Action<GameObject> modiefAction;
    private void Awake() {
        // Expects children named Text, Close and InputField; the input starts hidden.
        this.text = base.transform.Find("Text").GetComponent<Text>();
        this.btn = base.transform.Find("Close").GetComponent<Button>();
        this.inputField = base.transform.Find("InputField").GetComponent<InputField>();
        this.inputField.gameObject.SetActive(false);
        this.btn.onClick.AddListener(this.CloseBtnClick);
    }

    void CloseBtnClick() {
        // Without a close callback the click does nothing.
        if (this.closeAction != null) {
            closeAction(this.tagItem.Id, this.gameObject);
        }
    }

    public void FillItem(TagItem tagItem, Action<int, GameObject> closeAction, Action<GameObject> modiefAction) {
        this.closeAction = closeAction;
        this.modiefAction = modiefAction;
        this.tagItem = tagItem;
        this.text.text = tagItem.Name;
        this.inputField.text = tagItem.Name;
    }

    public void OnPointerClick(PointerEventData eventData) {
        inputField.gameObject.SetActive(true);
        Debug.Log("修改标签");
    }
    public Text textName() {
        return this.text;
    }
    void Update() {
        if (Input.GetMouseButtonDown(0)&&inputField.gameObject.activeSelf) {
            UIUtility.IsHitUI(this.transform, null, () =>
            {
                // A rename is sent only when the text is non-empty and differs from the label;
                // otherwise the input just hides.
                if (this.inputField.text != this.text.text && !string.IsNullOrEmpty(this.inputField.text)) {
                    Singleton<TagManager>.Instance.ModifyTag(this.tagItem.Id, this.inputField.text, state =>
                    {
                        this.text.text = this.inputField.text;
                        // modiefAction lets the owner resize and reflow chips for the new text
                        // width.
                        this.modiefAction(this.gameObject);
                        this.inputField.gameObject.SetActive(false);
                    });
                }
                else
                {
                    inputField.gameObject.SetActive(false);
                }
                    
            });
        }
    }
}
