/*
 * Drives a UI overlay fed by HTTPEvents: a stack of short tips that fade in and out, and a waiting
 * panel with a spinning icon over a dimmed background. Awake subscribes the handlers and looks up
 * children by path, so Background, Waiting, Waiting/Icon, Waiting/Text, TipBar and ProgressBar
 * must exist. Start and end waiting events come in pairs, and ending keeps the panel up at least
 * half a second before scheduling Hide. Update also shows asset bundle load progress on the bar.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InfoTipsView : MonoBehaviour
{
    public Sprite falseIcon;
    public Sprite trueIcon;
    public Sprite waitingIcon;

    private Image background;
    private RectTransform waitingLabel;
    private RectTransform icon;
    private Image progressBar;
    private Text infoText;
    /// <summary>
    /// Endless spin started by OnStartWaitingEvent and killed when waiting ends.
    /// </summary>
    private Tween iconTween;
    /// <summary>
    /// True only while Hide waits out its delay, so Update can let a click skip the wait.
    /// </summary>
    private bool waitingHide;
    private float waitingTime;

    private GameObject tipsPrefab;
    private List<RectTransform> tipsLabels;

    void Awake()
    {
        HTTPEvents.OnStartWaitingEvent += OnStartWaitingEvent;
        HTTPEvents.OnEndWaitingEvent += OnEndWaitingEvent;
        HTTPEvents.OnInfoTipsEvent += OnInfoTipsEvent;
        HTTPEvents.OnErrorEvent += OnErrorEvent;

        background = transform.Find("Background").GetComponent<Image>();
        waitingLabel = transform.Find("Waiting") as RectTransform;
        icon = transform.Find("Waiting/Icon") as RectTransform;
        infoText = transform.Find("Waiting/Text").GetComponent<Text>();
        tipsLabels = new List<RectTransform>();
        tipsPrefab = transform.Find("TipBar").gameObject;
        progressBar = transform.Find("ProgressBar").GetComponent<Image>();
    }

    void OnInfoTipsEvent(string tips)
    {
        TipsAnima(false, LanguageHelper.GetInfoString(tips));
    }

    void OnErrorEvent(int code, string error)
    {
        TipsAnima(true, LanguageHelper.GetInfoString(error));
    }

    void TipsAnima(bool error, string tips)
    {
        // Skips a tip identical to the newest one still shown, so repeated messages do not pile
        // up.
        if (tipsLabels.Count > 0 && tipsLabels[tipsLabels.Count - 1].GetComponentInChildren<Text>().text == tips)
        {
            return;
        }

        var tipsLabel = Instantiate(tipsPrefab).GetComponent<RectTransform>();
        tipsLabels.Add(tipsLabel);
        tipsLabel.gameObject.SetActive(true);
        tipsLabel.SetParent(transform, false);
        tipsLabel.sizeDelta = GetTipsWidth(tips.Length);
        // Tips stack downward 70 units apart, so the first sits at y -270 and the second at -340.
        tipsLabel.anchoredPosition = new Vector2(0f, -200 - 70 * tipsLabels.Count);

        tipsLabel.GetComponentInChildren<Text>().text = tips;

        if (error)
        {
            tipsLabel.GetComponentInChildren<Text>().color = new Color32(200, 0, 0, 255);
        }
        else
        {
            tipsLabel.GetComponentInChildren<Text>().color = Color.white;
        }

        // Each tip fades in over 0.25 s, holds for 3 s and fades out over 0.5 s. It is then
        // removed, and the remaining tips slide to positions set by their new index.
        tipsLabel.GetComponent<CanvasGroup>().DOFade(1f, 0.25f).OnComplete(() =>
        {
            tipsLabel.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetDelay(3f).OnComplete(() =>
            {
                tipsLabels.Remove(tipsLabel);
                Destroy(tipsLabel.gameObject);
                for (int i = 0; i < tipsLabels.Count; i++)
                {
                    tipsLabels[i].DOAnchorPos(new Vector2(0f, -200 - 70 * (i + 1)), 0.5f).Play();
                }
            }).Play();
        }).Play();
    }

    void OnStartWaitingEvent()
    {
        // A second start while the panel is visible is ignored, so the first call's start time and
        // spin tween remain.
        if (waitingLabel.gameObject.activeInHierarchy)
        {
            return;
        }

        waitingTime = Time.realtimeSinceStartup;
        infoText.text = "请稍后……";
        icon.GetComponent<Image>().sprite = waitingIcon;
        // Five characters gives 112 + 36 * (3 + 5) = 400 units wide.
        waitingLabel.sizeDelta = GetWaitingWidth(5);
        background.gameObject.SetActive(true);
        background.DOFade(0.5f, 0.25f).Play();
        waitingLabel.gameObject.SetActive(true);
        waitingLabel.GetComponent<CanvasGroup>().DOFade(1f, 0.5f).Play();

        iconTween = DOTween.To(() => icon.localEulerAngles.z,
            myValue => icon.localEulerAngles = new Vector3(0, 0, myValue),
            icon.localEulerAngles.z + 360f, 1.8f)
            .Play()
            .SetLoops(-1);
    }
    void OnEndWaitingEvent(bool error, string tips)
    {
        StartCoroutine(OnEndWaitingAnima(error, tips));
    }

    IEnumerator OnEndWaitingAnima(bool error, string tips)
    {
        // Keeps the panel up at least 0.5 s, so an end arriving 0.2 s after the start waits
        // another 0.3 s.
        if (Time.realtimeSinceStartup - waitingTime < 0.5f)
        {
            yield return new WaitForSeconds(0.5f - (Time.realtimeSinceStartup - waitingTime));
        }

        iconTween.Kill();
        // Replaces the endless spin with a final turn from 270 to 360 degrees.
        icon.localEulerAngles = new Vector3(0, 0, 270f);
        DOTween.To(() => icon.localEulerAngles.z,
            myValue => icon.localEulerAngles = new Vector3(0, 0, myValue),
            360f, 0.5f).Play();
                    

        if (!string.IsNullOrEmpty(tips))
        {
            infoText.text = tips;

            if (error)
            {
                icon.GetComponent<Image>().sprite = falseIcon;
            }
            else
            {
                icon.GetComponent<Image>().sprite = trueIcon;
            }
            DOTween.To(() => waitingLabel.sizeDelta,
                myValue => waitingLabel.sizeDelta = myValue,
                GetWaitingWidth(tips.Length), 0.4f).Play();
            // Started by name so that StopCoroutine("Hide") in Update can cancel it. Errors stay 5
            // s and other results 1 s, while an empty message hides at once.
            StartCoroutine("Hide", error ? 5 : 1);
        }
        else
        {
            StartCoroutine("Hide", 0);
        }
    }

    Vector2 GetWaitingWidth(int wordNum)
    {
        // Width grows by 36 per character plus three extra characters, and height is fixed at 145.
        return new Vector2(112 + 36 * (3 + wordNum), 145);
    }

    Vector2 GetTipsWidth(int wordNum)
    {
        return new Vector2(90 + 30 * wordNum, 60);
    }

    IEnumerator Hide(float duration)
    {
        if (duration > 0)
        {
            waitingHide = true;
            yield return new WaitForSeconds(duration);
            waitingHide = false;
        }
        background.DOFade(0f, 0.5f).OnComplete(() =>
        {
            background.gameObject.SetActive(false);
        }).Play();
        waitingLabel.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(() =>
        {
            waitingLabel.gameObject.SetActive(false);
        }).Play();
    }

    void Update()
    {
        // A click during Hide's delay cancels it and hides immediately.
        if (Input.GetMouseButtonDown(0) && waitingHide && waitingHide)
        {
            StopCoroutine("Hide");
            waitingHide = false;
            StartCoroutine("Hide", 0);
        }

        float loadProgress = AssetBundleManager.Progress();

        // The bar stays empty while BundleProgressView.Count is above zero, and also when progress
        // reports 3 or exactly 1.
        if (BundleProgressView.Count > 0)
        {
            progressBar.fillAmount = 0;
            return;
        }

        if (loadProgress == 3)
        {
            progressBar.fillAmount = 0;
            return;
        }

        progressBar.fillAmount = loadProgress == 1f ? 0 : loadProgress;
    }
}
