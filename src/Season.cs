/// <summary>
/// Season names compared with GameData.ACTIVE_SEASON; S1 is the plain season with no event running.
/// </summary>
public static class Season
{
    public const SpecialEvent S1 = SpecialEvent.None;
}
