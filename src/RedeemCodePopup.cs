/*
 * Draws a status line, the code shown in a box, and Submit and Close buttons. Submit does one of
 * three things: it plays an error sound for a blank code, closes at once when
 * AMPCodes.SpecialCodeCheck accepts the code, or passes the code to AMPCodes.RedeemCode and
 * reports through status.
 */
using UnityEngine;

/// <summary>
/// Takes a code from the player (code, the text field's value) and redeems it.
/// </summary>
public class RedeemCodePopup : PopupView
{
    public string code = string.Empty;
    public string status = "Enter AMP Code";
    public Rect submitButton;
    public Rect closeButton;

    private Rect m_statusRect;
    private Rect m_fieldRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public RedeemCodePopup()
    {
        float x = Screen.width * 0.1f, y = Screen.height * 0.35f, w = Screen.width * 0.8f, h = Screen.height * 0.3f;
        m_statusRect = new Rect(x, y, w, h * 0.3f);
        m_fieldRect = new Rect(x + w * 0.1f, y + h * 0.35f, w * 0.8f, h * 0.3f);
        submitButton = new Rect(x + w * 0.55f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        closeButton = new Rect(x + w * 0.05f, y + h * 0.75f, w * 0.4f, h * 0.2f);
    }

    public override void DrawView()
    {
        GUI.Label(m_statusRect, status, m_style);
        GUI.Box(m_fieldRect, new GUIContent(code), m_style);
        if (GUI.Button(submitButton, "Submit"))
        {
            Submit();
        }
        if (GUI.Button(closeButton, "Close"))
        {
            popUpComplete = true;
        }
    }

    private void Submit()
    {
        // Trim makes a code of only spaces count as blank, but the code is passed on untrimmed.
        if (string.IsNullOrEmpty(code.Trim()))
        {
            AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        }
        else if (AMPCodes.SpecialCodeCheck(code))
        {
            popUpComplete = true;
        }
        else
        {
            status = "Contacting AMP...";
            // The first callback turns the result into the status text and the second closes the
            // popup.
            AMPCodes.RedeemCode(code, success => status = success ? "Success!" : "X_X", () => popUpComplete = true);
        }
    }
}
