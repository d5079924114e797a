/*
 * Sends a verification-code request for the phone number and code type set by the caller, then
 * turns the attached button into a one-second countdown. The countdown coroutine runs on the
 * MiniMonoBehaviour singleton rather than on this object, so OnDestroy must stop it. The shared
 * time field carries the remaining seconds between the coroutine and the label text.
 */
using System.Collections;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

public class GetCode : MonoBehaviour
{
    public string phoneNum;

    public int codeType;

    /// <summary>
    /// Remaining countdown seconds; counts from 60 down to 0 and is set back to 60 only when a
    /// countdown finishes, so a restarted countdown continues from the current value.
    /// </summary>
    private float time = 60;

    private Button button;
    private Text text;

    private IEnumerator routine;

    private void Awake()
    {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();

        // Creating an enumerator here gives StopCoroutine in Execute and OnDestroy a non-null
        // routine even before any countdown has started.
        routine = TimeCount(); 
    }

    public void Execute()
    {
        if (string.IsNullOrEmpty(phoneNum)) return;

        APIHelper.ApplyAuthCode(phoneNum, codeType, (empty, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                //发送验证码成功
                text.text = "重新发送(" + time + ")";
                text.color = new Color32(150, 150, 150, 255);
                text.fontSize = 28;

                //开始计时
                button.interactable = false;
                // Stop any countdown still running so only one drives the shared time.
                MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(routine);
                routine = TimeCount();
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(routine);
            }
        });
    }

    private void OnDestroy()
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(routine);
    }

    private IEnumerator TimeCount()
    {
        // Example: from 60, after 60 one-second waits time reaches 0, the loop exits and the
        // button is re-enabled.
        while (time > 0)
        {
            yield return new WaitForSeconds(1f);
            time--;
            text.text = "重新发送(" + time + ")";
        }

        if (time <= 0)
        {
            text.text = "发送验证码";
            text.color = new Color32(150, 150, 150, 255);
            text.fontSize = 30;

            //可以点击创建按钮
            button.interactable = true;
            time = 60;
        }
    }
}
