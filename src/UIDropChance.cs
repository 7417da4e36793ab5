/// <summary>
/// Chance rating shown on the chest odds panel for a drop kind; Zero hides the line.
/// </summary>
public enum UIDropChance
{
    Zero,
    Low,
    Mid,
    Mid2,
    High,
    Highest
}
