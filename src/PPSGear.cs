using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Levels and picks-per-second rates of the armor and weapon gear, read with the rest of the gear
/// data (biome items, tiers, store powerup prices) from Resources/Gear.json.
/// </summary>
public static class PPSGear
{
    public const int PPSArmorWeaponSplit = 4;

    /// <summary>
    /// The price and yield of one piece of gear: each level bought costs Growth times the last.
    /// </summary>
    public class GearLine
    {
        public Biomes Biome;
        public BlockIndex Block;
        public int Cost;
        public double Growth;
        public double PPS;

        public ItemCost CostAfter(int p_bought, double p_scale)
        {
            return new ItemCost(Block, (int)Math.Min(int.MaxValue, Math.Round(Cost * Math.Pow(Growth, p_bought) * p_scale)));
        }
    }

    public class GearTable
    {
        public int TierLevels;
        public double TierPPSScale;
        public double TierCostScale;
        public string[] TierNames;
        public int[] PowerupCosts;
        public GearLine[] Equipment;
        public GearLine[] BiomeItems;
    }

    public static readonly GearTable Table = JsonConvert.DeserializeObject<GearTable>(Resources.Load<TextAsset>("Gear").text);

    public static int maxPPSTierLevel
    {
        get { return Table.TierLevels; }
    }

    /// <summary>
    /// Each prestige opens one more tier of levels.
    /// </summary>
    public static int FinalLevelForItem(PPSEquipment item)
    {
        return Table.TierLevels * (PrestigeController.Level + 1);
    }

    /// <summary>
    /// Every level of a tier yields TierPPSScale times a level of the tier before.
    /// </summary>
    public static double GetPPSrateForItem(PPSEquipment item, int level)
    {
        int wholeTiers;
        int partialTier;
        ItemTiers.GetTierTailForLevel(Table.TierLevels, level, out wholeTiers, out partialTier);
        double scale = Math.Pow(Table.TierPPSScale, wholeTiers);
        return Table.Equipment[(int)item].PPS * (Table.TierLevels * (scale - 1) / (Table.TierPPSScale - 1) + partialTier * scale);
    }

    /// <summary>
    /// The price of the level after p_level; the first level of a tier starts from the base cost
    /// times TierCostScale per tier.
    /// </summary>
    public static ItemCost GetCost(PPSEquipment item, int level)
    {
        int tier;
        int levelInTier;
        ItemTiers.GetTierTailForLevel(Table.TierLevels, level + 1, out tier, out levelInTier);
        return Table.Equipment[(int)item].CostAfter(levelInTier - 1, Math.Pow(Table.TierCostScale, tier));
    }
}
