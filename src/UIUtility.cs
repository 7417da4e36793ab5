using System;
using UnityEngine;

/// <summary>
/// Helpers for uGUI rect transforms.
/// </summary>
public static class UIUtility
{
    public static Vector2 SwitchToRectTransform(RectTransform p_from, RectTransform p_to)
    {
        throw new NotImplementedException();
    }
}
