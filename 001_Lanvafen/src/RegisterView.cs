/*
 * Registration form behaviour: input fields show an edge while hovered, Enter submits by clicking
 * the register button, and the agreement toggle enables or greys out that button. StartTimeCount
 * locks the send-code button for a countdown driven by a coroutine.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RegisterView : ViewPresenter
{
    public ImageView back;
    public InputFieldView phoneInput;
    public InputFieldView checkCodeInput;
    public ButtonView sendCode;
    public InputFieldView passwordInput;
    public ButtonView register;
    public ToggleView agree;
    public TextView serviceContract;

    /// <summary>
    /// Countdown length in seconds, also shown in the button text, for example "60s后重新发送".
    /// </summary>
    private float timer = 60f;
    /// <summary>
    /// -1 while no countdown is running; otherwise the whole second of realtimeSinceStartup at
    /// which the countdown began.
    /// </summary>
    private int startTime = -1; //开始计时的时间

    protected override void WhenAwake()
    {
        agree.toggle.onValueChanged.AddListener(ToggleValueChange);

        UIClickListener.Get(phoneInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(phoneInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(checkCodeInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(checkCodeInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(passwordInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(passwordInput.gameObject).MouseExitHandler = MouseExit;
    }

    private void MouseExit(GameObject obj)
    {
        // Expects each hovered input object to have an "InputField/ShowEdge" child.
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(true);
    }

    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // Submission is only triggered when at least one of the three fields holds text.
            if (phoneInput.TextContent != string.Empty || checkCodeInput.TextContent != string.Empty || passwordInput.TextContent != string.Empty)
            {
                register.button.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }

    private void ToggleValueChange(bool isOn)
    {
        // register stays disabled and grey while the agreement is unchecked.
        register.Interactable = isOn;
        if (!isOn)
        {
            register.ImageColor = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            register.ImageColor = new Color(1, 0.627451f, 0.09803922f);
        }
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    public void StartTimeCount()
    {
        sendCode.TextContent = timer + "s后重新发送";
        sendCode.Interactable = false;

        // Both ends are truncated to whole seconds, so the countdown steps on whole-second
        // boundaries of realtimeSinceStartup.
        startTime = (int)Time.realtimeSinceStartup;
        StartCoroutine(TimeCount());
    }
    IEnumerator TimeCount()
    {
        int deltaTime;
        // The predicate runs every frame: it rewrites the label and ends the wait once elapsed
        // reaches timer. For example, with startTime 100 and real time 130.7, the label shows
        // "30s后重新发送".
        yield return new WaitUntil(() =>
        {
            deltaTime = (int)Time.realtimeSinceStartup - startTime;
            sendCode.TextContent = (timer - deltaTime) + "s后重新发送";
            return deltaTime >= timer;
        });

        sendCode.TextContent = "发送验证码";
        sendCode.Interactable = true;
        startTime = -1;
    }
}
