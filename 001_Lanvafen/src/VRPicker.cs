/*
 * Connects SteamVR controller events to scene editing. The menu button toggles the main view. The
 * left trigger picks objects and drags them along a plane. Grips rotate an object, or remove or
 * switch it, through DecorateControlView. Touching the pad pages the decoration list. A trigger
 * press records a drag offset and a time; while the trigger is held, Update moves the picked
 * object once 0.3 seconds have passed; the release picks a contact again for the next drag. Update
 * also casts a short ray from the main camera at the "MD" layer and switches a door once each time
 * the gaze first reaches it. ValidTarget blocks picking and dragging while the GUI is hit or the
 * main view is open.
 */
using UnityEngine;

public class VRPicker : MonoBehaviour
{
    #region SteamVR
    public SteamVR_TrackedController leftController;
    public SteamVR_TrackedController rightController;
    public SteamVR_LaserPointer leftLaser;
    /// <summary>
    /// Transform picked on the last trigger release; a drag can start only when it is set.
    /// </summary>
    private Transform previousContact;
    private RaycastHit hit;
    /// <summary>
    /// plane and offset are computed on trigger press and read by Update while the trigger is held.
    /// </summary>
    Plane plane;
    Vector3 offset;
    Ray raycast;
    private Vector3 forward;
    /// <summary>
    /// Time of the last trigger press; Update waits 0.3 seconds from it before dragging.
    /// </summary>
    private float detatime; //Foucus time for starting to move the object
    #endregion

    /// <summary>
    /// 是否已射线检测到门
    /// </summary>
    private bool hasRayCast;

    /// <summary>
    /// 启用
    /// </summary>
    private void OnEnable()
    {
        // OnDisable removes exactly these handlers, so disabling and re-enabling does not
        // subscribe them twice.
        UnityEngine.XR.XRSettings.enabled = true;
        rightController.MenuButtonClicked += MenuButtonClicked;
        rightController.Gripped += Delete;

        leftController.MenuButtonClicked += MenuButtonClicked;
        leftController.PadTouched += PadTouch;
        leftController.TriggerClicked += TriggerClicked;
        leftController.TriggerUnclicked += TriggerUnclicked;
        leftController.Gripped += Gripped;

        if (leftLaser.pointer)
        {
            leftLaser.pointer.SetActive(true);
        }
    }

    /// <summary>
    /// 禁用
    /// </summary>
    private void OnDisable()
    {
        rightController.MenuButtonClicked -= MenuButtonClicked;
        rightController.Gripped -= Delete;

        leftController.MenuButtonClicked -= MenuButtonClicked;
        leftController.PadTouched -= PadTouch;
        leftController.TriggerClicked -= TriggerClicked;
        leftController.TriggerUnclicked -= TriggerUnclicked;
        leftController.Gripped -= Gripped;
    
        // XR is turned off only after every handler has been unsubscribed.
        UnityEngine.XR.XRSettings.enabled = false;
    }

