using System;

/// <summary>
/// One weighted seasonal item or treasure entry of a chest's drop table, with its drop count bounds.
/// </summary>
public class ChestSeasonalGearDropData
{
    public bool isItem;
    public SeasonalItem itemEnum;
    public SeasonalTreasure treasureEnum;
    public int weight;
    public int minDrop;
    public int maxDrop;

    public void RollDropAmount()
    {
        throw new NotImplementedException();
    }
}
