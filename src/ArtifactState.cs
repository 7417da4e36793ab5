/// <summary>
/// Names for the values of ArtifactData.currState.
/// </summary>
public static class ArtifactState
{
    public const int Equipped = ArtifactData.STATE_ACTIVE;
}
