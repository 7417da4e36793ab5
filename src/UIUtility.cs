using UnityEngine;

/// <summary>
/// Helpers for uGUI rect transforms.
/// </summary>
public static class UIUtility
{
    /// <summary>
    /// The anchored position, in p_to's parent, that puts p_to's pivot on p_from's pivot.
    /// </summary>
    public static Vector2 SwitchToRectTransform(RectTransform p_from, RectTransform p_to)
    {
        Vector3 local = p_to.InverseTransformPoint(p_from.position);
        return p_to.anchoredPosition + new Vector2(local.x, local.y);
    }
}
