/*
 * Builds a timed ability. On activation it adds an OverallPPSPercent modifier from its level
 * table, spawns potion and boost-effect prefabs, plays a power-up clip, and 2 seconds later turns
 * on the main GUI's ppsMultiplierEnabled flag. RemoveBoostedStat is hooked at activation. When the
 * state moves from InUse to OnCoolDown, it removes the modifier and unhooks itself. It also clears
 * the flag, unless PickaxePowerController reports its power state Active, in which case the flag
 * is left on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PPSBoostAbility : Ability
{
    /// <summary>
    /// Cache behind PowerUpAudioEffect; empty until first read.
    /// </summary>
    private AudioClip m_powerUpEffect;
    public PPSBoostAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility          = AbilityType.PPSBoostPotion;
        Duration                = 30f;
        BaseDuration = 30f;
        AbilityIcon             = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity                  = Rarity.Rare;
        PopulateLocalization();

        SetMaxLevel(15);
        // The boost rises 5 percent per row, so level 8 gives 40 percent. Twenty rows exist; rows
        // 16 to 20 all list AmountToUpgrade 24000. GetClampedLevel picks the row used.
        AbilityLevelCollection  = new Dictionary<int, AbilityLevelStruct>
        {
            {1,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 5f} }, AmountToUpgrade = 1}},
            {2,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 10f} }, AmountToUpgrade = 2}},
            {3,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 15f} }, AmountToUpgrade = 4}},
            {4,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 20f} }, AmountToUpgrade = 10}},
            {5,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 25f} }, AmountToUpgrade = 20}},
            {6,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 30f} }, AmountToUpgrade = 40}},
            {7,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 35f} }, AmountToUpgrade = 100}},
            {8,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 40f} }, AmountToUpgrade = 200}},
            {9,  new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 45f} }, AmountToUpgrade = 400}},
            {10, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 50f} }, AmountToUpgrade = 800}},
            {11, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 55f} }, AmountToUpgrade = 1500}},
            {12, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 60f} }, AmountToUpgrade = 3000}},
            {13, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 65f} }, AmountToUpgrade = 6000}},
            {14, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 70f} }, AmountToUpgrade = 12000}},
            {15, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 75f} }, AmountToUpgrade = 24000}},
            {16, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 80f} }, AmountToUpgrade = 24000}},
            {17, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 85f} }, AmountToUpgrade = 24000}},
            {18, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 90f} }, AmountToUpgrade = 24000}},
            {19, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 95f} }, AmountToUpgrade = 24000}},
            {20, new AbilityLevelStruct {AbilityStat = new Dictionary<AbilityStatType, float>() {{AbilityStatType.PPSBoostPercent, 100f} }, AmountToUpgrade = 24000}},
        };
    }
    /// <summary>
    /// Loads the clip on first read and reuses it afterwards. If the load returns null, the field
    /// stays null and the next read tries again.
    /// </summary>
    public AudioClip PowerUpAudioEffect
    {
        get
        {
            if (m_powerUpEffect == null)
            {
                m_powerUpEffect = Resources.Load("Audio/PPSPotion/PotionBoost") as AudioClip;
            }
            return m_powerUpEffect;
        }
    }

    public override bool ActivateAbility()
    {
        if (base.ActivateAbility())
        {
            int abilityClampedLevel = GetClampedLevel();
            foreach (var effectStat in AbilityLevelCollection[abilityClampedLevel].AbilityStat)
            {
                if (effectStat.Key == AbilityStatType.PPSBoostPercent)
                {
                    // The modifier is keyed by AbilityType.PPSBoostPotion so that
                    // RemoveBoostedStat removes only this entry.
                    StatController.UpdatePlayerStat(Stat.OverallPPSPercent, AbilityType.PPSBoostPotion, effectStat.Value);
                }
            }
            // Hooked after the stat is applied; each successful activation adds one subscription,
            // and the handler removes it.
            OnAbilityStateChange    += RemoveBoostedStat;
            UnityEngine.Object.Instantiate(Resources.Load("Abilities/PotionPPS/PotionPPS"));
            UnityEngine.Object ppsObj       = UnityEngine.Object.Instantiate(Resources.Load("Abilities/PotionPPS/PPSBoostEffect"));
            // The boost effect object lives exactly Duration seconds.
            UnityEngine.Object.Destroy(ppsObj, Duration);
            AudioManager.Play(PowerUpAudioEffect, 2.0f);
            // The flag is set 2 s after activation whatever the ability state is then; only
            // RemoveBoostedStat clears it.
            GameLogic.Instance.StartCoroutineWithDelay(() =>
            {
                ResourceManager.mainGUI.ppsMultiplierEnabled = true;
            },2.0f);
            return true;
        }
        return false;
    }

    private void RemoveBoostedStat(AbilityState oldState, AbilityState newState)
    {
        // Other transitions leave the modifier, the subscription and the flag untouched.
        if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
        {
            StatController.RemoveStatModifier(Stat.OverallPPSPercent, AbilityType.PPSBoostPotion);
            OnAbilityStateChange                            -= RemoveBoostedStat;
            // While the pickaxe power is Active the GUI flag stays on, so ending the boost doesn't
            // switch it off.
            if (PickaxePowerController.CurrentPowerState != PickaxePowerController.PowerState.Active)
            {
                ResourceManager.mainGUI.ppsMultiplierEnabled    = false;
            }
            return;
        }
    }
}
