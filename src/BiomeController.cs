using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The biome being mined (CurrentBiome), switching biomes, and which blocks belong to each biome,
/// to the special set and to the seasonal set.
/// </summary>
public class BiomeController
{
    private static BiomeController _instance = null;
    public static BiomeController Instance { get { return _instance; } }

    public static Biome CurrentBiome { get; private set; }

    public static List<BlockIndex> SpecialBlocks = new List<BlockIndex>();
    public static List<BlockIndex> SeasonalBlocks = new List<BlockIndex>();

    public static event Action BiomeChange;

    private readonly Dictionary<Biomes, List<BlockIndex>> m_affiliations = new Dictionary<Biomes, List<BlockIndex>>();
    private bool m_biomeSet;

    /// <summary>
    /// Starts on Plain with no block yet: the load's SetBiome draws the first one.
    /// </summary>
    public static void Init()
    {
        _instance = new BiomeController();
        CurrentBiome = new Biome { biomeLocation = Biomes.Plain };
        List<BlockData> blocks = BlockLevelManager.BlockDataDict.Values.OrderBy(b => b.OrderRank).ThenBy(b => b.BlockType).ToList();
        SpecialBlocks = blocks.Where(b => b.isSpecialBlock).Select(b => b.BlockType).ToList();
        SeasonalBlocks = blocks.Where(b => b.IsSeasonal).Select(b => b.BlockType).ToList();
        foreach (Biomes biome in Enum.GetValues(typeof(Biomes)))
        {
            _instance.m_affiliations[biome] = blocks.Where(b => b.BiomeAffinity == biome).Select(b => b.BlockType).ToList();
        }
    }

    /// <summary>
    /// A locked biome is refused unless ignoreLock (teleports). The first biome of a start (the
    /// load's) shows no transition, and is Plain when the save names a locked one (a teleport's).
    /// </summary>
    public static void SetBiome(Biomes biome, bool playTransition = true, bool ignoreLock = false)
    {
        bool firstBiome = !_instance.m_biomeSet;
        if (!ignoreLock && !GameData.biomesUnlocked[(int)biome])
        {
            if (!firstBiome)
            {
                return;
            }
            biome = Biomes.Plain;
        }

        if (playTransition && !firstBiome)
        {
            BiomeEffectController.TransitionEffect(biome, () => ChangeBiome(biome));
        }
        else
        {
            ChangeBiome(biome);
        }
    }

    private static void ChangeBiome(Biomes biome)
    {
        _instance.m_biomeSet = true;
        BlockLevelManager.ClearBlockStack(false);
        CurrentBiome = new Biome { biomeLocation = biome };
        CurrentBiome.InitBlockData();
        BlockLevelManager.ChangeCurrentBlock(CurrentBiome.getNextLevel());
        BiomeChange?.Invoke();
    }

    public static bool IsBiomeSpecialNonCannon(Biomes biome)
    {
        return biome == Biomes.Wasteland || biome == Biomes.Sky || biome == Biomes.HerobrineLair;
    }

    public List<BlockIndex> GetBlockAffiliationsForBiome(Biomes biome)
    {
        return m_affiliations[biome];
    }
}
