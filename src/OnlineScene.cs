/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class OnlineScene
{
    public static void Build()
    {
    }
}
