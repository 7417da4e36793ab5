using System;

/// <summary>
/// Formats a number of picks for display.
/// </summary>
public static class UIPickCount
{
    public static string CreatePicksString(double p_picks)
    {
        throw new NotImplementedException();
    }
}
