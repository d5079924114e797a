// Stand-in for HighlightingSystem's HighlightableObject: keeps whether the object flashes and in which colours; the headless engine draws no outline.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    public bool flashing;
    public Color flashingFromColor;
    public Color flashingToColor;
    public float flashingFrequency = 2f;

    public void FlashingOn(Color color1, Color color2)
    {
        flashingFromColor = color1;
        flashingToColor = color2;
        flashing = true;
    }

    public void FlashingParams(Color color1, Color color2, float freq)
    {
        flashingFromColor = color1;
        flashingToColor = color2;
        flashingFrequency = freq;
    }

    public void FlashingOff()
    {
        flashing = false;
    }

    /// <summary>Rebuilds the highlight materials from the object's renderers; the headless engine keeps none.</summary>
    public void ReinitMaterials()
    {
    }
}
