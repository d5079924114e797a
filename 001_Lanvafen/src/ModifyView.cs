/*
 * A password-change form. Its input fields show an edge highlight while the mouse is over them,
 * and its send-code button runs a 60-second resend countdown that survives the view being disabled
 * and re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModifyView : ViewPresenter
{
    public ImageView back;
    public InputFieldView phoneInput;
    public InputFieldView checkCodeInput;

    public ButtonView sendCode;
    public InputFieldView passwordInput;
    public ButtonView modifyPassword;

    /// <summary>
    /// timer is the countdown length in seconds. A startTime of -1 means no countdown is running.
    /// </summary>
    private int timer = 60;
    private int startTime = -1;

    protected override void WhenAwake()
    {
        UIClickListener.Get(phoneInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(phoneInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(checkCodeInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(checkCodeInput.gameObject).MouseExitHandler = MouseExit;

        UIClickListener.Get(passwordInput.gameObject).MouseEnterHandler = MouseEnter;
        UIClickListener.Get(passwordInput.gameObject).MouseExitHandler = MouseExit;
    }

    private void MouseExit(GameObject obj)
    {
        // Each input is expected to have a child at InputField/ShowEdge. Find returns null
        // otherwise.
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(false);
    }

    private void MouseEnter(GameObject obj)
    {
        obj.transform.Find("InputField/ShowEdge").gameObject.SetActive(true);
    }

    /// <summary>
    /// Start time is truncated to whole seconds of real time, so pausing or time scaling does not
    /// affect it.
    /// </summary>
    public void StartTimeCount()
    {
        sendCode.TextContent = timer + "s后重新发送";
        sendCode.Interactable = false;
        startTime = (int)Time.realtimeSinceStartup;
        StartCoroutine(TimeCount());
    }

    IEnumerator TimeCount()
    {
        int deltaTime;
        yield return new WaitUntil(() =>
        {
            // Checked every frame. Started at 100 and now at 115, the label reads 45s, and it ends
            // once 60 seconds have passed.
            deltaTime = (int)Time.realtimeSinceStartup - startTime;
            sendCode.TextContent = (timer - deltaTime) + "s后重新发送";
            return deltaTime >= timer;
        });
        sendCode.TextContent = "发送验证码";
        sendCode.Interactable = true;
        startTime = -1;
    }

    /// <summary>
    /// Unity stops coroutines when the object is disabled, so a pending countdown restarts here
    /// from the stored start time.
    /// </summary>
    void OnEnable()
    {
        if (startTime != -1)
        {
            StartCoroutine(TimeCount());
        }
    }

}
