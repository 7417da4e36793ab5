/// <summary>
/// Every skill; indexes GameData.skillLevels and names its SkillScriptableObject asset.
/// </summary>
public enum SkillType
{
    /// <summary>
    /// The member's numeric value is the index into GameData.skillLevels that
    /// SkillScriptableObject.UnlockLevel reads. Inserting or reordering members would shift every
    /// later skill onto another skill's stored level, so new members belong at the end.
    /// </summary>
    PickDamage,
    CritChance,
    CritDamage,
    LuckPercent,
    MobSpawn,
    PickaxePowerDuration,
    PickaxePowerCooldown,
    BlockAdder,
    ChestAbilityFind,
    ChestArtifactFind,
    ChestCompanionFind,
    ChestRareFind,
    ChestUpgradeFind,
    ChestInstantUnlockChance,
    OverallPPSBoost,
    ArmorPPSBoost,
    WeaponsPPSBoost,
    CompanionPPSBoost,
    TreasuresPPSBoost,
    UnlockCrit,
    UnlockHopper,
    HopperEfficiency,
    UnlockFurnace,
    FurnaceDuping,
    AddAbilitySlot,
    ChestRareGuarantee,
    ChestMobSpawn,
    FurnaceDupingChance,
    MobDropAdder
}
