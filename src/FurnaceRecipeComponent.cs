/// <summary>
/// One ingredient of a block's furnace recipe: the block and how many of it one crafted block
/// takes.
/// </summary>
public class FurnaceRecipeComponent
{
    public BlockIndex block;
    public int count = 1;
}
