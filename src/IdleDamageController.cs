/// <summary>
/// The passive (idle) damage dealt to the block every passive hit, from the current stats.
/// </summary>
public static class IdleDamageController
{
    // A passive hit deals this share of the picks earned per second.
    private const double DAMAGE_PER_PPS = 0.05d;

    public static double currentIdleHitDamage;

    /// <summary>
    /// Idle damage grows with the picks per second and the PassiveDamage percent.
    /// </summary>
    public static void RecalcIdleDamage()
    {
        currentIdleHitDamage = GameData.picksPS * DAMAGE_PER_PPS * (1d + StatController.CalculatedStats[Stat.PassiveDamage] / 100d);
    }
}
