/*
 * Builds a timed ability that, on activation, adds a Luck modifier keyed to LuckPotion with the
 * value for the current clamped level, and spawns a potion prefab plus a luck effect that is
 * destroyed after Duration (30 s). CheckState is hooked on each successful activation. When the
 * state moves from InUse to OnCoolDown it removes the modifier and unhooks itself, so the boost
 * lasts as long as the InUse state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LuckPotionAbility : Ability
{
    public LuckPotionAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility          = AbilityType.LuckPotion;
        Duration                = 30f;
        BaseDuration = 30f;
        AbilityIcon             = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity                  = Rarity.Rare;
        PopulateLocalization();

        SetMaxLevel(10);
        // Luck starts at 50 and rises 20 per row: level 5 gives 50 + 4 × 20 = 130. GetClampedLevel
        // chooses which row is read.
        AbilityLevelCollection  = new Dictionary<int, AbilityLevelStruct>
        {
            {1,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 50f} }, AmountToUpgrade = 1}},
            {2,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 70f} }, AmountToUpgrade = 2}},
            {3,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 90f} }, AmountToUpgrade = 4}},
            {4,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 110f} }, AmountToUpgrade = 10}},
            {5,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 130f} }, AmountToUpgrade = 20}},
            {6,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 150f} }, AmountToUpgrade = 40}},
            {7,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 170f} }, AmountToUpgrade = 100}},
            {8,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 190f} }, AmountToUpgrade = 200}},
            {9,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 210f} }, AmountToUpgrade = 400}},
            {10, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 230f} }, AmountToUpgrade = 800}},
            {11, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 250f} }, AmountToUpgrade = 1500}},
            {12, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 270f} }, AmountToUpgrade = 3000}},
            {13, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 290f} }, AmountToUpgrade = 6000}},
            {14, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 310f} }, AmountToUpgrade = 12000}},
            {15, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.Luck, 330f} }, AmountToUpgrade = 24000}},
        };
    }

    public override bool ActivateAbility()
    {
        if (base.ActivateAbility())
        {
            // Hooked before the effect starts; CheckState removes it again, so each activation
            // pairs one subscription with one removal.
            OnAbilityStateChange += CheckState;
            StartEffect();
            return true;
        }
        return false;
    }

    private void StartEffect()
    {
        int abilityClampedLevel = GetClampedLevel();
        // Only Luck entries are applied; any other stat type in the row would be ignored.
        foreach (var effectStat in AbilityLevelCollection[abilityClampedLevel].AbilityStat)
        {
            if (effectStat.Key == AbilityStatType.Luck)
            {
                // The modifier is keyed by AbilityType.LuckPotion so that RemoveStatModifier in
                // CheckState targets exactly this entry.
                StatController.UpdatePlayerStat(Stat.Luck, AbilityType.LuckPotion, effectStat.Value);
            }
        }
        UnityEngine.Object.Instantiate(Resources.Load("Abilities/PotionLuck/PotionLuck"));
        UnityEngine.Object luckObj  = UnityEngine.Object.Instantiate(Resources.Load("Abilities/PotionLuck/LuckEffect"));
        // The effect object's lifetime matches the ability's Duration.
        UnityEngine.Object.Destroy(luckObj, Duration);
    }

    private void CheckState(AbilityState oldState, AbilityState newState)
    {
        // Any other transition leaves both the modifier and the subscription in place.
        if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
        {
            StatController.RemoveStatModifier(Stat.Luck, AbilityType.LuckPotion);
            OnAbilityStateChange -= CheckState;
            return;
        }
    }
}
