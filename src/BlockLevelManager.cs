using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The block being mined: takes hits, breaks blocks into the inventory, keeps the stack of blocks
/// to come, the per-biome block tables and every block's data and asset.
/// </summary>
public class BlockLevelManager : MonoBehaviour
{
    private static BlockLevelManager _instance = null;
    public static BlockLevelManager Instance { get { return _instance; } }

    public static Dictionary<BlockIndex, BlockData> BlockDataDict = new Dictionary<BlockIndex, BlockData>();

    public event Action BlockChange;
    public event Action<BlockIndex> OnBlockBreak;
    public event Action<Dictionary<BlockIndex, int>> OnMultiBlockBreak;

    void Awake()
    {
        _instance = this;
    }

    public void BlockLevelHit(double damage = -1d, bool isPassiveHit = false)
    {
        throw new NotImplementedException();
    }

    public void resetCrack()
    {
        throw new NotImplementedException();
    }

    public BlockScriptableObject GetBlockResource(BlockIndex block)
    {
        throw new NotImplementedException();
    }

    public static bool IsBlockRare(BlockIndex block)
    {
        throw new NotImplementedException();
    }

    public static void AddBlocksToStack(BlockIndex block, int quantity)
    {
        throw new NotImplementedException();
    }

    public static void AddBlocksToStack(Block block, int quantity)
    {
        throw new NotImplementedException();
    }

    public static void ClearBlockStack(bool refreshBlock)
    {
        throw new NotImplementedException();
    }

    public static void ChangeCurrentBlock(BlockIndex block)
    {
        throw new NotImplementedException();
    }

    public static void ChangeCurrentBlock(Block block)
    {
        throw new NotImplementedException();
    }

    public static void BreakBlocks(int count, float interval)
    {
        throw new NotImplementedException();
    }

    public static void CalculateAllBlockWeights()
    {
        throw new NotImplementedException();
    }

    public static List<BlockIndex> GetValidBlocksThatCanAppearInABiome()
    {
        throw new NotImplementedException();
    }

    public static void AddBlockToBiome(Biomes biome, BlockIndex block, float weight)
    {
        throw new NotImplementedException();
    }

    public static void AddBlockToAllBiomes(BlockIndex block, float weight)
    {
        throw new NotImplementedException();
    }

    public static void RemoveBlockFromBiome(Biomes biome, BlockIndex block)
    {
        throw new NotImplementedException();
    }
}
