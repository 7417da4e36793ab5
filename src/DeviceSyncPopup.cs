/*
 * Draws the panel on each GUI pass. Save and Load hand off to PFCloudSave and close the panel, and
 * Sync links a custom ID and then marks the account synced.
 */
using UnityEngine;

/// <summary>
/// Device sync panel: links this device to a sync code that another device enters as a redeem
/// code, and saves to or loads from the cloud at once. A tap outside closes it.
/// </summary>
public class DeviceSyncPopup : PopupView
{
    public Rect syncButton;
    public Rect saveButton;
    public Rect loadButton;

    private Rect m_titleRect;
    private Rect m_messageRect;
    private GUIStyle m_style = new GUIStyle { alignment = TextAnchor.MiddleCenter, wordWrap = true };

    public DeviceSyncPopup()
    {
        float x = Screen.width * 0.1f, y = Screen.height * 0.3f, w = Screen.width * 0.8f, h = Screen.height * 0.4f;
        m_titleRect = new Rect(x, y, w, h * 0.2f);
        m_messageRect = new Rect(x, y + h * 0.2f, w, h * 0.5f);
        // Each button is 30% of the panel width, placed at 2.5%, 35% and 67.5% so the gaps are
        // 2.5%. On an 800-wide panel they start at 20, 280 and 540 and are 240 wide.
        syncButton = new Rect(x + w * 0.025f, y + h * 0.75f, w * 0.3f, h * 0.2f);
        saveButton = new Rect(x + w * 0.35f, y + h * 0.75f, w * 0.3f, h * 0.2f);
        loadButton = new Rect(x + w * 0.675f, y + h * 0.75f, w * 0.3f, h * 0.2f);
        // The whole panel rect is passed so that ButtonOutsideRects can detect a tap beyond it.
        CalcOutsideRects(new Rect(x, y, w, h));
    }

    public override void DrawView()
    {
        // A tap outside only marks the popup complete, and the rest of this pass still draws.
        if (ButtonOutsideRects())
        {
            popUpComplete = true;
        }
        // The code shows only when the sync flag is set and a custom ID exists. With an ID but no
        // flag, Sync is still offered, and CreateAndLinkCustomID then just runs MarkSynced because
        // it returns early on an existing ID.
        bool synced = GameData.accountSyncedFB && !string.IsNullOrEmpty(GameData.CustomID);
        GUI.Label(m_titleRect, "Device Sync", m_style);
        GUI.Label(m_messageRect, synced ? "Your sync code:\n" + GameData.CustomID + "\n\nEnter it as a redeem code on your other device."
            : "Sync this device to get a code for your other devices.", m_style);
        if (!synced && GUI.Button(syncButton, "Sync"))
        {
            DeviceSync.CreateAndLinkCustomID(DeviceSync.MarkSynced);
        }
        if (GUI.Button(saveButton, "Save"))
        {
            PFCloudSave.ForceSave();
            popUpComplete = true;
        }
        if (GUI.Button(loadButton, "Load"))
        {
            PFCloudSave.ForceLoad();
            popUpComplete = true;
        }
    }
}
