/*
 * Runs a timed ability that moves the player to a weighted random destination biome and, if the
 * duration runs out normally, back to where they came from. On activation it spawns the teleport
 * effect prefab, and that prefab's start-up calls StartEffect. StartEffect records the return
 * biome and, one second later, subscribes EndTeleportAbility to biome changes and picks the
 * destination. EndEffect listens for the first ability state change after activation and schedules
 * the return trip only for an InUse to OnCoolDown change not flagged as interrupted. Moving to a
 * biome outside the three destinations sets that flag and ends the duration early, so the player
 * is not pulled back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeleportAbility : Ability
{
    /// <summary>
    /// Candidate destination. Because this is a value type, a weight written to a copy lasts only
    /// if the copy is stored back into the list.
    /// </summary>
    private struct TeleportBiome
    {
        public Biomes BiomeEnum;
        public int BiomeBaseWeight;
        public int BiomeLuckWeight;
        /// <summary>
        /// Recomputed on every pick as base weight plus the luck stat times the luck weight,
        /// truncated to int. The list initializer never sets it.
        /// </summary>
        public int BiomeCurrentWeight;
    }

    /// <summary>
    /// Biome restored when the ability ends normally. Special non-cannon biomes are stored as Plain
    /// instead.
    /// </summary>
    private Biomes LastBiomeLocation;

    /// <summary>
    /// Set when the player moves to a biome outside the destinations before the duration ends,
    /// which makes EndEffect skip the return trip. It is cleared on each successful activation.
    /// </summary>
    private bool InterruptedAbility = false;

    /// <summary>
    /// With every luck weight at zero, each destination has weight 10 out of a total of 30, so each
    /// is picked one time in three whatever the luck stat is.
    /// </summary>
    private List<TeleportBiome> TeleportBiomes = new List<TeleportBiome>
    {
        new TeleportBiome
        {
            BiomeEnum = Biomes.Wasteland,
            BiomeBaseWeight = 10,
            BiomeLuckWeight = 0
        },
        new TeleportBiome
        {
            BiomeEnum = Biomes.Sky,
            BiomeBaseWeight = 10,
            BiomeLuckWeight = 0
        },
        new TeleportBiome
        {
            BiomeEnum = Biomes.HerobrineLair,
            BiomeBaseWeight = 10,
            BiomeLuckWeight = 0
        },
    };

    public TeleportAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility = AbilityType.Teleport;

        // The sprite path is the prefix followed by the enum name of CurrentAbility, so renaming
        // that enum value changes which resource is loaded.
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);

        Duration = 5;
        BaseDuration = 1;

        Rarity = Rarity.Legendary;

        SetMaxLevel(10);

        PopulateLocalization();

        // The Duration stat rises by 3 per level from 10 at level 1, and the upgrade amount
        // roughly doubles each level; for example, level 4 gives 19 and needs 10.
        AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>
        {
            {
                1, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 10},  // duration
                    },
                    AmountToUpgrade = 1
                }
            },
            {
                2, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 13}, // duration
                    },
                    AmountToUpgrade = 2
                }
            },
            {
                3, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 16}, // duration
                    },
                    AmountToUpgrade = 4
                }
            },
            {
                4, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 19}, // duration
                    },
                    AmountToUpgrade = 10
                }
            },
            {
                5, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 22}, // duration
                    },
                    AmountToUpgrade = 20
                }
            },
            {
                6, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 25}, // duration
                    },
                    AmountToUpgrade = 40
                }
            },            
            {
                7, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 28}, // duration
                    },
                    AmountToUpgrade = 100
                }
            },
            {
                8, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 31}, // duration
                    },
                    AmountToUpgrade = 200
                }
            },
            {
                9, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 34}, // duration
                    },
                    AmountToUpgrade = 400
                }
            },
            {
                10, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 37}, // duration
                    },
                    AmountToUpgrade = 800
                }
            },            
            {
                11, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 40}, // duration
                    },
                    AmountToUpgrade = 1500
                }
            },
            {
                12, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 43}, // duration
                    },
                    AmountToUpgrade = 3000
                }
            },            
            {
                13, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 46}, // duration
                    },
                    AmountToUpgrade = 6000
                }
            },            
            {
                14, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 49}, // duration
                    },
                    AmountToUpgrade = 12000
                }
            },            
            {
                15, // level 
                new AbilityLevelStruct
                {
                    AbilityStat = new Dictionary<AbilityStatType, float>
                    {
                        {AbilityStatType.Duration, 52}, // duration
                    },
                    AmountToUpgrade = 24000
                }
            },
        };
    }

    public override bool ActivateAbility()
    {
        // The base call decides whether activation goes ahead. On failure nothing below runs, so
        // no effect object or listener is added.
        bool success = base.ActivateAbility();

        if (success)
        {
            InterruptedAbility = false;

            GameObject TeleportEffectObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/TeleportEffect") as GameObject);
            // The callback is assigned right after Instantiate and before the object's Start runs,
            // which is where TeleportEffect invokes it, so StartEffect fires when the effect
            // starts.
            TeleportEffectObject.GetComponent<TeleportEffect>().CallBack = StartEffect;
            // The effect object is removed five seconds later, whether or not the teleport has
            // finished.
            UnityEngine.Object.Destroy(TeleportEffectObject, 5);

            // EndEffect removes itself on the first state change it receives, so each activation
            // adds one subscription and they do not pile up.
            OnAbilityStateChange += EndEffect;

        }

        return success;
    }

    private void StartEffect()
    {
        if (BiomeController.IsBiomeSpecialNonCannon(BiomeController.CurrentBiome.biomeLocation))
        {
            // Returning to a special non-cannon biome is replaced by Plain.
            LastBiomeLocation = Biomes.Plain;
        }
        else
        {
            LastBiomeLocation = BiomeController.CurrentBiome.biomeLocation;
        }

        // The destination is set one second after the effect starts, not right away.
        GameLogic.Instance.StartCoroutineWithDelay(() => { delayStart(); }, 1f);

    }
    private void delayStart() {
        // This is subscribed before SetBiome so the change it triggers reaches the handler.
        // Landing in a destination biome leaves the subscription in place.
        BiomeController.BiomeChange += EndTeleportAbility; // only interrupt when biome actually changes, not when biomechange called

        // get new random biome
        BiomeController.SetBiome(GetRandomBiomeFromList(), false, true);
    }

    private Biomes GetRandomBiomeFromList() // weighted pick, luck can shift the weights
    {
        int totalWeight = 0;
        // Fallback returned if the loop finishes without a match.
        Biomes selectedBiome = Biomes.Wasteland;


        // calculate total weight
        for (int i = 0; i < TeleportBiomes.Count; i++)
        {
            TeleportBiome teleportBiome = TeleportBiomes[i];
            // With base 10, luck weight 2 and luck 3.5 this gives (int)17.0 = 17. Fractional
            // results are truncated toward zero.
            teleportBiome.BiomeCurrentWeight = (int)(teleportBiome.BiomeBaseWeight + StatController.CalculatedStats[Stat.Luck] * teleportBiome.BiomeLuckWeight);
            totalWeight += teleportBiome.BiomeCurrentWeight;
            // The updated copy is written back; without this the selection loop would see stale
            // current weights.
            TeleportBiomes[i] = teleportBiome;
        }

        // get selection of random biome for algorithm
        int selection = ResourceManager.rand.Next(0, totalWeight);

        // run algorithm
        foreach (TeleportBiome teleportBiome in TeleportBiomes)
        {
            // Example with weights 10, 10, 10 and selection 17: 17 is not below 10, so it drops to
            // 7; 7 is below the Sky weight of 10, so Sky is chosen.
            if (selection < teleportBiome.BiomeCurrentWeight) // is selection less than the weight of this value?
            {
                selectedBiome = teleportBiome.BiomeEnum;
                break;
            }
            else  // otherwise subtract weight
            {
                // Subtracting each skipped weight moves the selection into the next entry's range,
                // so an entry's chance is its weight over the total.
                selection -= teleportBiome.BiomeCurrentWeight;
            }
        }

        return selectedBiome;

    }

    /// <summary>
    /// Runs on the first state change after activation and unsubscribes itself whatever that change
    /// was. The return trip is scheduled only when that first change is InUse to OnCoolDown.
    /// </summary>
    private void EndEffect(AbilityState oldState, AbilityState newState)
    {
        // if while in use and swapping to cooldown OR manually stopped via cancelling (changes to oncooldown preemptively)
        if (!InterruptedAbility && oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
        {
            // Spawned without a CallBack, so this instance only plays the visuals and StartEffect
            // does not run again.
            UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/TeleportEffect") as GameObject), 5);

            // The return biome is set one second later, the same delay used on the way out.
            GameLogic.Instance.StartCoroutineWithDelay(() => {
                BiomeController.SetBiome(LastBiomeLocation, false, false);
            }, 1f);
        }

        OnAbilityStateChange -= EndEffect;
    }


    /// <summary>
    /// Handles BiomeChange while the teleport is active. While the current biome is any of the
    /// three destinations it does nothing and stays subscribed.
    /// </summary>
    private void EndTeleportAbility()
    {
        // end immediately if goes to a biome we are about to set (luck related)
        if (BiomeController.CurrentBiome.biomeLocation != Biomes.HerobrineLair && 
            BiomeController.CurrentBiome.biomeLocation != Biomes.Sky  && 
            BiomeController.CurrentBiome.biomeLocation != Biomes.Wasteland )
            {
            // The flag is set before EndAbilityDuration so that, if ending the duration raises the
            // InUse to OnCoolDown change, EndEffect sees it and does not send the player back.
            InterruptedAbility = true;
            EndAbilityDuration();

            // if reached a biome, unsubscribe
            BiomeController.BiomeChange -= EndTeleportAbility;
        }
    }

}
