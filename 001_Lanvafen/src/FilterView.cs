/*
 * Shows a horizontal strip of LUT previews that slides up into view, one toggle cell per LUT
 * texture, labelled with the texture's asset name. WhenStart clones the template once per LUT and
 * sizes the cells from the camera aspect. Each preview gets its own gamma- or linear-shader
 * material, matching Lutify.IsLinear. Turning a cell on pushes its LUT into the current Lutify and
 * into the static lookupTexture, which the camera-switch handlers reapply to whichever camera
 * renders. Update refreshes every preview's texture and shader parameters each frame. The handlers
 * added in WhenStart are removed in WhenDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FilterView : ViewPresenter {

    public Texture2D[] luts;

    public GameObject template;
    private RawImage templateImage;

    private Lutify lutify;

    private Material materia;

    private RawImage[] lutsImage;

    private Material materialGamma;
    private Material materialLinear;

    private ToggleGroup toggleGroup;

    /// <summary>
    /// This static field is separate from FilterIIView's, so each filter view remembers its own
    /// choice across instances.
    /// </summary>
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

        // Cells are 180 tall and 180 × aspect wide, e.g. an aspect of 1.6 gives 288.
        int countsPerPage = (int)(180f * Camera.main.aspect);
        temp.sizeDelta = new Vector2(countsPerPage, 180);

        lutify = Camera.main.GetComponent<Lutify>();
        // The thumbnail width equals the cell width, so each preview fills its cell.
        lutify._ThumbWidth = countsPerPage;

        lutsImage = new RawImage[luts.Length];

        for (int i = 0; i < luts.Length; i++) {
            GameObject obj = UnityEngine.Object.Instantiate(template);
            obj.transform.SetParent(template.transform.parent, false);
            obj.SetActive(true);

            RectTransform rt = obj.GetComponent<RectTransform>();

            // Cells line up to the right of the template's x, each one cell width plus a 10 gap
            // apart. With x 50 and width 288, cell 2 sits at 50 + 298 * 2 = 646.
            rt.anchoredPosition = new Vector2(temp.anchoredPosition.x + ((temp.sizeDelta.x + 10) * i) , 0);

            RawImage ri = lutsImage[i] = rt.Find("Background").GetComponent<RawImage>();

            ri.material = new Material(lutify.IsLinear ? materialLinear : materialGamma);

            // Labels come from the LUT asset names, so renaming a texture changes the text shown.
            rt.Find("Label").GetComponent<Text>().text = luts[i].name;

            Texture2D lutTex = luts[i];

            Toggle toggle = obj.GetComponent<Toggle>();
            // This runs before the listener is attached, so preselecting does not call
            // FilterChanged. With no choice stored yet, the first cell is marked.
            if (lookupTexture == lutTex || (lookupTexture == null && i == 0)) {
                toggle.isOn = true;
            }
            // lutTex is a fresh local on each pass, so each listener applies its own cell's LUT.
            obj.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => {
                FilterChanged(isOn, lutTex);
            });
        }

        // The content width fits every cell: twice the template x, plus width + 10 per cell, minus
        // the trailing gap.
        this.template.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(temp.anchoredPosition.x * 2 + ((temp.sizeDelta.x + 10) * luts.Length) - 10, 0);
        // The panel is sized for five cells plus 100, at a fixed height of 240, whatever
        // luts.Length is.
        this.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100 + temp.anchoredPosition.x * 2 + ((temp.sizeDelta.x + 10) * 5) - 10, 240);
    }
    /// <summary>
    /// When a camera transition starts, the chosen LUT moves to the easing camera's Lutify.
    /// </summary>
    private void OnSwitchCameraView(CameraView lastView, CameraView currentView) {
        lutify = CameraControl.Instance.easingCamera.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        lutify._ThumbWidth = (int)(180f * Camera.main.aspect);
    }
    private void OnSwitchCameraDone(CameraView lastView, CameraView currentView) {
        lutify = Camera.main.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        lutify._ThumbWidth = (int)(180f * Camera.main.aspect);
    }
    /// <summary>
    /// 显示时重载的接口.
    /// </summary>
    public override void Show (System.Action callback = null) {
		// Slides the panel to y 322.5 over 0.25 seconds, and Hide slides it back to 0.
		ShowTween = m_transform.DOAnchorPosY(322.5f, 0.25f);
		base.Show (callback);
	}
	/// <summary>
	/// 隐藏时重载的接口.
	/// </summary>
	public override void Hide (System.Action callback = null) {
        HideTween = m_transform.DOAnchorPosY(0, 0.25f);
        base.Hide (callback);
	}

    /// <summary>
    /// Only the cell turning on acts, so a sibling turning off does not undo the new choice.
    /// </summary>
    private void FilterChanged(bool isOn, Texture2D tex) {
        if (isOn) {
            lutify.LutFiltering = tex.filterMode;
            lutify.LookupTexture = tex;
            lookupTexture = tex;
        }
    }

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
    /// Removes both camera handlers, so they stop calling this view once it is destroyed.
    /// </summary>
    protected override void WhenDestroy() {
        CameraControl.Instance.OnEndSwitchCamera -= OnSwitchCameraDone;
        CameraControl.Instance.OnStartSwitchCamera -= OnSwitchCameraView;
        base.WhenDestroy();
    }
}
