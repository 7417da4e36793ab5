using System;
using System.Collections.Generic;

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

    public static void Init()
    {
        throw new NotImplementedException();
    }

    public static void SetBiome(Biomes biome, bool playTransition = true, bool ignoreLock = false)
    {
        throw new NotImplementedException();
    }

    public static bool IsBiomeSpecialNonCannon(Biomes biome)
    {
        throw new NotImplementedException();
    }

    public List<BlockIndex> GetBlockAffiliationsForBiome(Biomes biome)
    {
        throw new NotImplementedException();
    }
}
