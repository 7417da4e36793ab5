/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class ResourceScene
{
    public static void Build()
    {
    }
}
