/*
 * Builds a vertical list of toggle rows, one per LUT texture, each showing a live preview of the
 * camera image graded by that LUT. WhenStart clones the template row once per LUT and sizes the
 * rows from the main camera aspect. Each preview gets its own material from the gamma or linear UI
 * shader, chosen by Lutify.IsLinear. Turning a row on pushes its LUT into the current Lutify and
 * into the static lookupTexture, which later instances read and the camera-switch handlers
 * reapply. Update feeds every preview each frame, and WhenDestroy removes the handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterIIView : ViewPresenter {

    public Texture2D[] luts;
    public string[] lutNames;

    public GameObject template;

    private Lutify lutify;

    private RawImage[] lutsImage;

    private Material materialGamma;
    private Material materialLinear;

    private static Texture2D lookupTexture;

    /// <summary>
    /// 初始化调用一次
    /// </summary>
    protected override void WhenStart() {
        base.WhenStart();

        CameraControl.Instance.OnEndSwitchCamera += OnSwitchCameraDone;
        CameraControl.Instance.OnStartSwitchCamera += OnSwitchCameraView;

        materialGamma = new Material(Shader.Find("Hidden/Lutify-UI-Gamma"));
        materialGamma.hideFlags = HideFlags.HideAndDontSave;
        materialLinear = new Material(Shader.Find("Hidden/Lutify-UI-Linear"));
        materialLinear.hideFlags = HideFlags.HideAndDontSave;

        RectTransform temp = template.GetComponent<RectTransform>();

        // Despite its name this is a row height: 675 divided by the camera aspect, so an aspect of
        // 1.777 gives (int)379.8 = 379.
        int countsPerPage = (int)(675f / Camera.main.aspect);
        temp.sizeDelta = new Vector2(0, countsPerPage);

        lutify = Camera.main.GetComponent<Lutify>();
        // A 675-wide thumbnail over a row 675/aspect tall keeps each preview in the camera's
        // proportions.
        lutify._ThumbWidth = 675;

        lutsImage = new RawImage[luts.Length];

        for (int i = 0; i < luts.Length; i++) {
            GameObject obj = UnityEngine.Object.Instantiate(template);
            obj.transform.SetParent(template.transform.parent, false);
            obj.SetActive(true);

            RectTransform rt = obj.GetComponent<RectTransform>();

            // Rows stack downward from the template's mirrored y, one row height plus a 10 gap
            // apart. With template y 20 and height 379, row 2 sits at -20 - 389 * 2 = -798.
            rt.anchoredPosition = new Vector2(0, -temp.anchoredPosition.y - ((temp.sizeDelta.y + 10) * i) );

            RawImage ri = lutsImage[i] = rt.Find("Background").GetComponent<RawImage>();

            // Each row needs its own material copy because Update sets a different LUT and
            // parameters on each preview.
            ri.material = new Material(lutify.IsLinear ? materialLinear : materialGamma);

            rt.Find("Label").GetComponent<Text>().text = lutNames[i];

            Texture2D lutTex = luts[i];

            Toggle toggle = obj.GetComponent<Toggle>();
            // This runs before the listener is attached, so preselecting a row does not call
            // FilterChanged.
            if (lookupTexture == lutTex || (lookupTexture == null && i == 0)) {
                toggle.isOn = true;
            }
            // lutTex is a fresh local on each pass, so each listener applies its own row's LUT.
            obj.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => {
                FilterChanged(isOn, lutTex);
            });
        }

        // The content height covers every row: twice the template's y offset, plus height + 10 per
        // row, minus the trailing gap.
        this.template.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(-70, temp.anchoredPosition.y * 2 + ((temp.sizeDelta.y + 10) * luts.Length) - 10);
    }
    /// <summary>
    /// When a camera transition starts, the easing camera renders, so the chosen LUT moves to its
    /// Lutify.
    /// </summary>
    private void OnSwitchCameraView(CameraView lastView, CameraView currentView) {
        lutify = CameraControl.Instance.easingCamera.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        // After any switch the thumbnail width becomes 180 × aspect rather than the 675 set in
        // WhenStart.
        lutify._ThumbWidth = (int)(180f * Camera.main.aspect);
    }
    private void OnSwitchCameraDone(CameraView lastView, CameraView currentView) {
        lutify = Camera.main.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        lutify._ThumbWidth = (int)(180f * Camera.main.aspect);
    }

    /// <summary>
    /// Toggle-off events are ignored, so only the row turning on applies its LUT and filter mode.
    /// </summary>
    private void FilterChanged(bool isOn, Texture2D tex) {
        if (isOn) {
            lutify.LutFiltering = tex.filterMode;
            lutify.LookupTexture = tex;
            lookupTexture = tex;
        }
    }

    /// <summary>
    /// Reassigns the preview every frame, because lutify and its _PreviewRT can change after a
    /// camera switch.
    /// </summary>
    private void Update() {
        for (int i = 0; i < luts.Length; i++) {
            Texture2D lut = luts[i];
            lutsImage[i].texture = lutify._PreviewRT;
            FilterMode mode = lut.filterMode;
            // The square root of the LUT width, e.g. 1024 gives 32, so the third parameter is 31.
            // The fourth is 1 only for point filtering.
            float dim = Mathf.Sqrt(lut.width);
            lutsImage[i].materialForRendering.SetTexture("_LookupTex2D", lut);
            lutsImage[i].materialForRendering.SetVector("_Params", new Vector4(1f / lut.width, 1f / lut.height, dim - 1, (mode == FilterMode.Point) ? 1f : 0f));

        }
    }

    /// <summary>
    /// Without unsubscribing, CameraControl would keep calling this view's handlers after it is
    /// destroyed.
    /// </summary>
    protected override void WhenDestroy() {
        CameraControl.Instance.OnEndSwitchCamera -= OnSwitchCameraDone;
        CameraControl.Instance.OnStartSwitchCamera -= OnSwitchCameraView;
        base.WhenDestroy();
    }
}
