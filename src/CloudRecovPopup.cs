/*
 * Shows a centred title, message and two buttons with immediate-mode GUI. A click on either button
 * marks the popup complete and then runs the action that was passed to the constructor for that
 * button.
 */
using System;
using UnityEngine;

/// <summary>
/// Save-conflict popup: the first action keeps this device's progress, the second recovers the cloud save.
/// </summary>
public class CloudRecovPopup : PopupView
{
    public string title;
    public string message;
    public Rect keepButton;
    public Rect recoverButton;

    private Action m_firstAction;
    private Action m_secondAction;
    private Rect m_titleRect;
    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public CloudRecovPopup(Action firstAction, Action secondAction)
    {
        m_firstAction = firstAction;
        m_secondAction = secondAction;
        // The panel spans the middle 80% of the width and 40% of the height, starting 30% down. On
        // a 1000×800 screen that gives x=100, y=240, w=800, h=320, so the keep button lands at
        // (140, 480, 320, 64).
        float x = Screen.width * 0.1f, y = Screen.height * 0.3f, w = Screen.width * 0.8f, h = Screen.height * 0.4f;
        m_titleRect = new Rect(x, y, w, h * 0.2f);
        m_messageRect = new Rect(x, y + h * 0.2f, w, h * 0.5f);
        keepButton = new Rect(x + w * 0.05f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        recoverButton = new Rect(x + w * 0.55f, y + h * 0.75f, w * 0.4f, h * 0.2f);
    }

    public override void DrawView()
    {
        GUI.Label(m_titleRect, title, m_style);
        GUI.Label(m_messageRect, message, m_style);
        if (GUI.Button(keepButton, "Keep This Device"))
        {
            popUpComplete = true;
            m_firstAction();
        }
        if (GUI.Button(recoverButton, "Recover"))
        {
            popUpComplete = true;
            m_secondAction();
        }
    }
}
