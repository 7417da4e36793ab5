/*
 * Implements a bucket that scoops the liquid native to the current biome and pours liquids back
 * out, turning a foreign liquid into blocks. ActivateAbility picks the outcome from the biome and
 * the liquid held. SetStateOfBucket checks every change against the pickup level through
 * CanCarryLiquid, and it runs the base activation only when emptying. It then stores the new
 * state, whose setter swaps the icon. TransformBlockToNewBlock replaces the block stack with the
 * block produced. ActivateAbility must run before the helpers, because it loads the audio clips
 * they play.
 */
using UnityEngine;
using System.Collections.Generic;

public class BucketAbility : Ability 
{
	public enum BucketState
	{
		Empty,
		Water,
		Lava,
		RadiationWaste
	}
	
	/// <summary>
	/// Minimum BucketPickUpLevel needed to hold each state. Empty needs 0, so emptying passes
	/// CanCarryLiquid whenever that stat is at least 0.
	/// </summary>
	Dictionary<BucketState, int> BucketStateLevelRequirements = new Dictionary<BucketState, int>
	{
		{BucketState.Empty, 0},
		{BucketState.Water, 1},
		{BucketState.Lava, 2},
		{BucketState.RadiationWaste, 3}
	};
	
	BucketState m_CurrentBucketState;
	/// <summary>
	/// The setter assigns the matching sprite to AbilityIcon before it stores the state, so icon
	/// and state always change together. A value outside the four cases keeps the old icon but
	/// still stores the state.
	/// </summary>
	public BucketState CurrentBucketState
	{
		get
		{
			return m_CurrentBucketState;
		}
		set
		{
			switch(value)
			{
			case BucketState.Empty:
				{
					AbilityIcon = EmptyBucket;
					break;
				}
			case BucketState.Water:
				{
					AbilityIcon = WaterBucket;
					break;
				}
			case BucketState.Lava:
				{
					AbilityIcon = LavaBucket;
					break;
				}
			case BucketState.RadiationWaste:
				{
					AbilityIcon = RadiationBucket;
					break;
				}
			}
			m_CurrentBucketState = value;
		}
	}
	
	//Workaround for ScriptableObjects.
	#region Images
	Sprite EmptyBucket;
	Sprite WaterBucket;
	Sprite LavaBucket;
	Sprite RadiationBucket;

	#endregion
	
	#region Effects
	/// <summary>
	/// Assigned on every call to ActivateAbility, not in the constructor, so both clips stay null
	/// until the first activation.
	/// </summary>
	AudioClip BucketScoopEffect;
	AudioClip SizzleEffect;
	#endregion
	
