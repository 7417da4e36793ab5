using System;

/// <summary>
/// A short notice that flies in, stays for its duration and leaves by itself: a title and body, or
/// the block the player lacks.
/// </summary>
public class FlybyPopup : PopupView
{
    private string m_title;
    private string m_body;
    private BlockIndex? m_block;
    private float m_duration;

    public FlybyPopup(string p_title, string p_body, float p_duration)
    {
        m_title = p_title;
        m_body = p_body;
        m_duration = p_duration;
    }

    public FlybyPopup(BlockIndex p_block, float p_duration)
    {
        m_block = p_block;
        m_duration = p_duration;
    }

    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
