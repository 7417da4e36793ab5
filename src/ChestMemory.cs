using System;

/// <summary>
/// Per-chest-size pity counters for pickaxe drops, saved as an int array.
/// </summary>
public class ChestMemory : M8.SingletonBehaviour<ChestMemory>
{
    public bool PickaxePityHitForChest(ChestSize size)
    {
        throw new NotImplementedException();
    }

    public void IncrementPickaxeMemForChest(ChestSize size)
    {
        throw new NotImplementedException();
    }

    public void DecrementPickaxeMemForChest(ChestSize size)
    {
        throw new NotImplementedException();
    }

    public void ResetPickaxeMemForChest(ChestSize size)
    {
        throw new NotImplementedException();
    }

    public void ResetAllChestMemory()
    {
        throw new NotImplementedException();
    }

    public int[] Serialize()
    {
        throw new NotImplementedException();
    }

    public void Deserialize(int[] chestMemory)
    {
        throw new NotImplementedException();
    }
}
