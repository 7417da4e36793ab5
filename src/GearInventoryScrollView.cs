/*
 * Declares the gear inventory scroll view component and its GearGroup enum, which names the view's
 * rows: two fixed gear groups, one group per biome, then the treasure, companion, seasonal, legacy
 * and rare-key groups.
 */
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
        /// <summary>
        /// Each biome group's value is its Biomes value plus 2, so subtracting 2 gives the biome
        /// back; the offset keeps biome groups off Armor (0) and Weapons (1) as long as no Biomes
        /// value is negative.
        /// </summary>
        BiomePlain = (int)Biomes.Plain + 2,
        BiomeDesert = (int)Biomes.Desert + 2,
        BiomeSnow = (int)Biomes.Snow + 2,
        BiomeCave = (int)Biomes.Cave + 2,
        BiomeNether = (int)Biomes.Nether + 2,
        BiomeMesa = (int)Biomes.Mesa + 2,
        BiomeJungle = (int)Biomes.Jungle + 2,
        BiomeOcean = (int)Biomes.Ocean + 2,
        BiomeMoon = (int)Biomes.Moon + 2,
        BiomeMars = (int)Biomes.Mars + 2,
        BiomeVolcano = (int)Biomes.Volcano + 2,
        BiomeTwilightForest = (int)Biomes.TwilightForest + 2,
        BiomeTheEnd = (int)Biomes.TheEnd + 2,
        BiomePond = (int)Biomes.Pond + 2,
        BiomeAliens = (int)Biomes.Aliens + 2,
        BiomeHaunted = (int)Biomes.Haunted + 2,
        BiomeRunicEntrance = (int)Biomes.RunicEntrance + 2,
        BiomeWasteland = (int)Biomes.Wasteland + 2,
        BiomeSky = (int)Biomes.Sky + 2,
        BiomeHerobrineLair = (int)Biomes.HerobrineLair + 2,
        /// <summary>
        /// Treasures and every group after it number on from BiomeHerobrineLair's value, so they
        /// shift whenever that biome's value changes.
        /// </summary>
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
