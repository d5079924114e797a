/*
 * Login form with two modes, account and password or phone and code, switched by two tab labels
 * whose text alpha marks the active one while an underline slides under it. Enter presses the
 * login button for the controller. The send-code button runs a 60-second countdown tracked by
 * startTime, which lets OnEnable resume the countdown after the object has been disabled.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoginView : ViewPresenter
{
    public ImageView back;
    public TextView accountLogin;
    public TextView checkLogin;
    public ButtonView login;
    public InputFieldView accountInput;
    public InputFieldView passwordInput;
    public TextView register;
    public TextView forgetPassword;
    public InputFieldView phoneInput;
    public InputFieldView codeInput;
    public ButtonView sendCode;
    private CanvasGroup accountLoginGroup;
    private CanvasGroup checkLoginGroup;

    public GameObject accountRegisterBtn;

    public Transform line;
    /// <summary>
    /// Account mode is active by default, and the code group starts hidden with its tab dimmed to
    /// half alpha.
    /// </summary>
    protected override void WhenAwake()
    {
        accountLogin.AddClickListener(AccountLogin);
        checkLogin.AddClickListener(CheckLogin);
        checkLogin.TextColor = new Color(1, 1, 1, .5f);
        accountLoginGroup = m_transform.Find("AccountLoginGroup").GetComponent<CanvasGroup>();
        checkLoginGroup = m_transform.Find("CheckLoginGroup").GetComponent<CanvasGroup>();
        checkLoginGroup.alpha = 0;
        checkLoginGroup.gameObject.SetActive(false);
        
        UIClickListener.Get(accountInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(accountInput.gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(passwordInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(passwordInput.gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(phoneInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(phoneInput.gameObject).MouseExitHandler = MouseExit;
        UIClickListener.Get(codeInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(codeInput.gameObject).MouseExitHandler = MouseExit;
    }

    /// <summary>
    /// Every hooked input needs an "InputField/ShowEdge" child, which works as a hover outline.
    /// </summary>
    private void MouseExit(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(true);
    }

    protected override void WhenDestroy()
    {
        accountLogin.RemoveClickListener(AccountLogin);
        checkLogin.RemoveClickListener(CheckLogin);
        forgetPassword.RemoveClickListener(ForgetPassword);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // Any of the three filled fields is enough; the simulated click runs the same onClick
            // listeners as pressing the button.
            if (accountInput.TextContent != string.Empty || passwordInput.TextContent != string.Empty || phoneInput.TextContent != string.Empty)
            {
                login.button.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }

    void ForgetPassword(GameObject go)
    {
    }

    void AccountLogin(GameObject go)
    {
        // The active tab has full alpha, so clicking it again returns early and the groups are not
        // switched a second time.
        if (accountLogin.TextColor.a == 1) return;
        ChangeLoginType(checkLoginGroup, accountLoginGroup,new Vector2(389,-138));
        checkLogin.TextColor = new Color(1, 1, 1, .5f);
        accountLogin.TextColor = new Color32(255, 160, 25, 255);
        // Text the user typed carries over when switching modes; CheckLogin copies it in the other
        // direction.
        if (!string.IsNullOrEmpty(phoneInput.TextContent))
        {
            accountInput.TextContent = phoneInput.TextContent;
        }
    }

    void CheckLogin(GameObject go)
    {
        if (checkLogin.TextColor.a == 1) return;

        ChangeLoginType(accountLoginGroup, checkLoginGroup, new Vector2(622,-138));
        accountLogin.TextColor = new Color(1, 1, 1, .5f);
        checkLogin.TextColor = new Color32(255, 160, 25, 255);
        if (!string.IsNullOrEmpty(accountInput.TextContent))
        {
            phoneInput.TextContent = accountInput.TextContent;
        }
    }

    /// <summary>
    /// The underline moves to v2 over 0.1 seconds, while the groups swap at once.
    /// </summary>
    void ChangeLoginType(CanvasGroup from , CanvasGroup to, Vector2 v2)
    {
        (line as RectTransform).DOAnchorPos(v2,.1f).Play();
        from.alpha = 0;
        from.gameObject.SetActive(false);
        to.gameObject.SetActive(true);
        to.alpha = 1;
    }

    public void StartTimeCount()
    {
        sendCode.TextContent = timer + "s后重新发送";
        sendCode.Interactable = false;
        // Real time is used so the countdown ignores Time.timeScale, and it is truncated to whole
        // seconds.
        startTime = (int) Time.realtimeSinceStartup;
        StartCoroutine(TimeCount());
    }

    private int timer = 60;
    private int startTime = -1;

    /// <summary>
    /// WaitUntil runs the predicate once per frame and refreshes the label each time. For example,
    /// with startTime 100 and the real time now 130, deltaTime is 30 and the label shows 30.
    /// </summary>
    IEnumerator TimeCount()
    {
        int deltaTime = 0;
        yield return new WaitUntil(() =>
        {
            deltaTime = (int) Time.realtimeSinceStartup - startTime;
            sendCode.TextContent = (timer - deltaTime) + "s后重新发送";
            return (deltaTime >= timer);
        });
        sendCode.TextContent = "发送验证码";
        sendCode.Interactable = true;
        // -1 marks that no countdown is running.
        startTime = -1;
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated. The elapsed time comes from
    /// startTime, so the restarted countdown still counts from when the code was sent.
    /// </summary>
    void OnEnable()
    {
        if (startTime != -1)
        {
            StartCoroutine(TimeCount());
        }
    }
}
