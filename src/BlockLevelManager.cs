/*
 * Keeps the block being mined and the blocks that follow it. BlockLevelHit lowers the current
 * biome's block health. Once that health is at or below zero, BreakCurrentBlock puts the block in
 * the inventory, raises OnBlockBreak and takes the next block from the front of s_blockStack, or
 * from the biome when the stack is empty. SetCurrentBlock then hands the new block to the biome
 * and raises BlockChange. The block table loads in the static initializer, and the per-biome
 * tables live in GameBalance.gameBalance.BiomeDef. Static members that reach _instance need Awake
 * to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The block being mined: takes hits, breaks blocks into the inventory, keeps the stack of blocks
/// to come, the per-biome block tables and every block's data and asset.
/// </summary>
public class BlockLevelManager : MonoBehaviour
{
    /// <summary>
    /// A Resources path to a JSON array with one row per block; each row is read into a BlockData,
    /// and its optional BlockBreakType into s_breakTypes.
    /// </summary>
    private const string BLOCK_TABLE = "Blocks/BlockTable";

    private static BlockLevelManager _instance = null;
    public static BlockLevelManager Instance { get { return _instance; } }

    /// <summary>
    /// Must stay declared above BlockDataDict: static initializers run in text order, and
    /// LoadBlockTable fills this dictionary while BlockDataDict is being initialized.
    /// </summary>
    private static readonly Dictionary<BlockIndex, BlockBreakType> s_breakTypes = new Dictionary<BlockIndex, BlockBreakType>();
    public static Dictionary<BlockIndex, BlockData> BlockDataDict = LoadBlockTable();

    // Blocks mined before the biome draws again, first in first out.
    private static readonly List<Block> s_blockStack = new List<Block>();
    /// <summary>
    /// Filled lazily by GetBlockResource, one asset per block type.
    /// </summary>
    private readonly Dictionary<BlockIndex, BlockScriptableObject> m_blockResources = new Dictionary<BlockIndex, BlockScriptableObject>();

    public event Action BlockChange;
    public event Action<BlockIndex> OnBlockBreak;
    public event Action<Dictionary<BlockIndex, int>> OnMultiBlockBreak;

    void Awake()
    {
        _instance = this;
    }

    private static Dictionary<BlockIndex, BlockData> LoadBlockTable()
    {
        Dictionary<BlockIndex, BlockData> table = new Dictionary<BlockIndex, BlockData>();
        foreach (JObject row in JArray.Parse(Resources.Load<TextAsset>(BLOCK_TABLE).text))
        {
            BlockData data = row.ToObject<BlockData>();
            // The name comes from the enum value, not the row, and gives the icon path, e.g.
            // "Textures/Blocks/Runic" for BlockIndex.Runic.
            data.name = data.BlockType.ToString();
            data.Icon = Resources.Load<Sprite>("Textures/Blocks/" + data.name);
            // Dictionary.Add throws on a second row with the same BlockType, so each type must
            // appear once.
            table.Add(data.BlockType, data);
            // A row without BlockBreakType breaks as Crumble.
            s_breakTypes.Add(data.BlockType, row["BlockBreakType"] == null ? BlockBreakType.Crumble : row["BlockBreakType"].ToObject<BlockBreakType>());
        }
        return table;
    }

    /// <summary>
    /// A negative damage breaks the block whatever its health.
    /// </summary>
    public void BlockLevelHit(double damage = -1d, bool isPassiveHit = false)
    {
        Biome biome = BiomeController.CurrentBiome;
        // A negative damage is replaced by the block's remaining health.
        biome.hitCurrentBlockHealth(damage < 0d ? biome.getCurrentBlockHealth() : damage, isPassiveHit);
        if (!isPassiveHit)
        {
            AudioManager.Play(biome.getBlockDigAudio());
        }
        // Health is read again after the hit, so overkill that leaves it negative also breaks the
        // block.
        if (biome.getCurrentBlockHealth() <= 0d)
        {
            BreakCurrentBlock();
        }
    }

    public void resetCrack()
    {
        BiomeController.CurrentBiome.CleanUpBlock();
    }

    private BlockIndex BreakCurrentBlock()
    {
        Biome biome = BiomeController.CurrentBiome;
        // Read before the current block is replaced below; this type goes to the inventory, the
        // event and the caller.
        BlockIndex broken = biome.currentBlock.BlockType;
        AudioManager.Play(biome.getBlockBreakAudio());
        biome.CleanUpBlock();
        GameData.AddBlockToInventory(broken, 1, true);
        OnBlockBreak?.Invoke(broken);

        // Queued blocks come before the biome's own draw, oldest first, since AddBlocksToStack
        // appends at the end.
        if (s_blockStack.Count > 0)
        {
            Block next = s_blockStack[0];
            s_blockStack.RemoveAt(0);
            SetCurrentBlock(next);
        }
        else
        {
            // With nothing queued, the biome draws its next block, and the biome's currentBlock
            // then goes through SetCurrentBlock like a queued one.
            biome.getNextLevel();
            SetCurrentBlock(biome.currentBlock);
        }

        if (GUITest.IsTesting)
        {
            GUITest.AutoTestChangeBiome();
        }
        return broken;
    }

    private static void SetCurrentBlock(Block block)
    {
        block.UpdateStats();
        BiomeController.CurrentBiome.SetNextBlock(block);
        BiomeController.CurrentBiome.CleanUpBlock();
        // _instance must be set by Awake, or this throws a NullReferenceException.
        _instance.BlockChange?.Invoke();
        GameData.SignalBlockMaterialUpdate();
    }

    public BlockScriptableObject GetBlockResource(BlockIndex block)
    {
        BlockScriptableObject resource;
        // Built on first request and then reused, so a cached asset keeps the break type and
        // rarity it was built with.
        if (!m_blockResources.TryGetValue(block, out resource))
        {
            string path = "Blocks/" + block;
            resource = ScriptableObject.CreateInstance<BlockScriptableObject>();
            resource.name = path;
            resource.BlockBreakType = s_breakTypes[block];
            // Each list holds one entry, and the paths follow the block name, e.g.
            // "Audio/Blocks/Runic/Dig" and "Blocks/Runic/Wall".
            resource.BlockDigAudio = new List<AudioClip> { Resources.Load<AudioClip>("Audio/" + path + "/Dig") };
            resource.BlockBreakAudio = new List<AudioClip> { Resources.Load<AudioClip>("Audio/" + path + "/Break") };
            resource.BlockBreakMaterial = new List<Material> { Resources.Load<Material>(path + "/Break") };
            resource.BlockWallMaterial = new List<Material> { Resources.Load<Material>(path + "/Wall") };
            resource.BlackListBlockMaterial = Resources.Load<Material>(path + "/Blacklist");
            // The sparkle of a rare block animates through five colours.
            resource.SparkleColors = BlockDataDict[block].isRareBlock ? Enumerable.Repeat(Color.white, 5).ToArray() : null;
            m_blockResources.Add(block, resource);
        }
        return resource;
    }

    public static bool IsBlockRare(BlockIndex block)
    {
        return BlockDataDict[block].isRareBlock;
    }

    /// <summary>
    /// The current biome's block of that type, else another biome's, else a new one as strong as
    /// the current biome's average block.
    /// </summary>
    private static Block BlockOfType(BlockIndex block)
    {
        Block found;
        if (GameBalance.gameBalance.BiomeDef[BiomeController.CurrentBiome.biomeLocation].TryGetValue(block, out found))
        {
            return found;
        }
        // The first other biome table, in dictionary order, that holds the type supplies the
        // block.
        found = GameBalance.gameBalance.BiomeDef.Values.Where(d => d.ContainsKey(block)).Select(d => d[block]).FirstOrDefault();
        // The fallback sets only type and base health and is added to no table.
        return found ?? new Block { BlockType = block, BlockBaseHealth = BiomeController.CurrentBiome.AverageBlockHealth };
    }

    public static void AddBlocksToStack(BlockIndex block, int quantity)
    {
        AddBlocksToStack(BlockOfType(block), quantity);
    }

    public static void AddBlocksToStack(Block block, int quantity)
    {
        for (int i = 0; i < quantity; i++)
        {
            // The same Block object is queued quantity times, so all copies share one instance; a
            // quantity of zero or less queues nothing.
            s_blockStack.Add(block);
        }
    }

    public static void ClearBlockStack(bool refreshBlock)
    {
        // BiomeController.ChangeBiome passes false because it sets the new biome's block itself
        // right after.
        s_blockStack.Clear();
        if (refreshBlock)
        {
            SetCurrentBlock(BiomeController.CurrentBiome.getNextLevel());
        }
    }

    public static void ChangeCurrentBlock(BlockIndex block)
    {
        SetCurrentBlock(BlockOfType(block));
    }

    public static void ChangeCurrentBlock(Block block)
    {
        SetCurrentBlock(block);
    }

    /// <summary>
    /// Breaks count blocks one after another, interval seconds apart, then reports them all.
    /// </summary>
    public static void BreakBlocks(int count, float interval)
    {
        _instance.StartCoroutine(_instance.BreakBlocksRoutine(count, interval));
    }

    private IEnumerator BreakBlocksRoutine(int count, float interval)
    {
        Dictionary<BlockIndex, int> broken = new Dictionary<BlockIndex, int>();
        for (int i = 0; i < count; i++)
        {
            BlockIndex block = BreakCurrentBlock();
            broken[block] = broken.TryGetValue(block, out int n) ? n + 1 : 1;
            // The wait follows every break, the last one included, so the report comes interval
            // seconds after the final block; with count 0 an empty dictionary is reported at once.
            yield return new WaitForSeconds(interval);
        }
        OnMultiBlockBreak?.Invoke(broken);
    }

    public static void CalculateAllBlockWeights()
    {
        foreach (Block block in GameBalance.gameBalance.BiomeDef.Values.SelectMany(d => d.Values))
        {
            // Base weight plus Luck stat times luck weight, cut to an int: base 100, Luck 2.5,
            // luck weight 10 gives 125.
            block.BlockCurrentWeight = (int)(block.BlockBaseWeight + StatController.CalculatedStats[Stat.Luck] * block.BlockBaseLuckWeight);
        }
    }

    public static List<BlockIndex> GetValidBlocksThatCanAppearInABiome()
    {
        // Each type found in any biome table, listed once, with Runic left out.
        return GameBalance.gameBalance.BiomeDef.Values.SelectMany(d => d.Keys).Where(b => b != BlockIndex.Runic).Distinct().ToList();
    }

    /// <summary>
    /// The weight is a percent of the biome's total base weight, so an event block is as rare in
    /// every biome; its health is the biome's average.
    /// </summary>
    public static void AddBlockToBiome(Biomes biome, BlockIndex block, float weight)
    {
        Dictionary<BlockIndex, Block> blocks = GameBalance.gameBalance.BiomeDef[biome];
        // The sum and average are taken before the assignment, so an existing entry for this type
        // counts in them. Base weights totalling 2000 with weight 5 give 100, while a total of 10
        // gives 0.5, which is cut to 0 and then raised to the minimum of 1. An empty table makes
        // Average throw.
        blocks[block] = new Block
        {
            BlockType = block,
            BlockBaseHealth = blocks.Values.Average(b => b.BlockBaseHealth),
            BlockBaseWeight = Math.Max(1, (int)(blocks.Values.Sum(b => b.BlockBaseWeight) * weight / 100f))
        };
        RefreshCurrentBiome(biome);
    }

    public static void AddBlockToAllBiomes(BlockIndex block, float weight)
    {
        // Each biome gets the weight as a percent of its own total.
        foreach (Biomes biome in GameBalance.gameBalance.BiomeDef.Keys.ToList())
        {
            AddBlockToBiome(biome, block, weight);
        }
    }

    public static void RemoveBlockFromBiome(Biomes biome, BlockIndex block)
    {
        // Removing a type that isn't in the table does nothing.
        GameBalance.gameBalance.BiomeDef[biome].Remove(block);
        RefreshCurrentBiome(biome);
    }

    private static void RefreshCurrentBiome(Biomes biome)
    {
        if (BiomeController.CurrentBiome.biomeLocation == biome)
        {
            BiomeController.CurrentBiome.RefreshBiome();
        }
    }
}
