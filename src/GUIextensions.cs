using System;
using UnityEngine;

/// <summary>
/// Screen orientation and size for the GUI: whether the screen is landscape, and events when the
/// screen is rescaled or swaps between portrait and landscape.
/// </summary>
public static class GUIextensions
{
    public static event Action ScreenRescaled;
    public static event Action ScreenLandscapeSwap;

    private static int s_width = Screen.width;
    private static int s_height = Screen.height;

    public static bool IsLandscape
    {
        get { return Screen.width > Screen.height; }
    }

    /// <summary>
    /// Raises the events when the screen size has changed since the last check (mainGUI checks
    /// every frame).
    /// </summary>
    public static void CheckScreenChange()
    {
        if (Screen.width == s_width && Screen.height == s_height)
        {
            return;
        }
        bool wasLandscape = s_width > s_height;
        s_width = Screen.width;
        s_height = Screen.height;
        if (null != ScreenRescaled)
        {
            ScreenRescaled();
        }
        if (wasLandscape != IsLandscape && null != ScreenLandscapeSwap)
        {
            ScreenLandscapeSwap();
        }
    }
}
