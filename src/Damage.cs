using System;

/// <summary>
/// The damage and picks of a tap, a swing and the special pick hit, from the current stats.
/// </summary>
public static class Damage
{
    // A swing hits as hard as this many taps, a critical hit as this many hits before the
    // CriticalDamage percent.
    private const double SWING_MULTIPLIER = 2d;
    private const double CRIT_MULTIPLIER = 2d;

    public static double currentPickHitSpecial;
    public static string pickHitSpecialStr;

    private static double s_hitDamage;
    private static double s_critMultiplier;
    private static double s_critChance;

    public static event Action CriticalHitEvent;

    /// <summary>
    /// A hit deals the active pickaxe's damage (with the ActiveDamage percent) and earns as many
    /// picks; the special hit earns one hit's picks.
    /// </summary>
    public static void UpdateCurrentStats()
    {
        s_hitDamage = PickaxeController.GetMaxDamage();
        s_critMultiplier = CRIT_MULTIPLIER * (1d + StatController.CalculatedStats[Stat.CriticalDamage] / 100d);
        s_critChance = StatController.CalculatedStats[Stat.CriticalChance] / 100d;
        currentPickHitSpecial = s_hitDamage;
        pickHitSpecialStr = GUIUtil.SuffixifyDoubleWithComma(currentPickHitSpecial);
        IdleDamageController.RecalcIdleDamage();
    }

    public static bool GetTapHitStats(out double damage, out double addedPicks, out string picksStr)
    {
        return Hit(s_hitDamage, out damage, out addedPicks, out picksStr);
    }

    public static bool GetSwingStats(out double damage, out double addedPicks, out string picksStr)
    {
        return Hit(s_hitDamage * SWING_MULTIPLIER, out damage, out addedPicks, out picksStr);
    }

    /// <summary>
    /// Critical hits land only once the crit skill is unlocked.
    /// </summary>
    private static bool Hit(double hitDamage, out double damage, out double addedPicks, out string picksStr)
    {
        bool isCrit = GameData.critUnlocked && ResourceManager.RollForChance(s_critChance);
        damage = isCrit ? hitDamage * s_critMultiplier : hitDamage;
        addedPicks = damage;
        picksStr = GUIUtil.SuffixifyDoubleWithComma(addedPicks);
        if (isCrit)
        {
            CriticalHitEvent?.Invoke();
        }
        return isCrit;
    }
}
