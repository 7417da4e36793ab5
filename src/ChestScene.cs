/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class ChestScene
{
    public static void Build()
    {
    }
}
