/*
 * Builds a stackable ability that keeps a count of blocks to break and, when activated, spawns an
 * anvil prefab whose animation end runs BreakBlocks. While any equipped slot holds this ability
 * type, each OnAbilityActivated event adds the current level's StackAdder to StackableUsageLevel.
 * An equip change that leaves no such slot resets the count to 1. BreakBlocks hands the count to
 * BlockLevelManager and hooks ShowKillfeed for the next multi-block break event.
 */
using UnityEngine;
using System.Collections.Generic;
using EZCameraShake;

public class LightningStrikeAbility : Ability
{
    public LightningStrikeAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility          = AbilityType.LightningStrike;
        AbilityIcon             = Resources.Load<Sprite>(AbilityIconPathPrefix + "Anvil");
        Duration                = 0.25f;
        BaseDuration = 0.25f;
        Rarity                  = Rarity.Epic;
        IsStackableAbility      = true;
        PopulateLocalization();

        SetMaxLevel(10);
        // StackAdder equals the row number, so at clamped level 4 each activation event adds 4
        // blocks; GetClampedLevel picks which row is read.
        AbilityLevelCollection  = new Dictionary<int, AbilityLevelStruct>
        {
            {1,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 1f} }, AmountToUpgrade = 1}},
            {2,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 2f} }, AmountToUpgrade = 2}},
            {3,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 3f} }, AmountToUpgrade = 4}},
            {4,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 4f} }, AmountToUpgrade = 10}},
            {5,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 5f} }, AmountToUpgrade = 20}},
            {6,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 6f} }, AmountToUpgrade = 40}},
            {7,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 7f} }, AmountToUpgrade = 100}},
            {8,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 8f} }, AmountToUpgrade = 200}},
            {9,  new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 9f} }, AmountToUpgrade = 400}},
            {10, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 10f}}, AmountToUpgrade = 800}},
            {11, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 11f}}, AmountToUpgrade = 1500}},
            {12, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 12f}}, AmountToUpgrade = 3000}},
            {13, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 13f}}, AmountToUpgrade = 6000}},
            {14, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 14f}}, AmountToUpgrade = 12000}},
            {15, new AbilityLevelStruct{AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.StackAdder, 15f}}, AmountToUpgrade = 24000}},
        };
        // Hooked once per instance, so every equip change re-runs CheckIfEquipped to decide
        // whether activations should grow the count.
        AbilityController.OnAbilityChange += CheckIfEquipped;
        StackableUsageLevel = 1;
    }

    public override bool ActivateAbility()
    {
        if (base.ActivateAbility())
        {
            // Blocks are not broken here; the anvil's animation calls back into BreakBlocks when
            // it finishes.
            MagicalAnvilEffect anvilEffect = UnityEngine.Object.Instantiate(Resources.Load("Abilities/MagicAnvil/MagicAnvil") as GameObject).GetComponent<MagicalAnvilEffect>();
            anvilEffect.AnimationEndCallback = BreakBlocks;
            return true;
        }

        return false;
    }

    private void IncrementStackableUsageLevel(int abilityIndex)
    {
        int statLevel = GetClampedLevel();
        // The float is cast to int. Example: count 1 at clamped level 4, after two activation
        // events, gives 1 + 4 + 4 = 9.
        StackableUsageLevel += ((int)AbilityLevelCollection[statLevel].AbilityStat[AbilityStatType.StackAdder]);
    }

    private void CheckIfEquipped(Ability oldAbility, Ability newAbility)
    {
        bool bEnableStackableUsage = false;
        // Removing first and adding back only when equipped leaves at most one handler from this
        // instance, so repeated equip changes don't double the increment.
        AbilityController.OnAbilityActivated -= IncrementStackableUsageLevel;
        foreach (Ability ability in AbilityController.AbilitiesEquipped)
        {
            // Null slots are skipped; any slot whose type is LightningStrike counts, not only this
            // instance.
            if (ability != null
                && ability.CurrentAbility == AbilityType.LightningStrike)
            {
                bEnableStackableUsage = true;
            }
        }

        if (!bEnableStackableUsage)
        {
            StackableUsageLevel = 1;
        }
        else
        {
            AbilityController.OnAbilityActivated += IncrementStackableUsageLevel;
        }
    }

    public void BreakBlocks()
    {
        // Subscribed before BreakBlocks so that the next OnMultiBlockBreak event reaches
        // ShowKillfeed.
        BlockLevelManager.Instance.OnMultiBlockBreak += ShowKillfeed;
        BlockLevelManager.BreakBlocks(StackableUsageLevel, 0.05f);
        // Checked against the count before it is reset below.
        if (StackableUsageLevel >= 1000)
        {
            Achievements.GetAchievement(Achievements.AcIds.Anvil1000Blocks, false);
        }
        // After a strike the count restarts at 0, and only later activation events grow it again.
        StackableUsageLevel = 0;
    }

    private void ShowKillfeed(Dictionary<BlockIndex, int> blocksBroken)
    {
        // Unhooks itself so each strike shows the killfeed for a single break event.
        BlockLevelManager.Instance.OnMultiBlockBreak -= ShowKillfeed;
        foreach (KeyValuePair<BlockIndex, int> brokenBlock in blocksBroken)
        {
            // One popup per broken block type, showing how many of that type broke.
            ResourceManager.inventoryPop.TweenKillFeedPopCanvas(brokenBlock.Key, brokenBlock.Value);
        }
    }
}
