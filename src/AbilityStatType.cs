/// <summary>
/// The stats an ability level can carry (keys of AbilityLevelStruct.AbilityStat).
/// </summary>
public enum AbilityStatType
{
    Duration,
    CritPercent,
    DamagePercent,
    PPSBoostPercent,
    Luck,
    TNTThrow,
    AdditionalBlock,
    AdditionalMob,
    BucketPickUpLevel,
    AdditionalBucketBlock,
    BufferLevel,
    ReloadCoolDownSeconds,
    StackAdder,
    StatusEffectAdder,
    MaxStatusEffectAdder
}
