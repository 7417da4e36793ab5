/// <summary>
/// Special seasonal chest rewards.
/// </summary>
public enum SeasonalSpecial
{
    EggBundle
}
