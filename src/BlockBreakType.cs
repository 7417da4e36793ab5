/// <summary>
/// How a block's break effect is shown; a block's asset (BlockScriptableObject) names its type.
/// </summary>
public enum BlockBreakType
{
    Crumble,
    Shatter
}
