using System;

/// <summary>
/// Links this device's PlayFab account to a custom ID so the save can follow the player between devices.
/// </summary>
public static class DeviceSync
{
    public static void CreateAndLinkCustomID()
    {
        throw new NotImplementedException();
    }

    public static void FBLoginForSync()
    {
        throw new NotImplementedException();
    }
}
