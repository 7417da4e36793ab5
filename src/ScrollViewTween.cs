/*
 * Scrolls a ScrollRect's content so a given child sits at the top of the viewport, either tweened
 * with LeanTween or set at once. Both paths limit the offset to the content's scrollable height.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScrollViewTween : MonoBehaviour {

    public ScrollRect scrollRect;
    public float scrollTime = 0.5f;
    public LeanTweenType easeType = LeanTweenType.easeOutCubic;

    public void ScrollToScrollviewChild(RectTransform target) {
        RectTransform content = scrollRect.content;


        Vector3 targetLocalPosition = target.localPosition;
        // Children lower in the content have negative local y, so negating it gives the upward
        // content offset. For example, a child at -300 moves the content to 300.
        targetLocalPosition.y = -targetLocalPosition.y;

        // Content shorter than the viewport gives a negative value and cannot scroll, so nothing
        // moves.
        float maxScrollY = content.rect.height - scrollRect.viewport.rect.height;

        if (maxScrollY < 0) { return; }

        float percent = 1 - (target.localPosition.y / (maxScrollY));

        // Clamps the offset to the bottom of the content. With content 1000 and viewport 400, a
        // child at -800 gives 800, which is cut to 600.
        if (targetLocalPosition.y > maxScrollY)
        {
            targetLocalPosition.y = maxScrollY;
        }

        // Keeps the current x, as the snap does, so only the vertical position moves.
        targetLocalPosition.x = content.localPosition.x;

        LeanTween.move(content, targetLocalPosition, scrollTime).setEase(easeType);


    }

    public void ResetPosition() {
        RectTransform content = scrollRect.content;

        // anchoredPosition zero returns the content to its rest position at the top.
        content.anchoredPosition = Vector2.zero;
    }

    public void SnapToScrollviewChild(RectTransform target) {
        RectTransform content = scrollRect.content;

        
        Vector3 targetLocalPosition = target.localPosition;
        targetLocalPosition.y = -targetLocalPosition.y;

        float maxScrollY = content.rect.height - scrollRect.viewport.rect.height;

        if (maxScrollY < 0) { return; }

        float percent = 1 - (target.localPosition.y / (maxScrollY));

        if (targetLocalPosition.y > maxScrollY) {
            targetLocalPosition.y = maxScrollY;
        }

        targetLocalPosition.x = content.localPosition.x;

        // Sets the same clamped position as the tweened path, but without animation.
        content.localPosition = targetLocalPosition;

    }

    public void DebugLog() {
    }

}
