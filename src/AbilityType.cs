/// <summary>
/// Every ability; keys AbilityController.AbilityCollection. None marks an empty slot. Drill is the
/// default value (0): the tutorial chest's unset ability slot gives the Drill.
/// </summary>
public enum AbilityType
{
    None = -1,
    Drill = 0,
    EnchantSpell,
    CritChancePotion,
    BlockRandomizer,
    TNT,
    Bucket,
    LuckPotion,
    PPSBoostPotion,
    PotionOfStrength,
    Reload,
    Buffer,
    LightningStrike,
    Potato,
    BlockDiscovery,
    AllStatBoostPotion,
    Teleport,
    MobDiscovery,
    StatusEffectStrength
}
