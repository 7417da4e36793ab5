/*
 * Builds a banner in the upper part of mainGUI's area, sized and styled once in Setup, and gives
 * its rect and a slide distance to the PopupView fields animationRects and animationDistance.
 * DrawView starts its clock on the first draw, starts a fade when FADE_TIME seconds remain, and
 * marks the popup complete when the time runs out. The block constructor fills the text from
 * localized strings and adds the block's icon, which narrows the text area.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// A short notice that flies in, stays for its duration and leaves by itself: a title and body, or
/// the block the player lacks.
/// </summary>
public class FlybyPopup : PopupView
{
    private const float FADE_TIME = 0.3f;

    private string m_title;
    private string m_body;
    private BlockIndex? m_block;
    private float m_duration;

    private LTRect m_rect;
    private Texture m_icon;
    private GUIStyle m_titleStyle;
    private GUIStyle m_bodyStyle;
    /// <summary>
    /// A value of -1 means not drawn yet. DrawView sets it to Time.time on the first pass, so the
    /// duration counts from the first showing rather than from construction.
    /// </summary>
    private float m_shownAt = -1f;
    private bool m_leaving;

    public FlybyPopup(string p_title, string p_body, float p_duration)
    {
        m_title = p_title;
        m_body = p_body;
        m_duration = p_duration;
        Setup(ResourceManager.AudioLabel.DetailPopup);
    }

    public FlybyPopup(BlockIndex p_block, float p_duration)
    {
        m_block = p_block;
        m_duration = p_duration;
        m_title = ScriptLocalization.Get("UI_POPUP/FLYBY_NEED_BLOCK_TITLE");
        // The {[BLOCK]} token in the localized body is replaced with the block's local name.
        m_body = ScriptLocalization.Get("UI_POPUP/FLYBY_NEED_BLOCK_BODY").Replace("{[BLOCK]}", Localizer.GetLocalString(p_block));
        m_icon = BlockLevelManager.BlockDataDict[p_block].Icon.texture;
        Setup(ResourceManager.AudioLabel.InsufficientFunds);
    }

    // A banner across the upper screen that slides down into place as it fades in.
    private void Setup(ResourceManager.AudioLabel p_jingle)
    {
        float width = mainGUI.MainGUIArea.width * 0.8f;
        float height = mainGUI.MainGUIArea.height * 0.12f;
        // For example, in a 1000×800 area the banner is 800×96 at (100, 120).
        m_rect = new LTRect((mainGUI.MainGUIArea.width - width) * 0.5f, mainGUI.MainGUIArea.height * 0.15f, width, height);
        m_titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        // TextRect(0) is used here only for its width. That width depends on m_icon, which the
        // block constructor sets before it calls Setup.
        m_titleStyle.fontSize = GUIUtil.FontSizeCalc(m_titleStyle, m_title, new Vector2(TextRect(0f).width, height * 0.4f));
        m_bodyStyle = new GUIStyle(GUIUtil.baseTextStyle);
        // The body font is capped at the title's size, so the body never reads larger than the
        // title.
        m_bodyStyle.fontSize = Mathf.Min(m_titleStyle.fontSize, GUIUtil.FontSizeCalc(m_bodyStyle, m_body, new Vector2(TextRect(0f).width, height * 0.35f)));
        popupJingle = p_jingle;
        animationRects = new LTRect[] { m_rect };
        animationDistance = -height * 0.5f;
    }

    // The text area (beside the icon, when there is one), from p_top of the banner's height.
    private Rect TextRect(float p_top)
    {
        Rect banner = m_rect.rect;
        // With an icon, a square as tall as the banner is reserved at its left, so an 800×96
        // banner leaves text 704 wide.
        float iconWidth = null != m_icon ? banner.height : 0f;
        return new Rect(banner.x + iconWidth, banner.y + banner.height * p_top, banner.width - iconWidth, banner.height * 0.5f);
    }

    public override void DrawView()
    {
        if (m_shownAt < 0f)
        {
            m_shownAt = Time.time;
        }
        float left = m_shownAt + m_duration - Time.time;
        if (left <= 0f)
        {
            popUpComplete = true;
            return;
        }
        // m_leaving makes the fade tween start only once. The tween runs for the time that is
        // left, so alpha reaches 0 as the popup completes.
        if (left <= FADE_TIME && !m_leaving)
        {
            m_leaving = true;
            LeanTween.alpha(m_rect, 0f, left);
        }

        GUI.DrawTexture(m_rect.rect, ResourceManager.black95Pixel);
        GUI.Box(m_rect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        if (null != m_icon)
        {
            GUI.DrawTexture(new Rect(m_rect.x, m_rect.y, m_rect.height, m_rect.height), m_icon);
        }
        GUI.Label(TextRect(0f), m_title, m_titleStyle);
        GUI.Label(TextRect(0.5f), m_body, m_bodyStyle);
    }
}
