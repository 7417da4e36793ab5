/// <summary>
/// The biomes in unlock order (biomesUnlocked is indexed by the value, and unlocking one needs
/// every lower value unlocked), then the special non-canon biomes that only teleports reach.
/// </summary>
public enum Biomes
{
    Plain = 0,
    Desert = 1,
    Snow = 2,
    Cave = 3,
    Nether = 4,
    Mesa = 5,
    Jungle = 6,
    Ocean = 7,
    Moon = 8,
    Mars = 9,
    Volcano = 10,
    TwilightForest = 11,
    TheEnd = 12,
    Pond = 13,
    Aliens = 14,
    Haunted = 15,
    RunicEntrance = 16,
    Wasteland = 17,
    Sky = 18,
    HerobrineLair = 19
}
