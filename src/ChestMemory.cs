using System;
using UnityEngine;

/// <summary>
/// Per-chest-size pity counters for pickaxe drops, saved as an int array.
/// </summary>
public class ChestMemory : M8.SingletonBehaviour<ChestMemory>
{
    private int[] m_pickaxeMemory = new int[Enum.GetNames(typeof(ChestSize)).Length];

    /// <summary>
    /// The pity hits once a size has been opened as often without a pickaxe as its pickaxe chance
    /// expects for one drop, e.g. 200 opens at 0.5%.
    /// </summary>
    public bool PickaxePityHitForChest(ChestSize size)
    {
        double chance = GameBalance.gameBalance.ChestDef.ChestDropsBySize[size].PICKAXE_CHANCE;
        return chance > 0d && m_pickaxeMemory[(int)size] >= Math.Ceiling(1d / chance);
    }

    public void IncrementPickaxeMemForChest(ChestSize size)
    {
        m_pickaxeMemory[(int)size]++;
    }

    public void DecrementPickaxeMemForChest(ChestSize size)
    {
        m_pickaxeMemory[(int)size] = Mathf.Max(0, m_pickaxeMemory[(int)size] - 1);
    }

    public void ResetPickaxeMemForChest(ChestSize size)
    {
        m_pickaxeMemory[(int)size] = 0;
    }

    public void ResetAllChestMemory()
    {
        m_pickaxeMemory = new int[m_pickaxeMemory.Length];
    }

    public int[] Serialize()
    {
        return (int[])m_pickaxeMemory.Clone();
    }

    public void Deserialize(int[] chestMemory)
    {
        ResetAllChestMemory();
        Fentetix.Common.SafeArrayCopy(chestMemory, m_pickaxeMemory);
    }
}
