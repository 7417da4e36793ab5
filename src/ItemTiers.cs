using System;

/// <summary>
/// Gear tiers: tier names and the split of a level into whole tiers and a remainder.
/// </summary>
public static class ItemTiers
{
    public static string GetTierName(int tier)
    {
        throw new NotImplementedException();
    }

    public static void GetTierTailForLevel(int tierSize, int level, out int wholeTierCount, out int partialTier)
    {
        throw new NotImplementedException();
    }
}
