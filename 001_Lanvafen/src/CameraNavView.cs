/*
 * Drives the camera navigation panel. View buttons, number-key shortcuts and an on-screen drag
 * stick all ask CameraControl.Instance to switch views or pan. The panel listens to
 * OnStartSwitchCamera and highlights the button whose name matches the new view. The drag stick is
 * tracked through lastPress, which is set on press and cleared on release, across OnPointerDown,
 * OnDrag, Update and OnPointerUp.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraNavView : ViewPresenter, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Child named "view" that holds the view buttons and a CanvasGroup. SwitchCameraView reads it,
    /// so it is found before the first call.
    /// </summary>
    private Transform view;
    /// <summary>
    /// Drag handle captured on press. It is null outside a drag, and that gates Update, OnDrag and
    /// OnPointerUp.
    /// </summary>
    private RectTransform lastPress;
    private GameObject selectedCameraBtn;
    private const string dragPointName = "dragpoint";

    protected override void WhenAwake()
    {
        base.WhenAwake();
        view = transform.Find("view");
        CameraControl.Instance.OnStartSwitchCamera += OnStartSwitchCamera;
        SwitchCameraView(CameraControl.Instance.CurrentView);
        foreach (var viewBtn in view.GetComponentsInChildren<Button>())
        {
            viewBtn.onClick.AddListener(() =>
            {
                // Each button's GameObject name must match a CameraView member exactly, otherwise
                // Enum.Parse throws.
                CameraView newView = (CameraView)Enum.Parse(typeof(CameraView), viewBtn.name);
                CameraControl.Instance.SwitchCameraView(newView);
            });
        }
    }
    private void OnStartSwitchCamera(CameraView lastView, CameraView currentView)
    {
        SwitchCameraView(currentView);
    }
    public void SwitchCameraView(CameraView cameraView)
    {
        // The old highlight goes back to white first, so at most one button stays orange.
        if (selectedCameraBtn)
        {
            selectedCameraBtn.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        }
        // A view with no child of the same name leaves nothing highlighted.
        Transform cameraViewTransform = view.Find(cameraView.ToString());
        if (cameraViewTransform)
        {
            selectedCameraBtn = cameraViewTransform.gameObject;
            selectedCameraBtn.GetComponent<Text>().color = new Color32(255, 140, 20, 255);
        }
        else
        {
            selectedCameraBtn = null;
        }
    }

    private void Update()
    {
        // Runs every frame while the left button is held, so the camera keeps panning even when
        // the handle is still.
        if (Input.GetMouseButton(0) && lastPress && lastPress.name == dragPointName)
        {
            // The handle is clamped to radius 50, so dividing by 50 gives an offset no longer than
            // 1. A handle at (30, 40) sends (0.6, 0.8).
            CameraControl.Instance.OnDragOffset(lastPress.anchoredPosition / 50f);
        }
        // Shortcuts are skipped while any key is held or an input field has focus, so typing
        // digits does not switch views.
        if (Input.anyKey || UIUtility.IsFocusOnInputField) return;
        if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyUp(KeyCode.Alpha1))
        {
            CameraControl.Instance.SwitchCameraView(CameraView.BirdView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.Alpha2))
        {
            CameraControl.Instance.SwitchCameraView(CameraView.RoamingView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.Alpha3))
        {
            CameraControl.Instance.SwitchCameraView(CameraView.TopView);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.Alpha4))
        {
            CameraControl.Instance.SwitchCameraView(CameraView.BottomView);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only a press on an object named dragpoint starts a drag.
        if (eventData.pointerEnter && eventData.pointerEnter.name == dragPointName)
        {
            lastPress = eventData.pointerEnter.GetComponent<RectTransform>();
            // Enlarges the stick's parent and fades the button panel out over half a second.
            eventData.pointerEnter.transform.parent.DOScale(1.25f, 0.5f).Play();
            var canvasGroup = view.GetComponent<CanvasGroup>();
            canvasGroup.DOFade(0, 0.5f).Play();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (lastPress && lastPress.name == dragPointName)
        {
            // Adds pointer movement but keeps the handle within 50 units of its anchor, the same
            // radius Update divides by.
            lastPress.anchoredPosition = Vector2.ClampMagnitude(lastPress.anchoredPosition + eventData.delta, 50f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (lastPress && lastPress.name == dragPointName)
        {
            lastPress.parent.DOScale(1f, 0.5f).Play();
            var canvasGroup = view.GetComponent<CanvasGroup>();
            canvasGroup.DOFade(1, 0.5f).Play();
            lastPress.DOAnchorPos(Vector2.zero, 0.5f).Play();
            lastPress = null;
            // A zero offset stops the camera, because Update sends nothing once lastPress is null.
            CameraControl.Instance.OnDragOffset(Vector2.zero);
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in WhenAwake.
        CameraControl.Instance.OnStartSwitchCamera -= OnStartSwitchCamera;
    }
}
