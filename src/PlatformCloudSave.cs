using System;

/// <summary>
/// Fallback cloud save on the platform's own service, checked when no PlayFab save was used.
/// </summary>
public static class PlatformCloudSave
{
    public static void CheckPlatformCloud()
    {
        throw new NotImplementedException();
    }
}
