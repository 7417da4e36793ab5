using System;

/// <summary>
/// Opens web addresses outside the game.
/// </summary>
public static class URLController
{
    public static void OpenURL(string url)
    {
        throw new NotImplementedException();
    }
}
