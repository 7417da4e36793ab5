/// <summary>
/// Seasonal events, in the order of EventController.SEASON_LIST.
/// </summary>
public enum SpecialEvent
{
    None,
    Harvest,
    Winter,
    Halloween,
    NewYear,
    Lucky,
    Easter
}
