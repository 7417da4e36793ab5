using UnityEngine;

/// <summary>
/// Asks the player to allow push notifications before the system is asked.
/// </summary>
public class NotifPermPopup : ChoicePopup
{
    public NotifPermPopup()
    {
        Setup("UI_POPUP/NOTIF_PERM_TITLE", "UI_POPUP/NOTIF_PERM_BODY",
            new[] { "UI_POPUP/RESPONSE_ALLOW", "UI_POPUP/RESPONSE_NOTNOW" },
            new System.Action[] { Allow, OnDismiss });
    }

    private void Allow()
    {
        Analytics.LogNotifPopupComplete(true);
        PluginController.EnablePushPerm();
    }

    protected override void OnDismiss()
    {
        Analytics.LogNotifPopupComplete(false);
        GameData.pushDismissCount++;
        GameData.lastPushDayOfTheYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
    }
}