    /// <summary>
    /// Left grip rotates the object under the decoration control view, if one exists.
    /// </summary>
    private void Gripped(object sender, ClickedEventArgs e)
    {
        DecorateControlView decorate = FindObjectOfType<DecorateControlView>();
        if (decorate)
        {
            decorate.BehaviourAction(Behaviour.Rotate);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Delete(object sender, ClickedEventArgs e)
    {
        DecorateControlView decorate = FindObjectOfType<DecorateControlView>();
        if (decorate)
        {
            // Right grip switches doors and windows and removes any other target.
            if (decorate.BehaviourTarget == BehaviourTarget.DoorWindow)
            {
                decorate.BehaviourAction(Behaviour.Switch);
            }
            else
            {
                decorate.BehaviourAction(Behaviour.Remove);
            }
        }
    }

    /// <summary>
    /// 触发按钮松开
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TriggerUnclicked(object sender, ClickedEventArgs e)
    {
        if (!ValidTarget)
        {
            return;
        }

        ViveControllerInput viveControllerInput = ViveControllerInput.Instance;

        raycast = new Ray(viveControllerInput.ControllerManager.left.transform.position, viveControllerInput.ControllerManager.left.transform.forward);
        // -1 has every bit set, so the pick is not restricted by layer.
        PickerManager.LayerMask = -1;
        previousContact = PickerManager.RayHit(raycast).transform;

        // Reports the pick to InputManager with code 2; Update reports code 3 while dragging.
        InputManager.Instance.VRHitPicked(2);
    }

    /// <summary>
    /// 触发按钮按下
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TriggerClicked(object sender, ClickedEventArgs e)
    {
        if (!ValidTarget)
        {
            return;
        }

        //for drag
        if (previousContact && GameobjectManager.Furniture)
        {
            forward = GameobjectManager.Furniture.decitem.itemdir;

            ViveControllerInput viveControllerInput = ViveControllerInput.Instance;
            raycast = new Ray(viveControllerInput.ControllerManager.left.transform.position, viveControllerInput.ControllerManager.left.transform.forward);
            Physics.Raycast(raycast, out hit, 200);

            plane = new Plane(forward, hit.point);
            float intersection;
            plane.Raycast(raycast, out intersection);
            Vector3 rayorigin = raycast.GetPoint(intersection);
            offset = rayorigin - previousContact.position; //get the offset from the contact point to the ray's intersection at the plane
        }

        // The press time is recorded even when no drag was set up.
        detatime = Time.time;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        RaycastHit hit;
        Camera camera = Camera.main;

        // Bit mask for the single layer named "MD".
        int doorLayerMask = 1 << LayerMask.NameToLayer("MD");

        if (camera && Physics.Raycast(camera.transform.position, camera.transform.forward, out hit, 2f, doorLayerMask))
        {
            // hasRayCast makes SetParam run once per continuous gaze; it resets as soon as the ray
            // misses.
            if (!hasRayCast)
            {
                hasRayCast = true;

                var doorItem_1 = hit.transform.GetComponentInChildren<DoorItem>();
                if(doorItem_1)
                {
                    doorItem_1.SetParam(ObjBehaviour.Switch, 1);
                }
            }
        }
        else
        {
            hasRayCast = false;
        }

        // The door check above runs before this gate, so it works even while the main view is
        // open.
        if (!ValidTarget)
        {
            return;
        }

        ViveControllerInput viveControllerInput = ViveControllerInput.Instance;

        if (leftController.triggerPressed)
        {
            if (!previousContact)
                return;

            // A press shorter than 0.3 seconds counts as a click and does not move the object.
            if (Time.time - detatime < 0.3f)
                return;

            InputManager.Instance.VRHitPicked(3);

            raycast = new Ray(viveControllerInput.ControllerManager.left.transform.position, viveControllerInput.ControllerManager.left.transform.forward);
            float intersection = 0;
            Vector3 targetPoint;
            // plane.Raycast returns false when the ray is parallel to or points away from the
            // plane; nothing moves in that case.
            if (plane.Raycast(raycast, out intersection))
            {
                targetPoint = raycast.GetPoint(intersection);
                Vector3 positionPoint = targetPoint - offset; //adjust for the calculated offset from the pickup -> contact point
                if (PickerManager.HitObj.GetComponent<GameobjectManager>() != null)
                {
                    PickerManager.HitObj.GetComponent<GameobjectManager>().VRBehaviour(positionPoint);
                }
            }
        }
    }

    /// <summary>
    /// 有效的目标
    /// </summary>
    private bool ValidTarget
    {
        get
        {
            // False when a ViveControllerInput instance exists and reports a GUI hit, or when the
            // main view is loaded.
            return !(ViveControllerInput.Instance && ViveControllerInput.Instance.GuiHit) && !Singleton<UIManager>.Instance.LoadedUI(UIType.MainView);
        }
    }

    /// <summary>
    /// 菜单按钮点击
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void MenuButtonClicked(object sender, ClickedEventArgs e)
    {
        // Opening shows the main view on decoration menu 1, hides the laser and turns on the VR UI
        // mask; closing hides both the main and sort views and restores the laser and mask.
        if (!Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MainView, null, true);
            ((MainController)Singleton<UIManager>.Instance.GetController(UIType.MainView)).GetDecorateMenu(1);   //装修

            if (leftLaser.pointer)
            {
                leftLaser.pointer.SetActive(false);
            }

            Singleton<UIManager>.Instance.VRUIMask(true);
        }
        else
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MainView, null);
            Singleton<UIManager>.Instance.HideUI(UIType.NewDecorateSortView, null);

            if (leftLaser.pointer)
            {
                leftLaser.pointer.SetActive(true);
            }

            Singleton<UIManager>.Instance.VRUIMask(false);
        }
    }

    /// <summary>
    /// 触摸板
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void PadTouch(object sender, ClickedEventArgs e)
    {
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.NewDecorateSortView))
        {
            // Pad Y beyond ±0.25 pages the list, positive down and negative up; values in between
            // are ignored.
            if (e.padY > 0.25f)
            {
                ((NewDecorateSortController)Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView)).DownPageBtnClick();
            }
            else if (e.padY < -0.25f)
            {
                ((NewDecorateSortController)Singleton<UIManager>.Instance.GetController(UIType.NewDecorateSortView)).UpPageBtnBtnClick();
            }
        }
    }
}
