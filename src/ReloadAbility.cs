/*
 * Shortens the remaining cool-down of the most recently used ability and highlights its button.
 * ActivateAbility first requires that AbilityController.LastAbilityUsed exists and is OnCoolDown.
 * It then runs the base activation, reads the level's ReloadCoolDownSeconds, passes it to that
 * ability's ReduceCoolDownBySeconds, and calls SetReloadParticleEffect. That method plays a lazily
 * loaded clip and turns on the reload particle object of each equipped button whose ability type
 * matches LastAbilityUsed, switching it off again after a delay.
 */
using UnityEngine;

public class ReloadAbility : Ability {

    private AudioClip m_ReloadAudioEffect;

    /// <summary>
    /// The clip is loaded on first read and cached; if the load yields nothing, the field stays
    /// null and the next read tries again.
    /// </summary>
    public AudioClip ReloadAudioEffect {
        get {
            if (m_ReloadAudioEffect == null) {
                m_ReloadAudioEffect = Resources.Load("Audio" + "/" + "ReloadAbility" + "/" + "ReloadAudioEffect") as AudioClip;
            }
            return m_ReloadAudioEffect;
        }

    }

    public ReloadAbility(int baseCoolDownDuration)
        : base(baseCoolDownDuration) {

        CurrentAbility = AbilityType.Reload;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration = 0.25f;
        BaseDuration = 0.25f;
        Rarity = Rarity.Rare;
        PopulateLocalization();
        SetMaxLevel(10);
        // ReloadCoolDownSeconds is 40 at level 1 and rises by 20 per level to 320 at level 15; the
        // table goes past the 10 given to SetMaxLevel.
        AbilityLevelCollection = new System.Collections.Generic.Dictionary<int, AbilityLevelStruct>()
                {

                   {1,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,40}},
                            AmountToUpgrade = 1,
                        }
                        
                    },


                   {2,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,60}},
                            AmountToUpgrade = 2,
            
                        }
                        
                    },

                   {3,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,80}},
                            AmountToUpgrade = 4,
                        }
                        
                    },

                    {4,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,100}},
                            AmountToUpgrade = 10,
            
                        }
                        
                    },

                    {5,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,120}},
                            AmountToUpgrade = 20,
            
                        }
                        
                    },

                    {6,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,140}},
                            AmountToUpgrade = 40,
            
                        }
                        
                    },

                    {7,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,160}},
                            AmountToUpgrade = 100,
            
                        }
                        
                    },

                   {8,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,180}},
                            AmountToUpgrade = 200,
                        }
                        
                    },

                    {9,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,200}},
                            AmountToUpgrade = 400,
            
                        }
                        
                    },

                    {10,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,220}},
                            AmountToUpgrade = 800,
            
                        }
                        
                    },

                    {11,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,240}},
                            AmountToUpgrade = 1600,
            
                        }
                        
                    },

                    {12,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,260}},
                            AmountToUpgrade = 3000,
            
                        }
                        
                    },

                    {13,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,280}},
                            AmountToUpgrade = 6000,
            
                        }
                        
                    },

                    {14,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,300}},
                            AmountToUpgrade = 12000,
            
                        }
                        
                    },
                    {15,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType, float>(){{AbilityStatType.ReloadCoolDownSeconds,320}},
                            AmountToUpgrade = 24000,
            
                        }
                        
                    },

                };

    }

    public override bool ActivateAbility() {

        // The target is whatever AbilityController.LastAbilityUsed holds. With no such ability, or
        // one that is not OnCoolDown, the failure event is raised and false is returned before
        // base.ActivateAbility runs.
        if (AbilityController.LastAbilityUsed == null || AbilityController.LastAbilityUsed.CurrentAbilityState != AbilityState.OnCoolDown) {

            RaiseFailureEvent("ABILITY/ABILITY_RELOAD_NO_TARGET");

            return false;
        }

        bool activated = base.ActivateAbility();

        if (activated) {

            int level = GetClampedLevel();

            // Unlike the lookups in the potion, sharpener and TNT abilities, a missing level row
            // or stat is tolerated here: the reduction is skipped, but the effect still plays and
            // true is returned.
            if (AbilityLevelCollection.ContainsKey(level)) {

                if (AbilityLevelCollection[level].AbilityStat.ContainsKey(AbilityStatType.ReloadCoolDownSeconds)) {
                    // The float is truncated to int; every row holds a whole number, so at level 5
                    // the target's cool-down is cut by 120 seconds.
                    int reduceTimerBy = (int)AbilityLevelCollection[level].AbilityStat[AbilityStatType.ReloadCoolDownSeconds];
                    AbilityController.LastAbilityUsed.ReduceCoolDownBySeconds(reduceTimerBy);
                }
            }

            SetReloadParticleEffect();

        }

        return activated;
    }

    private void SetReloadParticleEffect() {

        // Buttons and AbilitiesEquipped are walked with the same index, so AbilitiesEquipped needs
        // at least as many entries as there are buttons.
        UIAbilityButton[] buttonsEquipped = UIAbilityScreen.Instance.abilitybuttons;

        AudioManager.Play(ReloadAudioEffect, 0);

        for (int i = 0; i < buttonsEquipped.Length; i++) {

            // Matching is by ability type, not by slot, so every equipped slot holding the same
            // type as LastAbilityUsed gets the effect; empty slots are skipped.
            if (AbilityController.AbilitiesEquipped[i] != null && AbilityController.AbilitiesEquipped[i].CurrentAbility == AbilityController.LastAbilityUsed.CurrentAbility) {

                buttonsEquipped[i].ReloadParticleEffect.SetActive(true);

                // The button is copied to a local because a for loop's i is one variable shared by
                // all iterations. A lambda reading buttonsEquipped[i] five seconds later would see
                // i at the array length and throw.
                var reloadedButton = buttonsEquipped[i];

                // Turns the particle object off again after the 5-second delay handed to
                // GameLogic's helper. If a second reload happens inside that window, the object
                // still goes off when the first timer fires.
                GameLogic.Instance.StartCoroutineWithDelay(() => {

                    reloadedButton.ReloadParticleEffect.SetActive(false);

                }, 5f);
            }
        }

    }

}
