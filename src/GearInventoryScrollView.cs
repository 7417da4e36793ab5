using UnityEngine;

/// <summary>
/// Scroll view of the gear inventory; its rows are the gear groups.
/// </summary>
public class GearInventoryScrollView : MonoBehaviour
{
    public enum GearGroup
    {
        Armor,
        Weapons,
        BiomeWasteland = (int)Biomes.Wasteland + 2,
        BiomeSky = (int)Biomes.Sky + 2,
        BiomeHerobrineLair = (int)Biomes.HerobrineLair + 2,
        Treasures,
        Companions,
        SeasonHalloween,
        SeasonHarvest,
        SeasonWinter,
        SeasonLucky,
        Legacy,
        RareKeys
    }
}
