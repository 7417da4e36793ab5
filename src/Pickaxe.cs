/// <summary>
/// Every pickaxe in the game. GameData.pickaxesUnlocked and pickaxeLevels (and the save's
/// pickAxesUnlocked/pickaxeLevels) are indexed by these values, so members keep their places and
/// new ones go at the end.
/// </summary>
public enum Pickaxe
{
    Wood,
    Stone,
    Iron,
    Gold,
    Diamond,
    Emerald,
    Ruby,
    Glass,
    Bone,
    Cactus,
    BlackAndWhite,
    Chest,
    Fire,
    Pumpkin,
    Obsidian,
    CookieStaff,
    Torch,
    Candy,
    Endstone,
    Glitch,
    Yogg
}
