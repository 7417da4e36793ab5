/// <summary>
/// The skill trees, in tab order; indexes GameData.skillTreePrestigeLevels.
/// </summary>
public enum SkillTree
{
    Player,
    Chest,
    Idle
}
