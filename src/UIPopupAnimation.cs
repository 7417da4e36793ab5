using System;
using UnityEngine;

/// <summary>
/// Slides a popup in or out, downward or upward, and reports when the slide ends.
/// </summary>
public class UIPopupAnimation : MonoBehaviour
{
    public bool animationDirectionUP;

    public event Action OnAnimFinish;

    public void DoAnimation()
    {
        throw new NotImplementedException();
    }
}
