/*
 * Builds an ability that, when activated, draws up to three distinct mob types by weighted random
 * sampling without replacement over every mob's CurrentMobWeight. It then summons the first drawn
 * type through MobControllerNew, in the number given by the AdditionalMob value of the current
 * clamped level. The second and third draws are added to mobsPool, but only index 0 is summoned.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobDiscoveryAbility : Ability
{
    public MobDiscoveryAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility          = AbilityType.MobDiscovery;
        AbilityIcon             = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration                = 0.25f;
        BaseDuration = 0.25f;
        // Starts at 0; this class never changes it.
        StackableUsageLevel     = 0;
        Rarity                  = Rarity.Legendary;
        PopulateLocalization();

        SetMaxLevel(10);
        // AdditionalMob is 2 × level − 1, so level 4 summons 7 mobs.
        AbilityLevelCollection  = new Dictionary<int, AbilityLevelStruct>
        {
            {1,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 1f} }, AmountToUpgrade = 1}},
            {2,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 3f} }, AmountToUpgrade = 2}},
            {3,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 5f} }, AmountToUpgrade = 4}},
            {4,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 7f} }, AmountToUpgrade = 10}},
            {5,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 9f} }, AmountToUpgrade = 20}},
            {6,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 11f} }, AmountToUpgrade = 40}},
            {7,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 13f} }, AmountToUpgrade = 60}},
            {8,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 15f} }, AmountToUpgrade = 100}},
            {9,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 17f} }, AmountToUpgrade = 200}},
            {10, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 19f} }, AmountToUpgrade = 400}},
            {11, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 21f} }, AmountToUpgrade = 800}},
            {12, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 23f} }, AmountToUpgrade = 1500}},
            {13, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 25f} }, AmountToUpgrade = 3000}},
            {14, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 27f} }, AmountToUpgrade = 6000}},
            {15, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.AdditionalMob, 29f} }, AmountToUpgrade = 12000}},
        };
    }

    public override bool ActivateAbility()
    {
        if (base.ActivateAbility())
        {
            RollRandomMob();
            return true;
        }
        return false;
    }

    private void RollRandomMob()
    {
        int weightRoll;
        int totalWeight = 0;
        int quantity    = 0;

        // Mob data is read fresh on each activation, so current weights are used.
        var mobsDataDictionary  = MobControllerNew.GetAllMobData();
        var currentMobsList     = new List<MobData>();
        var mobsPool            = new List<MobType>();
        MobData luckyMob        = null;

        // Example weights 10, 30 and 60 give totalWeight 100.
        foreach (var mob in mobsDataDictionary.Values)
        {
            totalWeight += mob.CurrentMobWeight;
            currentMobsList.Add(mob);
        }

        // Each pass removes its winner, so the three draws pick different mobs.
        for (int i = 0; i < 3; i++)
        {
            luckyMob = null;
            // The roll lies in 0 to totalWeight − 1. If totalWeight is 0, the roll is 0, and a mob
            // matches only when its weight is above 0.
            weightRoll = ResourceManager.rand.Next(0, totalWeight);
            foreach (var mob in currentMobsList)
            {
                // The roll walks the list by subtracting weights. With weights 10, 30 and 60 and a
                // roll of 35, the first check fails and leaves 25, and 25 < 30 picks the second
                // mob.
                if (weightRoll < mob.CurrentMobWeight)
                {
                    luckyMob = mob;
                    mobsPool.Add(mob.MobType);
                    break;
                }
                weightRoll -= mob.CurrentMobWeight;
            }

            // When no mob matches, nothing is removed and the pool gets no entry for this pass.
            if (luckyMob != null)
            {
                currentMobsList.Remove(luckyMob);
                // Shrinking the total keeps the next roll inside the weights that remain.
                totalWeight     -= luckyMob.CurrentMobWeight;
            }
        }

        int abilityClampedLevel = GetClampedLevel();
        // quantity stays 0 if the row has no AdditionalMob entry.
        foreach (var effectStat in AbilityLevelCollection[abilityClampedLevel].AbilityStat)
        {
            if (effectStat.Key == AbilityStatType.AdditionalMob)
            {
                quantity                    = (int)effectStat.Value;
            }
        }
        // If no draw succeeded, mobsPool is empty and indexing it throws
        // ArgumentOutOfRangeException.
        StartEffectForMob(mobsPool[0], quantity);
    }

    public void StartEffectForMob(MobType mobToSummon, int quantity = 1)
    {
        MobControllerNew.SummonMob(mobToSummon, quantity, true, 0f);
    }
}
