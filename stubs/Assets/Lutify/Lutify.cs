// Stand-in for the Lutify colour-grading camera effect: keeps the lookup texture and preview settings; the headless engine renders no graded image or preview.
using UnityEngine;

public class Lutify : MonoBehaviour
{
    public Texture2D LookupTexture;
    public FilterMode LutFiltering;
    /// <summary>Width of one preview thumbnail.</summary>
    public int _ThumbWidth;
    /// <summary>The rendered previews; the headless engine renders none.</summary>
    public RenderTexture _PreviewRT;

    /// <summary>The headless engine renders in gamma space.</summary>
    public bool IsLinear
    {
        get { return false; }
    }
}
