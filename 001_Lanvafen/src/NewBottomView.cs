/*
 * Runs the bottom toolbar of the floor-plan editor: the view animates the copy drawing,
 * environment and camera panels, opens the filter and lighting views, and edits the floor height,
 * while static controller methods act on the scene. The copy drawing is a textured background
 * plane that ShowCopyDraw toggles and scales and ChangeCopyDrawAlpha tints. A confirmed floor
 * height is saved through DataController and HousePlanHelper.FloorHeight, and SetHeight rewrites
 * the field from that value. UpdateWallHeight and UpdateDoorWay fit existing walls and doorways to
 * a new height.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NewBottomController : UIController
{
    /// <summary>
    /// Registers NewBottomView on the back UI layer at the last depth.
    /// </summary>
    public NewBottomController() : base(UIType.NewBottomView, UILayer.Back, UIDepth.LastDepth)
    {
        
    }

    public bool is3DView
    {
        set { (view as NewBottomView).is3DView = value; }
    }
    
    /// <summary>
    /// Switching the toggle off runs its listener, which destroys LightingShowView and greys the
    /// label.
    /// </summary>
    public void CloseLightingManager()
    {
        (view as NewBottomView).lightsToggle.isOn=false;
    }
    
    public override void Refresh() {
        NewBottomView v = view as NewBottomView;
        v.RefreshUI();
    }

    public static void UploadCopyDraw()
    {
        // The flag is cleared before UploadButton is raised, so it is already false when the event
        // fires.
        TakePic.isNewDesign = false;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }

    public static void ShowCopyDraw() {
        // Acts as a toggle for the copy drawing plane: a visible plane is hidden, and a plan with
        // no picture starts an upload instead. Otherwise the picture is loaded once and kept on
        // the material, so later shows only re-enable the renderer.
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        if (!render.enabled) {
            if (string.IsNullOrEmpty(HousePlanHelper.PlanInfo.Picture)) {
                UploadCopyDraw();
            } else {
                // The texture comes back through the callback; the plane and RoomManager rendering
                // are enabled only inside it.
                if (render.material.mainTexture == null) {
                    Singleton<RawImageManager>.Instance.GetTex(
                        RawImageFlag.CopyPic, 
                        HousePlanHelper.PlanInfo.Picture, 
                        tex => {
                            render.material.mainTexture = tex;
                            render.enabled = true;
                            // After enabling, a zero Scale resets the layout camera's orthographic
                            // size and opens PlottingScaleView with the picture, leaving the plane
                            // unscaled; any other Scale sizes the plane below.
                            Singleton<RoomManager>.Instance.RenderEnable(true);
                            // 更新比例尺地址
                            if (HousePlanHelper.PlanInfo.Scale == 0f) {
                                (CameraControl.Instance.GetCameraBehaviour(CameraView.LayoutView) as TopViewBehaviour).OrthographicSize = GlobalValue._2DCamera_Size;
                                Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView, null, HousePlanHelper.PlanInfo.Picture);
                            } else {
                                // Example: a 1000×500 texture with Scale 2 gives size = 500 / 20 =
                                // 25, so localScale becomes (50, 25, 25), keeping the 2:1 aspect
                                // ratio.
                                float size = tex.height / (10 * HousePlanHelper.PlanInfo.Scale);
                                render.transform.localScale = new Vector3(size * tex.width * 1.0f / tex.height, size, size);
                            }
                        }
                    );
                } else {
                    render.enabled = true;
                }
            }
        } else {
            render.enabled = false;
        }
    }

    /// <summary>
    /// The tint is white with only alpha varied, so the texture's colours are kept; the
    /// Transparency slider feeds this.
    /// </summary>
    public static void ChangeCopyDrawAlpha(float alpha) {
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        render.material.color = new Color(1, 1, 1, alpha);
    }

    /// <summary>
    /// Closes ViewHelper first, then sets the wall controller and its surface model to the new
    /// height. Walls missing from WallManager.walls for this plan are skipped.
    /// </summary>
    public static void UpdateWallHeight(float height) {
        ViewHelper.Close();

        WallController container = null;
        WallSurfacesController surfaceContainer = null;
        foreach (var wall in HousePlanHelper.Plan.Walls) {
            // Example: with FloorHeight 2.9 and a new height of 3.2, walls at 2.9 rise to 3.2 and
            // a 2.4 wall stays as it is; with a new height of 2.7, a 3.0 wall is lowered too.
            if(wall.Height > height || wall.Height == HousePlanHelper.FloorHeight) {
                if (!Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(wall.Id)) continue;

                container = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][wall.Id];
                container.UpdateHeight(height);

                surfaceContainer = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wall.WallFaceId];
                surfaceContainer.Model.Height = height;
            }
        }
    }

    /// <summary>
    /// Re-docks each doorway to the new height, then deletes doorways too tall for it and lowers
    /// those whose top would pass the limit of height minus 0.1.
    /// </summary>
    public static void UpdateDoorWay(float height) {
        ViewHelper.Close();

        DoorwayController container = null;
        int count = HousePlanHelper.Plan.Doorways.Count;
        for (int i = 0; i < count; i++) {
            container = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            container.SetDockPosition(height);

            // Example at height 2.5 (limit 2.4): a doorway 2.5 tall exceeds the limit by 0.1,
            // which is more than 0.05, so it is deleted. A doorway 2.1 tall at Distance 0.5
            // reaches 2.6, so Distance is called with 0.3.
            if(HousePlanHelper.Plan.Doorways[i].Size.Y - (height - 0.1f) > 0.05f) {
                container.Delete();
                // Stepping both i and count back makes the loop visit index i again and end one
                // step sooner.
                i--;
                count--;
            } else if(HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - 0.1f) {
                container.Distance(height - 0.1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
            }
        }
    }
}

public class NewBottomView : ViewPresenter
{
    public InputField heightInputField;
    public Toggle copyDrawToggle;
    public CanvasGroup copyDrawPanel;
    public Dropdown unitDropdown;
    public Text roomArea;
    public Toggle filterToggle;
    public Toggle lightsToggle;
    public Toggle environmentToggle;
    public CanvasGroup environmentPanel;
    public Toggle cameraToggle;
    public CanvasGroup cameraPanel;
    public EffectControlView effectSubView;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        // 检查线稿图是否要显示
        copyDrawToggle.onValueChanged.AddListener((bool isOn) => {
            if (isOn) {
                copyDrawPanel.gameObject.SetActive(true);
                copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(125, 0.25f).Play();
                copyDrawPanel.DOFade(1, 0.25f).ChangeStartValue(0).Play();
                copyDrawToggle.GetComponentInChildren<Text>().color = Color.white;
            }
            else {
                copyDrawPanel.GetComponent<RectTransform>().DOAnchorPosY(0, 0.25f).Play();
                copyDrawPanel.DOFade(0, 0.25f).ChangeStartValue(1).OnComplete(() => {
                    copyDrawPanel.gameObject.SetActive(false);
                }).Play();
                copyDrawToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
            }
        });
        // 上传底图按钮
        copyDrawPanel.transform.Find("Upload").GetComponent<Button>().onClick.AddListener(() => {
            NewBottomController.UploadCopyDraw();
        });
        // 显示底图按钮
        copyDrawPanel.transform.Find("Display").GetComponent<Button>().onClick.AddListener(() => {
            NewBottomController.ShowCopyDraw();
        });
        // 全局高度
        heightInputField.onEndEdit.AddListener((value) => {
            if(string.IsNullOrEmpty(value)) {
                return;
            }
            float height = float.Parse(value);
            if (height != HousePlanHelper.FloorHeight) {
                // The bounds are inclusive: 2.5 and 6 pass, while 2.4 or 6.1 show the range error
                // and reset the field to FloorHeight.
                if(height > 6 || height < 2.5f) {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Height_More_Range);
                    SetHeight(HousePlanHelper.FloorHeight);
                } else {
                    // Confirming shows the new value in the placeholder, saves it through
                    // DataController and then sets FloorHeight; cancelling reverts the field to
                    // the old FloorHeight.
                    MessageBoxView.DisplayWithContent(
                        MessageInfoStr.Prompt,
                        string.Format(MessageInfoStr.Determine_Floor_Height, height.ToString("f1")),
                        MessageInfoStr.Sure,
                        MessageInfoStr.Cancel,
                        null,
                        () => {
                            // 设置属性输入框 m
                            heightInputField.text = string.Empty;
                            heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
                            // 保存 upload
                            Singleton<DataController>.Instance.UpdateFloorHeight(height);
                            HousePlanHelper.FloorHeight = height;
                        },
                        () => {
                            SetHeight(HousePlanHelper.FloorHeight);
                        }
                    );
                }
            } else {
                SetHeight(HousePlanHelper.FloorHeight);
            }
        });
        // 过滤模式按钮
        filterToggle.onValueChanged.AddListener(isOn => {
            if (isOn) {
                filterToggle.GetComponentInChildren<Text>().color = Color.white;
                // Switching the filter on opens FilterView and switching it off destroys it, so
                // clearing this toggle elsewhere also closes the view.
                Singleton<UIManager>.Instance.ShowUI(UIType.FilterView);
            }
            else {
                filterToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
                Singleton<UIManager>.Instance.DestroyUI(UIType.FilterView);
            }
        });
        // 灯光模式按钮
        lightsToggle.onValueChanged.AddListener(isOn => {
            if (isOn) {
                Singleton<UIManager>.Instance.ShowUI(UIType.LightingShowView);
                lightsToggle.GetComponentInChildren<Text>().color = Color.white;
            }
            else {
                Singleton<UIManager>.Instance.DestroyUI(UIType.LightingShowView);
                lightsToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
            }
        });
        // 环境模式的处理
        environmentToggle.onValueChanged.AddListener((bool isOn) => {
            if(isOn) {
                environmentPanel.gameObject.SetActive(true);
                environmentPanel.GetComponent<RectTransform>().DOAnchorPosY(125, 0.25f).Play();
                environmentPanel.DOFade(1, 0.25f).ChangeStartValue(0).Play();
                environmentToggle.GetComponentInChildren<Text>().color = Color.white;
            } else {
                environmentPanel.GetComponent<RectTransform>().DOAnchorPosY(0, 0.25f).Play();
                environmentPanel.DOFade(0, 0.25f).ChangeStartValue(1).OnComplete(() => {
                    environmentPanel.gameObject.SetActive(false);
                }).Play();
                environmentToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
            }
        });
        // 场景模式的处理
        cameraToggle.onValueChanged.AddListener((bool isOn) => {
            if (isOn) {
                cameraPanel.gameObject.SetActive(true);
                cameraPanel.GetComponent<RectTransform>().DOAnchorPosY(125, 0.25f).Play();
                cameraPanel.DOFade(1, 0.25f).ChangeStartValue(0).Play();
                cameraToggle.GetComponentInChildren<Text>().color = Color.white;
            } else {
                cameraPanel.GetComponent<RectTransform>().DOAnchorPosY(0, 0.25f).Play();
                cameraPanel.DOFade(0, 0.25f).ChangeStartValue(1).OnComplete(() => {
                    cameraPanel.gameObject.SetActive(false);
                }).Play();
                cameraToggle.GetComponentInChildren<Text>().color = new Color32(178, 178, 178, 255);
            }
        });
        // 处理那些滑块
        new SliderGroup(copyDrawPanel.transform.Find("Transparency"), 1, 0, 1, value => {
            NewBottomController.ChangeCopyDrawAlpha(value);
        });
        // 场景模式滑块组
        Camera roamingViewCamera = CameraControl.Instance.GetCamera(CameraView.RoamingView);
        // Moves the roaming camera's local Y; the third argument is read from FloorHeight minus
        // 0.1 only once here, so later floor height changes don't reach it.
        SliderGroup cameraHeight = new SliderGroup(cameraPanel.transform.Find("Height"), 1.68f, 0.8f,
            HousePlanHelper.FloorHeight - 0.1f, value => {
                roamingViewCamera.transform.localPosition = new Vector3(0, value, 0);
            });
        Slider fovSlider = cameraPanel.transform.Find("Fov/Slider").GetComponent<Slider>();
        fovSlider.onValueChanged.AddListener(value => {
            roamingViewCamera.fieldOfView = value;
        });
        // Reset restores the camera height to 1.68 through SliderGroup and the FOV to 60 by
        // assigning the slider value, which raises its onValueChanged listener when the value
        // changes.
        cameraPanel.transform.Find("Reset").GetComponent<Button>().onClick.AddListener(() => {
            cameraHeight.SetValue(1.68f);
            fovSlider.value = 60;
        });
    }

    public bool is3DView
    {
        set {
            // In 3D the DrawLayout child is hidden; going back to 2D clears the filter toggle
            // first, which destroys FilterView through its listener, and then shows DrawLayout.
            if (value) {
                transform.Find("DrawLayout").gameObject.SetActive(false);
            } else {
                filterToggle.isOn = false;
                transform.Find("DrawLayout").gameObject.SetActive(true);
            }
        }
    }

    public void RefreshUI() {
        SetHeight(HousePlanHelper.FloorHeight);
        SetRoomArea(HousePlanHelper.InnerArea());
        effectSubView.RefreshUI();
    }

    public void SetHeight(float height) {
        // A zero height shows 2.9 without storing it; any other value is written back to
        // FloorHeight.
        if (height == 0f) height = 2.9f;
        else HousePlanHelper.FloorHeight = height;

        heightInputField.text = string.Empty; // 之前设置的文字全部替换掉 
        heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m"; //  设置属性输入框
    }

    public void SetRoomArea(float area) {
        roomArea.text = string.Format("面积: {0:f2}㎡", area);
    }

    public void Update() {
        // On a left mouse release while the copy drawing panel is up, the height field and unit
        // dropdown rects are passed to UIUtility.IsHitUI with a callback that clears
        // copyDrawToggle, which slides the panel away.
        if (Input.GetMouseButtonUp(0) && copyDrawPanel.gameObject.activeInHierarchy) {
            UIUtility.IsHitUI(heightInputField.GetComponent<RectTransform>(), () => {
                copyDrawToggle.isOn = false;
            });
            UIUtility.IsHitUI(unitDropdown.GetComponent<RectTransform>(), () => {
                copyDrawToggle.isOn = false;
            });
        }
    }

    /// <summary>
    /// Clearing the filter toggle when the toolbar is disabled runs its listener, which destroys
    /// FilterView.
    /// </summary>
    private void OnDisable() {
        filterToggle.isOn = false;
    }
}
