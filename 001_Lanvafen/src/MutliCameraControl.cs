/*
 * Holds several child cameras, each under a child named after a CameraView value, and lets the
 * user make one the main view by double clicking its small viewport. It tracks the active
 * CameraBehaviour and disables it while a press that began over UI is held, so dragging UI does
 * not also move the camera. Switching lays out every child camera's viewport again and raises the
 * static OnSwitchCamera event with the old and new view. CorrectCamera forwards a center and size
 * to every behaviour.
 */
using Lanvafen;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MutliCameraControl : MonoBehaviour
{
    public CameraView CurrentView;
    public static event SwitchCameraView OnSwitchCamera;
    public Transform target;
    CameraBehaviour cameraBehaviour;
    bool alreadyHitUI;
    static MutliCameraControl instance;
    CameraBehaviour[] allBehaviours;
    bool enableBehaviour = true;

    /// <summary>
    /// The active behaviour runs only when this flag is true and no UI press is in progress; both
    /// setters apply the same rule.
    /// </summary>
    public bool EnableBehaviour
    {
        set
        {
            enableBehaviour = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    bool AlreadyHitUI
    {
        set
        {
            alreadyHitUI = value;
            if (cameraBehaviour)
            {
                cameraBehaviour.enabled = !alreadyHitUI && enableBehaviour;
            }
        }
    }

    public static MutliCameraControl Instance
    {
        get
        {
            return instance;
        }
    }


    public void CorrectCamera(Vector3 center, Vector2 size)
    {
        foreach (var item in allBehaviours)
        {
           item.CorrectPosition(center,size);
        }
    }

    void Awake()
    {
        instance = this;
        allBehaviours = transform.GetComponentsInChildren<CameraBehaviour>(true);
        // Needs a child whose name matches CurrentView's enum name, or Find returns null.
        cameraBehaviour = transform.Find(CurrentView.ToString()).GetComponentInChildren<CameraBehaviour>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.mouseScrollDelta != Vector2.zero)
        {
            // Checked only on the press frame: if the pointer or the first touch is over a UI
            // element then, the whole gesture counts as a UI press.
            AlreadyHitUI=EventSystem.current && (EventSystem.current.IsPointerOverGameObject() || (Input.touchCount>0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId)));
        }

        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2) || Input.touchCount>0 && (Input.GetTouch(0).phase==TouchPhase.Ended || Input.GetTouch(0).phase== TouchPhase.Canceled))
        {
            AlreadyHitUI = false;
        }

        if (MJInput.DoubleClick)
        {
            foreach (CameraBehaviour item in allBehaviours)
            {
                if (item.GetComponent<Camera>().pixelRect.Contains(Input.mousePosition) && item!=cameraBehaviour)
                {
                    // The double-clicked camera's parent name is parsed back to a CameraView, so
                    // parent names must match the enum names exactly.
                    var view=(CameraView)Enum.Parse(typeof(CameraView),item.transform.parent.name);
                    SwitchCameraView(CurrentView,view);
                    break;
                }
            }
        }
    }

    void SwitchCameraView(CameraView lastView, CameraView currentView)
    {
        Transform target=transform.Find(currentView.ToString());
        int targetIndex = target.GetSiblingIndex();
        int index = 0;
        // Walks children from last to first. The target gets the left 79.9% of the screen, and the
        // others stack bottom up in a 20% wide strip on the right, each 0.248 tall at y = 0.25 *
        // slot. With four children and the target at index 1, children 3, 2 and 0 get y 0, 0.25
        // and 0.5.
        for (int i = transform.childCount-1; i >=0 ; i--)
        {
            Camera itemCamera = transform.GetChild(i).GetComponentInChildren<Camera>();
            if (targetIndex == i)
            {
                itemCamera.rect = new Rect(0, 0, 0.799f, 1);
                itemCamera.GetComponent<CameraBehaviour>().enabled = true;
                cameraBehaviour = itemCamera.GetComponent<CameraBehaviour>();
            }
            else
            {
                itemCamera.rect = new Rect(0.8f, 0.25f*index++, 0.2f, 0.248f);
                itemCamera.GetComponent<CameraBehaviour>().enabled = false;
            }
        }

      
        CurrentView = currentView;
        if (OnSwitchCamera != null)
        {
            OnSwitchCamera(lastView, currentView);
        }
    }
}
