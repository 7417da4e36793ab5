/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class ToolScene
{
    public static void Build()
    {
    }
}
