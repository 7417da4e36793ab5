using System;
using UnityEngine;

/// <summary>
/// IMGUI popup that asks the player to confirm spending runic on an item, then runs the callback
/// (which does the spending) and, with backToRoot, returns to the main screen. Cancel or a tap
/// outside closes it.
/// </summary>
public class SpendRunicPopup : PopupView
{
    private LTRect m_rect;
    private string m_text;
    private Action m_onConfirm;
    private bool m_backToRoot;

    public SpendRunicPopup(string itemName, int runicCost, Action onConfirm, bool backToRoot = true)
    {
        m_text = itemName + "\n" + runicCost;
        m_onConfirm = onConfirm;
        m_backToRoot = backToRoot;

        m_rect = Panel(0.3f, 0.4f);
    }

    public override void DrawView()
    {
        Rect box = m_rect.rect;
        float line = box.height / 4f;
        GUI.Box(box, GUIContent.none, GUIUtil.baseTextStyle);
        GUI.Label(new Rect(box.x, box.y, box.width, line * 2f), m_text, GUIUtil.baseTextStyle);
        if (GUI.Button(new Rect(box.x, box.yMax - line, box.width * 0.5f, line), "Yes"))
        {
            popUpComplete = true;
            m_onConfirm();
            if (m_backToRoot)
            {
                UIScreenManager.Instance.BackToRoot();
            }
        }
        else if (GUI.Button(new Rect(box.center.x, box.yMax - line, box.width * 0.5f, line), "No") || ButtonOutsideRects())
        {
            popUpComplete = true;
        }
    }
}
