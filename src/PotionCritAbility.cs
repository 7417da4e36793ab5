/*
 * Grants a timed critical-chance boost and counts the critical hits landed while it lasts. The
 * constructor sets the ability's identity and a level table in which CritPercent is five times the
 * level. ActivateAbility spawns the potion and particle prefabs, applies the current level's
 * CritPercent as a CriticalChance modifier keyed by CritChancePotion, and subscribes a crit
 * counter and a state-change handler. On the change from InUse to OnCoolDown, that handler removes
 * the modifier and both subscriptions. ActivateCoolDown refreshes Damage's current stats after the
 * base cool-down step.
 */
using System.Collections.Generic;
using UnityEngine;

public class PotionCritAbility : Ability {

    /// <summary>
    /// Used both as the max level passed to SetMaxLevel and as a table key, so changing it also
    /// moves the level-10 row.
    /// </summary>
    const int POTION_MAX_LEVEL = 10;


    public PotionCritAbility(int baseCoolDownInSeconds)
        : base(baseCoolDownInSeconds) {

        CurrentAbility = AbilityType.CritChancePotion;
        // The sprite path is the shared prefix followed by the enum member's name, so renaming
        // CritChancePotion changes which asset is looked up; Resources.Load gives null when
        // nothing matches.
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Rarity = Rarity.Common;
        BaseDuration = 30f;
        // PopulateLocalization and SetMaxLevel run before AbilityLevelCollection is assigned
        // below, so neither can rely on this ability's rows.
        PopulateLocalization();
        SetMaxLevel(POTION_MAX_LEVEL);      

        // Rows are keyed 1 to 15 even though SetMaxLevel receives 10. CritPercent climbs by 5 per
        // row, so level 7 gives 35, while AmountToUpgrade grows from 1 to 12000. The level-10 key
        // is POTION_MAX_LEVEL, so setting that constant to any other value from 1 to 15 repeats a
        // key, and the initializer's Add throws ArgumentException when the ability is constructed.
        AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
                {
                    {1,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,5}},
                            AmountToUpgrade = 1,
                        }
                        
                    },
                     {2,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,10}},
                            AmountToUpgrade = 2,
                        }
                        
                    },
                    
                    {3,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,15}},
                            AmountToUpgrade = 4,
                        }
                        
                    },
                    
                    {4,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,20}},
                            AmountToUpgrade = 10,
                        }
                        
                    },
                    
                    {5,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,25}},
                            AmountToUpgrade = 20,
                        }
                        
                    },
                    
                    {6,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,30}},
                            AmountToUpgrade = 40,
                        }
                        
                    },
                    
                    {7,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,35}},
                            AmountToUpgrade = 80,
                        }
                        
                    },
                    
                    {8,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,40}},
                            AmountToUpgrade = 100,
                        }
                        
                    },
                    
                    {9,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,45}},
                            AmountToUpgrade = 200,
                        }
                        
                    },
                    
                    {POTION_MAX_LEVEL,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,50}},
                            AmountToUpgrade = 400,
                        }
                        
                    },
                    
                    {11,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,55}},
                            AmountToUpgrade = 800,
                        }
                        
                    },
                    
                    {12,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,60}},
                            AmountToUpgrade = 1500,
                        }
                        
                    },
                    
                    {13,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,65}},
                            AmountToUpgrade = 3000,
                        }
                        
                    },
                    
                    {14,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,70}},
                            AmountToUpgrade = 6000,
                        }
                        
                    },
                    
                    {15,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.CritPercent,75}},
                            AmountToUpgrade = 12000,
                        }
                        
                    },




                };


    }

    public override bool ActivateAbility() {

        // The base decides whether activation goes ahead; when it returns false, none of the
        // prefabs, modifiers or subscriptions below are created.
        bool activated = base.ActivateAbility();

        if (activated) {

            Object.Instantiate(Resources.Load("Abilities/" + "PotionCrit" + "/" + "PotionCrit"));

            GameObject particleEffect = Object.Instantiate(Resources.Load("Abilities" + "/" + "PotionCrit" + "/" + "CritParticleEffect")) as GameObject;

            // The particle object is destroyed Duration seconds after activation, using the value
            // Duration holds at this moment.
            Object.Destroy(particleEffect, Duration);

            // The level is used directly as a dictionary key, so it must be one of 1 to 15 or the
            // indexer throws KeyNotFoundException.
            int level = GetClampedLevel();

            foreach (KeyValuePair<AbilityStatType, float> statPair in AbilityLevelCollection[level].AbilityStat) {

                // Only CritPercent is applied, and each row holds just that stat; at level 3 the
                // loop finds 15 and passes 15 for CriticalChance.
                if (statPair.Key == AbilityStatType.CritPercent) {

                    // Tagging the modifier with CritChancePotion lets RemoveStatModifier take back
                    // exactly this contribution later, using the same stat and source.
                    StatController.UpdatePlayerStat(Stat.CriticalChance, AbilityType.CritChancePotion, statPair.Value);
                }
            }

            // Until the handler below detaches it, every CriticalHitEvent raised by Damage adds
            // one to GameData.AbilityPotionCritHitCounter.
            Damage.CriticalHitEvent += IncrementCritPotionStatCount;
            OnAbilityStateChange += UnSubscribeToDurationEvent;
        }

        return activated;
    }

    private void IncrementCritPotionStatCount() {

        GameData.AbilityPotionCritHitCounter++;
    }

    /// <summary>
    /// Fires on every state change but acts only on InUse to OnCoolDown; any other transition
    /// leaves the modifier and both subscriptions in place. Because it removes itself, it handles
    /// that transition once per subscription.
    /// </summary>
    void UnSubscribeToDurationEvent(AbilityState oldState, AbilityState newState) {

        if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown) {

            // The three removals undo what ActivateAbility added: the CriticalChance modifier, the
            // crit counter subscription and this handler's own subscription.
            StatController.RemoveStatModifier(Stat.CriticalChance, AbilityType.CritChancePotion);
            Damage.CriticalHitEvent -= IncrementCritPotionStatCount;

            OnAbilityStateChange -= UnSubscribeToDurationEvent;
        }

    }

    public override void ActivateCoolDown() {

        base.ActivateCoolDown();

        // Runs after the base cool-down step. If that step changes the state from InUse to
        // OnCoolDown, UnSubscribeToDurationEvent has already removed the crit modifier by the time
        // Damage recomputes its stats.
        Damage.UpdateCurrentStats();

    }

}
