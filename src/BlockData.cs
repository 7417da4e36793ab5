using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game knows about one block: its name and icon, biome, rarity, season, chest and
/// prestige rules and furnace recipe.
/// </summary>
public class BlockData
{
    public BlockIndex BlockType;
    public string name;
    public Sprite Icon;
    public Biomes BiomeAffinity;
    public int OrderRank;
    public bool isRareBlock;
    public bool isSpecialBlock;
    public bool IsSeasonal;
    public SpecialEvent Season;
    public bool DropsInChest;
    public bool DustedOnPrestige;
    public bool HasRecipe;
    public List<FurnaceRecipeComponent> FurnaceRecipe;
    public int FurnaceConvertDuration;
}
