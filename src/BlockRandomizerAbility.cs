/*
 * Rerolls the current block into one weighted-random block type, shown through a roulette popup
 * before it is applied. ActivateAbility defers to the base class and, on success, refreshes
 * weights and calls RollRandomBlock, which sets the extra-block count for the level, builds a
 * one-per-type pool without Runic blocks, and makes a single draw. StartEffectForBlock opens
 * UIBlockRoulette and stores the index; when the popup raises OnPopupComplete, BlockEffectFinish
 * builds the new block from it. The level count and the stored index are the state shared between
 * the roll and the finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockRandomizerAbility : Ability
{
    private Dictionary<BlockIndex,Block> BlockCollection = new Dictionary<BlockIndex,Block>();
	private int AdditionalBlocks;
    /// <summary>
    /// Holds the drawn index between opening the roulette and its completion, since
    /// BlockEffectFinish takes no arguments.
    /// </summary>
    private BlockIndex m_randomizedIndex;

	public BlockRandomizerAbility(int baseCoolDownDuration) : base(baseCoolDownDuration)
    {
        CurrentAbility = AbilityType.BlockRandomizer;
        AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
        Duration = 0.25f;
        BaseDuration = 0.25f;
        Rarity = Rarity.Common;
        PopulateLocalization();

        SetMaxLevel(10);
        // Level n gives AdditionalBlock 2n - 1; level 4 adds 7 blocks and level 10 adds 19.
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
            }, AmountToUpgrade = 100}},
            {8, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 15 },
            }, AmountToUpgrade = 200}},
            {9, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 17 },
            }, AmountToUpgrade = 400}},
            {10, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 19 },
            }, AmountToUpgrade = 800}},
            {11, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 21 },
            }, AmountToUpgrade = 1500}},
            {12, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 23 },
            }, AmountToUpgrade = 3000}},
            {13, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 25 },
            }, AmountToUpgrade = 6000}},
            {14, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 27 },
            }, AmountToUpgrade = 12000}},
            {15, new AbilityLevelStruct{ AbilityStat = new Dictionary<AbilityStatType, float>
            {
                { AbilityStatType.AdditionalBlock, 29 },
            }, AmountToUpgrade = 24000}}
        };
    }

    public override bool ActivateAbility()
    {
        bool isAbilityUsed = base.ActivateAbility();
        if (isAbilityUsed)
        {
            BlockLevelManager.CalculateAllBlockWeights();
            RollRandomBlock();
        }

        return isAbilityUsed;
    }

	private void RollRandomBlock()
	{
		int weightRoll;
		int totalWeight = 0;

        BlockCollection.Clear();
		AdditionalBlocks = 0;

        // Set before the draw and read later by BlockEffectFinish's delayed action; it stays 0 if
        // the level entry has no AdditionalBlock. The level must be a table key from 1 to 15.
        int currLevel = GetClampedLevel();
        foreach (var item in AbilityLevelCollection[currLevel].AbilityStat)
        {
            if(item.Key == AbilityStatType.AdditionalBlock)
                AdditionalBlocks = (int)item.Value;
        }

		// Runic blocks are left out, and a type repeated across biomes counts once with its first
		// Block's weight.
		foreach (Dictionary<BlockIndex,Block> BlockLevelPool in GameBalance.gameBalance.BiomeDef.Values)
		{
			foreach (Block block in BlockLevelPool.Values)
			{
				if (block.BlockType.Equals(BlockIndex.Runic))
					continue;

				if (!BlockCollection.ContainsKey(block.BlockType))
				{
					BlockCollection.Add(block.BlockType, block);
					totalWeight += block.BlockCurrentWeight;
				}
			}
		}

		// The exclusive upper bound keeps weightRoll below the total weight, so the walk below lands
		// inside some block's range.
		weightRoll = ResourceManager.rand.Next(0, totalWeight);

		// Walks cumulative weights: with weights 4, 4 and 2, a roll of 9 passes the first two (9 -
		// 4 - 4 = 1) and picks the third since 1 < 2. The break ensures only the first matching
		// block is used.
		foreach (Block block in BlockCollection.Values)
		{
			if (weightRoll < block.BlockCurrentWeight)
            {
                block.UpdateStats();
                StartEffectForBlock(block.BlockType);
				break;
            }

			weightRoll -= block.BlockCurrentWeight;
		}
	}

    /// <summary>
    /// Shows the roulette for a given index; the block itself changes only when the popup
    /// completes.
    /// </summary>
    public void StartEffectForBlock(BlockIndex blockValueIndex)
    {
        UIScreenManager.Instance.Show("UIBlockRoulette");
        UIBlockRoullettePopup blockRoullettePopup = UIScreenManager.Instance.GetActiveScreenComponent<UIBlockRoullettePopup>();
        blockRoullettePopup.SetBlock(blockValueIndex);
        // BlockEffectFinish runs on OnPopupComplete and uses m_randomizedIndex, set on the next
        // line.
        blockRoullettePopup.OnPopupComplete += BlockEffectFinish;
        m_randomizedIndex = blockValueIndex;
    }

    /// <summary>
    /// Builds a Block of the stored type with six times the pickaxe's maximum damage as base
    /// health, and after 0.3 seconds passes it with AdditionalBlocks to AddBlocksToStack before
    /// making it current.
    /// </summary>
    private void BlockEffectFinish()
    {
        UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/TransmuteSmoke") as GameObject), 3f);

        Block newBlock = new Block();
        newBlock.BlockType = m_randomizedIndex;
        newBlock.BlockBaseHealth = PickaxeController.GetMaxDamage() * 6;
        GameLogic.Instance.StartCoroutineWithDelay(() =>
        {
            BlockLevelManager.AddBlocksToStack(newBlock, AdditionalBlocks);
            BlockLevelManager.ChangeCurrentBlock(newBlock);
        }, 0.3f);

        // The stored index must be a key of BlockDataDict; the rare-block achievement is requested
        // immediately, without waiting for the 0.3-second delay.
        if (BlockLevelManager.BlockDataDict[m_randomizedIndex].isRareBlock)
        {
            Achievements.GetAchievement(Achievements.AcIds.FindRareBlockWithAbility);
        }
    }
}
