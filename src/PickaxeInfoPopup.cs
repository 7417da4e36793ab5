/*
 * Builds the title, stats and power texts once in the constructor, then DrawView lays them out
 * each frame in a panel split into rows.
 */
using UnityEngine;
using I2.Loc;

/// <summary>
/// IMGUI popup describing a pickaxe and its power; a tap on its button or outside it closes it.
/// </summary>
public class PickaxeInfoPopup : PopupView
{
    private LTRect m_rect;
    private string m_title;
    private string m_stats;
    private string m_power;

    public PickaxeInfoPopup(Pickaxe pick)
    {
        string strength;
        string critChance;
        PickaxeController.GetStrAndCritStrings(pick, out strength, out critChance);
        m_title = PickaxeController.GetName(pick);
        // For a vanity pickaxe, both numbers come from the best core pickaxe's data, because
        // GetStrAndCritStrings reads through StatSource.
        m_stats = strength + "  " + critChance;
        m_power = ScriptLocalization.Get(Localizer.GetTermKey(pick) + "_POWER");

        m_rect = Panel(0.25f, 0.5f);
    }

    public override void DrawView()
    {
        Rect box = m_rect.rect;
        // The panel has five equal rows: title, stats, power, one empty row, then the OK button. A
        // 500-high box gives 100-high rows.
        float line = box.height / 5f;
        GUI.Box(box, GUIContent.none, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y, box.width, line), m_title, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y + line, box.width, line), m_stats, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y + line * 2f, box.width, line), m_power, GUIUtil.baseTextStyle);
        if (GUI.Button(new Rect(box.x, box.yMax - line, box.width, line), "OK") || ButtonOutsideRects())
        {
            popUpComplete = true;
        }
    }
}
