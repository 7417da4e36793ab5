/// <summary>
/// What a day's box in the daily reward gives.
/// </summary>
public enum DailyRewardType
{
    Chest,
    EggBundle,
    Runic,
    MysteryBlock
}
