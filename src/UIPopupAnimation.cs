using System;
using UnityEngine;

/// <summary>
/// Slides a popup in or out, downward or upward, and reports when the slide ends.
/// </summary>
public class UIPopupAnimation : MonoBehaviour
{
    public bool animationDirectionUP;
    public float slideDistance = 2000f;
    public float slideTime = 0.4f;

    public event Action OnAnimFinish;

    /// <summary>
    /// Downward: drops in from slideDistance above its place. Upward: rises out by slideDistance.
    /// </summary>
    public void DoAnimation()
    {
        if (!animationDirectionUP)
        {
            Vector3 place = transform.localPosition;
            transform.localPosition = new Vector3(place.x, slideDistance, place.z);
        }
        LeanTween.moveLocalY(gameObject, animationDirectionUP ? slideDistance : 0f, slideTime).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            if (null != OnAnimFinish)
            {
                OnAnimFinish();
            }
        });
    }
}
