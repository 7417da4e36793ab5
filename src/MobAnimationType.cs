/// <summary>
/// How a mob moves: flies across the screen, slides in and waves away between waves, or plays its
/// own animation clips.
/// </summary>
public enum MobAnimationType
{
    FlyBy,
    WaveAway,
    DefinedAnimation
}
