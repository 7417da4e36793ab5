/*
 * Throws a number of TNT prefab instances one after another, taking the count from the current
 * level's TNTThrow value. Instances are kept in TNTBlocks across activations, and only the
 * shortfall is created each time, so the list only grows. After a successful activation,
 * InstantiateTNTCount sets TotalTNTToThrow, tops up the list and starts EnableTNTBlocks on
 * GameLogic.Instance. That coroutine activates the first TotalTNTToThrow blocks one by one,
 * THROW_TIME apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TNTAbility : Ability {

    /// <summary>
    /// Pool shared by every activation; entries are never removed here, so index i refers to the
    /// same block each time.
    /// </summary>
    List<GameObject> TNTBlocks;
    const int TNT_MAX_LEVEL = 10;

    /// <summary>
    /// Shared between InstantiateTNTCount and the running coroutine, which reads it as its loop
    /// bound at each step.
    /// </summary>
    int TotalTNTToThrow;
    /// <summary>
    /// Used as the delay between blocks and as the BaseDuration that SetLevel writes back.
    /// </summary>
    float THROW_TIME = 0.25f;

    public TNTAbility(int baseCoolDownDuration) : base(baseCoolDownDuration) {

        CurrentAbility = AbilityType.TNT;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration = 0.25f;
        BaseDuration = 0.25f;
        Rarity = Rarity.Common;
        SetMaxLevel(TNT_MAX_LEVEL);
        PopulateLocalization();
        TNTBlocks = new List<GameObject>();
        // TNTThrow is 2 × level − 1, from 1 at level 1 to 41 at level 21. AmountToUpgrade rises
        // from 1 to 48000 at level 16 and stays at 48000 through level 21.
        AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
                {

                   {1,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,1}},
                            AmountToUpgrade = 1,
                        }
                        
                    },

                     {2,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,3}},
                            AmountToUpgrade = 2,
                        }
                        
                    },

                    {3,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,5}},
                            AmountToUpgrade = 4,
                        }
                        
                    },

                    {4,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,7}},
                            AmountToUpgrade = 10,
                        }
                        
                    },
                    {5,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,9}},
                            AmountToUpgrade = 20,
                        }
                        
                    },

                     {6,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,11}},
                            AmountToUpgrade = 40,
                        }
                        
                    },

                     {7,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,13}},
                            AmountToUpgrade = 100,
                        }
                        
                    },

                     {8,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,15}},
                            AmountToUpgrade = 200,
                        }
                        
                    },
                    {9,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,17}},
                            AmountToUpgrade = 400,
                        }
                        
                    },

                     {10,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,19}},
                            AmountToUpgrade = 800,
                        }
                        
                    },

                     {11,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,21}},
                            AmountToUpgrade = 1500,
                        }
                        
                    },
                     {12,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,23}},
                            AmountToUpgrade = 3000,
                        }
                        
                    },

                     {13,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,25}},
                            AmountToUpgrade = 6000,
                        }
                        
                    },

                     {14,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,27}},
                            AmountToUpgrade = 12000,
                        }
                        
                    },

                     {15,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,29}},
                            AmountToUpgrade = 24000,
                        }
                        
                    },

                    {16,new AbilityLevelStruct()
                        {
                            AbilityStat = new System.Collections.Generic.Dictionary<AbilityStatType,float>(){{AbilityStatType.TNTThrow,31}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },
                     {17,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,33}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },

                     {18,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,35}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },

                     {19,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,37}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },

                     {20,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,39}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },

                     {21,new AbilityLevelStruct()
                        {
                            AbilityStat = new Dictionary<AbilityStatType, float>(){{AbilityStatType.TNTThrow,41}},
                            AmountToUpgrade = 48000,
                        }
                        
                    },

                };
    }

    public override void SetLevel(int level) {

        base.SetLevel(level);

        // Runs after base.SetLevel, so whatever BaseDuration the base leaves is replaced by
        // THROW_TIME.
        BaseDuration = THROW_TIME;

    }

    public override bool ActivateAbility() {

        bool activated = base.ActivateAbility();

        if (activated) {

            InstantiateTNTCount();

        }

        return activated;
    }

    void InstantiateTNTCount() {

        int ActiveTNTObjects = TNTBlocks.Count;

        // The level must be a table key from 1 to 21, or the indexer throws KeyNotFoundException.
        int level = GetClampedLevel();

        // If the row has no TNTThrow entry, TotalTNTToThrow keeps its value from the last
        // activation, which is 0 before the first.
        foreach (KeyValuePair<AbilityStatType, float> stat in AbilityLevelCollection[level].AbilityStat) {
            if (stat.Key == AbilityStatType.TNTThrow) {
                TotalTNTToThrow = (int)stat.Value;
            }
        }

        // Only the shortfall is created. A first use at level 3 needs 5 and makes 5; a later use
        // at level 5 needs 9 and makes 4 more; a use at level 2 needs 3, makes none, and throws
        // only the first 3 of the 9.
        int InstantiationCount = TotalTNTToThrow - ActiveTNTObjects;

        if (InstantiationCount > 0) {

            for (int i = 0; i < InstantiationCount; i++) {
                TNTBlocks.Add(Object.Instantiate(Resources.Load("Abilities/TNT/TNT")) as GameObject);
            }

        }

        // The coroutine is hosted on GameLogic.Instance, so it stops if that object's GameObject
        // is deactivated or destroyed.
        GameLogic.Instance.StartCoroutine(EnableTNTBlocks());

    }

    IEnumerator EnableTNTBlocks() {

        // Waiting for the end of the frame delays the first block until after the current frame
        // has rendered.
        yield return new WaitForEndOfFrame();

        // The top-up above guarantees TNTBlocks holds at least TotalTNTToThrow entries when this
        // starts, though another activation during the loop can change the bound. With 5 blocks,
        // they activate about 0, 0.25, 0.5, 0.75 and 1.0 seconds after the first.
        for (int i = 0; i < TotalTNTToThrow; i++) {

            // SetActive(true) runs a block's enable logic only when the block is inactive; a block
            // still active from an earlier throw is left as it is.
            TNTBlocks[i].SetActive(true);

            yield return new WaitForSeconds(THROW_TIME);

        }
    }

}
