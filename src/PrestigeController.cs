/*
 * Tracks the prestige level as shared static state and decides when it may rise. CanPrestige walks
 * a fixed sequence of requirements and reports the first unmet one as a localization key.
 * ExecutePrestige raises the level, resets game data through GameData, checks achievements and
 * then raises PrestigeEvent. BlockArrayReset rebuilds the block inventory, keeping counts only for
 * blocks that survive a prestige. SetupPrestige sets the level directly, with no checks and no
 * event.
 */
using System;
using System.Collections.Generic;
using Fentetix;
using UnityEngine;


public static class PrestigeController
{
    // Static data
    public static readonly int MaxLevel = 999;
    public static readonly int EnderPearlsPerPrestige = 3;

    // Volatile data
    public static int Level { get; private set; } = 0;


    // Interactions
    public static event Action PrestigeEvent;

    public static void SetupPrestige(int pLevel)
    {
        Level = pLevel;
    }

    /// <summary>
    /// The button appears below the cap once the player has prestiged at least once, or before that
    /// once the Aliens biome is unlocked.
    /// </summary>
    public static bool ShowPrestige()
    {
        return Level < MaxLevel && (Level > 0 || GameData.biomesUnlocked[(int)Biomes.Aliens]);
    }

    public static bool CanPrestige()
    {
        string reason;
        return CanPrestige(out reason);
    }

    /// <summary>
    /// Requirements are tested in order and only the first failure is reported. For example, at
    /// Level 2 the equipped Endstone pickaxe must be at level 3 or more, so a level-2 pickaxe
    /// yields the upgrade key. On success the key is empty.
    /// </summary>
    public static bool CanPrestige(out string reasonKey)
    {
        if (Level >= MaxLevel)
        {
            reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_MAX_LEVEL";
            return false;
        }
        else if (!GameData.biomesUnlocked[(int)Biomes.TheEnd])
        {
            reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_REACH_THE_END";
            return false;
        }
        else if (BiomeController.CurrentBiome.biomeLocation != Biomes.TheEnd)
        {
            reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_ENTER_THE_END";
            return false;
        }
        else if (PickaxeController.ActivePickaxe != Pickaxe.Endstone)
        {
            if (PickaxeController.IsUnlocked(Pickaxe.Endstone))
            {
                reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_EQUIP_PICKAXE";
            }
            else
            {
                reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_UNLOCK_PICKAXE";
            }
            return false;
        }
        else if (PickaxeController.GetLevel(Pickaxe.Endstone) <= Level) // If they equip the Endstone before upgrading, or unlock Level 1 with Purchase
        {
            reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_UPGRADE_PICKAXE";
            return false;
        }
        else if (FurnaceController.FurnaceActive)
        {
            reasonKey = "UI_MAIN/PRESTIGE_REQUIREMENTS_FURNACE_IN_USE";
            return false;
        }

        reasonKey = string.Empty;
        return true;
    }

    public static void ExecutePrestige()
    {
        // At MaxLevel this does nothing: no reset, no achievement check and no event.
        if (Level < MaxLevel)
        {
            // Level is raised before the reset and the event, so the data reset, the achievement
            // check and PrestigeEvent listeners all see the new level.
            Level++;
            GameData.ExecutePrestigeDataReset();
            Achievements.EventPrestigeCheck();
            PrestigeEvent?.Invoke();
        }
    }

    public static void BlockArrayReset()
    {
        var keptBlockCounts = new Dictionary<BlockIndex, int>();
        foreach (var b in BlockLevelManager.BlockDataDict.Keys)
        {
            // Seasonal blocks from another season get no kept count, so after the rebuild they
            // read zero even if DustedOnPrestige is false.
            if (BlockLevelManager.BlockDataDict[b].IsSeasonal && GameData.ACTIVE_SEASON != BlockLevelManager.BlockDataDict[b].Season)
            {
                // Seasonal blocks outside of the current season shouldn't be carried over
                continue;
            }

            if (!BlockLevelManager.BlockDataDict[b].DustedOnPrestige)
            {
                keptBlockCounts.Add(b, GameData.activeBlockInventory[(int)b]);
            }
        }

        // Initialize Array
        GameData.activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length];
        foreach (var b in keptBlockCounts.Keys)
        {
            GameData.activeBlockInventory[(int)b] = keptBlockCounts[b];
        }
    }

    
    public static string GetLevelForAnalytics()
    {
        int result = GameData.TopBiomeIndex();
        // Example: Level 2 with a top biome index of 5 gives 5 + 26 = 31.
        result += (Level * 13);
        return result.ToString();
    }
}
