using System;

/// <summary>
/// Screen orientation and size for the GUI: whether the screen is landscape, and events when the
/// screen is rescaled or swaps between portrait and landscape.
/// </summary>
public static class GUIextensions
{
    public static event Action ScreenRescaled;
    public static event Action ScreenLandscapeSwap;

    public static bool IsLandscape
    {
        get { throw new NotImplementedException(); }
    }
}
