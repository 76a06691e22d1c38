using UnityEngine;

/// <summary>
/// Color utility - wrapper around Unity functions
/// </summary>
public class ColorUtil
{
    /// <summary>
    /// Converts hue, saturation, value (HSV) components into equivalent RGB (red, blue, green) color
    /// </summary>
    /// <param name="h">The hue of a color in range 0..360</param>
    /// <param name="s">The saturation of a color in range 0.0..1.0</param>
    /// <param name="v">The value (brightness) of a color in range 0.0..1.0</param>
    /// <param name="a">The alpha of a color in range 0.0..1.0</param>
    /// <returns>Returns a UnityEngine.Color with the RGB values converted from the supplied HSV values and the passed in alpha value</returns>
    public static Color ColorFromHSV(float h, float s, float v, float a = 1f)
    {
        // Zero saturation means grey: hue is irrelevant, so all three channels take the value and
        // the sector logic is skipped.
        if (s == 0f)
            return new Color(v, v, v, a);

        // Splits the hue wheel into six 60-degree sectors; for example h = 150 gives var_h = 2.5,
        // sector i = 2 and fraction f = 0.5.
        var var_h = h / 60;
        var i = (int)var_h;
        var f = var_h - i;

        // p, q and t are the falling and rising channel levels inside a sector; with v = 1, s = 1,
        // f = 0.5 they come out as p = 0, q = 0.5, t = 0.5.
        var p = v * (1 - s);
        var q = v * (1 - s * f);
        var t = v * (1 - s * (1 - f));

        var color = new Color(0f, 0f, 0f, a);

        switch (i)
        {
            case 0:
                color.r = v;
                color.g = t;
                color.b = p;
                break;
            case 1:
                color.r = q;
                color.g = v;
                color.b = p;
                break;
            case 2:
                color.r = p;
                color.g = v;
                color.b = t;
                break;
            case 3:
                color.r = p;
                color.g = q;
                color.b = v;
                break;
            case 4:
                color.r = t;
                color.g = p;
                color.b = v;
                break;
            // Sector 5 lands here, and so does h = 360 (i = 6) or any hue outside 0..360, since
            // those are not wrapped before the switch.
            default:
                color.r = v;
                color.g = p;
                color.b = q;
                break;
        }

        return color;
    }

    /// <summary>
    /// Translates a color into its HSV equivalent components
    /// </summary>
    /// <param name="color">A Red Green Blue (RGB) color</param>
    /// <param name="h">The hue of a color in range 0..360, or -1f if the value is undefined</param>
    /// <param name="s">The saturation of a color in range 0.0..1.0</param>
    /// <param name="v">The value (brightness) of a color in range 0.0..1.0</param>
    public static void ColorToHSV(Color color, out float h, out float s, out float v)
    {
        var minRGB = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
        var maxRGB = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
        var chroma = maxRGB - minRGB;

        // Value is the largest channel, so pure red (1,0,0) gives v = 1.
        v = maxRGB;

        // Black-gray-white
        if (Mathf.Approximately(maxRGB, 0f))
        {
            s = 0f;
            h = -1f;
            return;
        }
        else
        {
            s = chroma / maxRGB;
        }

        // Equal channels mean a grey with zero chroma; the hue formulas below would divide by
        // zero.
        if (Mathf.Approximately(minRGB, maxRGB))
        {
            v = maxRGB;
            s = 0f;
            h = -1f;
            return;
        }

        // Exact comparison is fine here because maxRGB was taken from one of these very channels.
        if (color.r == maxRGB)
        {
            // Each branch yields a position in units of 60 degrees; for example (0,1,0) reaches
            // the green branch with h = 2, which becomes 120 after scaling.
            h = (color.g - color.b) / chroma;
        }
        else if (color.g == maxRGB)
        {
            h = 2f + ((color.b - color.r) / chroma);
        }
        else
        {
            h = 4f + ((color.r - color.g) / chroma);
        }

        h *= 60;

        // The red branch can go negative, for example (1,0,0.5) gives -0.5 * 60 = -30, which wraps
        // to 330.
        if (h < 0)
            h += 360;
        return;
    }

    /// <summary>
    /// Changes the brightness of the color
    /// </summary>
    /// <param name="color">Color to be changed.</param>
    /// <param name="correctionFactor">The brightness correction factor. Must be between -1 and 1.
    /// Negative values produce a darker color.</param>
    public static Color ChangeColorBrightness(Color color, float correctionFactor)
    {
        float hue = 0;
        float saturation = 0;
        float value = 0;

        // Unity returns hue, saturation and value in 0..1.
        Color.RGBToHSV(color, out hue, out saturation, out value);

        // Only V is shifted, so 0.5 with a factor of -0.3 becomes 0.2; the result is not clamped
        // back into 0..1 here.
        value += correctionFactor;

        return Color.HSVToRGB(hue, saturation, value);
    }
}
