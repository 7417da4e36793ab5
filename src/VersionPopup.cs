/*
 * Lays out an immediate-mode GUI dialog in the constructor. In DrawView, GUI.Button both draws a
 * button and reports its click in the same call, and each choice is logged with the version before
 * popUpComplete is set.
 */
using UnityEngine;

/// <summary>
/// Tells the player that a newer version is out; a required update cannot be dismissed.
/// </summary>
public class VersionPopup : PopupView
{
    public Rect updateButton;
    public Rect laterButton;

    private string m_version;
    private string m_description;
    private bool m_required;
    private Rect m_titleRect;
    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public VersionPopup(string version, string description, bool required)
    {
        m_version = version;
        m_description = description;
        m_required = required;
        // On a 1000×500 screen, the box starts at (100,150) and is 800×200, so the buttons sit at
        // y=300. Sizes are fixed when the popup is constructed.
        float x = Screen.width * 0.1f, y = Screen.height * 0.3f, w = Screen.width * 0.8f, h = Screen.height * 0.4f;
        m_titleRect = new Rect(x, y, w, h * 0.2f);
        m_messageRect = new Rect(x, y + h * 0.2f, w, h * 0.5f);
        updateButton = new Rect(x + w * 0.55f, y + h * 0.75f, w * 0.4f, h * 0.2f);
        laterButton = new Rect(x + w * 0.05f, y + h * 0.75f, w * 0.4f, h * 0.2f);
    }

    public override void DrawView()
    {
        GUI.Label(m_titleRect, m_required ? "Update Required" : "Update Available: " + m_version, m_style);
        GUI.Label(m_messageRect, m_description, m_style);
        if (GUI.Button(updateButton, "Update"))
        {
            Analytics.LogVersionPopupComplete(true, m_version);
            URLController.OpenURL(GameData.GoogleRateURL);
            // A required update leaves the popup open after Update is pressed.
            popUpComplete = !m_required;
        }
        if (!m_required && GUI.Button(laterButton, "Later"))
        {
            Analytics.LogVersionPopupComplete(false, m_version);
            popUpComplete = true;
        }
    }
}
