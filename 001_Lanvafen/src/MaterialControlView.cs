/*
 * Shows a material's metallic and smoothness sliders and a standard toggle, sending each edit out
 * by property name through ViewHelper.Execute. Each frame it also draws a connector line from the
 * panel to a world point. Open supplies the material that ModifyPanelStatus reads and the target
 * that Update uses.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

public class MaterialControlView : MonoBehaviour, IControlView
{
    public Vector3 target;
    public RectTransform line;

    private IMaterial material;

    #region 拖动操作面板

    private SliderGroup metallicSliderGroup;
    private SliderGroup smoothnessSliderGroup;
    private Toggle metallicFeelToggle;
    private CanvasGroup metallicCanvasGroup;
    private CanvasGroup smoothnessCanvasGroup;
    private void Awake()
    {
        Transform metallicTransform = transform.Find("Metallic");
        Transform smoothnessTransform = transform.Find("Smoothness");
        // Slider edits are not written into material here; they go out by property name through
        // ViewHelper.Execute.
        metallicSliderGroup = new SliderGroup(metallicTransform, 0, 0, 1, delegate (float result) {
            ViewHelper.Execute("Metallic", result);
        });
        smoothnessSliderGroup = new SliderGroup(smoothnessTransform, 0, 0, 1, delegate (float result) {
            ViewHelper.Execute("Smoothness", result);
        });
        metallicFeelToggle = transform.Find("MetallicFeel").GetComponent<Toggle>();
        metallicCanvasGroup = metallicTransform.GetComponent<CanvasGroup>();
        smoothnessCanvasGroup = smoothnessTransform.GetComponent<CanvasGroup>();
    }

    public void Open(params object[] args)
    {
        material = args[0] as IMaterial;
        target = (Vector3)args[1];
        metallicSliderGroup.InitValue(material.Metallic);
        smoothnessSliderGroup.InitValue(material.Smoothness);
        metallicFeelToggle.isOn = material.Standard;

        ModifyPanelStatus();
    }

    void Start()
    {
        metallicFeelToggle.onValueChanged.AddListener(delegate (bool isOn) {
            ViewHelper.Execute("Standard", isOn);
            ModifyPanelStatus();
        });
    }

    /// <summary>
    /// Unless material.Standard is set, the metallic controls are dimmed to 0.4 and locked. The
    /// smoothness group is left unchanged.
    /// </summary>
    private void ModifyPanelStatus()
    {
        if (material.Standard)
        {
            metallicCanvasGroup.alpha = 1;
            metallicCanvasGroup.interactable = true;
        }
        else
        {
            metallicCanvasGroup.alpha = 0.4f;
            metallicCanvasGroup.interactable = false;
        }
    }


    /// <summary>
    /// Aims and sizes line each frame between the target's screen point and the line's own screen
    /// point. The angle to Vector2.left is signed by whether the target is above the line. The
    /// length is scaled by 1536/Screen.height, so 500 pixels on a 768-pixel-high screen give a
    /// width of 1000.
    /// </summary>
    private void Update()
    {
        Vector2 point = Camera.main.WorldToScreenPoint(target);
        Vector2 point2 = line.root.GetComponent<Canvas>().worldCamera.WorldToScreenPoint(line.position);
        line.eulerAngles = new Vector3(0, 0, (point.y > point2.y ? 1 : -1) * Vector2.Angle(Vector2.left, point2 - point));
        line.sizeDelta = new Vector2(Vector2.Distance(point2, point) * 1536f / Screen.height, 10);
    }
    #endregion

    /// <summary>
    /// Closing destroys the panel's own game object.
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
