using System.Collections.Generic;

/// <summary>
/// Opens web addresses outside the game. No browser is reached here: each address asked for is
/// kept in Opened, in order.
/// </summary>
public static class URLController
{
    public static readonly List<string> Opened = new List<string>();

    public static void OpenURL(string url)
    {
        Opened.Add(url);
    }
}
