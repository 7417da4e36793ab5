/*
 * Describes one block type. Base health, weight and luck weight are read from JSON under short
 * keys, while the run-time health, weight and visuals are ignored by the serializer.
 * LoadBlockResource copies audio, mesh and materials from the resource looked up for the block's
 * type. UpdateStats does that and also restores full health.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block
{
    [Newtonsoft.Json.JsonProperty("btype")]
    public BlockIndex BlockType;

    [Newtonsoft.Json.JsonProperty("bhealth")]
    public double BlockBaseHealth;

    [Newtonsoft.Json.JsonProperty("bweight")]
    public int BlockBaseWeight;

    [Newtonsoft.Json.JsonProperty("bluck")]
    public float BlockBaseLuckWeight;

    /// <summary>
    /// Lowered by each hit, and set back to base health by UpdateStats or by the biome's cleanup.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public double BlockCurrentHealth;

    /// <summary>
    /// Filled in by the biome from the base weight and the luck weight.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int BlockCurrentWeight;

    [Newtonsoft.Json.JsonIgnore]
    public bool hasPlayerInteracted;

    [Newtonsoft.Json.JsonIgnore]
    public List<AudioClip> BlockDigAudio;

    [Newtonsoft.Json.JsonIgnore]
    public List<AudioClip> BlockBreakAudio;

    [Newtonsoft.Json.JsonIgnore]
    public List<Material> BlockBreakMaterial;

    [Newtonsoft.Json.JsonIgnore]
    public Mesh BlockMesh;

    [Newtonsoft.Json.JsonIgnore]
    public List<Material> BlockWallMaterial;

    [Newtonsoft.Json.JsonIgnore]
    public Material BlockWallMaterialBlacklist;

    [Newtonsoft.Json.JsonIgnore]
    public BlockBreakType BlockBreakType;

    [Newtonsoft.Json.JsonIgnore]
    public Material LastBlockWallSet;

    BlockScriptableObject blockToUse;


    [Newtonsoft.Json.JsonIgnore]
    public bool hasBlockLoadedResources = false;


    public Block()
    {
    }

    public void LoadBlockResource()
    {
        blockToUse = BlockLevelManager.Instance.GetBlockResource(BlockType);
        BlockDigAudio = blockToUse.BlockDigAudio;
        BlockBreakAudio = blockToUse.BlockBreakAudio;
        BlockBreakMaterial = blockToUse.BlockBreakMaterial;
        BlockMesh = blockToUse.BlockBreakMesh;
        BlockWallMaterial = blockToUse.BlockWallMaterial;

        BlockBreakType = blockToUse.BlockBreakType;
        BlockWallMaterialBlacklist = blockToUse.BlackListBlockMaterial;
    }

    public void UpdateStats()
    {
        // Resources are reloaded on every call, so this is also where a block picks up its type's
        // audio and materials.
        LoadBlockResource();
        BlockCurrentHealth = BlockBaseHealth;
    }
}
