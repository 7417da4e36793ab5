using System;

/// <summary>
/// One block a mob can award: which block, how many (a range), and its weight in the roll unless
/// it always drops.
/// </summary>
[Serializable]
public class BlockIndexQuantityMap
{
    [Serializable]
    public struct IntRange
    {
        public int Min;
        public int Max;
    }

    public BlockIndex BlockIndexToUse;
    public IntRange NumberRange;
    public int Weight;
    public bool ShouldAlwaysDrop;
}
