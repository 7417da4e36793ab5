using UnityEngine;

/// <summary>
/// Base of the IMGUI popups that PopupViewController shows one at a time: each draws itself in
/// DrawView and sets popUpComplete when it is done. The rects in animationRects fade and slide in
/// by animationDistance as the popup opens.
/// </summary>
public abstract class PopupView
{
    public bool popUpComplete;
    public ResourceManager.AudioLabel popupJingle;
    public LTRect[] animationRects;
    public float animationDistance;

    private Rect[] m_outsideRects = new Rect[0];

    public virtual void DrawView()
    {
    }

    public virtual void Cleanup()
    {
    }

    /// <summary>
    /// A panel across the middle of the screen's width, from p_top down p_height (shares of the
    /// screen's height): it slides in as the popup opens, and a tap beside it counts as outside.
    /// </summary>
    protected LTRect Panel(float p_top, float p_height)
    {
        LTRect panel = new LTRect(Screen.width * 0.1f, Screen.height * p_top, Screen.width * 0.8f, Screen.height * p_height);
        animationRects = new LTRect[] { panel };
        animationDistance = Screen.height * 0.1f;
        CalcOutsideRects(panel.rect);
        return panel;
    }

    /// <summary>
    /// Keeps the four parts of the screen around p_inside, where a tap closes the popup.
    /// </summary>
    protected void CalcOutsideRects(Rect p_inside)
    {
        float width = Screen.width;
        float height = Screen.height;
        m_outsideRects = new Rect[]
        {
            new Rect(0f, 0f, width, p_inside.yMin),
            new Rect(0f, p_inside.yMax, width, height - p_inside.yMax),
            new Rect(0f, p_inside.yMin, p_inside.xMin, p_inside.height),
            new Rect(p_inside.xMax, p_inside.yMin, width - p_inside.xMax, p_inside.height)
        };
    }

    protected bool ButtonOutsideRects()
    {
        foreach (Rect rect in m_outsideRects)
        {
            if (GUI.Button(rect, GUIContent.none, GUIStyle.none))
            {
                return true;
            }
        }
        return false;
    }
}
