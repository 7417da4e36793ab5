using System;
using UnityEngine;

/// <summary>
/// Converts uGUI rect transforms to the LTRect values that LeanTween animates.
/// </summary>
public static class UGUItoLeanTween
{
    public static LTRect RectTransformToLTRect(this RectTransform p_rectTransform)
    {
        throw new NotImplementedException();
    }
}
