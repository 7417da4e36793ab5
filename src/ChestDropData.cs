/// <summary>
/// The drop table of one chest size: unlock time, block, item, artifact and ability roll bounds,
/// and the chance ratings the odds panel shows.
/// </summary>
public class ChestDropData
{
    public int UNLOCK_DURATION;

    public int DROP_TIER_MIN;
    public int DROP_TIER_MAX;

    public bool RESTRICT_DROPS;
    public int MAX_DROPS;

    public int SEASON;

    public int BLOCK_DROP_MIN;
    public int BLOCK_DROP_MAX;

    public int BLOCK_RARE_NUM;
    public int BLOCK_FUTURE_COMMON_NUM;
    public int BLOCK_FUTURE_RARE_NUM;

    public int BLOCK_RARE_ROLL_NUM;
    public int BLOCK_FUTURE_RARE_ROLL_NUM;
    public int BLOCK_FUTURE_COMMON_ROLL_NUM;

    public int BLOCK_COMMON_MIN;
    public int BLOCK_COMMON_MAX;

    public int BLOCK_RARE_MIN;
    public int BLOCK_RARE_MAX;

    public int BLOCK_FUTURE_COMMON_MIN;
    public int BLOCK_FUTURE_COMMON_MAX;

    public int BLOCK_FUTURE_RARE_MIN;
    public int BLOCK_FUTURE_RARE_MAX;

    public double FUTURE_COMMON_CHANCE;
    public double FUTURE_RARE_CHANCE;
    public double REMAINING_RARE;

    public int SPECIFIC_BLOCK_DISPLAY_INDEX;
    public int SPECIFIC_BLOCK_MIN;
    public int SPECIFIC_BLOCK_MAX;
    /// <summary>
    /// Starts as an empty array, not null, so a definition that never sets it holds no entries.
    /// </summary>
    public ChestBlockDrops[] SPECIFIC_BLOCK_DATA = new ChestBlockDrops[0];

    public int SEASONAL_GEAR_MIN;
    public int SEASONAL_GEAR_MAX;
    /// <summary>
    /// Empty by default, like SPECIFIC_BLOCK_DATA.
    /// </summary>
    public ChestSeasonalGearDropData[] SEASONAL_GEAR_DATA = new ChestSeasonalGearDropData[0];

    public double SEASONAL_SPECIAL_CHANCE;
    public int SEASONAL_SPECIAL_INDEX;

    public double PPS_CHANCE;
    public double UPGRADE_CHANCE;
    /// <summary>
    /// A probability, not a percent: ChestMemory's pickaxe pity triggers after Math.Ceiling(1 /
    /// PICKAXE_CHANCE) opens, so 0.005 gives 200, and 0 turns the pity off.
    /// </summary>
    public double PICKAXE_CHANCE;

    public int ARTIFACT_ROLLS;
    public double ARTIFACT_CHANCE;
    public int ARTIFACT_MIN_NUM;
    public int ARTIFACT_POWER_MIN;
    public int ARTIFACT_POWER_MAX;

    public double ABILITY_CHANCE;
    public int ABILITY_NUM_MIN;
    public int ABILITY_NUM_MAX;
    public int ABILITY_MIN;
    public int ABILITY_MAX;
    public int T1_ABILITY_WEIGHT;
    public int T2_ABILITY_WEIGHT;
    public int T3_ABILITY_WEIGHT;
    public int T4_ABILITY_WEIGHT;
    public int T1_ABILITY_DROP_GUARANTEE;
    public int T2_ABILITY_DROP_GUARENTEE;
    public int T3_ABILITY_DROP_GUARENTEE;
    public int T4_ABILITY_DROP_GUARENTEE;

    public UIDropChance ABILITY_UI_CHANCE;
    public UIDropChance ARTIFACT_UI_CHANCE;
    public UIDropChance PICKAXE_UI_CHANCE;
    public UIDropChance RUNIC_UI_CHANCE;
    public UIDropChance SPECIFIC_UI_CHANCE;
    public UIDropChance SEASONAL_UI_CHANCE;
    public UIDropChance SEASONAL_SPECIAL_UI_CHANCE;
}
