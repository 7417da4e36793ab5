using System;

/// <summary>
/// Asks the player to allow push notifications before the system is asked.
/// </summary>
public class NotifPermPopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
