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

    /// <summary>
    /// The count of the last roll, from minDrop to maxDrop inclusive.
    /// </summary>
    public int dropAmount;

    public void RollDropAmount()
    {
        dropAmount = UnityEngine.Random.Range(minDrop, maxDrop + 1);
    }
}
