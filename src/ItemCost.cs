/// <summary>
/// A price paid in blocks: how many of which block (Runic is paid in runic dust).
/// </summary>
public class ItemCost
{
    public BlockIndex currencyBlock;
    public int cost;
    public bool isDiscountable;

    public ItemCost(BlockIndex currencyBlock, int cost, bool isDiscountable = false)
    {
        this.currencyBlock = currencyBlock;
        this.cost = cost;
        this.isDiscountable = isDiscountable;
    }
}
