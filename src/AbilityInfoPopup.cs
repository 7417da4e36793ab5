using UnityEngine;
using I2.Loc;

/// <summary>
/// IMGUI popup describing an ability: its name, rarity, level and what it does; a tap on its button
/// or outside it closes it.
/// </summary>
public class AbilityInfoPopup : PopupView
{
    private LTRect m_rect;
    private string m_title;
    private string m_body;

    public AbilityInfoPopup(Ability ability)
    {
        m_title = ScriptLocalization.Get(ability.AbilityNameKey) + "  " + Localizer.GetLocalString(ability.Rarity) + "  " + ability.RawLevel;
        m_body = ScriptLocalization.Get(ability.AbilityDescriptionKey);

        m_rect = Panel(0.25f, 0.5f);
    }

    public override void DrawView()
    {
        Rect box = m_rect.rect;
        float line = box.height / 5f;
        GUI.Box(box, GUIContent.none, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y, box.width, line), m_title, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y + line, box.width, line * 3f), m_body, GUIUtil.baseTextStyle);
        if (GUI.Button(new Rect(box.x, box.yMax - line, box.width, line), "OK") || ButtonOutsideRects())
        {
            popUpComplete = true;
        }
    }
}
