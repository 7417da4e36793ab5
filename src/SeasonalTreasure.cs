/// <summary>
/// One-time seasonal treasures; the save keeps one owned flag per member, in this order.
/// </summary>
public enum SeasonalTreasure
{
    PumpkinPie,
    SnowGolem,
    SantaHat,
    MagicCrumbs,
    CandyCorn,
    SkullCandle,
    Gravestone,
    WitchHat,
    LuckyAmulet,
    CarrotCake,
    BunnyEars,
    PecanPie,
    CherryPie,
    PeachPie,
    FrankenpieMonster,
    LeafPile,
    Cornucopia,
    GreaterCornucopia,
    SpookyCookie,
    MutantCarrot,
    AngryCarrot,
    Matches
}
