/*
 * Rebuilds UI layout for a RectTransform, either at once or by marking it for the layout pass.
 */
using UnityEngine;
using UnityEngine.UI;
public class UILayoutRebuilder : MonoBehaviour {

    public RectTransform target;

    public void ForceRebuildTargetLayout()
    {
        ForceRebuildParameterLayout(target);
    }
    public void MarkTargetForRebuild()
    {
        MarkParameterLayout(target);
    }
    public void ForceRebuildParameterLayout(RectTransform p_rect)
    {
        // Recomputes the layout immediately, so sizes can be read on the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(p_rect);
    }

    public void MarkParameterLayout(RectTransform p_rect)
    {
        // Marking defers the rebuild to the next layout update.
        LayoutRebuilder.MarkLayoutForRebuild(p_rect);
    }
}
