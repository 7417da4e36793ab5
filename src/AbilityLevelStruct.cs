using System.Collections.Generic;

/// <summary>
/// One level of an ability: its stat values and the quantity needed to upgrade to it.
/// </summary>
public struct AbilityLevelStruct
{
    public Dictionary<AbilityStatType, float> AbilityStat;
    public int AmountToUpgrade;
}