	/// <summary>
	/// CurrentAbility is set first because every icon path is built from it. The empty-bucket
	/// sprite serves as both the starting icon and the default icon.
	/// </summary>
	public BucketAbility(int baseCoolDownDuration): base(baseCoolDownDuration) 
	{
		CurrentAbility = AbilityType.Bucket;
		EmptyBucket = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
		WaterBucket = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility + "-water");
		LavaBucket = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility + "-lava");
		RadiationBucket = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility + "-radiation");
		
		AbilityIcon = EmptyBucket;
		DefaultAbilityIcon = EmptyBucket;
		
		this.Duration = 0f;
		this.BaseDuration = 0f;
		Rarity = Rarity.Rare;
		
		PopulateLocalization();
		
		SetMaxLevel(5);
		// From level 3 up, BucketPickUpLevel stays at 3, which already meets the highest
		// requirement (RadiationWaste). Those levels only raise AdditionalBucketBlock, by 3 per
		// level from 5 at level 3 to 26 at level 10.
		AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
		{
			{1, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 1f},
					},
					AmountToUpgrade = 1
				}
			},
			{2, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 2f},
						{AbilityStatType.AdditionalBucketBlock, 2}
					},
					AmountToUpgrade = 2
				}
			},
			{3, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 5}
					},
					AmountToUpgrade = 4
				}
			},
			{4, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 8}
					},
					AmountToUpgrade = 10
				}
			},
			{5, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 11}
					},
					AmountToUpgrade = 20
				}
			},
			{6, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 14}
					},
					AmountToUpgrade = 40
				}
			},
			{7, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 17}
					},
					AmountToUpgrade = 100
				}
			},
			{8, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 20}
					},
					AmountToUpgrade = 200
				}
			},
			{9, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 23}
					},
					AmountToUpgrade = 400
				}
			},
			{10, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BucketPickUpLevel, 3f},
						{AbilityStatType.AdditionalBucketBlock, 26}
					},
					AmountToUpgrade = 800
				}
			}
		};
	}
	
	/// <summary>
	/// Nothing happens unless the ability is Ready, and each biome has one native liquid. An empty
	/// bucket scoops that liquid and returns false. Holding the native liquid empties the bucket.
	/// Holding a foreign liquid makes blocks and then empties. Any other biome dumps a held liquid
	/// or reports that there is none, and returns false.
	/// </summary>
	public override bool ActivateAbility()
	{
		int blocksToAdd = 1; //Obsidian/diluted waste/nuclear waste always start with 1.
		// Example: if the stat reads 2, as in the level-2 entry, blocksToAdd becomes 3. The int
		// cast drops any fraction.
		blocksToAdd += (int)GetAbilityStatTypeValue(AbilityStatType.AdditionalBucketBlock);
		
		// Loaded before the Ready check so that the clips exist when SetStateOfBucket and
		// TransformBlockToNewBlock play them.
		BucketScoopEffect = Resources.Load<AudioClip>("Audio/Bucket/BucketScoop");
		SizzleEffect = Resources.Load<AudioClip>("Audio/Bucket/Sizzle");
		
		if (CurrentAbilityState == AbilityState.Ready)
		{
			switch(BiomeController.CurrentBiome.biomeLocation)
			{
			case Biomes.Ocean:
				//Cases are only referencing the state of the bucket.
				switch(CurrentBucketState)
				{
				case BucketState.Water:
					{
						// Pouring water back into the ocean makes no block. The return is true
						// unless the level check in SetStateOfBucket fails.
						return SetStateOfBucket(BucketState.Empty, shortCooldown: true);
					}
				case BucketState.Lava:
					{
						// The block stack becomes obsidian before the bucket is emptied. As a
						// result, the blocks exist even if the emptying were rejected.
						TransformBlockToNewBlock(BlockIndex.Obsidian, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				case BucketState.Empty:
					{
						// Scooping always returns false, whatever SetStateOfBucket reports. Only
						// the emptying branches reach base.ActivateAbility.
						SetStateOfBucket(BucketState.Water);
						return false;
					}
				case BucketState.RadiationWaste:
					{
						TransformBlockToNewBlock(BlockIndex.DilutedWaste, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				}
				break;
			case Biomes.Volcano:
				switch(CurrentBucketState)
				{
				case BucketState.Water:
					{
						TransformBlockToNewBlock(BlockIndex.Obsidian, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				case BucketState.Lava:
					{
						return SetStateOfBucket(BucketState.Empty, shortCooldown: true);
					}
				case BucketState.RadiationWaste:
					{
						TransformBlockToNewBlock(BlockIndex.NuclearWaste, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				case BucketState.Empty:
					{
						// Lava needs BucketPickUpLevel 2. At level 1 this scoop fails with the
						// not-high-enough-level event, and the bucket stays empty.
						SetStateOfBucket(BucketState.Lava);
						return false;
					}
				}
				break;
			case Biomes.Wasteland:
				switch(CurrentBucketState)
				{
				case BucketState.Lava:
					{
						TransformBlockToNewBlock(BlockIndex.NuclearWaste, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				case BucketState.Water:
					{
						TransformBlockToNewBlock(BlockIndex.DilutedWaste, blocksToAdd);
						return SetStateOfBucket(BucketState.Empty);
					}
				case BucketState.RadiationWaste:
					{
						return SetStateOfBucket(BucketState.Empty, shortCooldown: true);
					}
				case BucketState.Empty:
					{
						// Radiation waste needs BucketPickUpLevel 3, which is first reached at the
						// level-3 entry.
						SetStateOfBucket(BucketState.RadiationWaste);
						return false;
					}
				}
				break;
			default:
				{
					// Outside the three liquid biomes, no block is produced and no scooping
					// happens. Either outcome returns false.
					if (CurrentBucketState == BucketState.Empty)
					{
						//No liquid to throw out.
						RaiseFailureEvent("ABILITY/ABILITY_BUCKET_NO_LIQUID");
					}
					else
					{
						RaiseFailureEvent("ABILITY/ABILITY_BUCKET_LIQUID_DUMPED");
						SetStateOfBucket(BucketState.Empty, shortCooldown: true);
					}
					return false;
				}
			}
		}
		
		// Reached when the ability is not Ready, or when an inner switch matched no case.
		if (CurrentAbilityState != AbilityState.Ready)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// When the level is too low, raises a failure event and returns false, leaving the state
	/// untouched. Emptying runs the base activation. Filling plays the liquid tween and the scoop
	/// sound. Every accepted change is stored through the property, so the icon follows. The result
	/// is true once the change is accepted, whatever the base activation returned.
	/// </summary>
	private bool SetStateOfBucket(BucketState bState, bool shortCooldown = false)
	{
		if (!CanCarryLiquid(bState))
		{
			RaiseFailureEvent("ABILITY/ABILITY_BUCKET_NOT_HIGH_ENOUGH_LEVEL");
			return false;
		}
		
		switch(bState)
		{
		case BucketState.Empty:
			{
				base.ActivateAbility();
				
				break;
			}
		case BucketState.Water:
			{
				TweenLiquidDown();
				AudioManager.Play(BucketScoopEffect);
				break;
			}
		case BucketState.Lava:
			{
				TweenLiquidDown();
				AudioManager.Play(BucketScoopEffect);
				break;
			}
		case BucketState.RadiationWaste:
			{
				TweenLiquidDown();
				AudioManager.Play(BucketScoopEffect);
				break;
			}
		}
		
		CurrentBucketState = bState;
		
		return true;
	}
	
	private bool CanCarryLiquid(BucketState bState)
	{
		// Example: a stat of 2 allows Empty (0), Water (1) and Lava (2), but not RadiationWaste
		// (3).
		float maxLevel = GetAbilityStatTypeValue(AbilityStatType.BucketPickUpLevel);
		
		if (maxLevel >= BucketStateLevelRequirements[bState])
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays the sizzle, clears the block stack, adds quantity blocks of the new kind and makes
	/// that kind the current block. Producing obsidian also awards its achievement.
	/// </summary>
	private void TransformBlockToNewBlock(BlockIndex blockToChangeTo, int quantity = 1)
	{
		AudioManager.Play(SizzleEffect);
		BlockLevelManager.ClearBlockStack(false);
		BlockLevelManager.AddBlocksToStack(blockToChangeTo, quantity);
		BlockLevelManager.ChangeCurrentBlock(blockToChangeTo);
		
		
		if (blockToChangeTo == BlockIndex.Obsidian)
		{
			Achievements.GetAchievement(Achievements.AcIds.CreateObsidianBucket);
		}
	}
	
	void TweenLiquidDown()
	{
		if (WavySprite.Instance != null)
		{
			// Stretches the sprite to a Y scale of 8 over half a second, then plays the tween back
			// once. Skipped when no WavySprite instance exists.
			LeanTween.scaleY(WavySprite.Instance.gameObject, 8, 0.5f).setEaseOutCirc().setLoopPingPong(1);
		}
	}
}
