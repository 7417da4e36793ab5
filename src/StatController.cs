using System;
using System.Collections.Generic;
using System.Linq;
using Fentetix;
using UnityEngine;

/// <summary>
/// Sums stat contributions from multiple origins per stat, applies caps, and pushes changes out to
/// dependent systems.
/// </summary>
public static class StatController
{
    /// <summary>
    /// Holds all possible stat modifiers. 
    /// Must be populated at game start, based off of user data, since we don't want to track changes to user data ontop of all stats
    /// </summary>
    private static Dictionary<Stat, Dictionary<Enum, float>> StatModifiers;

    /// <summary>
    /// This dictionary is a calculated value that holds the current value of the stat based on all the stat modifiers
    /// it is the fleshed out version of these stats
    /// </summary>
    public static Dictionary<Stat, float> CalculatedStats;

    /// <summary>
    /// This list holds all stats that can be boosted via relics/smorgasbord/supernova. Must be populated after init
    /// </summary>
    public static List<Stat> BoostableStats = new List<Stat>(); 

    /// <summary>
    /// Some stats need to be capped. Usually binary stats. I suppose this list is a binary stat of whether you can unlock a stat.
    /// </summary>
    private static Dictionary<Stat, float> StatLimits = new Dictionary<Stat, float>
    {
        { Stat.FurnaceDupeChance, 10 },
        { Stat.ChestNumOfBlockDrops, 8 },
        { Stat.HopperEfficiency, 0.80f },
    };

    /// <summary>
    /// This event is fired when a store discount is modified
    /// </summary>
    static event Action _storeDiscountUpdated;
    public static event Action StoreDiscountUpdated
    {
        // Removing the handler first keeps a handler from being subscribed twice.
        add
        {
            _storeDiscountUpdated -= value;
            _storeDiscountUpdated += value;
        }
        remove { _storeDiscountUpdated -= value; }
    }

    static StatController()
    {
        StatModifiers = new Dictionary<Stat, Dictionary<Enum, float>>();
        CalculatedStats = new Dictionary<Stat, float>();

        foreach (Stat stat in Enum.GetValues(typeof(Stat)))
        {
            StatModifiers.Add(stat, new Dictionary<Enum, float>());
            CalculatedStats.Add(stat, 0);
        }
    }

    /// <summary>
    /// Modifies an existing stat in the birth chart, or adds another stat to it. 
    /// 
    /// The origin should be pretty unique, and this is how we denote the origin of the stat on the UI later.
    /// </summary>
    public static void UpdatePlayerStat(Stat statToModify, Enum origin, float value)
    {
        // One value per origin. A second update from the same origin replaces the first, it does
        // not add to it.
        if (!StatModifiers[statToModify].ContainsKey(origin))
        {
            StatModifiers[statToModify].Add(origin, value);
        }
        else
        {
            StatModifiers[statToModify][origin] = value;
        }

        CalculateStat(statToModify);
    }

    /// <summary>
    /// Removes this stat from the modification list.
    /// should be cheap since most lists have only a few entries
    /// </summary>
    /// <param name="statToModify"></param>
    /// <param name="origin"></param>
    public static void RemoveStatModifier(Stat statToModify, Enum origin)
    {
        if (StatModifiers[statToModify].ContainsKey(origin))
        {
            StatModifiers[statToModify].Remove(origin);
        }

        CalculateStat(statToModify);
    }

    public static void RemoveAllStatModifiersForOrigin(Enum origin)
    {
        foreach (Stat stat in StatModifiers.Keys)
        {
            if (StatModifiers[stat].ContainsKey(origin))
            {
                StatModifiers[stat].Remove(origin);
            }
        }

        ForceUpdateAllStats();
    }

    /// <summary>
    /// Sums all base level stats for a specific stat, and performs operations on stats that require action
    /// </summary>
    /// <param name="statToCalculate"></param>
    private static void CalculateStat(Stat statToCalculate)
    {
        float statTotal = 0;

        // Plain sum. Modifiers with a negative value lower the total.
        foreach (float statModifier in StatModifiers[statToCalculate].Values)
        {
            statTotal += statModifier;
        }

        CalculatedStats[statToCalculate] = statTotal;

        if (StatLimits.ContainsKey(statToCalculate))
        {
            CalculatedStats[statToCalculate] = Mathf.Min(CalculatedStats[statToCalculate], StatLimits[statToCalculate]);
        }

        // Side effects run on every recalculation, even when the value has not changed.
        switch (statToCalculate)
        {
            case Stat.Luck:
                UpdateLuckStatInBlocks();
                break;
            case Stat.ActiveDamage:
            case Stat.CriticalDamage:
            case Stat.CriticalChance:
            case Stat.PassiveDamage:
                Damage.UpdateCurrentStats();
                break;
            case Stat.ChestFindCount:
                ChestDiscoverController.instance.UpdateWallGoal();
                break;
            case Stat.ArmorPPSPercent:
            case Stat.WeaponPPSPercent:
            case Stat.CompanionPPSPercent:
            case Stat.TreasurePPSPercent:
            case Stat.BiomeItemPPSPercent:
            case Stat.OverallPPSPercent:
                GameData.updatePPS();
                break;
            case Stat.StoreDiscount:
                _storeDiscountUpdated?.Invoke();
                break;
        }
    }

    /// <summary>
    /// A stat has removed from the list of modifiers. 
    /// I personally think this is for pets or sigils that are freed
    /// </summary>
    private static void ForceUpdateAllStats()
    {
        foreach (Stat stat in StatModifiers.Keys)
        {
            CalculateStat(stat);
        }
    }

    /// <summary>
    /// Update the luck stat on all of the block definitions
    /// </summary>
    private static void UpdateLuckStatInBlocks()
    {
        foreach (Biomes biome in GameBalance.gameBalance.BiomeDef.Keys)
        {
            foreach (BlockIndex blockIndex in GameBalance.gameBalance.BiomeDef[biome].Keys)
            {
                // Weight is the base plus luck times the luck weight, truncated. For example, 100
                // + 2.5 × 10 gives 125.
                GameBalance.gameBalance.BiomeDef[biome][blockIndex].BlockCurrentWeight = (int) (GameBalance.gameBalance.BiomeDef[biome][blockIndex].BlockBaseWeight + CalculatedStats[Stat.Luck] * GameBalance.gameBalance.BiomeDef[biome][blockIndex].BlockBaseLuckWeight);
            }
        }
        // The current biome must re-read the weights or it keeps the old ones.
        BiomeController.CurrentBiome.InitBlockData();
    }
}
