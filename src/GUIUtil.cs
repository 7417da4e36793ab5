using System;
using UnityEngine;

/// <summary>
/// IMGUI helpers: the base text style, font sizes that fit a box, and number and time strings.
/// </summary>
public static class GUIUtil
{
    public static GUIStyle baseTextStyle;

    public static int FontSizeCalc(GUIStyle p_style, string p_text, Vector2 p_size)
    {
        throw new NotImplementedException();
    }

    public static string SecondsToMinutesPrettyString(int p_seconds)
    {
        throw new NotImplementedException();
    }

    public static string SuffixifyDoubleWithComma(double p_value)
    {
        throw new NotImplementedException();
    }
}
