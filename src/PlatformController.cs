using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public static class PlatformController
{
    private const int LOW_END_ANDROID_API = 21;

    /// <summary>
    /// Android devices older than API 21 (Android 5) get the reduced graphics.
    /// </summary>
    public static bool IsLowEndGraphicsDevice()
    {
        Match api = Regex.Match(SystemInfo.operatingSystem, @"API-(\d+)");
        return Application.platform == RuntimePlatform.Android && api.Success && int.Parse(api.Groups[1].Value) < LOW_END_ANDROID_API;
    }
}
