using System;
using System.Collections.Generic;

/// <summary>
/// The game's balance data (biome costs and block tables, chest rolls, skill point curves, costs),
/// read from the local and cloud balance JSON; gameBalance holds the one in use.
/// </summary>
public class GameBalance
{
    /// <summary>
    /// Which analytics services receive events.
    /// </summary>
    public class AnalyticsPlatformSettings
    {
        public bool amplitudeEnabled;
        public bool facebookEnabled;
        public bool kochavaEnabled;
    }

    public static GameBalance gameBalance = new GameBalance();

    public Dictionary<Biomes, ItemCost> BiomeCost;
    public Dictionary<Biomes, Dictionary<BlockIndex, Block>> BiomeDef;
    public ChestDrops ChestDef;

    public Dictionary<SkillType, int> ArtifactSkillWeight;
    public int DefaultArtifactSkillWeight;

    public int ironChestWeight;
    public int silverChestWeight;
    public int goldChestWeight;
    public int diamondChestWeight;
    public double spookyChestReplaceChance;
    public double harvestChestReplaceChance;

    public int GoldPremiumChestCost;
    public int DiamondPremiumChestCost;
    public int SuperMagicalPremiumChestCost;
    public int PumpkinPremiumChestCost;
    public int HarvestPremiumChestCost;

    public int enderChestCost;
    public int abilitySlotEnderCost;
    public int artifactSlotEnderCost;
    public int eyeEnderPickaxeEnderCost;

    public int[] FreeRunicCycle;
    public int MaxBackgroundProductionSeconds;

    public int EarlyGameCrossover;
    public int LateGameCrossover;
    public double EarlyScalar;
    public double EarlyOffset;
    public double EarlyExp;
    public double MidOffset;
    public double MidExp;
    public double LateOffset;
    public double LateExp;

    public float SkillTranscendScalar;
    public int SkillTranscendCostCap;

    public AnalyticsPlatformSettings AnalyticsPlatforms;

    public static void CheckLocalBalance()
    {
        throw new NotImplementedException();
    }

    public static void CheckCloudBalance(bool p_force = true)
    {
        throw new NotImplementedException();
    }

    public bool IsGameBalanceValidator()
    {
        throw new NotImplementedException();
    }

    public void SetHashAndVersion()
    {
        throw new NotImplementedException();
    }
}
