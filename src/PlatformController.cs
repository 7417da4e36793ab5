using System;

/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public static class PlatformController
{
    public static bool IsLowEndGraphicsDevice()
    {
        throw new NotImplementedException();
    }
}
