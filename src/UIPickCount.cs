/// <summary>
/// Formats a number of picks for display.
/// </summary>
public static class UIPickCount
{
    public static string CreatePicksString(double p_picks)
    {
        return GUIUtil.SuffixifyDoubleWithComma(p_picks);
    }
}
