using System;

/// <summary>
/// The passive (idle) damage dealt to the block every passive hit, from the current stats.
/// </summary>
public static class IdleDamageController
{
    public static double currentIdleHitDamage;

    public static void RecalcIdleDamage()
    {
        throw new NotImplementedException();
    }
}
