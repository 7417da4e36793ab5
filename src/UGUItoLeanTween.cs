using UnityEngine;

/// <summary>
/// Converts uGUI rect transforms to the LTRect values that LeanTween animates.
/// </summary>
public static class UGUItoLeanTween
{
    /// <summary>
    /// The element's screen rect in GUI coordinates (origin top left).
    /// </summary>
    public static LTRect RectTransformToLTRect(this RectTransform p_rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        p_rectTransform.GetWorldCorners(corners);
        Vector2 bottomLeft = RectTransformUtility.WorldToScreenPoint(null, corners[0]);
        Vector2 topRight = RectTransformUtility.WorldToScreenPoint(null, corners[2]);
        return new LTRect(bottomLeft.x, Screen.height - topRight.y, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y);
    }
}
