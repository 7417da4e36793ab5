/// <summary>
/// Every kind of chest; keys ChestDrops.ChestDropsBySize and is saved as its number per chest slot.
/// </summary>
public enum ChestSize
{
    free,
    iron,
    silver,
    gold,
    diamond,
    supermagical,
    gold_premium,
    diamond_premium,
    supermagical_premium,
    ender,
    tutorial,
    ampcode,
    pumpkin,
    pumpkin_free,
    pumpkin_premium,
    harvest_small,
    harvest_free,
    harvest_premium
}
