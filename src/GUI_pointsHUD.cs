using System;
using UnityEngine;

/// <summary>
/// Floating "+picks" numbers shown on each hit, with a shared text colour.
/// </summary>
public class GUI_pointsHUD : MonoBehaviour
{
    public static void SetColor(Color p_color)
    {
        throw new NotImplementedException();
    }

    public static void ResetColor()
    {
        throw new NotImplementedException();
    }

    public void displayPickPlus(string p_text, bool p_isTrueSwing, bool p_isCrit = false)
    {
        throw new NotImplementedException();
    }

    public void displayPickPlus(string p_text, bool p_isTrueSwing, bool p_isCrit, Vector2 p_screenPosition, float p_duration)
    {
        throw new NotImplementedException();
    }
}
