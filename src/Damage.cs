using System;

/// <summary>
/// The damage and picks of a tap, a swing and the special pick hit, from the current stats.
/// </summary>
public static class Damage
{
    public static double currentPickHitSpecial;
    public static string pickHitSpecialStr;

    public static event Action CriticalHitEvent;

    public static void UpdateCurrentStats()
    {
        throw new NotImplementedException();
    }

    public static bool GetTapHitStats(out double damage, out double addedPicks, out string picksStr)
    {
        throw new NotImplementedException();
    }

    public static bool GetSwingStats(out double damage, out double addedPicks, out string picksStr)
    {
        throw new NotImplementedException();
    }
}
