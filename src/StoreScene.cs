/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class StoreScene
{
    public static void Build()
    {
    }
}
