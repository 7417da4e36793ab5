/*
 * Shows a centred popup with a localized title, a message and a row of buttons, drawn each frame
 * with IMGUI. A subclass calls Setup to localize the terms, lay out every rect from MainGUIArea
 * and size the fonts. DrawView then draws those rects and reacts to taps. A button's action may
 * call Setup again to replace the contents, and the m_step counter lets DrawView see that and keep
 * the popup open.
 */
using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// An IMGUI popup with a title, a message and a row of buttons, centred on the screen. A button runs
/// its action and closes the popup, unless the action set up a next step; a tap outside the panel
/// runs OnDismiss and closes it. Texts are localization terms.
/// </summary>
public abstract class ChoicePopup : PopupView
{
    private string m_title;
    private string m_body;
    private string[] m_buttonTexts;
    private Action[] m_actions;
    private LTRect m_background;
    private LTRect m_titleRect;
    private LTRect m_bodyRect;
    private LTRect[] m_buttonRects;
    private GUIStyle m_titleStyle;
    private GUIStyle m_bodyStyle;
    /// <summary>
    /// Incremented by each Setup call and compared before and after a button action, so DrawView
    /// can tell whether the action set up a next step.
    /// </summary>
    private int m_step;

    /// <summary>
    /// p_actions is indexed by button position, so it needs at least as many entries as
    /// p_buttonTerms.
    /// </summary>
    protected void Setup(string p_titleTerm, string p_bodyTerm, string[] p_buttonTerms, Action[] p_actions)
    {
        m_step++;
        m_title = ScriptLocalization.Get(p_titleTerm);
        m_body = ScriptLocalization.Get(p_bodyTerm);
        m_buttonTexts = Array.ConvertAll(p_buttonTerms, ScriptLocalization.Get);
        m_actions = p_actions;

        Rect area = mainGUI.MainGUIArea;
        m_background = new LTRect(area.width * 0.1f, area.height * 0.325f, area.width * 0.8f, area.height * 0.35f);
        // Heights are fractions of the panel: margin 0.05, title 0.2, margin, body 0.4, margin,
        // buttons 0.2, so the buttons end at 0.95 of the panel height.
        float margin = m_background.height * 0.05f;
        m_titleRect = new LTRect(m_background.x + margin, m_background.y + margin, m_background.width - margin * 2f, m_background.height * 0.2f);
        m_bodyRect = new LTRect(m_titleRect.x, m_titleRect.rect.yMax + margin, m_titleRect.width, m_background.height * 0.4f);
        m_buttonRects = new LTRect[m_buttonTexts.Length];
        // The buttons share the title's width, with one margin between neighbours; e.g. width 100,
        // margin 10 and two buttons give widths of 45 at offsets 0 and 55.
        float buttonWidth = (m_titleRect.width - margin * (m_buttonRects.Length - 1)) / m_buttonRects.Length;
        for (int i = 0; i < m_buttonRects.Length; i++)
        {
            m_buttonRects[i] = new LTRect(m_titleRect.x + i * (buttonWidth + margin), m_bodyRect.rect.yMax + margin, buttonWidth, m_background.height * 0.2f);
        }

        m_titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        m_titleStyle.fontSize = GUIUtil.FontSizeCalc(m_titleStyle, m_title, new Vector2(m_titleRect.width, m_titleRect.height));
        m_bodyStyle = new GUIStyle(GUIUtil.baseTextStyle);
        m_bodyStyle.wordWrap = true;
        // This is integer arithmetic, so a title size of 30 gives 20, and 31 also gives 20.
        m_bodyStyle.fontSize = m_titleStyle.fontSize * 2 / 3;

        animationRects = new LTRect[] { m_background, m_titleRect, m_bodyRect };
        animationDistance = m_background.height * 0.1f;
        popupJingle = ResourceManager.AudioLabel.DetailPopup;
        CalcOutsideRects(m_background.rect);
    }

    protected virtual void OnDismiss()
    {
    }

    public override void DrawView()
    {
        // Outside taps count once the panel has mostly faded in, so the opening tap does not close it.
        if (ButtonOutsideRects() && m_background.alpha > 0.7f)
        {
            OnDismiss();
            popUpComplete = true;
            return;
        }

        GUI.DrawTexture(m_background.rect, ResourceManager.black95Pixel);
        GUI.Box(m_background.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(m_titleRect.rect, m_title, m_titleStyle);
        GUI.Label(m_bodyRect.rect, m_body, m_bodyStyle);
        for (int i = 0; i < m_buttonRects.Length; i++)
        {
            GUI.DrawTexture(m_buttonRects[i].rect, ResourceManager.smallButtonTexture);
            GUI.Label(m_buttonRects[i].rect, m_buttonTexts[i], m_titleStyle);
            if (GUI.Button(m_buttonRects[i].rect, GUIContent.none, GUIStyle.none))
            {
                // If the action calls Setup, m_step rises and the popup stays open showing the new
                // step; otherwise the popup completes.
                int step = m_step;
                AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                m_actions[i]();
                popUpComplete = step == m_step;
                // Drawing stops for this frame, so at most one button action runs per frame.
                return;
            }
        }
    }
}
