/*
 * Shows one modal message box with a title, either a text body or an input field, and up to three
 * action buttons, fading it in and out with DOTween. Awake stores the component in the static
 * Instance and hides every optional part. The static DisplayWithContent and DisplayWithInput
 * methods act on that one object: each fills its own body element and then hands off to Display.
 * Display shows a button only when its label is non-empty, attaches the caller's callback to it,
 * and picks the button row's padding from how many buttons are shown. Any action button also
 * closes the box, because OnEnable adds Close to each of them. A request made while the box is
 * visible is dropped.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageBoxView : ViewPresenter
{
    /// <summary>
    /// Set in Awake and read without a null check by every static display method, so Awake must
    /// have run before the first call.
    /// </summary>
    public static MessageBoxView Instance;
    public TextView title;
    public TextView context;
    public InputFieldView input;
    public ButtonView trueAct;
    public ButtonView falseAct;
    public ButtonView cancelAct;
    public Button close;
    /// <summary>
    /// Resized to the UI root on each display, so it spans the whole UI.
    /// </summary>
    public RectTransform mask;
    /// <summary>
    /// Awake replaces any assigned value with the layout group on the child named "Action".
    /// </summary>
    public HorizontalLayoutGroup group;
    /// <summary>
    /// Its alpha carries the fades, and its interactable flag keeps Close from running twice for
    /// one showing.
    /// </summary>
    private CanvasGroup canvas;
    private void Awake()
    {
        Instance = this;
        group = transform.Find("Action").GetComponent<HorizontalLayoutGroup>();
        // The added group starts transparent, and Display fades it in.
        canvas = gameObject.AddComponent<CanvasGroup>();
        canvas.alpha = 0;
        context.gameObject.SetActive(false);
        input.gameObject.SetActive(false);
        // Buttons are shown and hidden through their parent objects, and Display and Close toggle
        // the same parents.
        trueAct.transform.parent.gameObject.SetActive(false);
        falseAct.transform.parent.gameObject.SetActive(false);
        cancelAct.transform.parent.gameObject.SetActive(false);
        // An inactive object means the box is free, and the activeSelf checks in the display
        // methods depend on this.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Display adds the caller's callbacks before activating the object, so these Close
        // listeners are registered after them.
        trueAct.button.onClick.AddListener(Close);
        falseAct.button.onClick.AddListener(Close);
        cancelAct.button.onClick.AddListener(Close);
        close.onClick.AddListener(Close);
    }

    void OnDisable()
    {
        // Also removes the caller's callbacks, so they cannot fire again on a later box with
        // different buttons.
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    void OnDestroy()
    {
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    private static void Display(string titleStr, string trueStr, string falseStr, string cancelStr, UnityAction trueCallback, UnityAction falseCallback, UnityAction cancelCallback)
    {
        // A second request made while the box is visible is dropped, not queued.
        if (Instance.gameObject.activeSelf)
        {
            return;
        }
        Instance.mask.sizeDelta = UIManager.Instance.uiRoot.sizeDelta;
        Instance.title.TextContent = titleStr;
        // Counts the visible buttons, and only the cancel branch reads it.
        var actCount = 0;
        if (!string.IsNullOrEmpty(trueStr))
        {
            actCount++;
            Instance.trueAct.TextContent = trueStr;
            Instance.trueAct.transform.parent.gameObject.SetActive(true);
            if (trueCallback != null)
            {
                Instance.trueAct.button.onClick.AddListener(trueCallback);
            }
        }
        if (!string.IsNullOrEmpty(falseStr))
        {
            actCount++;
            Instance.falseAct.TextContent = falseStr;
            Instance.falseAct.transform.parent.gameObject.SetActive(true);
            if (falseCallback != null)
            {
                Instance.falseAct.button.onClick.AddListener(falseCallback);
            }
        }
        if (!string.IsNullOrEmpty(cancelStr))
        {
            actCount++;
            // Example: true, false and cancel labels give actCount 3 and zero padding; true and
            // cancel give 2 and 25 on each side.
            if (actCount == 3)
            {
                Instance.group.padding = new RectOffset(0, 0, 0, 0);
            }
            else
            {
                Instance.group.padding = new RectOffset(25, 25, 0, 0);
            }
            Instance.cancelAct.TextContent = cancelStr;
            Instance.cancelAct.transform.parent.gameObject.SetActive(true);
            if (cancelCallback != null)
            {
                Instance.cancelAct.button.onClick.AddListener(cancelCallback);
            }
        }
        else
        {
            // Without a cancel label the padding is 52 on each side, whether one or two buttons
            // are shown.
            Instance.group.padding = new RectOffset(52, 52, 0, 0);
        }
        // Close set this to false, and without resetting it the next Close would do nothing.
        Instance.canvas.interactable = true;
        Instance.gameObject.SetActive(true);
        // Close stops this 0.2 s fade-in if a button is clicked before it finishes.
        Instance.canvas.DOFade(1, 0.2f).Play();

    }

    /// <summary>
    /// The strings are handed to LanguageHelper by ref, so the texts shown are whatever it leaves
    /// in them.
    /// </summary>
    public static void DisplayWithContent(string titleStr, string contextStr, string trueStr = "确定", string falseStr = null, string cancelStr = null, UnityAction trueCallback = null, UnityAction falseCallback = null, UnityAction cancelCallback = null)
    {
        // Checked before the body text is written, so a visible box keeps its content.
        if (Instance.gameObject.activeSelf)
        {
            return;
        }
        LanguageHelper.GetMessageInfo(ref titleStr, ref contextStr, ref trueStr, ref falseStr, ref cancelStr);
        Instance.context.TextContent = contextStr;
        Instance.context.gameObject.SetActive(true);
        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    /// <summary>
    /// Only the title and labels go through LanguageHelper, and inputStr is placed in the field as
    /// given.
    /// </summary>
    public static void DisplayWithInput(string titleStr, string inputStr, string trueStr, string falseStr, string cancelStr, UnityAction trueCallback, UnityAction falseCallback = null, UnityAction cancelCallback = null)
    {
        if (Instance.gameObject.activeSelf)
        {
            return;
        }
        LanguageHelper.GetMessageInfo(ref titleStr, ref trueStr, ref falseStr, ref cancelStr);
        Instance.input.TextContent = inputStr;
        Instance.input.gameObject.SetActive(true);
        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    /// <summary>
    /// The interactable flag makes repeated clicks during the fade-out do nothing. DOKill stops an
    /// unfinished fade-in before the fade-out starts.
    /// </summary>
    private void Close()
    {
        if (canvas.interactable)
        {
            canvas.interactable = false;
            canvas.DOKill();
            canvas.DOFade(0, 0.2f).OnComplete(() =>
            {
                // The reset waits for the fade-out to end, so the content stays visible while
                // fading. The final SetActive(false) then triggers OnDisable, which strips the
                // button listeners.
                context.TextContent = string.Empty;
                input.TextContent = string.Empty;
                context.gameObject.SetActive(false);
                input.gameObject.SetActive(false);
                trueAct.transform.parent.gameObject.SetActive(false);
                falseAct.transform.parent.gameObject.SetActive(false);
                cancelAct.transform.parent.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }).Play();
        }
    }
}
