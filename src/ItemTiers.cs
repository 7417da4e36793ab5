using I2.Loc;

/// <summary>
/// Gear tiers: tier names and the split of a level into whole tiers and a remainder.
/// </summary>
public static class ItemTiers
{
    /// <summary>
    /// Tiers past the named ones take the last name with a number.
    /// </summary>
    public static string GetTierName(int tier)
    {
        string[] names = PPSGear.Table.TierNames;
        string name = ScriptLocalization.Get("ITEM_TIERS/" + names[System.Math.Min(tier, names.Length - 1)]);
        return tier < names.Length ? name : name + " " + (tier - names.Length + 2);
    }

    /// <summary>
    /// Levels count from 1, so a full tier keeps its last level as the remainder: with tiers of
    /// 20, level 20 is 0 whole tiers and 20, level 21 is 1 whole tier and 1.
    /// </summary>
    public static void GetTierTailForLevel(int tierSize, int level, out int wholeTierCount, out int partialTier)
    {
        wholeTierCount = level > 0 ? (level - 1) / tierSize : 0;
        partialTier = level - wholeTierCount * tierSize;
    }
}
