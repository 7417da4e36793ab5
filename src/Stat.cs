/// <summary>
/// The player stats that StatController sums from every origin (damage, PPS bonuses, chest finds,
/// furnace, hopper, store).
/// </summary>
public enum Stat
{
    ActiveDamage,
    PassiveDamage,
    CriticalChance,
    CriticalDamage,
    Luck,
    OverallPPSPercent,
    WeaponPPSPercent,
    ArmorPPSPercent,
    CompanionPPSPercent,
    TreasurePPSPercent,
    BiomeItemPPSPercent,
    ChestFindCount,
    ChestInstantUnlockChance,
    ChestNumOfBlockDrops,
    ChestBlockQuantities,
    ChestRareBlockFind,
    ChestPickaxeFind,
    ChestArtifactFind,
    ChestAbilityFind,
    ChestCompanionFind,
    ChestUpgradeFind,
    FurnaceDupeChance,
    HopperEfficiency,
    StoreDiscount
}
