/*
 * Stacks a bonus on ActiveDamage through a single StatusEffect object that this ability creates
 * and reuses while it exists. Each successful activation reads the level's StatusEffectAdder and
 * MaxStatusEffectAdder and sets the effect's duration to twice CoolDown. It then either adds the
 * adder to the existing bonus, capped at the max, and refreshes the effect, or spawns a new effect
 * that starts at the adder alone. The StatusEffect counts down on its own and removes its modifier
 * when destroyed, so the next activation after that starts the stack again from the adder.
 */
using UnityEngine;

public class StatusEffectStrengthAbility : Ability {

    /// <summary>
    /// Survives between activations so repeated uses stack onto one effect. Once the effect object
    /// destroys itself, Unity's overloaded null check makes this compare equal to null and a new
    /// effect is spawned.
    /// </summary>
    StatusEffect StatusEffectForAbility;
    /// <summary>
    /// Copied onto the effect at every activation, so changing it here changes which stat each new
    /// or refreshed effect modifies.
    /// </summary>
    Stat StatToModify = Stat.ActiveDamage;

    /// <summary>
    /// Duration and BaseDuration of 0.25 seconds belong to the ability; the bonus's own lifetime is
    /// set separately on each activation from CoolDown.
    /// </summary>
    public StatusEffectStrengthAbility(int baseCoolDownDuration) : base(baseCoolDownDuration) {

        CurrentAbility = AbilityType.StatusEffectStrength;
        // Name and description keys are set as literal text, and this constructor does not call
        // PopulateLocalization as the potion, reload and TNT abilities do.
        AbilityNameKey = "Pickaxe Sharpener";
        AbilityShortNameKey = "Pickaxe Sharpener";
        AbilityDescriptionKey = "Sharpener";
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration = 0.25f;
        BaseDuration = 0.25f;
        StackableUsageLevel = 0;
        Rarity = Rarity.Legendary;
        SetMaxLevel(10);
        // StatusEffectAdder is 1 at every level, so each activation adds one point.
        // MaxStatusEffectAdder caps the stack at 3 for level 1 and 5 for levels 2 and 3, then
        // rises by one per level to 17 at level 15.
        AbilityLevelCollection = new System.Collections.Generic.Dictionary<int, AbilityLevelStruct>()
                {

                   {1,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,3}
                                                    
                                                },
                            AmountToUpgrade = 1,
                        }
                        
                    },

                     {2,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,5}
                                                    
                                                },
                            AmountToUpgrade = 2,
                        }
                        
                    },

                     {3,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,5}
                                                    
                                                },
                            AmountToUpgrade = 4,
                        }
                        
                    },

                     {4,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,6}
                                                    
                                                },
                            AmountToUpgrade = 10,
                        }
                        
                    },

                     {5,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,7}
                                                    
                                                },
                            AmountToUpgrade = 20,
                        }
                        
                    },

                     {6,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,8}
                                                    
                                                },
                            AmountToUpgrade = 40,
                        }
                        
                    },

                     {7,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,9}
                                                    
                                                },
                            AmountToUpgrade = 100,
                        }
                        
                    },

                     {8,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,10}
                                                    
                                                },
                            AmountToUpgrade = 200,
                        }
                        
                    },
                     {9,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,11}
                                                    
                                                },
                            AmountToUpgrade = 400,
                        }
                        
                    },

                      {10,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,12}
                                                    
                                                },
                            AmountToUpgrade = 800,
                        }
                        
                    },

                     {11,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,13}
                                                    
                                                },
                            AmountToUpgrade = 1500,
                        }
                        
                    },
                     {12,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,14}
                                                    
                                                },
                            AmountToUpgrade = 3000,
                        }
                        
                    },

                     {13,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,15}
                                                    
                                                },
                            AmountToUpgrade = 6000,
                        }
                        
                    },

                     {14,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,16}
                                                    
                                                },
                            AmountToUpgrade = 12000,
                        }
                        
                    },

                     {15,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>()
                                                {
                                                    {AbilityStatType.StatusEffectAdder,1},
                                                    {AbilityStatType.MaxStatusEffectAdder,17}
                                                    
                                                },
                            AmountToUpgrade = 24000,
                        }
                        
                    },

                };

    }

    public override bool ActivateAbility() {

        // When the base declines, nothing below runs: no effect is created or changed and false is
        // returned.
        bool activated = base.ActivateAbility();

        if (activated) {

            bool Existing = false;

            // The second check also goes through Unity's null comparison. Once the effect object
            // is destroyed, the first check is already false, since destroying a GameObject
            // destroys its components.
            if (StatusEffectForAbility != null && StatusEffectForAbility.gameObject != null) {
                Existing = true;
            }

            else {

                // The prefab path is Abilities/<type>/<type> under a Resources folder, built from
                // the enum name. A missing asset makes Instantiate throw, and a prefab without a
                // StatusEffect leaves the field null, so the assignments below throw
                // NullReferenceException.
                GameObject StatusEffectForAbilityInstance = Object.Instantiate(Resources.Load("Abilities/" + CurrentAbility + "/" + CurrentAbility) as GameObject);

                StatusEffectForAbility = StatusEffectForAbilityInstance.GetComponent<StatusEffect>();
            }

            float StatusEffectAdder = GetStatusEffectForStat(AbilityStatType.StatusEffectAdder);

            // The effect lasts twice the cool-down, so a CoolDown of 30 gives 60 one-second steps;
            // any activation made within that window finds the effect alive and stacks onto it.
            StatusEffectForAbility.Duration = CoolDown * 2;
            StatusEffectForAbility.StatToModify = StatToModify;

            // The existing object has already run Start, so it must be refreshed explicitly to
            // reapply the new value and restart its countdown.
            if (Existing) {

                // Worked stack at level 2 (adder 1, max 5): the first use sets 1, the next uses
                // give 2, 3, 4 and 5, and further uses stay at 5 because Mathf.Clamp caps the sum.
                StatusEffectForAbility.StatIncrementValue = Mathf.Clamp((StatusEffectAdder + StatusEffectForAbility.StatIncrementValue), 0, GetStatusEffectForStat(AbilityStatType.MaxStatusEffectAdder));

                StatusEffectForAbility.RefreshStatusEffect();

            }

            else {
                // No refresh call here: the new object's Start runs only after this method
                // returns, once these fields are already set, and calls RefreshStatusEffect
                // itself.
                StatusEffectForAbility.StatIncrementValue = Mathf.Clamp((StatusEffectAdder), 0, GetStatusEffectForStat(AbilityStatType.MaxStatusEffectAdder));
            }
        }

        // True is returned whether the bonus grew or was already at its cap.
        return activated;

    }

    /// <summary>
    /// Finds a stat in the current level's row by linear search and returns 0 when the row lacks
    /// it; with a maximum of 0, Mathf.Clamp pins the bonus to 0.
    /// </summary>
    private float GetStatusEffectForStat(AbilityStatType statToFind) {

        // GetClampedLevel's result must be a table key from 1 to 15, or the indexer throws
        // KeyNotFoundException.
        int level = GetClampedLevel();

        foreach (System.Collections.Generic.KeyValuePair<AbilityStatType, float> stat in AbilityLevelCollection[level].AbilityStat) {

            if (stat.Key == statToFind) {
                return stat.Value;
            }

        }

        return 0f;

    }

}
