using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plotting-scale page over the traced picture: two points clicked on the picture and the real length typed for them
/// give the plan's scale, and the picture is sized to it as ToolsController.ShowCopyDraw sizes it.
/// </summary>
public class PlottingScaleView : ViewPresenter
{
    public InputField lengthInput;
    public Button sureBtn;
    public Button cancelBtn;
    public Text pointsText;

    private Vector2[] points = new Vector2[0];

    protected override void WhenAwake()
    {
        base.WhenAwake();
        sureBtn.onClick.AddListener(Sure);
        cancelBtn.onClick.AddListener(() => Singleton<UIManager>.Instance.DestroyUI(UIType.PlottingScaleView));
    }

    private void Update()
    {
        // A press off the UI marks a point of the picture; a third press starts the measure again.
        if (!Input.GetMouseButtonDown(0)) return;
        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> hits;
        UIUtility.GetRaycastResults(out hits);
        if (hits != null && hits.Count > 0) return;
        Vector2 point = Helper.Vec3ToVec2(CameraControl.Instance.GetCamera(CameraView.LayoutView).ScreenToWorldPoint(Input.mousePosition));
        points = points.Length == 1 ? new[] { points[0], point } : new[] { point };
        pointsText.text = points.Length == 1 ? point.ToString() : Vector2.Distance(points[0], points[1]).ToString("f2");
    }

    private void Sure()
    {
        float length;
        if (points.Length < 2 || !float.TryParse(lengthInput.text, out length) || length <= 0 || points[0] == points[1])
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Out_Of_Range);
            return;
        }
        Transform plane = GlobalValue.BgPlane;
        Texture texture = plane.GetComponent<MeshRenderer>().material.mainTexture;
        // The picture's height on the plan over its height in pixels gives the measured line's length in pixels.
        float pixels = Vector2.Distance(points[0], points[1]) * texture.height / plane.localScale.z;
        HousePlanHelper.PlanInfo.Scale = pixels / (10 * length);
        float scale = texture.height / (10 * HousePlanHelper.PlanInfo.Scale);
        plane.localScale = new Vector3(scale * texture.width * 1f / texture.height, scale, scale);
        Singleton<UIManager>.Instance.DestroyUI(UIType.PlottingScaleView);
    }
}
