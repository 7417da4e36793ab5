/// <summary>
/// Item rarity. The values are the drop tiers 0 to 3 (ChestDrops compares (int)Rarity with a tier).
/// </summary>
public enum Rarity
{
    Common = 0,
    Rare = 1,
    Epic = 2,
    Legendary = 3
}
