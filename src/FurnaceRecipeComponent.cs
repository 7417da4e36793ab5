/// <summary>
/// One ingredient of a block's furnace recipe.
/// </summary>
public class FurnaceRecipeComponent
{
    public BlockIndex block;
}
