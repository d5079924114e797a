/*
 * Holds a hue/saturation/brightness colour and converts to and from Unity's Color and Color32
 * through implicit operators, so either type can be assigned where the other is expected. Every
 * conversion goes through the private RGBToHSB and HSBToRGB routines, and the Color32 operators
 * lean on Unity's own Color32/Color conversion on the way. Hue is in degrees while saturation and
 * brightness run 0..1. Alpha is not carried, and colours built back always have alpha 1.
 */
using System;
using UnityEngine;

[Serializable]
public class HSBColor
{
    private float _hue;
    private float _saturation = 1.0F;
    private float _brightness = 1.0F;

    public HSBColor(float hue, float saturation, float lightness)
    {
        _hue = hue;
        _saturation = saturation;
        _brightness = lightness;
    }

    public float Hue
    {
        get { return _hue; }
        set { _hue = value; }
    }

    public float Saturation
    {
        get { return _saturation; }
        set { _saturation = value; }
    }

    public float Brightness
    {
        get { return _brightness; }
        set { _brightness = value; }
    }

    /// <summary>
    /// Hue comes from which channel is largest, saturation is 1 - min/max and brightness is the
    /// largest channel. Example: (1, 0.5, 0) gives cmax 1, cmin 0, hue 60 * 0.5 / 1 = 30,
    /// saturation 1 and brightness 1.
    /// </summary>
    private static HSBColor RGBToHSB(Color color)
    {
        float cmax, cmin, h, s, b;

        float red = color.r;
        float green = color.g;
        float blue = color.b;
        cmax = Mathf.Max(red, Mathf.Max(green, blue));
        cmin = Mathf.Min(red, Mathf.Min(green, blue));

        h = 0.0f;
        if (cmax == red && green >= blue)
        {
            // Grey input always lands here, since equal channels make red the max with green >=
            // blue. This guard then gives hue 0 instead of dividing by zero.
            if (cmax - cmin == 0)
            {
                h = 60 * (0);
            }
            else
            {
                h = 60 * (green - blue) / (cmax - cmin);
            }
        }
        else if (cmax == red && green < blue)
        {
            // Adding 360 keeps the hue positive when blue exceeds green, e.g. (1, 0, 0.5) gives
            // -30 + 360 = 330.
            h = 60 * (green - blue) / (cmax - cmin) + 360;
        }
        else if (cmax == green)
        {
            h = 60 * (blue - red) / (cmax - cmin) + 120.0f;
        }
        else if (cmax == blue)
        {
            h = 60 * (red - green) / (cmax - cmin) + 240.0f;
        }

        // Black (cmax 0) gets saturation 0 rather than dividing by zero.
        s = (cmax == 0) ? 0.0f : (1.0f - (cmin / cmax));
        b = cmax;

        return new HSBColor(h, s, b);
    }

    public static implicit operator HSBColor(Color32 color)
    {
        return RGBToHSB(color);
    }

    public static implicit operator HSBColor(Color color)
    {
        return RGBToHSB(color);
    }

    private static Color HSBToRGB(HSBColor hsb)
    {
        float r = 0.0f;
        float g = 0.0f;
        float b = 0.0f;

        float h;

        float hue = hsb._hue;
        float saturation = hsb._saturation;
        float brightness = hsb._brightness;

        // Zero saturation is grey, so the hue is ignored and every channel equals brightness.
        if (saturation == 0)
        {
            r = brightness;
            g = brightness;
            b = brightness;
        }
        else
        {
            // Splits hue into a 60-degree sector i and a fraction f, and p, q and t are the
            // channel values used inside a sector. Example: hue 30 with saturation and brightness
            // 1 gives i 0, f 0.5, t 0.5, so r 1, g 0.5, b 0, undoing the RGBToHSB example.
            h = hue / 60;
            int i = (int)Mathf.Floor(h);
            float f = h - i;
            float p = brightness * (1 - saturation);
            float q = brightness * (1 - saturation * f);
            float t = brightness * (1 - (saturation * (1 - f)));
            switch (i)
            {
                case 0:
                    r = brightness;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = brightness;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = brightness;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = brightness;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = brightness;
                    break;
                case 5:
                    r = brightness;
                    g = p;
                    b = q;
                    break;
            }
        }

        return new Color(r, g, b, 1.0f);
    }

    public static implicit operator Color32(HSBColor hsb)
    {
        return HSBToRGB(hsb);
    }

    public static implicit operator Color(HSBColor hsb)
    {
        return HSBToRGB(hsb);
    }
}
