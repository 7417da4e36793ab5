/// <summary>
/// Stackable seasonal items; the save keeps one level per member, in this order.
/// </summary>
public enum SeasonalItem
{
    CookedTurkey,
    Turkey,
    Pumpkin,
    Snowflake,
    Ornament,
    Reindeer,
    RabbitsFoot
}
