/// <summary>
/// Fallback cloud save on the platform's own service, checked when no PlayFab save was used.
/// </summary>
public static class PlatformCloudSave
{
    /// <summary>
    /// The Android build has no platform save service to fall back on (its cloud save is PlayFab's),
    /// so there is nothing to check.
    /// </summary>
    public static void CheckPlatformCloud()
    {
    }
}
