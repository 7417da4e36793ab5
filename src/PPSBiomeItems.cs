using System.Collections.Generic;

/// <summary>
/// Picks-per-second rates, purchases and biome grouping of the biome items (their data is the
/// BiomeItems part of PPSGear.Table). An item is for sale once its biome is unlocked; each one
/// bought costs more than the last.
/// </summary>
public static class PPSBiomeItems
{
    public static bool AttemptPurchase(BiomeItem item)
    {
        int count = GameData.biomeItems[(int)item];
        if (GameData.biomesUnlocked[(int)GetLine(item).Biome] && GameData.AttemptToSpendCurrency(GetCost(item), item + ":" + (count + 1)))
        {
            GameData.biomeItems[(int)item]++;
            AudioManager.Play(ResourceManager.AudioLabel.PPSGearBuy);
            GameData.updatePPS();
            Analytics.LogBiomeItemUnlock(item, count + 1);
            return true;
        }
        AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    public static List<int> GetIntIndexesForBiome(Biomes biome)
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < PPSGear.Table.BiomeItems.Length; i++)
        {
            if (PPSGear.Table.BiomeItems[i].Biome == biome)
            {
                indexes.Add(i);
            }
        }
        return indexes;
    }

    public static double GetPPSrateForItem(BiomeItem item, int count)
    {
        return count > 0 ? GetLine(item).PPS * count : 0.0;
    }

    public static ItemCost GetCost(BiomeItem item)
    {
        return GetLine(item).CostAfter(GameData.biomeItems[(int)item], 1.0);
    }

    public static PPSGear.GearLine GetLine(BiomeItem item)
    {
        return PPSGear.Table.BiomeItems[(int)item];
    }
}
