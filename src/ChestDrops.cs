/*
 * Rolls the contents of one chest. Each ChestDropData table, looked up by ChestSize in
 * ChestDropsBySize, holds counts, quantity ranges, chances and weights, and CalculateRolls uses it
 * to fill the JsonIgnore result fields: blocks and abilities with parallel quantity arrays,
 * artifacts, a pickaxe, a treasure, a companion or seasonal item, and a runic amount.
 * CalculateRolls must run first for each chest, because it stores size, clears the previous
 * results and rebuilds the per-biome block pools that every block generator reads. Apart from the
 * tutorial chest, it shuffles the DropType order and walks it, calling the matching roll method
 * and stopping early when a table caps the number of drops. For free chests, StatController stats
 * add to chances, counts and quantities, and several rolls also read or advance player state in
 * GameData, ChestMemory and the ability and pickaxe controllers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class ChestDrops
{
    /// <summary>
    /// Drop tiers compared against a table's DROP_TIER_MIN and DROP_TIER_MAX: PrunePickaxeDrops
    /// removes pickaxes outside that range, and rollAbility filters its weighted pool the same way.
    /// </summary>
    public const int DROP_TIER_NORMAL = 0;
    public const int DROP_TIER_RUNIC_PURCHASE = 1;
    public const int DROP_TIER_ENDER = 2;

    /// <summary>
    /// CalculateRolls builds its roll order from every value of this enum and shuffles it, so the
    /// order in which drop kinds are tried changes per chest; that order decides the result when a
    /// table caps the number of drops.
    /// </summary>
    public enum DropType
    {
        Block = 0,
        RareBlock = 1,
        PPSItem = 2,
        Pickaxe = 3,
        Treasure = 4,
        Ability = 5,
        Artifact = 6,
        Runic = 7,
        SpecificBlock = 8,
        SeasonalItem = 9,
        SeasonalSpecial = 10
    }

    /// <summary>
    /// Asks ChestController about the current size; rollPickAxe uses it to force a pickaxe when the
    /// player has unlocked no dropable pickaxe yet.
    /// </summary>
    public bool IsIAP
    {
        get
        {
            return ChestController.IsIAPChest(size);
        }
    }
    /// <summary>
    /// Only chests reported as free get the StatController bonuses on chances, counts and
    /// quantities, and only they step through the runic cycle in rollRunic.
    /// </summary>
    public bool IsFree
    {
        get
        {
            return ChestController.IsFreeChest(size); ;
        }
    }
    /// <summary>
    /// Counts drops for the RESTRICT_DROPS check in CalculateRolls: each result array counts by its
    /// length and each nullable single drop counts as one when set, while the two quantity arrays
    /// are not counted. Right after CalculateRolls resets the fields the count is 0; a chest
    /// holding 3 blocks and a pickaxe counts 4.
    /// </summary>
    public int numGenereatedItems
    {
        get
        {
            int itemCount = 0;
            itemCount += (generatedBlocks != null) ? generatedBlocks.Length : 0;
            itemCount += (generatedAbilities != null) ? generatedAbilities.Length : 0;
            itemCount += (genArtifacts != null) ? genArtifacts.Length : 0;
            itemCount += (genChestTreasure != null) ? 1 : 0;
            itemCount += (genPickaxe != null) ? 1 : 0;
            itemCount += (genSeasonalItem != null) ? 1 : 0;
            itemCount += (genPPScompanion != null) ? 1 : 0;
            itemCount += (runicDrop != null) ? 1 : 0;
            itemCount += (genSeasonalTreasure != null) ? 1 : 0;
            itemCount += (genSeasonalSpecial != null) ? 1 : 0;
            itemCount += (specificSeasonalGearDrops != null) ? specificSeasonalGearDrops.Length : 0;

            return itemCount;
        }
    }

    /// <summary>
    /// Results of the latest CalculateRolls call. JsonIgnore leaves them out of Newtonsoft
    /// serialization. size selects the table that every roll method reads.
    /// </summary>
    [JsonIgnore] public ChestSize size;
    /// <summary>
    /// generatedBlocks and blockQuantity are parallel: blockQuantity[i] is the amount of
    /// generatedBlocks[i], and ShuffleBlockArray swaps both together to keep them aligned.
    /// </summary>
    [JsonIgnore] public BlockIndex[] generatedBlocks;
    [JsonIgnore] public int[] blockQuantity;
    [JsonIgnore] public Struts.PPSCompanion? genPPScompanion;
    [JsonIgnore] public Struts.ChestTreasure? genChestTreasure;
    [JsonIgnore] public SeasonalItem? genSeasonalItem;
    [JsonIgnore] public SeasonalTreasure? genSeasonalTreasure;
    [JsonIgnore] public SeasonalSpecial? genSeasonalSpecial;
    [JsonIgnore] public Pickaxe? genPickaxe;
    [JsonIgnore] public ArtifactData[] genArtifacts;
    /// <summary>
    /// Parallel like the block arrays: abilityQuantity[i] is the amount for generatedAbilities[i],
    /// and the duplicate merge in rollAbility rebuilds both at the same length.
    /// </summary>
    [JsonIgnore] public AbilityType[] generatedAbilities;
    [JsonIgnore] public int[] abilityQuantity;
    /// <summary>
    /// Runic amount taken from the free-chest runic cycle; it stays null when the chest is not free
    /// or the current cycle entry is 0.
    /// </summary>
    [JsonIgnore] public int? runicDrop;
    [JsonIgnore] public ChestSeasonalGearDropData[] specificSeasonalGearDrops;

    [JsonIgnore] public bool isRepeatOpen;
    [JsonIgnore] public bool statsUpdated;

    /// <summary>
    /// Maps each ChestSize to its table. Every roll method indexes it with size, so a size missing
    /// here makes the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public Dictionary<ChestSize, ChestDropData> ChestDropsBySize;

    public ChestDrops()
    {
        // Field initializers run before this constructor body, so each table below already exists
        // when the map is filled. The map holds references: editing a table's fields later shows
        // through the map, but assigning a new object to one of those fields does not. The harvest
        // sizes map to the turkey tables.
        ChestDropsBySize = new Dictionary<ChestSize, ChestDropData>()
        {
            { ChestSize.tutorial, tutorial },
            { ChestSize.free, free },
            { ChestSize.iron, iron },
            { ChestSize.gold, gold },
            { ChestSize.silver, silver },
            { ChestSize.diamond, diamond },
            { ChestSize.supermagical, supermagical },
            { ChestSize.ender, ender },
            { ChestSize.gold_premium, goldPremium },
            { ChestSize.diamond_premium, diamondPremium },
            { ChestSize.supermagical_premium, supermagicalPremium },
            { ChestSize.ampcode, ampcode},
            { ChestSize.pumpkin_premium, pumpkinPremium },
            { ChestSize.pumpkin, pumpkin },
            { ChestSize.pumpkin_free, pumpkin_free},
            { ChestSize.harvest_free, turkey_free },
            { ChestSize.harvest_small, turkey },
            { ChestSize.harvest_premium, turkeyPremium },
        };
    }

    /// <summary>
    /// Chest-eligible blocks grouped by biome affinity, split into common and rare.
    /// UpdateBlockLists rebuilds them on each CalculateRolls, and the _From helpers hand out
    /// copies.
    /// </summary>
    Dictionary<Biomes, List<BlockIndex>> BiomeCommonBlockDict;
    Dictionary<Biomes, List<BlockIndex>> BiomeRareBlockDict;

    /// <summary>
    /// CalculateRolls sends this size down its own path, running only rollBlocks plus one fixed
    /// ability. With BLOCK_DROP_MIN and MAX both 3, no future counts and no rare rolls, rollBlocks
    /// places one rare block and fills the other two rolled slots with commons.
    /// </summary>
    public ChestDropData tutorial = new ChestDropData()
    {
        UNLOCK_DURATION = 15,

        BLOCK_DROP_MIN = 3,
        BLOCK_DROP_MAX = 3,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 0,
        BLOCK_FUTURE_RARE_NUM = 0,

        BLOCK_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 0,

        BLOCK_COMMON_MIN = 4,
        BLOCK_COMMON_MAX = 10,

        BLOCK_RARE_MIN = 2,
        BLOCK_RARE_MAX = 6,

        

        PPS_CHANCE = 0.00f,

        PICKAXE_CHANCE = 0f,

        ARTIFACT_ROLLS = 0,
        ARTIFACT_CHANCE = 0.00f,

        ABILITY_CHANCE = 0.0f,

        ABILITY_UI_CHANCE = UIDropChance.Mid,
    };//Tutorail

    /// <summary>
    /// UNLOCK_DURATION is in seconds, as the 3 hour note on 10800 shows. ABILITY_NUM_MIN 0 and MAX
    /// 1 give rollAbility a single roll at ABILITY_CHANCE, so the chest holds no ability or one.
    /// Both future block counts are 0, so rollBlocks skips its whole future stage, including
    /// BLOCK_FUTURE_COMMON_ROLL_NUM.
    /// </summary>
    public ChestDropData free = new ChestDropData()
    {
        UNLOCK_DURATION = 10800,//3 Hours
        
        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 3,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 0,
        BLOCK_FUTURE_RARE_NUM = 0,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 8,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 5,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 3,
        BLOCK_FUTURE_COMMON_MAX = 15,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 6,

        FUTURE_COMMON_CHANCE = 0.05,
        FUTURE_RARE_CHANCE = 0.025,
        REMAINING_RARE = 0.15,

        PPS_CHANCE = 0.05,

        PICKAXE_CHANCE = 0.005,

        ARTIFACT_ROLLS = 3,
        ARTIFACT_CHANCE = 0.10,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 0,
        ABILITY_NUM_MAX = 1,
        ABILITY_MIN = 1,
        ABILITY_MAX = 3,
        T1_ABILITY_WEIGHT = 500,
        T2_ABILITY_WEIGHT = 35,
        T3_ABILITY_WEIGHT = 5,
        T4_ABILITY_WEIGHT = 1,

        ABILITY_UI_CHANCE = UIDropChance.Low,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
        RUNIC_UI_CHANCE = UIDropChance.Low,
    };//Free

    /// <summary>
    /// 7200 seconds is two hours. With 2 blocks, rollBlocks puts a future rare in slot 0 and a
    /// future common in slot 1, and the two guaranteed rares find no slot left; with 5 blocks both
    /// rares fit, one extra rare roll at 0.03 follows, and the rest are commons.
    /// </summary>
    public ChestDropData iron = new ChestDropData()
    {
        UNLOCK_DURATION = 7200,
        
        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 5,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 1,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 0,

        BLOCK_COMMON_MIN = 15,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 9,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 11,
        BLOCK_FUTURE_COMMON_MAX = 16,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 5,

        FUTURE_COMMON_CHANCE = 0.10,
        FUTURE_RARE_CHANCE = 0.05,
        REMAINING_RARE = 0.03,

        PPS_CHANCE = 0.20,

        PICKAXE_CHANCE = 0.01,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.25f,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 1,
        ABILITY_NUM_MAX = 2,
        ABILITY_MIN = 1,
        ABILITY_MAX = 5,
        T1_ABILITY_WEIGHT = 400,
        T2_ABILITY_WEIGHT = 100,
        T3_ABILITY_WEIGHT = 20,
        T4_ABILITY_WEIGHT = 5,

        ABILITY_UI_CHANCE = UIDropChance.Mid,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
    };//Iron

    /// <summary>
    /// GenFutureBiome treats silver on its own: its first two future biomes weigh 0.5 each and each
    /// further biome scales the earlier weights by 0.6, so silver reaches farther ahead than other
    /// sizes, which use 0.9/0.1 and 0.9. Abilities come to 2 or 3, from a base of 2 and one roll at
    /// 0.5.
    /// </summary>
    public ChestDropData silver = new ChestDropData()
    {
        UNLOCK_DURATION = 18000,
        
        BLOCK_DROP_MIN = 3,
        BLOCK_DROP_MAX = 6,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 1,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 30,
        BLOCK_COMMON_MAX = 90,

        BLOCK_RARE_MIN = 12,
        BLOCK_RARE_MAX = 15,

        BLOCK_FUTURE_COMMON_MIN = 10,
        BLOCK_FUTURE_COMMON_MAX = 20,

        BLOCK_FUTURE_RARE_MIN = 5,
        BLOCK_FUTURE_RARE_MAX = 15,

        FUTURE_COMMON_CHANCE = 0.25,
        FUTURE_RARE_CHANCE = 0.10,
        REMAINING_RARE = 0.10,

        PPS_CHANCE = 0.33,

        PICKAXE_CHANCE = 0.015,

        ARTIFACT_MIN_NUM = 1,
        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.2,
        ARTIFACT_POWER_MIN = 2,
        ARTIFACT_POWER_MAX = 5,

        ABILITY_CHANCE = 0.5f,
        ABILITY_NUM_MIN = 2,
        ABILITY_NUM_MAX = 3,
        ABILITY_MIN = 3,
        ABILITY_MAX = 8,
        T1_ABILITY_WEIGHT = 300,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 15,

        ABILITY_UI_CHANCE = UIDropChance.Mid,
        ARTIFACT_UI_CHANCE = UIDropChance.Mid,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
    };//Silver

    /// <summary>
    /// The tier range from DROP_TIER_NORMAL to DROP_TIER_RUNIC_PURCHASE lets pickaxes and abilities
    /// of tiers 0 and 1 drop. ARTIFACT_MIN_NUM 1 plus two rolls at 0.3 gives 1 to 3 artifacts, and
    /// power comes from Random.Range(5, 9), an integer draw of 5 to 8.
    /// </summary>
    public ChestDropData gold = new ChestDropData()
    {
        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        UNLOCK_DURATION = 36000,
        
        BLOCK_DROP_MIN = 4,
        BLOCK_DROP_MAX = 7,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 1,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 80,
        BLOCK_COMMON_MAX = 300,

        BLOCK_RARE_MIN = 30,
        BLOCK_RARE_MAX = 60,

        BLOCK_FUTURE_COMMON_MIN = 60,
        BLOCK_FUTURE_COMMON_MAX = 220,

        BLOCK_FUTURE_RARE_MIN = 15,
        BLOCK_FUTURE_RARE_MAX = 40,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.10,

        PPS_CHANCE = 0.5f,

        PICKAXE_CHANCE = 0.02,

        ARTIFACT_MIN_NUM = 1,
        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.3,
        ARTIFACT_POWER_MIN = 5,
        ARTIFACT_POWER_MAX = 9,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 2,
        ABILITY_NUM_MAX = 4,
        ABILITY_MIN = 4,
        ABILITY_MAX = 12,
        T1_ABILITY_WEIGHT = 200,
        T2_ABILITY_WEIGHT =  50,
        T3_ABILITY_WEIGHT =  20,
        T4_ABILITY_WEIGHT =  10,

        ABILITY_UI_CHANCE = UIDropChance.Mid2,
        ARTIFACT_UI_CHANCE = UIDropChance.Mid,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
    };//Gold

    /// <summary>
    /// Abilities start at 3 and get three more rolls (6 minus 3) at chance 1f. Artifacts start at 2
    /// and three rolls at 0.3 can add up to 3 more, giving 2 to 5.
    /// </summary>
    public ChestDropData diamond = new ChestDropData()
    {
        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        UNLOCK_DURATION = 57600,
        
        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 2,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 120,
        BLOCK_COMMON_MAX = 450,

        BLOCK_RARE_MIN = 60,
        BLOCK_RARE_MAX = 100,

        BLOCK_FUTURE_COMMON_MIN = 90,
        BLOCK_FUTURE_COMMON_MAX = 330,

        BLOCK_FUTURE_RARE_MIN = 30,
        BLOCK_FUTURE_RARE_MAX = 70,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.10,

        PPS_CHANCE = 0.8,

        PICKAXE_CHANCE = 0.03,

        ARTIFACT_MIN_NUM = 2,
        ARTIFACT_ROLLS = 3,
        ARTIFACT_CHANCE = 0.3,
        ARTIFACT_POWER_MIN = 6,
        ARTIFACT_POWER_MAX = 12,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 3,
        ABILITY_NUM_MAX = 6,
        ABILITY_MIN = 6,
        ABILITY_MAX = 18,
        T1_ABILITY_WEIGHT = 150,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 20,

        ABILITY_UI_CHANCE = UIDropChance.Mid2,
        ARTIFACT_UI_CHANCE = UIDropChance.Mid2,
        PICKAXE_UI_CHANCE = UIDropChance.Mid,
    };//Diamond

    /// <summary>
    /// A 24 hour unlock (86400 seconds) with PPS_CHANCE 1.0f. With equal T1 and T2 ability weights
    /// of 100, each eligible common ability is as likely as each rare one, while epics weigh 60 and
    /// legendaries 40.
    /// </summary>
    public ChestDropData supermagical = new ChestDropData()
    {
        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        UNLOCK_DURATION = 86400,
        
        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 3,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 3,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 180,
        BLOCK_COMMON_MAX = 700,

        BLOCK_RARE_MIN = 90,
        BLOCK_RARE_MAX = 150,

        BLOCK_FUTURE_COMMON_MIN = 159,
        BLOCK_FUTURE_COMMON_MAX = 450,

        BLOCK_FUTURE_RARE_MIN = 45,
        BLOCK_FUTURE_RARE_MAX = 100,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.20,

        PPS_CHANCE = 1.0f,

        PICKAXE_CHANCE = 0.05,

        ARTIFACT_MIN_NUM = 2,
        ARTIFACT_ROLLS = 4,
        ARTIFACT_CHANCE = 0.35,
        ARTIFACT_POWER_MIN = 7,
        ARTIFACT_POWER_MAX = 16,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 4,
        ABILITY_NUM_MAX = 7,
        ABILITY_MIN = 8,
        ABILITY_MAX = 36,
        T1_ABILITY_WEIGHT = 100,
        T2_ABILITY_WEIGHT = 100,
        T3_ABILITY_WEIGHT = 60,
        T4_ABILITY_WEIGHT = 40,

        ABILITY_UI_CHANCE = UIDropChance.High,
        ARTIFACT_UI_CHANCE = UIDropChance.Mid2,
        PICKAXE_UI_CHANCE = UIDropChance.Mid,
    };//Supermagical

    /// <summary>
    /// RESTRICT_DROPS with MAX_DROPS 1 makes CalculateRolls stop after the first roll that produces
    /// anything, so the shuffled order decides which single kind drops. Both tiers are
    /// DROP_TIER_ENDER, limiting pickaxes and the weighted ability pool to that tier, and a T1
    /// weight of 0 keeps common abilities out of weighted picks. When the EnderChestsOpened record
    /// reads 1, the pickaxe roll is moved first and forced to chance 1.
    /// </summary>
    public ChestDropData ender = new ChestDropData()
    {
        RESTRICT_DROPS = true,
        MAX_DROPS = 1,
        
        DROP_TIER_MIN = DROP_TIER_ENDER,
        DROP_TIER_MAX = DROP_TIER_ENDER,

        UNLOCK_DURATION = 108000,

        BLOCK_DROP_MIN = 0,
        BLOCK_DROP_MAX = 0,

        ARTIFACT_ROLLS = 0,
        ARTIFACT_CHANCE = 0.0f,
        ARTIFACT_MIN_NUM = 0,
        ARTIFACT_POWER_MIN = 15,
        ARTIFACT_POWER_MAX = 25,

        ABILITY_CHANCE = 1.0f,
        ABILITY_NUM_MIN = 1,
        ABILITY_NUM_MAX = 1,
        ABILITY_MIN = 5,
        ABILITY_MAX = 15,
        T1_ABILITY_WEIGHT = 0,
        T2_ABILITY_WEIGHT = 50,
        T3_ABILITY_WEIGHT = 100,
        T4_ABILITY_WEIGHT = 100,

        PICKAXE_CHANCE = 1.0f,

        ABILITY_UI_CHANCE = UIDropChance.High,
        PICKAXE_UI_CHANCE = UIDropChance.High,
    }; // Ender

    /// <summary>
    /// No UNLOCK_DURATION or DROP_TIER fields are set here. With 3 blocks and no specific blocks,
    /// the two guaranteed future rares take slots 0 and 1, and slot 2 goes to a future rare if one
    /// of two 0.2 rolls succeeds and otherwise to the first guaranteed future common, leaving no
    /// room for rares.
    /// </summary>
    public ChestDropData goldPremium = new ChestDropData()
    {
        BLOCK_DROP_MIN = 3,
        BLOCK_DROP_MAX = 6,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 2,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 60,
        BLOCK_COMMON_MAX = 180,

        BLOCK_RARE_MIN = 24,
        BLOCK_RARE_MAX = 30,

        BLOCK_FUTURE_COMMON_MIN = 20,
        BLOCK_FUTURE_COMMON_MAX = 40,

        BLOCK_FUTURE_RARE_MIN = 10,
        BLOCK_FUTURE_RARE_MAX = 30,

        FUTURE_COMMON_CHANCE = 0.5,
        FUTURE_RARE_CHANCE = 0.2,
        REMAINING_RARE = 0.2,

        PPS_CHANCE = 1f,

        PICKAXE_CHANCE = 0.2,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.3,
        ARTIFACT_MIN_NUM = 1,
        ARTIFACT_POWER_MIN = 4,
        ARTIFACT_POWER_MAX = 9,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 2,
        ABILITY_NUM_MAX = 5,
        ABILITY_MIN = 6,
        ABILITY_MAX = 12,
        T1_ABILITY_WEIGHT = 300,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 15,

        ABILITY_UI_CHANCE = UIDropChance.High,
        ARTIFACT_UI_CHANCE = UIDropChance.Mid2,
        PICKAXE_UI_CHANCE = UIDropChance.Mid2,
    };//GoldPremium

    /// <summary>
    /// With 6 blocks, BLOCK_FUTURE_RARE_NUM 4 fills slots 0 to 3, and if the four rolls at 1.0
    /// succeed, slots 4 and 5 also become future rares, leaving nothing for future commons, rares
    /// or commons. Larger block counts leave room for the later stages.
    /// </summary>
    public ChestDropData diamondPremium = new ChestDropData()
    {
        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 4,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 4,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 240,
        BLOCK_COMMON_MAX = 900,

        BLOCK_RARE_MIN = 120,
        BLOCK_RARE_MAX = 200,

        BLOCK_FUTURE_COMMON_MIN = 90,
        BLOCK_FUTURE_COMMON_MAX = 330,

        BLOCK_FUTURE_RARE_MIN = 60,
        BLOCK_FUTURE_RARE_MAX = 140,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.2,

        PPS_CHANCE = 1f,

        PICKAXE_CHANCE = 0.5f,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.4,
        ARTIFACT_MIN_NUM = 2,
        ARTIFACT_POWER_MIN = 9,
        ARTIFACT_POWER_MAX = 12,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 3,
        ABILITY_NUM_MAX = 6,
        ABILITY_MIN = 10,
        ABILITY_MAX = 36,
        T1_ABILITY_WEIGHT = 150,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 20,

        ABILITY_UI_CHANCE = UIDropChance.Highest,
        ARTIFACT_UI_CHANCE = UIDropChance.High,
        PICKAXE_UI_CHANCE = UIDropChance.High,
    };//DiamondPremium

    /// <summary>
    /// Same block stage counts as supermagical with larger quantity ranges. ARTIFACT_MIN_NUM 3 plus
    /// two rolls at 0.6 gives 3 to 5 artifacts, and abilities start at 4 with four rolls at chance
    /// 1f.
    /// </summary>
    public ChestDropData supermagicalPremium = new ChestDropData()
    {
        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 3,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 3,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 360,
        BLOCK_COMMON_MAX = 1400,

        BLOCK_RARE_MIN = 180,
        BLOCK_RARE_MAX = 300,

        BLOCK_FUTURE_COMMON_MIN = 300,
        BLOCK_FUTURE_COMMON_MAX = 900,

        BLOCK_FUTURE_RARE_MIN = 90,
        BLOCK_FUTURE_RARE_MAX = 200,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.2,

        PPS_CHANCE = 1f,

        PICKAXE_CHANCE = 0.75f,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.6,
        ARTIFACT_MIN_NUM = 3,
        ARTIFACT_POWER_MIN = 13,
        ARTIFACT_POWER_MAX = 21,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 4,
        ABILITY_NUM_MAX = 8,
        ABILITY_MIN = 16,
        ABILITY_MAX = 56,
        T1_ABILITY_WEIGHT = 100,
        T2_ABILITY_WEIGHT = 100,
        T3_ABILITY_WEIGHT = 60,
        T4_ABILITY_WEIGHT = 40,

        ABILITY_UI_CHANCE = UIDropChance.Highest,
        ARTIFACT_UI_CHANCE = UIDropChance.Highest,
        PICKAXE_UI_CHANCE = UIDropChance.Highest,
    };//SupermagicalPremium

    /// <summary>
    /// Same numbers as the free table plus three specific blocks and SEASON 3, which
    /// PrunePickaxeDrops compares seasonal pickaxes against. One specific pick is made: weights 4,
    /// 4 and 2 total 10, rollBlocks draws 0 to 10, so draws 0-4 give blockIndex 109, 5-8 give 110
    /// and 9-10 give 111.
    /// </summary>
    public ChestDropData pumpkin_free = new ChestDropData()
    {
        SEASON = 3,
        SPECIFIC_BLOCK_DISPLAY_INDEX = 54,
        SPECIFIC_BLOCK_MIN = 1,
        SPECIFIC_BLOCK_MAX = 1,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 109, dropNumberMin = 2, dropNumberMax = 6, weight = 4 },
            new ChestBlockDrops() { blockIndex = 110, dropNumberMin = 2, dropNumberMax = 6, weight = 4},
            new ChestBlockDrops() { blockIndex = 111, dropNumberMin = 1, dropNumberMax = 2, weight = 2},
        },

        UNLOCK_DURATION = 10800,//3 Hours

        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 3,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 0,
        BLOCK_FUTURE_RARE_NUM = 0,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 8,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 5,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 3,
        BLOCK_FUTURE_COMMON_MAX = 15,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 6,

        FUTURE_COMMON_CHANCE = 0.05,
        FUTURE_RARE_CHANCE = 0.025,
        REMAINING_RARE = 0.15,

        PPS_CHANCE = 0.05,

        PICKAXE_CHANCE = 0.005,

        ARTIFACT_ROLLS = 3,
        ARTIFACT_CHANCE = 0.10,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 0,
        ABILITY_NUM_MAX = 1,
        ABILITY_MIN = 1,
        ABILITY_MAX = 3,
        T1_ABILITY_WEIGHT = 500,
        T2_ABILITY_WEIGHT = 35,
        T3_ABILITY_WEIGHT = 5,
        T4_ABILITY_WEIGHT = 1,

        ABILITY_UI_CHANCE = UIDropChance.Low,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
        RUNIC_UI_CHANCE = UIDropChance.Low,
    }; //pumpkinFree

    /// <summary>
    /// DROP_TIER_MAX is DROP_TIER_NORMAL, so only tier 0 pickaxes and abilities pass.
    /// UNLOCK_DURATION 3600 is one hour. A specific block's quantity comes from its own entry, e.g.
    /// Random.Range(2, 6) for 109, an integer from 2 to 5, replacing the amount GenBlockQuantities
    /// gave that slot.
    /// </summary>
    public ChestDropData pumpkin = new ChestDropData()
    {
        SEASON = 3,
        SPECIFIC_BLOCK_DISPLAY_INDEX = 54,
        SPECIFIC_BLOCK_MIN = 1,
        SPECIFIC_BLOCK_MAX = 1,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 109, dropNumberMin = 2, dropNumberMax = 6, weight = 4 },
            new ChestBlockDrops() { blockIndex = 110, dropNumberMin = 2, dropNumberMax = 6, weight = 4},
            new ChestBlockDrops() { blockIndex = 111, dropNumberMin = 1, dropNumberMax = 2, weight = 2},
        },

        DROP_TIER_MAX = DROP_TIER_NORMAL,

        UNLOCK_DURATION = 3600,

        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 5,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 1,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 0,

        BLOCK_COMMON_MIN = 15,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 9,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 11,
        BLOCK_FUTURE_COMMON_MAX = 16,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 5,

        FUTURE_COMMON_CHANCE = 0.10,
        FUTURE_RARE_CHANCE = 0.05,
        REMAINING_RARE = 0.03,

        PPS_CHANCE = 0.20,

        PICKAXE_CHANCE = 0.01,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.25f,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 1,
        ABILITY_NUM_MAX = 2,
        ABILITY_MIN = 1,
        ABILITY_MAX = 5,
        T1_ABILITY_WEIGHT = 400,
        T2_ABILITY_WEIGHT = 100,
        T3_ABILITY_WEIGHT = 20,
        T4_ABILITY_WEIGHT = 5,

        ABILITY_UI_CHANCE = UIDropChance.Mid,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
    };//pumpkin

    /// <summary>
    /// Two specific picks per chest; both can land on the same entry, and the HashSet step in
    /// rollBlocks then collapses them into one block, shortening the array by one.
    /// </summary>
    public ChestDropData pumpkinPremium = new ChestDropData()
    {
        SEASON = 3,
        SPECIFIC_BLOCK_DISPLAY_INDEX = 54,
        SPECIFIC_BLOCK_MIN = 2,
        SPECIFIC_BLOCK_MAX = 2,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 109, dropNumberMin = 25, dropNumberMax = 30, weight = 4 },
            new ChestBlockDrops() { blockIndex = 110, dropNumberMin = 25, dropNumberMax = 30, weight = 4},
            new ChestBlockDrops() { blockIndex = 111, dropNumberMin = 10, dropNumberMax = 15, weight = 2},
        },

        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 4,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 4,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 240,
        BLOCK_COMMON_MAX = 900,

        BLOCK_RARE_MIN = 120,
        BLOCK_RARE_MAX = 200,

        BLOCK_FUTURE_COMMON_MIN = 90,
        BLOCK_FUTURE_COMMON_MAX = 330,

        BLOCK_FUTURE_RARE_MIN = 60,
        BLOCK_FUTURE_RARE_MAX = 140,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.2,

        PPS_CHANCE = 1f,

        PICKAXE_CHANCE = 0.5f,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.4,
        ARTIFACT_MIN_NUM = 2,
        ARTIFACT_POWER_MIN = 9,
        ARTIFACT_POWER_MAX = 12,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 3,
        ABILITY_NUM_MAX = 6,
        ABILITY_MIN = 10,
        ABILITY_MAX = 36,
        T1_ABILITY_WEIGHT = 150,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 20,

        ABILITY_UI_CHANCE = UIDropChance.High,
        ARTIFACT_UI_CHANCE = UIDropChance.High,
        PICKAXE_UI_CHANCE = UIDropChance.High,
    };//pumpkinPremium

    /// <summary>
    /// Adds seasonal gear: SEASONAL_GEAR_MIN 0 and MAX 1 make rollSeasonalItems draw 0 or 1 drops,
    /// each half the time. Gear weights 5, 5 and 5 total 15 and the draw runs 0 to 15, so
    /// CookedTurkey wins on 0-5, Turkey on 6-10 and Pumpkin on 11-15. The seven specific entries
    /// weigh 85 in all, and two picks are made.
    /// </summary>
    public ChestDropData turkey_free = new ChestDropData()
    {
        SEASON = 1,

        SEASONAL_GEAR_MIN = 0,
        SEASONAL_GEAR_MAX = 1,
        SEASONAL_GEAR_DATA = new ChestSeasonalGearDropData[]
        {
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.CookedTurkey, weight = 5, minDrop = 1, maxDrop = 1},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Turkey, weight = 5, minDrop = 1, maxDrop = 3},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Pumpkin, weight = 5, minDrop = 1, maxDrop = 3},
        },

        SPECIFIC_BLOCK_DISPLAY_INDEX = 112,
        SPECIFIC_BLOCK_MIN = 2,
        SPECIFIC_BLOCK_MAX = 2,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 115, dropNumberMin = 1, dropNumberMax = 3, weight = 15 },
            new ChestBlockDrops() { blockIndex = 112, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 113, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 114, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 117, dropNumberMin = 5, dropNumberMax = 10, weight = 15 },
            new ChestBlockDrops() { blockIndex = 116, dropNumberMin = 5, dropNumberMax = 10, weight = 15 },
            new ChestBlockDrops() { blockIndex = 125, dropNumberMin = 5, dropNumberMax = 10, weight = 10 },
        },

        UNLOCK_DURATION = 10800,//3 Hours

        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 3,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 0,
        BLOCK_FUTURE_RARE_NUM = 0,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 8,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 5,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 3,
        BLOCK_FUTURE_COMMON_MAX = 15,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 6,

        FUTURE_COMMON_CHANCE = 0.05,
        FUTURE_RARE_CHANCE = 0.025,
        REMAINING_RARE = 0.15,

        PPS_CHANCE = 0.05,

        PICKAXE_CHANCE = 0.005,

        ARTIFACT_ROLLS = 3,
        ARTIFACT_CHANCE = 0.10,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 0,
        ABILITY_NUM_MAX = 1,
        ABILITY_MIN = 1,
        ABILITY_MAX = 3,
        T1_ABILITY_WEIGHT = 500,
        T2_ABILITY_WEIGHT = 35,
        T3_ABILITY_WEIGHT = 5,
        T4_ABILITY_WEIGHT = 1,

        ABILITY_UI_CHANCE = UIDropChance.Low,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low,
        RUNIC_UI_CHANCE = UIDropChance.Low,
        SPECIFIC_UI_CHANCE = UIDropChance.Mid,
        SEASONAL_UI_CHANCE = UIDropChance.Low
    }; //turkeyFree

    /// <summary>
    /// The same gear and specific tables as turkey_free, on top of block, artifact and ability
    /// numbers equal to the iron table, with DROP_TIER_MAX capped at DROP_TIER_NORMAL.
    /// </summary>
    public ChestDropData turkey = new ChestDropData()
    {
        SEASON = 1,

        SEASONAL_GEAR_MIN = 0,
        SEASONAL_GEAR_MAX = 1,
        SEASONAL_GEAR_DATA = new ChestSeasonalGearDropData[]
        {
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.CookedTurkey, weight = 5, minDrop = 1, maxDrop = 1},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Turkey, weight = 5, minDrop = 1, maxDrop = 3},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Pumpkin, weight = 5, minDrop = 1, maxDrop = 3},
        },

        SPECIFIC_BLOCK_DISPLAY_INDEX = 112,
        SPECIFIC_BLOCK_MIN = 2,
        SPECIFIC_BLOCK_MAX = 2,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 115, dropNumberMin = 1, dropNumberMax = 3, weight = 15 },
            new ChestBlockDrops() { blockIndex = 112, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 113, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 114, dropNumberMin = 3, dropNumberMax = 5, weight = 10 },
            new ChestBlockDrops() { blockIndex = 117, dropNumberMin = 5, dropNumberMax = 10, weight = 15 },
            new ChestBlockDrops() { blockIndex = 116, dropNumberMin = 5, dropNumberMax = 10, weight = 15 },
            new ChestBlockDrops() { blockIndex = 125, dropNumberMin = 5, dropNumberMax = 10, weight = 10 },
        },

        DROP_TIER_MAX = DROP_TIER_NORMAL,

        UNLOCK_DURATION = 3600,

        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 5,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 1,
        BLOCK_FUTURE_RARE_NUM = 1,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 0,

        BLOCK_COMMON_MIN = 15,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 9,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 11,
        BLOCK_FUTURE_COMMON_MAX = 16,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 5,

        FUTURE_COMMON_CHANCE = 0.10,
        FUTURE_RARE_CHANCE = 0.05,
        REMAINING_RARE = 0.03,

        PPS_CHANCE = 0.20,

        PICKAXE_CHANCE = 0.01,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.25f,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.1,
        ABILITY_NUM_MIN = 1,
        ABILITY_NUM_MAX = 2,
        ABILITY_MIN = 1,
        ABILITY_MAX = 5,
        T1_ABILITY_WEIGHT = 400,
        T2_ABILITY_WEIGHT = 100,
        T3_ABILITY_WEIGHT = 20,
        T4_ABILITY_WEIGHT = 5,

        ABILITY_UI_CHANCE = UIDropChance.Mid,
        ARTIFACT_UI_CHANCE = UIDropChance.Low,
        PICKAXE_UI_CHANCE = UIDropChance.Low, 
        SPECIFIC_UI_CHANCE = UIDropChance.Mid2,
        SEASONAL_UI_CHANCE = UIDropChance.Mid
    };//turkey

    /// <summary>
    /// Larger gear amounts and five to eight specific picks from seven entries; at eight picks a
    /// repeat is certain, and the HashSet step in rollBlocks merges it.
    /// </summary>
    public ChestDropData turkeyPremium = new ChestDropData()
    {
        SEASON = 1,

        SEASONAL_GEAR_MIN = 0,
        SEASONAL_GEAR_MAX = 1,
        SEASONAL_GEAR_DATA = new ChestSeasonalGearDropData[]
        {
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.CookedTurkey, weight = 5, minDrop = 1, maxDrop = 1},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Turkey, weight = 5, minDrop = 4, maxDrop = 12},
            new ChestSeasonalGearDropData() { isItem = true, itemEnum = SeasonalItem.Pumpkin, weight = 5, minDrop = 4, maxDrop = 12},
        },

        SPECIFIC_BLOCK_DISPLAY_INDEX = 112,
        SPECIFIC_BLOCK_MIN = 5,
        SPECIFIC_BLOCK_MAX = 8,
        SPECIFIC_BLOCK_DATA = new ChestBlockDrops[]
        {
            new ChestBlockDrops() { blockIndex = 115, dropNumberMin = 4, dropNumberMax = 12, weight = 15 },
            new ChestBlockDrops() { blockIndex = 112, dropNumberMin = 5, dropNumberMax = 15, weight = 10 },
            new ChestBlockDrops() { blockIndex = 113, dropNumberMin = 5, dropNumberMax = 15, weight = 10 },
            new ChestBlockDrops() { blockIndex = 114, dropNumberMin = 5, dropNumberMax = 15, weight = 10 },
            new ChestBlockDrops() { blockIndex = 117, dropNumberMin = 15, dropNumberMax = 30, weight = 15 },
            new ChestBlockDrops() { blockIndex = 116, dropNumberMin = 15, dropNumberMax = 30, weight = 15 },
            new ChestBlockDrops() { blockIndex = 125, dropNumberMin = 15, dropNumberMax = 30, weight = 10 },
        },

        DROP_TIER_MIN = DROP_TIER_NORMAL,
        DROP_TIER_MAX = DROP_TIER_RUNIC_PURCHASE,

        BLOCK_DROP_MIN = 6,
        BLOCK_DROP_MAX = 9,

        BLOCK_RARE_NUM = 2,
        BLOCK_FUTURE_COMMON_NUM = 2,
        BLOCK_FUTURE_RARE_NUM = 4,

        BLOCK_RARE_ROLL_NUM = 2,
        BLOCK_FUTURE_RARE_ROLL_NUM = 4,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 2,

        BLOCK_COMMON_MIN = 240,
        BLOCK_COMMON_MAX = 900,

        BLOCK_RARE_MIN = 120,
        BLOCK_RARE_MAX = 200,

        BLOCK_FUTURE_COMMON_MIN = 90,
        BLOCK_FUTURE_COMMON_MAX = 330,

        BLOCK_FUTURE_RARE_MIN = 60,
        BLOCK_FUTURE_RARE_MAX = 140,

        FUTURE_COMMON_CHANCE = 1.0,
        FUTURE_RARE_CHANCE = 1.0,
        REMAINING_RARE = 0.2,

        PPS_CHANCE = 1f,

        PICKAXE_CHANCE = 0.5f,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.4,
        ARTIFACT_MIN_NUM = 2,
        ARTIFACT_POWER_MIN = 9,
        ARTIFACT_POWER_MAX = 12,

        ABILITY_CHANCE = 1f,
        ABILITY_NUM_MIN = 3,
        ABILITY_NUM_MAX = 6,
        ABILITY_MIN = 10,
        ABILITY_MAX = 36,
        T1_ABILITY_WEIGHT = 150,
        T2_ABILITY_WEIGHT = 75,
        T3_ABILITY_WEIGHT = 30,
        T4_ABILITY_WEIGHT = 20,

        ABILITY_UI_CHANCE = UIDropChance.High,
        ARTIFACT_UI_CHANCE = UIDropChance.High,
        PICKAXE_UI_CHANCE = UIDropChance.High,
        SPECIFIC_UI_CHANCE = UIDropChance.Highest,
        SEASONAL_UI_CHANCE = UIDropChance.Highest
    };//turkeyPremium

    /// <summary>
    /// Like the free table but with PICKAXE_CHANCE 0.001, two artifact rolls at 0.20 and an ability
    /// chance of 0.2; no UI chance or unlock fields are set.
    /// </summary>
    public ChestDropData ampcode = new ChestDropData()
    {
        BLOCK_DROP_MIN = 2,
        BLOCK_DROP_MAX = 3,

        BLOCK_RARE_NUM = 1,
        BLOCK_FUTURE_COMMON_NUM = 0,
        BLOCK_FUTURE_RARE_NUM = 0,

        BLOCK_RARE_ROLL_NUM = 1,
        BLOCK_FUTURE_RARE_ROLL_NUM = 0,
        BLOCK_FUTURE_COMMON_ROLL_NUM = 1,

        BLOCK_COMMON_MIN = 8,
        BLOCK_COMMON_MAX = 25,

        BLOCK_RARE_MIN = 5,
        BLOCK_RARE_MAX = 12,

        BLOCK_FUTURE_COMMON_MIN = 3,
        BLOCK_FUTURE_COMMON_MAX = 15,

        BLOCK_FUTURE_RARE_MIN = 2,
        BLOCK_FUTURE_RARE_MAX = 6,

        FUTURE_COMMON_CHANCE = 0.05,
        FUTURE_RARE_CHANCE = 0.025,
        REMAINING_RARE = 0.15,

        PPS_CHANCE = 0.05,

        PICKAXE_CHANCE = 0.001,

        ARTIFACT_ROLLS = 2,
        ARTIFACT_CHANCE = 0.20,
        ARTIFACT_POWER_MIN = 1,
        ARTIFACT_POWER_MAX = 3,

        ABILITY_CHANCE = 0.2,
        ABILITY_NUM_MIN = 0,
        ABILITY_NUM_MAX = 1,
        ABILITY_MIN = 1,
        ABILITY_MAX = 3,
        T1_ABILITY_WEIGHT = 500,
        T2_ABILITY_WEIGHT = 35,
        T3_ABILITY_WEIGHT = 5,
        T4_ABILITY_WEIGHT = 1,
    };//AmpCode

    /// <summary>
    /// Entry point for rolling one chest; every other roll method depends on the size and block
    /// pools set up here. Results replace any from the previous call.
    /// </summary>
    public void CalculateRolls(ChestSize cSize)
    {
        // size must be set before anything else, since IsFree, IsIAP and every roll helper look up
        // ChestDropsBySize[size].
        size = cSize;
        // Singles go back to null and arrays to empty rather than null, so numGenereatedItems
        // starts at 0 and drop kinds that never roll read as empty.
        genPPScompanion = null;
        genChestTreasure = null;
        genSeasonalItem = null;
        genSeasonalTreasure = null;
        genSeasonalSpecial = null;
        genPickaxe = null;
        runicDrop = null;
        abilityQuantity = new int[0];
        generatedAbilities = new AbilityType[0];
        genArtifacts = new ArtifactData[0];
        generatedBlocks = new BlockIndex[0];
        blockQuantity = new int[0];
        specificSeasonalGearDrops = new ChestSeasonalGearDropData[0];

        // Rebuilt per chest so chest eligibility and block seasons are read fresh from
        // BlockLevelManager and GameData.ACTIVE_SEASON.
        UpdateBlockLists();
        ChestDropData data = ChestDropsBySize[size];

        // The tutorial chest rolls only blocks and returns before the shuffle, so none of the
        // other rolls or the drop cap apply to it.
        if (size == ChestSize.tutorial)
        {
            rollBlocks();
            // If Drill is unlocked the fixed ability is PotionOfStrength; otherwise the one slot
            // keeps default(AbilityType), the enum value 0.
            if (AbilityController.AbilityCollection[AbilityType.Drill].IsUnlocked())
            {
                generatedAbilities = new AbilityType[] { AbilityType.PotionOfStrength };
            }
            else
            {
                generatedAbilities = new AbilityType[1];
            }
            // One unit for the single ability slot, keeping both ability arrays the same length.
            abilityQuantity = new int[] { 1 };
            return;
        }

        // Fisher-Yates shuffle: remaining counts down from the last position, and Random.Range(0,
        // remaining + 1) can pick any index up to and including it, since Unity's integer
        // Random.Range excludes its upper bound. With 11 types that is 10 swaps.
        List<DropType> dropOrder = System.Enum.GetValues(typeof(DropType)).Cast<DropType>().ToList();
        int remaining = dropOrder.Count;
        while (remaining > 1)
        {
            remaining--;
            int swapIndex = Random.Range(0, remaining + 1);
            DropType temp = dropOrder[swapIndex];
            dropOrder[swapIndex] = dropOrder[remaining];
            dropOrder[remaining] = temp;
        }

        // Under ender's MAX_DROPS of 1, putting the pickaxe first while rollPickAxe forces chance
        // 1 for the same record value makes a pickaxe the one drop, provided one survives pruning;
        // otherwise the loop moves on.
        if (size == ChestSize.ender && RecordsController.GetIntRecord(Record.EnderChestsOpened) == 1)
        {
            dropOrder.Remove(DropType.Pickaxe);
            dropOrder.Insert(0, DropType.Pickaxe);
        }

        // numGenereatedItems is checked before each roll, so one roll that yields several items
        // (blocks, abilities, artifacts) can carry the count past MAX_DROPS; the cap only stops
        // the rolls after it.
        for (int i = 0; i < dropOrder.Count; i++)
        {
            if (data.RESTRICT_DROPS && numGenereatedItems >= data.MAX_DROPS)
                break;

            switch (dropOrder[i])
            {
                case DropType.Ability:
                    rollAbility();
                    break;
                case DropType.Artifact:
                    rollArtifact();
                    break;
                case DropType.Block:
                    rollBlocks();
                    break;
                case DropType.Pickaxe:
                    rollPickAxe();
                    break;
                case DropType.PPSItem:
                    rollPPSItem();
                    break;
                case DropType.Runic:
                    rollRunic();
                    break;
                case DropType.Treasure:
                    rollTreasure();
                    break;
                case DropType.SeasonalItem:
                    rollSeasonalItems();
                    break;
                case DropType.SeasonalSpecial:
                    rollSeasonalSpecial();
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces both biome dictionaries with fresh ones. Every Biomes value gets an empty list
    /// first, so later lookups by biome find a key even for a biome with no chest blocks.
    /// </summary>
    private void UpdateBlockLists()
    {
        BiomeCommonBlockDict = new Dictionary<Biomes, List<BlockIndex>>();
        BiomeRareBlockDict = new Dictionary<Biomes, List<BlockIndex>>();

        foreach (Biomes biome in System.Enum.GetValues(typeof(Biomes)))
        {
            BiomeCommonBlockDict.Add(biome, new List<BlockIndex>());
            BiomeRareBlockDict.Add(biome, new List<BlockIndex>());
        }

        foreach (BlockIndex block in BlockLevelManager.BlockDataDict.Keys)
        {
            if (!BlockLevelManager.BlockDataDict[block].DropsInChest)
                continue;

            // Seasonal blocks join the pools only while their Season matches
            // GameData.ACTIVE_SEASON; non-seasonal blocks always pass this check.
            if (BlockLevelManager.BlockDataDict[block].IsSeasonal && GameData.ACTIVE_SEASON != BlockLevelManager.BlockDataDict[block].Season)
                continue;

            // Each kept block goes into exactly one list, keyed by its BiomeAffinity, so the _UpTo
            // helpers see it only once.
            if (BlockLevelManager.BlockDataDict[block].isRareBlock)
                BiomeRareBlockDict[BlockLevelManager.BlockDataDict[block].BiomeAffinity].Add(block);
            else
                BiomeCommonBlockDict[BlockLevelManager.BlockDataDict[block].BiomeAffinity].Add(block);
        }
    }

    /// <summary>
    /// Produces at most one of genPPScompanion or genSeasonalItem.
    /// </summary>
    private void rollPPSItem()
    {
        ChestDropData data = ChestDropsBySize[size];
        // For free chests the ChestCompanionFind stat is read as a percentage: 0.05 plus a stat of
        // 10 gives 0.15.
        double chance = data.PPS_CHANCE;
        if (IsFree)
            chance += StatController.CalculatedStats[Stat.ChestCompanionFind] / 100f;

        if (!ResourceManager.RollForChance(chance))
            return;

        // The cast further down treats companions as numbered 0 to companionCount - 1.
        int companionCount = Struts.GetEnumValues(typeof(Struts.PPSCompanion)).Count;
        // A copy of the available list, so the removals below leave the shared SeasonalGear list
        // unchanged.
        List<SeasonalItem> seasonalItems = new List<SeasonalItem>(SeasonalGear.SeasonalItem_availableList);
        if (seasonalItems.Count > 0)
        {
            // Unstackable seasonal items at a level above 0 are already owned and leave the pool;
            // chest-blacklisted items are removed next.
            foreach (SeasonalItem item in SeasonalGear.SeasonalItem_unstackables)
            {
                if (GameData.seasonalItemLevels[(int)item] > 0)
                    seasonalItems.Remove(item);
            }
            foreach (SeasonalItem item in SeasonalGear.SeasonalItem_ChestBlacklist)
            {
                if (seasonalItems.Contains(item))
                    seasonalItems.Remove(item);
            }
        }

        // A 0.2 roll picks a seasonal item outright; otherwise companions and seasonal items share
        // one uniform draw.
        if (seasonalItems.Count > 0 && ResourceManager.RollForChance(0.2))
        {
            genSeasonalItem = seasonalItems[Random.Range(0, seasonalItems.Count)];
        }
        else
        {
            // Draws below companionCount are companions and the rest index the seasonal list: with
            // 5 companions and 3 seasonal items, total is 8 and a draw of 6 gives
            // seasonalItems[1].
            int total = companionCount + seasonalItems.Count;
            int roll = Random.Range(0, total);
            if (roll >= companionCount)
                genSeasonalItem = seasonalItems[roll - companionCount];
            else
                genPPScompanion = (Struts.PPSCompanion)roll;
        }
    }

    /// <summary>
    /// Yields at most one of genChestTreasure or genSeasonalTreasure, chosen only from treasures
    /// the player does not own yet.
    /// </summary>
    private void rollTreasure()
    {
        ChestDropData data = ChestDropsBySize[size];
        // UPGRADE_CHANCE, plus the ChestUpgradeFind percentage for free chests, gates the whole
        // roll and is reused below.
        double chance = data.UPGRADE_CHANCE;
        if (IsFree)
            chance += StatController.CalculatedStats[Stat.ChestUpgradeFind] / 100f;

        if (!ResourceManager.RollForChance(chance))
            return;

        // Treasure values double as indices into GameData.chestTreasures, so Remove(i) takes out
        // the treasure owned at index i.
        List<int> treasures = Struts.GetEnumValues(typeof(Struts.ChestTreasure));
        for (int i = 0; i < GameData.chestTreasures.Length; i++)
        {
            if (GameData.chestTreasures[i])
                treasures.Remove(i);
        }

        // A second roll at the same chance, when it succeeds, takes every rare treasure out of the
        // pool; rares stay possible only when this roll fails.
        if (ResourceManager.RollForChance(chance))
        {
            foreach (Struts.ChestTreasure rare in Struts.ChestTreasureRares)
            {
                if (treasures.Contains((int)rare))
                    treasures.Remove((int)rare);
            }
        }

        // A copy of the available seasonal treasures, pruned of chest-blacklisted and already
        // owned entries; ownership is read from GameData.seasonalTreasures by enum value.
        List<SeasonalTreasure> seasonalTreasures = new List<SeasonalTreasure>(SeasonalGear.SeasonalTreasure_availableList);
        if (seasonalTreasures.Count > 0)
        {
            foreach (SeasonalTreasure treasure in SeasonalGear.SeasonalTreasure_ChestBlacklist)
            {
                if (seasonalTreasures.Contains(treasure))
                    seasonalTreasures.Remove(treasure);
            }
            for (int i = 0; i < GameData.seasonalTreasures.Length; i++)
            {
                if (seasonalTreasures.Contains((SeasonalTreasure)i) && GameData.seasonalTreasures[i])
                    seasonalTreasures.Remove((SeasonalTreasure)i);
            }
        }

        // One uniform draw across both pools: with 4 chest treasures and 2 seasonal ones, a draw
        // of 5 gives seasonalTreasures[1]. If both pools are empty nothing drops.
        int total = treasures.Count + seasonalTreasures.Count;
        if (total > 0)
        {
            int roll = Random.Range(0, total);
            if (roll >= treasures.Count)
                genSeasonalTreasure = seasonalTreasures[roll - treasures.Count];
            else
                genChestTreasure = (Struts.ChestTreasure)treasures[roll];
        }
    }

    /// <summary>
    /// Sets genPickaxe to at most one dropable pickaxe that passes PrunePickaxeDrops.
    /// </summary>
    private void rollPickAxe()
    {
        ChestDropData data = ChestDropsBySize[size];
        // Base chance plus the ChestPickaxeFind percentage for free chests.
        double chance = data.PICKAXE_CHANCE;
        if (IsFree)
            chance += StatController.CalculatedStats[Stat.ChestPickaxeFind] / 100f;

        // Chance becomes 1 for an IAP chest when no dropable pickaxe is unlocked, and for an ender
        // chest while EnderChestsOpened reads 1.
        if ((IsIAP && !PickaxeController.HasUnlockedADropablePickaxe()) ||
            (size == ChestSize.ender && RecordsController.GetIntRecord(Record.EnderChestsOpened) == 1))
        {
            chance = 1d;
        }
        else if (chance > 0d && ChestMemory.instance.PickaxePityHitForChest(size))
        {
            // Reached only when the chest already has a chance above 0 and was not forced, so
            // ChestMemory's pity check is asked only then; a hit raises the chance to 1.
            chance = 1d;
        }

        // The chance roll needs only a non-empty dropable list; pruning comes after a success, so
        // a successful roll can still produce nothing if pruning empties the list.
        List<Pickaxe> pickaxes = PickaxeController.GetDropables();
        if (pickaxes != null && pickaxes.Count > 0)
        {
            if (ResourceManager.RollForChance(chance))
            {
                PrunePickaxeDrops(ref pickaxes);
                if (pickaxes != null && pickaxes.Count > 0)
                {
                    genPickaxe = pickaxes[Random.Range(0, pickaxes.Count)];
                    // A first pick of Fire or Yogg triggers one redraw from the same list, which
                    // can land on either again. With 10 pickaxes including both, Fire ends with
                    // 0.2 × 0.1 = 2% and each other pickaxe with 0.1 + 0.2 × 0.1 = 12%.
                    if (genPickaxe == Pickaxe.Fire || genPickaxe == Pickaxe.Yogg)
                    {
                        genPickaxe = pickaxes[Random.Range(0, pickaxes.Count)];
                    }
                }
            }
        }
        else if (pickaxes != null && pickaxes.Count == 0)
        {
            // An empty dropable list decrements the chest's pickaxe memory in ChestMemory; a null
            // list does nothing.
            ChestMemory.instance.DecrementPickaxeMemForChest(size);
        }
    }

    /// <summary>
    /// Removes from pList every pickaxe this chest cannot give.
    /// </summary>
    private void PrunePickaxeDrops(ref List<Pickaxe> pList)
    {
        ChestDropData data = ChestDropsBySize[size];
        // topBiome ends as the highest unlocked biome index, or 0 if none is unlocked; unlocked
        // flags [true, true, false, true] give 3.
        int topBiome = 0;
        for (int i = 0; i < GameData.biomesUnlocked.Length; i++)
        {
            if (GameData.biomesUnlocked[i])
                topBiome = i;
        }

        // Marks go into a HashSet so a pickaxe failing several checks is removed once, and removal
        // waits until after the foreach, since changing a List while enumerating it throws.
        HashSet<Pickaxe> toRemove = new HashSet<Pickaxe>();
        foreach (Pickaxe pickaxe in pList)
        {
            if ((int)PickaxeController.GetBiomeAffinity(pickaxe) > topBiome)
                toRemove.Add(pickaxe);
            // Seasonal pickaxes must match the chest table's SEASON, not the active season: a
            // pumpkin table with SEASON 3 keeps only season-3 seasonal pickaxes.
            if (PickaxeController.isSeasonal(pickaxe) && data.SEASON != (int)PickaxeController.GetSeason(pickaxe))
                toRemove.Add(pickaxe);
            // Drop tier must lie within DROP_TIER_MIN..DROP_TIER_MAX inclusive; pumpkin and
            // turkey, with DROP_TIER_MAX at DROP_TIER_NORMAL, lose every higher-tier pickaxe.
            if (PickaxeController.GetDropTier(pickaxe) > data.DROP_TIER_MAX || PickaxeController.GetDropTier(pickaxe) < data.DROP_TIER_MIN)
                toRemove.Add(pickaxe);
            if (PickaxeController.GetIsComingSoon(pickaxe))
                toRemove.Add(pickaxe);
        }

        foreach (Pickaxe pickaxe in toRemove)
            pList.Remove(pickaxe);
    }

    /// <summary>
    /// Fills the block array in a fixed order: specific seasonal blocks, future rare, future
    /// common, guaranteed rare, rolled rare, then common for the remaining slots. Each stage stops
    /// at the array's end. Specific blocks take up the first index slots, on top of the rolled
    /// block count.
    /// </summary>
    private void rollBlocks()
    {
        ChestDropData data = ChestDropsBySize[size];
        // Inclusive draw: iron's 2 and 5 become Random.Range(2, 6), giving 2 to 5. Free chests add
        // the truncated ChestNumOfBlockDrops stat, so 2.7 adds 2, but only when at least one block
        // was rolled.
        int numBlocks = Random.Range(data.BLOCK_DROP_MIN, data.BLOCK_DROP_MAX + 1);
        if (numBlocks > 0 && IsFree)
        {
            int bonusBlocks = (int)StatController.CalculatedStats[Stat.ChestNumOfBlockDrops];
            if (bonusBlocks > 0)
                numBlocks += bonusBlocks;
        }

        // Specific count, also inclusive; the arrays hold rolled plus specific slots.
        int numSpecific = Random.Range(data.SPECIFIC_BLOCK_MIN, data.SPECIFIC_BLOCK_MAX + 1);
        generatedBlocks = new BlockIndex[numBlocks + numSpecific];
        blockQuantity = new int[numBlocks + numSpecific];
        // Specific blocks come on top of the rolled count, so the stages below fill the array to
        // its end.
        numBlocks += numSpecific;

        int index = 0;
        int limit = numBlocks;
        // Future stages run only when a guaranteed future count is set; a table with both counts
        // at 0 also skips its future roll counts.
        bool hasFutureBlocks = data.BLOCK_FUTURE_COMMON_NUM > 0 || data.BLOCK_FUTURE_RARE_NUM > 0;

        // Specific picks fill slots from 0 upward, and nothing stops the same entry being picked
        // twice.
        if (data.SPECIFIC_BLOCK_DATA.Length > 0)
        {
            int totalWeight = 0;
            for (int i = 0; i < data.SPECIFIC_BLOCK_DATA.Length; i++)
                totalWeight += data.SPECIFIC_BLOCK_DATA[i].weight;

            for (int i = 0; i < numSpecific; i++)
            {
                int cumulative = 0;
                // Draws 0..totalWeight inclusive and takes the first entry whose running weight
                // reaches the draw. Pumpkin weights 4, 4, 2 give totals 4, 8, 10: draws 0-4 pick
                // the first entry, 5-8 the second and 9-10 the third, so 5, 4 and 2 chances out of
                // 11.
                int roll = Random.Range(0, totalWeight + 1);
                for (int j = 0; j < data.SPECIFIC_BLOCK_DATA.Length; j++)
                {
                    cumulative += data.SPECIFIC_BLOCK_DATA[j].weight;
                    if (cumulative >= roll)
                    {
                        generatedBlocks[index] = (BlockIndex)data.SPECIFIC_BLOCK_DATA[j].blockIndex;
                        index++;
                        break;
                    }
                }
            }
        }

        if (hasFutureBlocks)
        {
            // This limit counts from slot 0, not from index, so specific blocks already placed use
            // up the guaranteed future-rare quota: with 2 specific blocks and
            // BLOCK_FUTURE_RARE_NUM 4, only slots 2 and 3 get guaranteed future rares.
            limit = Mathf.Min(numBlocks, data.BLOCK_FUTURE_RARE_NUM);
            for (int i = index; i < limit; i++)
            {
                generatedBlocks[index] = GenFutureRareBlock();
                index++;
            }
            // Each extra future-rare roll lands only while slots remain.
            for (int i = 0; i < data.BLOCK_FUTURE_RARE_ROLL_NUM; i++)
            {
                if (index < numBlocks && ResourceManager.RollForChance(data.FUTURE_RARE_CHANCE))
                {
                    generatedBlocks[index] = GenFutureRareBlock();
                    index++;
                }
            }

            // Unlike the future-rare limit, the future-common count is added to the current index.
            limit = Mathf.Min(index + data.BLOCK_FUTURE_COMMON_NUM, numBlocks);
            for (int i = index; i < limit; i++)
            {
                generatedBlocks[i] = GenFutureCommonBlock();
                index++;
            }
            for (int i = 0; i < data.BLOCK_FUTURE_COMMON_ROLL_NUM; i++)
            {
                if (index < numBlocks && ResourceManager.RollForChance(data.FUTURE_COMMON_CHANCE))
                {
                    generatedBlocks[index] = GenFutureCommonBlock();
                    index++;
                }
            }
        }

        // Free chests with the ChestRareGuarantee skill get one more guaranteed rare, still cut
        // off at the array's end.
        int guaranteedRare = (IsFree && SkillController.IsSkillUnlocked(SkillType.ChestRareGuarantee)) ? 1 : 0;
        limit = Mathf.Min(index + data.BLOCK_RARE_NUM + guaranteedRare, numBlocks);
        for (int i = index; i < limit; i++)
        {
            generatedBlocks[index] = GenRareBlock();
            index++;
        }

        // Chance for each extra rare roll; free chests add the ChestRareBlockFind percentage.
        double rareChance = data.REMAINING_RARE;
        if (IsFree)
            rareChance += StatController.CalculatedStats[Stat.ChestRareBlockFind] / 100f;

        for (int i = 0; i < data.BLOCK_RARE_ROLL_NUM; i++)
        {
            if (index < numBlocks && ResourceManager.RollForChance(rareChance))
            {
                generatedBlocks[index] = GenRareBlock();
                index++;
            }
        }

        // Commons fill every slot left after the rare rolls.
        for (int i = index; i < numBlocks; i++)
        {
            generatedBlocks[i] = GenCommonBlock();
        }

        // The Gen helpers skip blocks already in the array, but fallbacks and specific picks can
        // still repeat one. The HashSet collapses repeats, so generatedBlocks may end shorter
        // while blockQuantity keeps its length; entries past the new length are never written and
        // stay 0.
        generatedBlocks = new HashSet<BlockIndex>(generatedBlocks).ToArray();
        // Gives every block a quantity by category; the loop below then overwrites the slots
        // holding specific blocks.
        GenBlockQuantities();

        // Checks only the first numSpecific slots, where the specific picks were placed; the
        // bounds check covers an array that shrank below numSpecific. A slot whose block matches
        // no SPECIFIC_BLOCK_DATA entry keeps its general quantity.
        for (int i = 0; i < numSpecific; i++)
        {
            if (i >= 0 && i < generatedBlocks.Length)
            {
                int blockId = (int)generatedBlocks[i];
                for (int j = 0; j < data.SPECIFIC_BLOCK_DATA.Length; j++)
                {
                    ChestBlockDrops drop = data.SPECIFIC_BLOCK_DATA[j];
                    if (blockId == drop.blockIndex)
                    {
                        // Integer Random.Range excludes dropNumberMax: an entry of 2 to 6 yields 2
                        // to 5.
                        blockQuantity[i] = Random.Range(drop.dropNumberMin, drop.dropNumberMax);
                        break;
                    }
                }
            }
        }

        // Runs after all quantities are set and moves blocks and quantities together, so specific
        // and guaranteed blocks no longer sit at the front.
        ShuffleBlockArray();
        // Hands the final block list to the chest particle system.
        psChest.Instance.SetBlockParticleSystems(generatedBlocks);
    }

    /// <summary>
    /// Quantity ranges depend on whether a block's biome lies beyond the player's top biome and
    /// whether the block is rare.
    /// </summary>
    private void GenBlockQuantities()
    {
        ChestDropData data = ChestDropsBySize[size];
        for (int i = 0; i < generatedBlocks.Length; i++)
        {
            int min, max;
            // Future is judged per block from its BiomeAffinity, so a future pick that fell back
            // to GenCommonBlock gets a normal range.
            bool isFuture = (int)BlockLevelManager.BlockDataDict[generatedBlocks[i]].BiomeAffinity > GameData.TopBiomeIndex();
            if (isFuture)
            {
                if (BlockLevelManager.IsBlockRare(generatedBlocks[i]))
                {
                    min = data.BLOCK_FUTURE_RARE_MIN;
                    max = data.BLOCK_FUTURE_RARE_MAX;
                }
                else
                {
                    min = data.BLOCK_FUTURE_COMMON_MIN;
                    max = data.BLOCK_FUTURE_COMMON_MAX;
                }
            }
            else if (BlockLevelManager.IsBlockRare(generatedBlocks[i]))
            {
                min = data.BLOCK_RARE_MIN;
                max = data.BLOCK_RARE_MAX;
            }
            else
            {
                min = data.BLOCK_COMMON_MIN;
                max = data.BLOCK_COMMON_MAX;
            }

            float multiplier = 1f;
            if (IsFree)
                multiplier = 1f + StatController.CalculatedStats[Stat.ChestBlockQuantities] / 100f;

            // The range excludes max and the product is floored: Random.Range(30, 60) gives 30 to
            // 59, and with a ChestBlockQuantities stat of 25 a draw of 45 becomes floor(45 × 1.25)
            // = 56.
            blockQuantity[i] = Mathf.FloorToInt(Random.Range(min, max) * multiplier);
        }
    }

    /// <summary>
    /// Forward Fisher-Yates over generatedBlocks using ResourceManager.rand; swapIndex lies in
    /// i..Length-1, e.g. Length 5, i = 1 and NextDouble 0.6 give 1 + (int)(0.6 × 4) = 3.
    /// </summary>
    private void ShuffleBlockArray()
    {
        for (int i = 0; i < generatedBlocks.Length; i++)
        {
            int swapIndex = i + (int)(ResourceManager.rand.NextDouble() * (generatedBlocks.Length - i));
            if (swapIndex != i)
            {
                BlockIndex tempBlock = generatedBlocks[swapIndex];
                generatedBlocks[swapIndex] = generatedBlocks[i];
                generatedBlocks[i] = tempBlock;

                // Quantities swap in step so blockQuantity[i] stays paired with
                // generatedBlocks[i].
                int tempQuantity = blockQuantity[swapIndex];
                blockQuantity[swapIndex] = blockQuantity[i];
                blockQuantity[i] = tempQuantity;
            }
        }
    }

    /// <summary>
    /// Strips from a candidate list every block already placed in generatedBlocks, so the Gen
    /// helpers avoid repeats; List.Remove takes out only the first match.
    /// </summary>
    private void RemoveIneligibleBlocks(ref List<BlockIndex> bList)
    {
        for (int i = 0; i < generatedBlocks.Length; i++)
        {
            if (bList.Contains(generatedBlocks[i]))
                bList.Remove(generatedBlocks[i]);
        }
    }

    /// <summary>
    /// Picks uniformly among rare blocks from Plain through the start biome that are not yet in the
    /// array, stepping the start biome down while that pool is empty, and falls back to a common
    /// block.
    /// </summary>
    private BlockIndex GenRareBlock(int? forcedBiomeIndex = null)
    {
        // forcedBiomeIndex lets GenFutureRareBlock start above the player's top biome.
        int startBiome = forcedBiomeIndex.HasValue ? forcedBiomeIndex.Value : GameData.TopBiomeIndex();
        for (int biome = startBiome; biome >= 0; biome--)
        {
            List<BlockIndex> blocks = RareBlocks_UpTo((Biomes)biome);
            RemoveIneligibleBlocks(ref blocks);
            if (blocks.Count > 0)
                return blocks[Random.Range(0, blocks.Count)];
        }
        return GenCommonBlock();
    }

    /// <summary>
    /// Chooses one biome and draws from that biome's commons only, unlike the cumulative pool in
    /// GenRareBlock.
    /// </summary>
    private BlockIndex GenCommonBlock()
    {
        int biome;
        double topBiomeChance = 0.8;
        // 80% of draws use the top biome. Otherwise a top biome of 0 or 1 gives biome 0, and from
        // 2 up the pick is Random.Range(0, top - 1), which excludes its bound: a top of 4 gives 0
        // to 2.
        if (ResourceManager.RollForChance(topBiomeChance))
            biome = GameData.TopBiomeIndex();
        else if (GameData.TopBiomeIndex() < 2)
            biome = 0;
        else
            biome = Random.Range(0, GameData.TopBiomeIndex() - 1);

        // Up to three biomes are tried, stepping down one each time, or up from biome 0; starting
        // at 1 tries 1, 0, then 1 again. If all are empty or used, Dirt is returned.
        for (int attempt = 0; attempt < 3; attempt++)
        {
            List<BlockIndex> blocks = CommonBlocks_From((Biomes)biome);
            RemoveIneligibleBlocks(ref blocks);
            if (blocks.Count > 0)
                return blocks[Random.Range(0, blocks.Count)];

            if (biome > 0)
                biome--;
            else
                biome++;
        }
        return BlockIndex.Dirt;
    }

    /// <summary>
    /// Picks a biome above the player's top unlocked one, weighted toward the nearest.
    /// </summary>
    private Biomes GenFutureBiome(ChestSize chestSize)
    {
        Biomes result;
        // Counts the biomes above the top one, taking GameData.biomesUnlocked.Length as the number
        // of biomes.
        int futureBiomes = GameData.biomesUnlocked.Length - 1 - GameData.TopBiomeIndex();
        // With one future biome or none, the result is the last biome, which is then top+1 or the
        // top biome itself.
        if (futureBiomes > 1)
        {
            List<double> weights = new List<double>();
            if (chestSize == ChestSize.silver)
            {
                weights.Add(0.5);
                weights.Add(0.5);
            }
            else
            {
                weights.Add(0.9);
                weights.Add(0.1);
            }

            // The first two future biomes already have weights; each further biome scales all
            // earlier weights by factor and appends 1 - factor, so the weights keep summing to 1.
            // For a non-silver chest with 3 future biomes, [0.9, 0.1] becomes [0.81, 0.09, 0.1].
            futureBiomes -= 2;
            while (futureBiomes > 0)
            {
                futureBiomes--;
                double factor = chestSize == ChestSize.silver ? 0.6 : 0.9;
                List<double> scaled = new List<double>();
                foreach (double weight in weights)
                    scaled.Add(weight * factor);
                scaled.Add(1d - factor);
                weights = scaled;
            }

            // Sorted descending, weights are matched to biomes by size rather than by the order
            // they were added: [0.81, 0.09, 0.1] becomes [0.81, 0.1, 0.09] for top+1, top+2 and
            // top+3.
            weights.Sort();
            weights.Reverse();

            double roll = ResourceManager.rand.NextDouble();
            int picked = -1;
            // Only the first Count - 1 weights are tested; a roll past their sum leaves picked at
            // -1 and selects the last biome. With [0.81, 0.1, 0.09], a roll of 0.85 gives top+2
            // and 0.95 gives the last biome.
            for (int i = 0; i < weights.Count - 1; i++)
            {
                double cumulative = weights[0];
                for (int j = 1; j <= i; j++)
                    cumulative += weights[j];

                if (roll < cumulative)
                {
                    picked = i;
                    break;
                }
            }

            if (picked < 0)
                result = (Biomes)(GameData.biomesUnlocked.Length - 1);
            else
                result = (Biomes)(GameData.TopBiomeIndex() + 1 + picked);
        }
        else
        {
            result = (Biomes)(GameData.biomesUnlocked.Length - 1);
        }
        return result;
    }

    /// <summary>
    /// Future biomes at index 2 or below draw from all rares up to Biomes.Cave plus Iron; higher
    /// ones go to GenRareBlock starting at that biome, which steps down into lower biomes if the
    /// pool runs dry.
    /// </summary>
    private BlockIndex GenFutureRareBlock()
    {
        Biomes biome = GenFutureBiome(size);
        if ((int)biome <= 2)
        {
            List<BlockIndex> blocks = RareBlocks_UpTo(Biomes.Cave);
            blocks.Add(BlockIndex.Iron);
            RemoveIneligibleBlocks(ref blocks);
            if (blocks.Count > 0)
                return blocks[Random.Range(0, blocks.Count)];
            return GenCommonBlock();
        }
        return GenRareBlock((int)biome);
    }

    /// <summary>
    /// Draws only from the chosen future biome's commons and falls back to GenCommonBlock when none
    /// are left.
    /// </summary>
    private BlockIndex GenFutureCommonBlock()
    {
        Biomes biome = GenFutureBiome(size);
        List<BlockIndex> blocks = CommonBlocks_From(biome);
        RemoveIneligibleBlocks(ref blocks);
        if (blocks.Count == 0)
            return GenCommonBlock();
        return blocks[Random.Range(0, blocks.Count)];
    }

    /// <summary>
    /// Returns a copy, so callers can remove entries without changing the shared pool.
    /// </summary>
    private List<BlockIndex> CommonBlocks_From(Biomes biome)
    {
        return new List<BlockIndex>(BiomeCommonBlockDict[biome]);
    }

    private List<BlockIndex> RareBlocks_From(Biomes biome)
    {
        return new List<BlockIndex>(BiomeRareBlockDict[biome]);
    }

    private List<BlockIndex> CommonBlocks_UpTo(Biomes biome)
    {
        List<BlockIndex> blocks = CommonBlocks_From(Biomes.Plain);
        for (int i = 1; i <= (int)biome; i++)
            blocks.AddRange(CommonBlocks_From((Biomes)i));
        return blocks;
    }

    /// <summary>
    /// Concatenates the rare pools of Plain and every biome numbered 1 through the given one;
    /// GenRareBlock and GenFutureRareBlock draw from it.
    /// </summary>
    private List<BlockIndex> RareBlocks_UpTo(Biomes biome)
    {
        List<BlockIndex> blocks = RareBlocks_From(Biomes.Plain);
        for (int i = 1; i <= (int)biome; i++)
            blocks.AddRange(RareBlocks_From((Biomes)i));
        return blocks;
    }

    /// <summary>
    /// Static access for callers outside a chest roll: rebuilds the block pools on the shared
    /// GameBalance ChestDef instance, replacing its dictionaries, then returns a fresh list.
    /// </summary>
    public static List<BlockIndex> RareBlocks_UpToBiome(Biomes biome)
    {
        ChestDrops chestDef = GameBalance.gameBalance.ChestDef;
        chestDef.UpdateBlockLists();
        return chestDef.RareBlocks_UpTo(biome);
    }

    /// <summary>
    /// Fills specificSeasonalGearDrops with up to numDrops distinct entries from the table's
    /// weighted gear list.
    /// </summary>
    private void rollSeasonalItems()
    {
        ChestDropData data = ChestDropsBySize[size];
        // Inclusive count; turkey tables with 0 and 1 get no gear half the time.
        int numDrops = Random.Range(data.SEASONAL_GEAR_MIN, data.SEASONAL_GEAR_MAX + 1);
        if (numDrops <= 0 || data.SEASONAL_GEAR_DATA.Length == 0)
            return;

        List<ChestSeasonalGearDropData> drops = new List<ChestSeasonalGearDropData>();
        int totalWeight = 0;
        for (int i = 0; i < data.SEASONAL_GEAR_DATA.Length; i++)
            totalWeight += data.SEASONAL_GEAR_DATA[i].weight;

        for (int i = 0; i < numDrops; i++)
        {
            // Draws 0..totalWeight inclusive and takes the first entry whose running weight
            // reaches the draw.
            int roll = Random.Range(0, totalWeight + 1);
            int cumulative = 0;
            for (int j = 0; j < data.SEASONAL_GEAR_DATA.Length; j++)
            {
                ChestSeasonalGearDropData gear = data.SEASONAL_GEAR_DATA[j];
                cumulative += gear.weight;
                // An entry already chosen, or a treasure the player owns, is passed over; since
                // the running total only grows, the next eligible entry is taken instead, and if
                // none remains this pass adds nothing.
                if (roll <= cumulative && !drops.Contains(gear))
                {
                    if (gear.isItem || !GameData.seasonalTreasures[(int)gear.treasureEnum])
                    {
                        // The amount is rolled before the entry is stored.
                        gear.RollDropAmount();
                        drops.Add(gear);
                        break;
                    }
                }
            }
        }

        specificSeasonalGearDrops = drops.ToArray();
    }

    /// <summary>
    /// At most one special, the one named by SEASONAL_SPECIAL_INDEX; a chance of 0 skips the roll.
    /// </summary>
    private void rollSeasonalSpecial()
    {
        ChestDropData data = ChestDropsBySize[size];
        if (data.SEASONAL_SPECIAL_CHANCE > 0d && ResourceManager.RollForChance(data.SEASONAL_SPECIAL_CHANCE))
            genSeasonalSpecial = (SeasonalSpecial)data.SEASONAL_SPECIAL_INDEX;
    }

    /// <summary>
    /// No artifacts drop once the player holds 100 or more.
    /// </summary>
    private void rollArtifact()
    {
        if (ArtifactController.instance.GetAllArtifacts().Count >= 100)
            return;

        ChestDropData data = ChestDropsBySize[size];
        double chance = data.ARTIFACT_CHANCE;
        if (IsFree)
            chance += StatController.CalculatedStats[Stat.ChestArtifactFind] / 100f;

        // Count is the table's base plus one per successful roll: diamond's 2 plus three rolls at
        // 0.3 gives 2 to 5.
        int numArtifacts = data.ARTIFACT_MIN_NUM;
        for (int i = 0; i < data.ARTIFACT_ROLLS; i++)
        {
            if (ResourceManager.RollForChance(chance))
                numArtifacts++;
        }

        genArtifacts = new ArtifactData[numArtifacts];
        for (int i = 0; i < numArtifacts; i++)
        {
            // Power is at least 1 and excludes ARTIFACT_POWER_MAX, so gold's 5 and 9 give 5 to 8;
            // ArtifactController creates each artifact from it.
            int minPower = Mathf.Max(data.ARTIFACT_POWER_MIN, 1);
            int power = Random.Range(minPower, data.ARTIFACT_POWER_MAX);
            genArtifacts[i] = ArtifactController.instance.GenerateNewArtifact(power);
        }
    }

    /// <summary>
    /// Free chests step through GameBalance.FreeRunicCycle one entry per roll, with the position
    /// kept in GameData so it carries across chests.
    /// </summary>
    private void rollRunic()
    {
        if (!IsFree)
            return;

        // Wraps the index first in case it is already past the end of the cycle.
        if (GameData.FreeChestRunicCycleIndex >= GameBalance.gameBalance.FreeRunicCycle.Length)
            GameData.FreeChestRunicCycleIndex = 0;

        // Entries of 0 give no runic but still advance the cycle: with [0, 0, 5], the third free
        // chest in each round gets 5.
        if (GameBalance.gameBalance.FreeRunicCycle[GameData.FreeChestRunicCycleIndex] > 0)
            runicDrop = GameBalance.gameBalance.FreeRunicCycle[GameData.FreeChestRunicCycleIndex];

        GameData.FreeChestRunicCycleIndex++;
        if (GameData.FreeChestRunicCycleIndex >= GameBalance.gameBalance.FreeRunicCycle.Length)
            GameData.FreeChestRunicCycleIndex = 0;
    }

    /// <summary>
    /// Builds generatedAbilities and abilityQuantity from weighted draws over the eligible pool,
    /// merges repeats, then writes the tier guarantees.
    /// </summary>
    private void rollAbility()
    {
        ChestDropData data = ChestDropsBySize[size];
        double chance = data.ABILITY_CHANCE;
        if (IsFree)
            chance += StatController.CalculatedStats[Stat.ChestAbilityFind] / 100f;

        // Base count plus one per successful roll: silver's 2 and 3 at chance 0.5 gives 2 or 3.
        int numRolls = data.ABILITY_NUM_MAX - data.ABILITY_NUM_MIN;
        int numAbilities = data.ABILITY_NUM_MIN;
        for (int i = 0; i < numRolls; i++)
        {
            if (ResourceManager.RollForChance(chance))
                numAbilities++;
        }

        // Guaranteed tier drops get their own slots in the arrays.
        int numGuaranteed = data.T1_ABILITY_DROP_GUARANTEE + data.T2_ABILITY_DROP_GUARENTEE + data.T3_ABILITY_DROP_GUARENTEE + data.T4_ABILITY_DROP_GUARENTEE;
        if (numAbilities + numGuaranteed > 0)
        {
            generatedAbilities = new AbilityType[numAbilities + numGuaranteed];
            abilityQuantity = new int[numAbilities + numGuaranteed];

            // Eligible abilities are those not at max level whose dropTier lies within the table's
            // range.
            List<KeyValuePair<AbilityType, Ability>> eligible = AbilityController.AbilityCollection
                .Where(kvp => !AbilityController.AbilityCollection[kvp.Key].IsMaxLevel())
                .ToList();
            eligible = eligible
                .Where(kvp => AbilityController.AbilityCollection[kvp.Key].dropTier >= data.DROP_TIER_MIN
                              && !(AbilityController.AbilityCollection[kvp.Key].dropTier > data.DROP_TIER_MAX))
                .ToList();

            // Total weight of the pool, used as the exclusive upper bound of each draw.
            int totalWeight = GetAggregateWeightForAbilityList(eligible);
            // With no eligible ability both arrays become empty, and the bounds check in
            // AssignAbilityToGeneratedArray then skips the tier writes further down.
            if (eligible.Count <= 0)
            {
                abilityQuantity = new int[0];
                generatedAbilities = new AbilityType[0];
            }
            else
            {
                bool hasDuplicates = false;
                for (int i = 0; i < generatedAbilities.Length; i++)
                {
                    if (eligible.Count > 0)
                    {
                        int roll = Random.Range(0, totalWeight);
                        AbilityType ability = GetWeightedAbilityRoll(eligible, roll);
                        // Checked before assigning, against the slots filled so far; unfilled
                        // slots still hold default(AbilityType), so drawing that value also sets
                        // the flag.
                        if (System.Array.IndexOf(generatedAbilities, ability) != -1)
                            hasDuplicates = true;
                        AssignAbilityToGeneratedArray(ability, i);
                    }
                }

                if (hasDuplicates)
                {
                    // Sums the quantities of repeated abilities: [A 5, B 3, A 4] becomes A 9 and B
                    // 3, leaving shorter arrays.
                    Dictionary<AbilityType, int> merged = new Dictionary<AbilityType, int>();
                    for (int i = 0; i < generatedAbilities.Length; i++)
                    {
                        AbilityType ability = generatedAbilities[i];
                        int quantity = abilityQuantity[i];
                        if (merged.ContainsKey(ability))
                            merged[ability] = merged[ability] + quantity;
                        else
                            merged.Add(ability, quantity);
                    }

                    generatedAbilities = new AbilityType[merged.Count];
                    abilityQuantity = new int[merged.Count];
                    int index = 0;
                    foreach (KeyValuePair<AbilityType, int> entry in merged)
                    {
                        generatedAbilities[index] = entry.Key;
                        abilityQuantity[index] = entry.Value;
                        index++;
                    }
                }
            }
        }

        // Guaranteed picks are written from slot numAbilities + 1 onward, replacing what the
        // weighted loop put there, and each call hands its end position to the next through the
        // out parameter. Writes past the end, for example after the merge shortened the arrays,
        // are skipped.
        int abilityIndex = numAbilities + 1;
        RollForAbilityTier(0, data.T1_ABILITY_DROP_GUARANTEE, out abilityIndex, abilityIndex);
        RollForAbilityTier(1, data.T2_ABILITY_DROP_GUARENTEE, out abilityIndex, abilityIndex);
        RollForAbilityTier(2, data.T3_ABILITY_DROP_GUARENTEE, out abilityIndex, abilityIndex);
        RollForAbilityTier(3, data.T4_ABILITY_DROP_GUARENTEE, out abilityIndex, abilityIndex);
    }

    /// <summary>
    /// Writes numberRolls picks from one tier into consecutive slots from startIndex and returns
    /// the next slot in indexOffset: start 4 with 2 rolls fills slots 4 and 5 and returns 6.
    /// </summary>
    private void RollForAbilityTier(int tier, int numberRolls, out int indexOffset, int startIndex)
    {
        indexOffset = startIndex;
        for (int i = 0; i < numberRolls; i++)
        {
            // The tier pool does not filter by the table's drop tiers, and it is rebuilt for every
            // roll.
            List<KeyValuePair<AbilityType, Ability>> abilities = GetAbilitiesForTier(tier);
            AssignAbilityToGeneratedArray(RollForList(abilities), indexOffset);
            indexOffset++;
        }
    }

    private void AssignAbilityToGeneratedArray(AbilityType p_type, int index)
    {
        if (index >= 0 && index < generatedAbilities.Length)
        {
            ChestDropData data = ChestDropsBySize[size];
            generatedAbilities[index] = p_type;
            // Quantity is inclusive: gold's 4 and 12 give 4 to 12.
            abilityQuantity[index] = Random.Range(data.ABILITY_MIN, data.ABILITY_MAX + 1);
        }
    }

    /// <summary>
    /// Abilities not at max level whose Rarity, as an integer, equals p_tier.
    /// </summary>
    private List<KeyValuePair<AbilityType, Ability>> GetAbilitiesForTier(int p_tier)
    {
        List<KeyValuePair<AbilityType, Ability>> abilities = AbilityController.AbilityCollection
            .Where(kvp => !AbilityController.AbilityCollection[kvp.Key].IsMaxLevel())
            .ToList();
        abilities = abilities.Where(kvp => (int)kvp.Value.Rarity == p_tier).ToList();
        return abilities;
    }

    /// <summary>
    /// Draws 0..total-1 and maps the draw through the cumulative weights.
    /// </summary>
    private AbilityType RollForList(List<KeyValuePair<AbilityType, Ability>> p_list)
    {
        int totalWeight = GetAggregateWeightForAbilityList(p_list);
        int roll = Random.Range(0, totalWeight);
        return GetWeightedAbilityRoll(p_list, roll);
    }

    /// <summary>
    /// Sums the per-rarity weights from the table; rarities outside the four cases weigh 0. With
    /// free chest weights, three commons and one rare give 3 × 500 + 35 = 1535.
    /// </summary>
    private int GetAggregateWeightForAbilityList(List<KeyValuePair<AbilityType, Ability>> p_list)
    {
        int total = 0;
        ChestDropData data = ChestDropsBySize[size];
        for (int i = 0; i < p_list.Count; i++)
        {
            int weight = 0;
            switch (p_list[i].Value.Rarity)
            {
                case Rarity.Common:
                    weight = data.T1_ABILITY_WEIGHT;
                    break;
                case Rarity.Rare:
                    weight = data.T2_ABILITY_WEIGHT;
                    break;
                case Rarity.Epic:
                    weight = data.T3_ABILITY_WEIGHT;
                    break;
                case Rarity.Legendary:
                    weight = data.T4_ABILITY_WEIGHT;
                    break;
            }
            total += weight;
        }
        return total;
    }

    /// <summary>
    /// Walks running totals and returns the first entry whose total exceeds the draw. For weights
    /// 500, 500, 35, 500 the totals are 500, 1000, 1035, 1535, so a draw of 1020 picks the third.
    /// Zero-weight entries are never picked, and a draw at or past the total returns
    /// CritChancePotion.
    /// </summary>
    private AbilityType GetWeightedAbilityRoll(List<KeyValuePair<AbilityType, Ability>> p_list, int p_roll)
    {
        int cumulative = 0;
        ChestDropData data = ChestDropsBySize[size];
        for (int i = 0; i < p_list.Count; i++)
        {
            int weight = 0;
            switch (p_list[i].Value.Rarity)
            {
                case Rarity.Common:
                    weight = data.T1_ABILITY_WEIGHT;
                    break;
                case Rarity.Rare:
                    weight = data.T2_ABILITY_WEIGHT;
                    break;
                case Rarity.Epic:
                    weight = data.T3_ABILITY_WEIGHT;
                    break;
                case Rarity.Legendary:
                    weight = data.T4_ABILITY_WEIGHT;
                    break;
            }
            cumulative += weight;
            if (p_roll < cumulative)
                return p_list[i].Key;
        }
        return AbilityType.CritChancePotion;
    }
}
