using System;
using System.Collections.Generic;

/// <summary>
/// Picks-per-second rates, purchases and biome grouping of the biome items.
/// </summary>
public static class PPSBiomeItems
{
    public static bool AttemptPurchase(BiomeItem item)
    {
        throw new NotImplementedException();
    }

    public static List<int> GetIntIndexesForBiome(Biomes biome)
    {
        throw new NotImplementedException();
    }

    public static double GetPPSrateForItem(BiomeItem item, int count)
    {
        throw new NotImplementedException();
    }
}
