/// <summary>
/// Part of the main scene (see MainScene).
/// </summary>
public static class SocialScene
{
    public static void Build()
    {
    }
}
