using UnityEngine;

/// <summary>
/// A pulsing indicator image shown when something is earned.
/// </summary>
public class ImagePulse : MonoBehaviour
{
    private const float PULSE_TIME = 0.35f;
    private const int PULSES = 3;
    private const float GROWTH = 1.3f;

    private Texture m_texture;
    private LTRect m_rect;

    /// <summary>
    /// Shows the image above the block, growing and shrinking three times, then hides it; a newer
    /// image replaces the one showing.
    /// </summary>
    public void showIndicator(Texture2D p_texture)
    {
        float size = mainGUI.MainGUIArea.width * 0.15f;
        LTRect rect = new LTRect((mainGUI.MainGUIArea.width - size) * 0.5f, mainGUI.MainGUIArea.height * 0.25f, size, size);
        m_texture = p_texture;
        m_rect = rect;
        LeanTween.scale(rect, new Vector2(size * GROWTH, size * GROWTH), PULSE_TIME).setLoopPingPong(PULSES).setOnComplete(() =>
        {
            if (m_rect == rect)
            {
                m_texture = null;
            }
        });
    }

    public void ShowIndicatorSprite(Sprite p_sprite)
    {
        showIndicator(p_sprite.texture);
    }

    void OnGUI()
    {
        if (null != m_texture)
        {
            GUI.DrawTexture(m_rect.rect, m_texture);
        }
    }
}
