/*
 * Grants a timed boost to four player stats at once, scaled by ability level, and removes it when
 * the ability leaves its in-use state. ActivateAbility defers to the base class and, only when
 * that reports success, hooks CheckState onto OnAbilityStateChange and calls StartEffect.
 * StartEffect registers one stat modifier per table entry under the key
 * AbilityType.AllStatBoostPotion and spawns the visual prefabs. CheckState removes those modifiers
 * by the same key on the InUse-to-OnCoolDown transition and then unhooks itself, so each
 * subscription lasts one activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllStatPotionAbility : Ability
{
    /// <summary>
    /// Sets the ability's identity, timing and per-level stats; the icon path is
    /// AbilityIconPathPrefix joined with CurrentAbility's name, so CurrentAbility must be assigned
    /// before the icon load.
    /// </summary>
    public AllStatPotionAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility = AbilityType.AllStatBoostPotion;
        // Duration also sets how long the effect object spawned in StartEffect lives, 30 seconds
        // here.
        Duration = 30;
        BaseDuration = 30;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Legendary;
        dropTier = 2;
        PopulateLocalization();

        SetMaxLevel(10);
        // Keys run from 1 to 15 with a steady step: level n gives Luck 15 + 10n, DamagePercent 4n,
        // PPSBoostPercent 3n and CritPercent 2n, so level 3 gives 45, 12, 9 and 6. AmountToUpgrade
        // rises from 1 at level 1 to 24000 at level 15.
        AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>
        {
            {1, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 25 },
                { AbilityStatType.DamagePercent, 4 },
                { AbilityStatType.PPSBoostPercent, 3 },
                { AbilityStatType.CritPercent, 2 }
            }, AmountToUpgrade = 1}},
            {2, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 35 },
                { AbilityStatType.DamagePercent, 8 },
                { AbilityStatType.PPSBoostPercent, 6 },
                { AbilityStatType.CritPercent, 4 }
            }, AmountToUpgrade = 2}},
           {3, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 45 },
                { AbilityStatType.DamagePercent, 12 },
                { AbilityStatType.PPSBoostPercent, 9 },
                { AbilityStatType.CritPercent, 6 }
            }, AmountToUpgrade = 4}},
            {4, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 55 },
                { AbilityStatType.DamagePercent, 16 },
                { AbilityStatType.PPSBoostPercent, 12 },
                { AbilityStatType.CritPercent, 8 }
            }, AmountToUpgrade = 10}},
            {5, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 65 },
                { AbilityStatType.DamagePercent, 20 },
                { AbilityStatType.PPSBoostPercent, 15 },
                { AbilityStatType.CritPercent, 10 }
            }, AmountToUpgrade = 20}},
            {6, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 75 },
                { AbilityStatType.DamagePercent, 24 },
                { AbilityStatType.PPSBoostPercent, 18 },
                { AbilityStatType.CritPercent, 12 }
            }, AmountToUpgrade = 40}},
            {7, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 85 },
                { AbilityStatType.DamagePercent, 28 },
                { AbilityStatType.PPSBoostPercent, 21 },
                { AbilityStatType.CritPercent, 14 }
            }, AmountToUpgrade = 100}},
            {8, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 95 },
                { AbilityStatType.DamagePercent, 32 },
                { AbilityStatType.PPSBoostPercent, 24 },
                { AbilityStatType.CritPercent, 16 }
            }, AmountToUpgrade = 200}},
            {9, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 105 },
                { AbilityStatType.DamagePercent, 36 },
                { AbilityStatType.PPSBoostPercent, 27 },
                { AbilityStatType.CritPercent, 18 }
            }, AmountToUpgrade = 400}},
            {10, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 115 },
                { AbilityStatType.DamagePercent, 40 },
                { AbilityStatType.PPSBoostPercent, 30 },
                { AbilityStatType.CritPercent, 20 }
            }, AmountToUpgrade = 800}},
            {11, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 125 },
                { AbilityStatType.DamagePercent, 44 },
                { AbilityStatType.PPSBoostPercent, 33 },
                { AbilityStatType.CritPercent, 22 }
            }, AmountToUpgrade = 1500}},
            {12, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 135 },
                { AbilityStatType.DamagePercent, 48 },
                { AbilityStatType.PPSBoostPercent, 36 },
                { AbilityStatType.CritPercent, 24 }
            }, AmountToUpgrade = 3000}},
            {13, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 145 },
                { AbilityStatType.DamagePercent, 52 },
                { AbilityStatType.PPSBoostPercent, 39 },
                { AbilityStatType.CritPercent, 26 }
            }, AmountToUpgrade = 6000}},
            {14, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 155 },
                { AbilityStatType.DamagePercent, 56 },
                { AbilityStatType.PPSBoostPercent, 42 },
                { AbilityStatType.CritPercent, 28 }
            }, AmountToUpgrade = 12000}},
            {15, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.Luck, 165 },
                { AbilityStatType.DamagePercent, 60 },
                { AbilityStatType.PPSBoostPercent, 45 },
                { AbilityStatType.CritPercent, 30 }
            }, AmountToUpgrade = 24000}}
        };
    }

    /// <summary>
    /// Returns the base class's result unchanged; the stat boost and the state hook are added only
    /// when the base call returns true, so a refused activation leaves player stats untouched.
    /// </summary>
    public override bool ActivateAbility()
    {
        bool isAbilityUsed = base.ActivateAbility();
        if (isAbilityUsed) 
        {
            // Subscribing here ties removal to this activation; without it the modifiers added
            // next would stay after the ability's use ends.
            OnAbilityStateChange += CheckState;
            StartEffect();
        }
        return isAbilityUsed;
    }

    private void StartEffect()
    {
        // The clamped level is used directly as a table key, so it must be one of 1 to 15 or the
        // lookup throws KeyNotFoundException.
        int currLevel = GetClampedLevel();
        // Each entry maps to a player Stat: Luck to Luck, PPSBoostPercent to OverallPPSPercent,
        // DamagePercent to ActiveDamage and CritPercent to CriticalChance. All four are registered
        // under AbilityType.AllStatBoostPotion, the same key CheckState removes, and an entry with
        // any other AbilityStatType is skipped.
        foreach (var item in AbilityLevelCollection[currLevel].AbilityStat)
        {
            if (item.Key == AbilityStatType.Luck)
                StatController.UpdatePlayerStat(Stat.Luck, AbilityType.AllStatBoostPotion, item.Value);
            if (item.Key == AbilityStatType.PPSBoostPercent)
                StatController.UpdatePlayerStat(Stat.OverallPPSPercent, AbilityType.AllStatBoostPotion, item.Value);
            if (item.Key == AbilityStatType.DamagePercent)
                StatController.UpdatePlayerStat(Stat.ActiveDamage, AbilityType.AllStatBoostPotion, item.Value);
            if (item.Key == AbilityStatType.CritPercent)
                StatController.UpdatePlayerStat(Stat.CriticalChance, AbilityType.AllStatBoostPotion, item.Value);
        }
        // The potion prefab is spawned at once and is not destroyed here; the effect prefab
        // follows 2.5 seconds later.
        UnityEngine.Object.Instantiate(Resources.Load("Abilities/AllStatBoostPotion/PotionAllStat"));
        GameLogic.Instance.StartCoroutineWithDelay(() =>
        {
            // The effect object is destroyed Duration seconds after it appears, so with Duration
            // 30 it is gone about 32.5 seconds after activation.
            GameObject.Destroy(GameObject.Instantiate(Resources.Load("Abilities/AllStatBoostPotion/AllStatPotionEffect")), Duration);
        }, 2.5f);
    }

    /// <summary>
    /// Only the InUse-to-OnCoolDown transition acts; every other pair of states leaves the
    /// modifiers and the subscription in place.
    /// </summary>
    private void CheckState(AbilityState oldState, AbilityState newState)
	{
		if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
		{
            StatController.RemoveStatModifier(Stat.Luck, AbilityType.AllStatBoostPotion);
            StatController.RemoveStatModifier(Stat.ActiveDamage, AbilityType.AllStatBoostPotion);
            StatController.RemoveStatModifier(Stat.CriticalChance, AbilityType.AllStatBoostPotion);
            StatController.RemoveStatModifier(Stat.OverallPPSPercent, AbilityType.AllStatBoostPotion);
            // Unhooking after removal keeps one handler per activation, since ActivateAbility adds
            // a new one each time it succeeds.
            OnAbilityStateChange -= CheckState;
        }
	}
}
