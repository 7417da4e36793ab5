/// <summary>
/// Rare biome keys; the save keeps one unlocked flag per member.
/// </summary>
public enum RareKey
{
    Biome3
}
