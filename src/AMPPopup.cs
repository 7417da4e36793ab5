/*
 * Offers the player the choice to redeem an AMP code, drawing a message and two buttons with IMGUI
 * each frame. Either button logs the answer to analytics and marks the popup complete; only Redeem
 * also shows the "RedeemCodePopup" screen.
 */
using UnityEngine;

/// <summary>
/// Asks the player whether they have an AMP code; yes opens the "RedeemCodePopup" screen.
/// </summary>
public class AMPPopup : PopupView
{
    public Rect yesButton;
    public Rect noButton;

    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public AMPPopup()
    {
        // The panel spans the middle 80% of the width and 35% to 65% of the height. The message
        // fills its top 70%, and both buttons sit in a band starting 75% down, with No on the left
        // and Redeem on the right.
        float x = Screen.width * 0.1f, y = Screen.height * 0.35f, w = Screen.width * 0.8f, h = Screen.height * 0.3f;
        m_messageRect = new Rect(x, y, w, h * 0.7f);
        yesButton = new Rect(x + w * 0.55f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        noButton = new Rect(x + w * 0.05f, y + h * 0.75f, w * 0.4f, h * 0.2f);
    }

    public override void DrawView()
    {
        GUI.Label(m_messageRect, "Have an AMP code?\nRedeem it for rewards!", m_style);
        if (GUI.Button(yesButton, "Redeem"))
        {
            Analytics.LogAMPPopupComplete(true);
            popUpComplete = true;
            UIScreenManager.Instance.Show("RedeemCodePopup");
        }
        if (GUI.Button(noButton, "Not Now"))
        {
            Analytics.LogAMPPopupComplete(false);
            popUpComplete = true;
        }
    }
}
