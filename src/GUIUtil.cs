using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// IMGUI helpers: the base text style, font sizes that fit a box, and number and time strings.
/// </summary>
public static class GUIUtil
{
    private static readonly string[] s_suffixes = { "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

    public static GUIStyle baseTextStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };

    /// <summary>
    /// The largest font size at which the text fits the box on one line (at least 1).
    /// </summary>
    public static int FontSizeCalc(GUIStyle p_style, string p_text, Vector2 p_size)
    {
        GUIStyle probe = new GUIStyle(p_style);
        GUIContent content = new GUIContent(p_text);
        int low = 1;
        int high = Mathf.Max(1, (int)p_size.y);
        while (low < high)
        {
            probe.fontSize = (low + high + 1) / 2;
            Vector2 size = probe.CalcSize(content);
            if (size.x <= p_size.x && size.y <= p_size.y)
            {
                low = probe.fontSize;
            }
            else
            {
                high = probe.fontSize - 1;
            }
        }
        return low;
    }

    /// <summary>
    /// Minutes and seconds: 125 gives "2:05".
    /// </summary>
    public static string SecondsToMinutesPrettyString(int p_seconds)
    {
        return string.Format("{0}:{1:D2}", p_seconds / 60, p_seconds % 60);
    }

    /// <summary>
    /// The whole part with thousands commas below a million ("12,345"); above, two decimals cut
    /// (not rounded) and a suffix ("1.23M", "45.6B"); past the last suffix, exponent notation.
    /// </summary>
    public static string SuffixifyDoubleWithComma(double p_value)
    {
        double whole = Math.Floor(p_value);
        if (whole < 1e6)
        {
            return whole.ToString("#,0", CultureInfo.InvariantCulture);
        }
        int group = (int)Math.Floor(Math.Log10(whole) / 3d);
        if (group - 2 >= s_suffixes.Length)
        {
            return whole.ToString("0.00e0", CultureInfo.InvariantCulture);
        }
        double scaled = Math.Floor(whole / Math.Pow(1000d, group) * 100d) / 100d;
        return scaled.ToString("0.##", CultureInfo.InvariantCulture) + s_suffixes[group - 2];
    }
}
