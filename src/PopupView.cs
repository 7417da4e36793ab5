using System;
using UnityEngine;

/// <summary>
/// Base of the IMGUI popups that PopupViewController shows one at a time: each draws itself in
/// DrawView and sets popUpComplete when it is done.
/// </summary>
public abstract class PopupView
{
    public bool popUpComplete;
    public ResourceManager.AudioLabel popupJingle;
    public LTRect[] animationRects;
    public float animationDistance;

    public virtual void DrawView()
    {
        throw new NotImplementedException();
    }

    public virtual void Cleanup()
    {
    }

    protected void CalcOutsideRects(Rect p_inside)
    {
        throw new NotImplementedException();
    }

    protected bool ButtonOutsideRects()
    {
        throw new NotImplementedException();
    }
}
