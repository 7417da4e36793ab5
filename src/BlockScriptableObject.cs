using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block's art and sound asset: dig and break sounds, break particles, wall materials and
/// sparkle colours.
/// </summary>
public class BlockScriptableObject : ScriptableObject
{
    public List<AudioClip> BlockDigAudio;
    public List<AudioClip> BlockBreakAudio;
    public List<Material> BlockBreakMaterial;
    public Mesh BlockBreakMesh;
    public List<Material> BlockWallMaterial;
    public Material BlackListBlockMaterial;
    public BlockBreakType BlockBreakType;
    public Color[] SparkleColors;
}
