/*
 * Offers the player three distinct block types drawn by weight and, once one is picked, makes it
 * the current block along with a level-based extra-block count. ActivateAbility defers to the base
 * class and, on success, refreshes block weights and runs RollRandomBlockChoices. That method
 * builds a pool of one Block per type from every biome, skipping Runic, draws three without
 * replacement, reads the extra-block count for the current level, and hands the picks to
 * UIBlockDiscoveryPopup. StartEffectForBlock applies a chosen BlockIndex, using additionalBlocks
 * as set during the roll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockDiscoveryAbility : Ability
{
    /// <summary>
    /// Pool for one roll, one entry per BlockType; cleared and refilled on every roll, and picked
    /// entries are removed from it during the draw.
    /// </summary>
    private Dictionary<BlockIndex,Block> BlockCollection = new Dictionary<BlockIndex,Block>();
	/// <summary>
	/// The picks of the latest roll in draw order, handed to the popup.
	/// </summary>
	private List<BlockIndex> RandomChosenBlocks = new List<BlockIndex>();

	private int additionalBlocks;

	public BlockDiscoveryAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility = AbilityType.BlockDiscovery;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration = 0.25f;
        BaseDuration = 0.25f;
        StackableUsageLevel = 0;
        Rarity = Rarity.Legendary;
        PopulateLocalization();

        SetMaxLevel(10);
        // Level n gives AdditionalBlock 2n - 1, so level 1 adds 1 block and level 15 adds 29.
        AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>
        {
            {1, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 1f },
            }, AmountToUpgrade = 1}},
            {2, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 3 },
            }, AmountToUpgrade = 2}},
            {3, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 5 },
            }, AmountToUpgrade = 4}},
            {4, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 7 },
            }, AmountToUpgrade = 10}},
            {5, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 9 },
            }, AmountToUpgrade = 20}},
            {6, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 11 },
            }, AmountToUpgrade = 40}},
            {7, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 13 },
            }, AmountToUpgrade = 60}},
            {8, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 15 },
            }, AmountToUpgrade = 100}},
            {9, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 17 },
            }, AmountToUpgrade = 200}},
            {10, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 19 },
            }, AmountToUpgrade = 400}},
            {11, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 21 },
            }, AmountToUpgrade = 800}},
            {12, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 23 },
            }, AmountToUpgrade = 1500}},
            {13, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 25 },
            }, AmountToUpgrade = 3000}},
            {14, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 27 },
            }, AmountToUpgrade = 6000}},
            {15, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 29 },
            }, AmountToUpgrade = 12000}}
        };
    }

    public override bool ActivateAbility()
    {
        bool isAbilityUsed = base.ActivateAbility();

        if (isAbilityUsed)
        {
            // Runs before the roll, which sums and compares each block's BlockCurrentWeight.
            BlockLevelManager.CalculateAllBlockWeights();
            RollRandomBlockChoices();
        }

        return isAbilityUsed;
    }

	private void RollRandomBlockChoices()
	{
		int weightRoll;
		int totalWeight = 0;
		additionalBlocks = 0;

		Block chosenBlock = null;
		BlockCollection.Clear();
		RandomChosenBlocks.Clear();

		foreach (Dictionary<BlockIndex,Block> BlockLevelPool in GameBalance.gameBalance.BiomeDef.Values)
		{
			foreach (Block block in BlockLevelPool.Values)
			{
				if (block.BlockType.Equals(BlockIndex.Runic))
					continue;

				// A type found in several biomes is added and weighted once, using the first Block
				// met for it.
				if (!BlockCollection.ContainsKey(block.BlockType))
				{
					BlockCollection.Add(block.BlockType, block);
					totalWeight += block.BlockCurrentWeight;
				}
			}
		}

		// Three draws without replacement. With weights 5, 3 and 2 (total 10), a roll of 6 passes
		// the first block (6 - 5 = 1) and lands on the second since 1 < 3; that block is then
		// removed and the total drops to 7 for the next draw.
		for(int i = 0; i < 3; i++)
		{
			// The upper bound is exclusive, so weightRoll ranges from 0 to totalWeight minus 1,
			// matching the summed weights.
			weightRoll = ResourceManager.rand.Next(0, totalWeight);

			foreach (Block block in BlockCollection.Values)
			{
				if (weightRoll < block.BlockCurrentWeight)
				{
					chosenBlock = block;
					RandomChosenBlocks.Add(block.BlockType);
					block.UpdateStats();
					break;
				}

				weightRoll -= block.BlockCurrentWeight;
			}
			
			// Removing the pick and its weight keeps the three offered types distinct and keeps
			// the next roll inside the remaining total.
			BlockCollection.Remove(chosenBlock.BlockType);
			totalWeight -= chosenBlock.BlockCurrentWeight;
		}
        // The extra-block count comes from the clamped level's entry, which must be a key from 1
        // to 15; it stays 0 if that entry has no AdditionalBlock.
        int currLevel = GetClampedLevel();
        foreach (var item in AbilityLevelCollection[currLevel].AbilityStat)
        {
            if(item.Key == AbilityStatType.AdditionalBlock)
                additionalBlocks = (int)item.Value;
        }
        UIScreenManager.Instance.Show("UIBlockDiscoveryPopup");
        UIBlockDiscoveryPopup discoveryPopup = UIScreenManager.Instance.GetScreenComponent<UIBlockDiscoveryPopup>();
        // The popup receives the picks and a reference back to this ability, whose public
        // StartEffectForBlock applies a single BlockIndex.
        if (null != discoveryPopup)
		{
            discoveryPopup.SetupBlocks(RandomChosenBlocks);
            discoveryPopup.parentAbility = this;
        }
	}
  
    /// <summary>
    /// Plays a smoke prefab for 3 seconds and, 0.3 seconds later, stacks and switches to a new
    /// Block of the given type.
    /// </summary>
    public void StartEffectForBlock(BlockIndex blockIndex)
    {
        UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/TransmuteSmoke") as GameObject), 3f);

        Block newBlock = new Block();
        newBlock.BlockType = blockIndex;
        // Health is six times the pickaxe's maximum damage, so a maximum damage of 50 gives 300.
        newBlock.BlockBaseHealth = PickaxeController.GetMaxDamage() * 6;
        // additionalBlocks is read when the delayed action runs, not when it is scheduled; the new
        // block goes to AddBlocksToStack before it becomes current.
        GameLogic.Instance.StartCoroutineWithDelay(() =>
        {
            BlockLevelManager.AddBlocksToStack(newBlock, additionalBlocks);
            BlockLevelManager.ChangeCurrentBlock(newBlock);
        }, 0.3f);

        // blockIndex must be a key of BlockDataDict or this lookup throws; the rare-block
        // achievement check runs at once, not after the delay.
        if (BlockLevelManager.BlockDataDict[blockIndex].isRareBlock)
        {
            Achievements.GetAchievement(Achievements.AcIds.FindRareBlockWithAbility);
        }
    }
}
