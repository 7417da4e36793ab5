/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class WorldScene
{
    public static void Build()
    {
    }
}
