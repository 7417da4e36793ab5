using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating "+picks" numbers shown on each hit, with a shared text colour.
/// </summary>
public class GUI_pointsHUD : MonoBehaviour
{
    private const float DURATION = 1f;
    private const float RISE = 0.1f;

    private class PickPlus
    {
        public string text;
        public LTRect rect;
        public GUIStyle style;
    }

    private static Color s_color = Color.white;

    private readonly List<PickPlus> m_shown = new List<PickPlus>();

    public static void SetColor(Color p_color)
    {
        s_color = p_color;
    }

    public static void ResetColor()
    {
        s_color = Color.white;
    }

    /// <summary>
    /// A tap's number rises from the pointer; a swing's (and idle earnings') from the block.
    /// </summary>
    public void displayPickPlus(string p_text, bool p_isTrueSwing, bool p_isCrit = false)
    {
        Vector2 position = p_isTrueSwing ? new Vector2(Screen.width * 0.5f, Screen.height * 0.45f)
            : new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        displayPickPlus(p_text, p_isTrueSwing, p_isCrit, position, DURATION);
    }

    /// <summary>
    /// Shows the text centred on p_screenPosition (GUI coordinates), rising and fading over
    /// p_duration; a critical hit's number is larger and yellow.
    /// </summary>
    public void displayPickPlus(string p_text, bool p_isTrueSwing, bool p_isCrit, Vector2 p_screenPosition, float p_duration)
    {
        GUIStyle style = new GUIStyle(GUIUtil.baseTextStyle);
        style.fontSize = (int)(mainGUI.MainGUIArea.height * (p_isCrit ? 0.045f : 0.03f));
        style.normal.textColor = p_isCrit ? Color.yellow : s_color;
        float width = mainGUI.MainGUIArea.width * 0.6f;
        float height = style.fontSize * 1.5f;
        PickPlus plus = new PickPlus
        {
            text = p_text,
            style = style,
            rect = new LTRect(p_screenPosition.x - width * 0.5f, p_screenPosition.y - height * 0.5f, width, height)
        };
        m_shown.Add(plus);
        LeanTween.move(plus.rect, new Vector2(plus.rect.x, plus.rect.y - mainGUI.MainGUIArea.height * RISE), p_duration);
        LeanTween.alpha(plus.rect, 0f, p_duration).setOnComplete(() => m_shown.Remove(plus));
    }

    void OnGUI()
    {
        foreach (PickPlus plus in m_shown)
        {
            GUI.Label(plus.rect.rect, plus.text, plus.style);
        }
    }
}
