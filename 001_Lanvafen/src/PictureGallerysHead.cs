/*
 * Shows a plan header with the name cut to seven characters and the layout and style wrapped in
 * square brackets, e.g. "Modern" becomes "[Modern]".
 */
using UnityEngine;
using UnityEngine.UI;
public class PictureGallerysHead : MonoBehaviour
{
    public Text planName;
    public Text layout;
    public Text style;
    private void Start()
    {
        planName = transform.Find("Name").GetComponent<Text>();
        layout = transform.Find("Layout").GetComponent<Text>();
        style = transform.Find("Style").GetComponent<Text>();
    }
    public  void FillData(string planName, string layout, string style)
    {
        // FillData may run before Start, so it looks up the Text fields itself when none of the
        // three is set yet.
        if (!this.planName && !this.layout && !this.style)
        {
            Start();
        }
        // Example: "ABCDEFGHI" becomes "ABCDEFG"; names of seven characters or fewer stay as they
        // are.
        if (planName.Length > 7)
        {
            planName = planName.Substring(0, 7);
        }
        this.planName.text = planName;
        this.layout.text = string.Format("[{0}]", layout);
        this.style.text = string.Format("[{0}]", style);
    }
}
