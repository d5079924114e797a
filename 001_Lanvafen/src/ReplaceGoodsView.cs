/*
 * Panel holding the similar-goods scroll view, the paging and close buttons and an info popup, all
 * found by child path in WhenAwake. Show slides it right by one panel width over 0.3 s. In VR view
 * it ends centred on the UI root; otherwise the offset is 0. Hide slides it back to Show's start
 * point. On every left click, Update hands IsHitUI two close actions: one hides the info popup and
 * the other destroys the panel unless DecorateControl is hit.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceGoodsView : ViewPresenter
{
    public SupScrollView supScrollView;
    public RectTransform content;
    public Transform infoView;
    public Button closeBtn;
    public Button upPageBtn;
    public Button downPageBtn;

    private float positionOffset;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(infoView, null, () =>
            {
                if (infoView.gameObject.activeSelf)
                {
                    infoView.gameObject.SetActive(false);
                }
            }
            );
        }

        if (Input.GetMouseButtonDown(0))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                // Without a DecorateControl panel on the back layer, the panel is destroyed
                // outright.
                Transform ctr = Singleton<UIManager>.Instance.uiBack.Find("DecorateControl");
                if (ctr != null)
                {
                    if (!(UIUtility.IsHitUI(ctr)))
                    {
                        Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
                    }
                }
                else
                {
                    Singleton<UIManager>.Instance.DestroyUI(UIType.ReplaceGoodsView);
                }
            }
            );
        }
    }
    protected override void WhenAwake()
    {
        base.WhenAwake();
        supScrollView = transform.Find("SupScrollView").GetComponent<SupScrollView>();
        content = supScrollView.transform.Find("Viewport/Content").GetComponent<RectTransform>();

        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        upPageBtn = transform.Find("UpPageBtn").GetComponent<Button>();
        downPageBtn = transform.Find("DownPageBtn").GetComponent<Button>();
        infoView = transform.Find("Info");
    }
    public override void Show(Action callback = null)
    {
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            // Example: root width 1920 and panel 400 give offset 960 - 200 = 760.
            positionOffset = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - m_transform.rect.width * 0.5f;
        }
        else
        {
            positionOffset = 0;
        }
        // Starts one half-width left of the offset; with the example above the start x is 560 and
        // the tween ends at 960.
        m_transform.anchoredPosition = new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y);
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        ShowTween = m_transform.DOAnchorPos(new Vector2(positionOffset + m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        // Returns to Show's start x using the positionOffset stored by the last Show.
        HideTween = m_transform.DOAnchorPos(new Vector2(positionOffset - m_transform.rect.width * 0.5f, m_transform.anchoredPosition.y), 0.3f);
        base.Hide(callback);
    }
}
