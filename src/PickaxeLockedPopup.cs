using UnityEngine;
using I2.Loc;

/// <summary>
/// IMGUI popup for a pickaxe that is still locked, with its picture and where it comes from (the
/// store or chests); a tap on its button or outside it closes it.
/// </summary>
public class PickaxeLockedPopup : PopupView
{
    private LTRect m_rect;
    private Texture2D m_texture;
    private string m_title;
    private string m_body;

    public PickaxeLockedPopup(Pickaxe pick, Texture2D pickaxeTexture)
    {
        m_texture = pickaxeTexture;
        m_title = PickaxeController.GetName(pick);
        string source = PickaxeController.IsPurchasable(pick) ? "STORE" : (PickaxeController.GetDropables().Contains(pick) ? "CHEST" : "SPECIAL");
        m_body = ScriptLocalization.Get("UI_POPUP/PICKAXE_LOCKED_" + source);

        m_rect = Panel(0.2f, 0.6f);
    }

    public override void DrawView()
    {
        Rect box = m_rect.rect;
        float line = box.height / 6f;
        GUI.Box(box, GUIContent.none, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y, box.width, line), m_title, GUIUtil.baseTextStyle);
        GUI.DrawTexture(new Rect(box.center.x - line, box.y + line, line * 2f, line * 2f), m_texture);
        GUI.Label(new Rect(box.x, box.y + line * 3f, box.width, line * 2f), m_body, GUIUtil.baseTextStyle);
        if (GUI.Button(new Rect(box.x, box.yMax - line, box.width, line), "OK") || ButtonOutsideRects())
        {
            popUpComplete = true;
        }
    }
}
