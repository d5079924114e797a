/*
 * Adds a suggestion drop-down to an InputFieldView. Typing shows the list with a fade-in and
 * passes the text to ValueChange, and FillLabel then fills up to six entries. Clicking an entry
 * copies it into the field and raises SelectAction. The list fades out and deactivates when the
 * text is cleared, when editing ends off the list, through a mouse release handled by
 * UIUtility.IsHitUI, or when an entry is picked. Start must run before the other methods, because
 * it finds the list, its labels and the input component.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldEx : MonoBehaviour
{
    public ImageView close;
    public RectOffset padding;
    public float singleHeight;
    public float spacing;
    public Action OnFocus;

    public Action<string> ValueChange;
    public Action<string> SelectAction;
    private InputFieldView input;
    private CanvasGroup list;
    private Text[] labels;
    private List<Estate> labelsText;
    /// <summary>
    /// Number of labels FillLabel walks through; the Background under List needs at least this many
    /// Text children.
    /// </summary>
    private const int Length = 6;

    [ContextMenu("Excute")]
    public void Start()
    {
        input = GetComponent<InputFieldView>();
        input.inputField.onValueChanged.AddListener(OnValueChange);
        input.inputField.onValueChanged.AddListener(OnValueChange);
        input.inputField.onEndEdit.AddListener(OnEndEdit);
        if (close)
        {
            close.AddClickListener(go => { input.TextContent = string.Empty; });
            close.gameObject.SetActive(false);
        }
        // Expects a child named List with a CanvasGroup, and a List/Background with a
        // VerticalLayoutGroup whose Text children act as the entries; padding and spacing come
        // from the inspector.
        list = transform.Find("List").GetComponent<CanvasGroup>();
        var background = transform.Find("List/Background").GetComponent<VerticalLayoutGroup>();
        background.padding = padding;
        background.spacing = spacing;
        labels = background.GetComponentsInChildren<Text>(true);
        // Every label is laid out singleHeight tall and 20 narrower than the list, and starts
        // hidden.
        var width = (list.transform as RectTransform).rect.width - 20;
        for (var i = 0; i < labels.Length; i++)
        {
            UIClickListener.Get(labels[i].gameObject).ClickHandler += SelectLabel;
            labels[i].gameObject.GetComponent<LayoutElement>().preferredHeight = singleHeight;
            labels[i].gameObject.GetComponent<LayoutElement>().preferredWidth = width;
            labels[i].gameObject.SetActive(false);
        }
        // Leaves the first label active, while the list itself starts transparent and inactive.
        labels[0].gameObject.SetActive(true);
        list.alpha = 0;
        list.gameObject.SetActive(false);

    }

    void Update()
    {
        // Compares alpha with exactly 1, so a mouse release during a fade in or out is ignored.
        if (list.alpha == 1 && Input.GetMouseButtonUp(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                list.DOFade(0, 0.2f).OnComplete(() =>
   {
       list.gameObject.SetActive(false);
   }).Play();
            });
        }
    }

    void OnValueChange(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            list.DOFade(0, 0.2f).OnComplete(() =>
            {
                list.gameObject.SetActive(false);
            }).Play();
        }
        else
        {
            // Fades in only when the list is inactive, so further keystrokes don't restart the
            // tween.
            if (!list.gameObject.activeSelf)
            {
                list.gameObject.SetActive(true);
                list.DOFade(1, 0.2f).Play();
            }
            if (ValueChange != null)
                ValueChange(s);
        }
        if (close)
        {
            // The clear button is shown only while the field has text.
            close.gameObject.SetActive(!string.IsNullOrEmpty(s));
        }
    }

    void OnEndEdit(string s)
    {
        if (!UIUtility.IsHitUI(list.transform, null, null))
        {
            list.DOFade(0, 0.2f).OnComplete(() =>
                {
                    list.gameObject.SetActive(false);
                }).Play();
        }
    }

    void SelectLabel(GameObject go)
    {
        input.TextContent = go.GetComponent<Text>().text;
        list.DOFade(0, 0.2f).OnComplete(() =>
   {
       list.gameObject.SetActive(false);
   }).Play();
        if (SelectAction != null)
            SelectAction(input.TextContent);
    }

    public void FillLabel(string[] content)
    {
        if (!list.gameObject.activeSelf)
        {
            list.gameObject.SetActive(true);
            list.DOFade(1, 0.2f).Play();
        }
        if (content != null && content.Length > 0)
        {
            // Labels past the content length are hidden, and entries after the sixth are ignored.
            // Example: 4 strings fill labels 0 to 3 and hide labels 4 and 5.
            for (var i = 0; i < Length; i++)
            {
                if (i < content.Length)
                {
                    labels[i].gameObject.SetActive(true);
                    labels[i].text = content[i];
                }
                else
                {
                    labels[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Null or empty content shows a single placeholder entry in the first label.
            labels[0].gameObject.SetActive(true);
            labels[0].text = "无";
            for (var i = 1; i < Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
    }

    public void UnFocus()
    {
        // Deactivates the list at once without a fade, leaving alpha at its current value.
        list.gameObject.SetActive(false);
    }

}
