/// <summary>
/// The kinds of mob that MobControllerNew summons.
/// </summary>
public enum MobType
{
    Creep,
    Tumbleweed,
    Ocelot,
    Starfish,
    Guardian,
    Asteroid,
    Leaf
}
