using System;

/// <summary>
/// Offers to sync this device's progress with another device.
/// </summary>
public class DeviceSyncPopup : PopupView
{
    public override void DrawView()
    {
        throw new NotImplementedException();
    }
}
