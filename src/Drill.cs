/*
 * Implements a drill ability that, after a successful base activation, spawns a drill prefab and
 * hands it the pickaxe's maximum damage. The constructor sets the icon, the rarity and a per-level
 * table of Duration values. ActivateAbility itself reads none of those entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Drill : Ability 
{
	/// <summary>
	/// Serves as the max level and the key of the level-10 entry.
	/// </summary>
	private const int DRILL_MAX_LEVEL = 10;
	/// <summary>
	/// Passes the cooldown value to the Ability base. Unlike the other abilities in this document,
	/// it sets no Duration or BaseDuration here.
	/// </summary>
	public Drill(int baseCoolDownValue): base(baseCoolDownValue) 
	{
		CurrentAbility = AbilityType.Drill;
		AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
		Rarity = Rarity.Common;
		
		PopulateLocalization();
		
		SetMaxLevel(DRILL_MAX_LEVEL);
		// Duration grows by 5 per level, from 15 at level 1 to 60 at DRILL_MAX_LEVEL. Keys 11 to
		// 15 continue the step past that maximum, up to 85.
		AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
		{
			{1, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 15},
						
					},
					AmountToUpgrade = 1
				}
			},
			{2, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 20},
					},
					AmountToUpgrade = 2
				}
			},
			{3, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 25},
					},
					AmountToUpgrade = 4
				}
			},
			{4, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 30}
					},
					AmountToUpgrade = 10
				}
			},
			{5, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 35}
					},
					AmountToUpgrade = 20
				}
			},
			{6, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 40}
					},
					AmountToUpgrade = 40
				}
			},
			{7, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 45}
					},
					AmountToUpgrade = 100
				}
			},
			{8, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 50}
					},
					AmountToUpgrade = 200
				}
			},
			{9, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 55}
					},
					AmountToUpgrade = 400
				}
			},
			{DRILL_MAX_LEVEL, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 60}
					},
					AmountToUpgrade = 800
				}
			},
			{11, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 65}
					},
					AmountToUpgrade = 1500
				}
			},
			{12, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 70}
					},
					AmountToUpgrade = 3000
				}
			},
			{13, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 75}
					},
					AmountToUpgrade = 6000
				}
			},
			{14, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 80}
					},
					AmountToUpgrade = 12000
				}
			},
			{15, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.Duration, 85}
					},
					AmountToUpgrade = 24000
				}
			}
		};
	}
	
	/// <summary>
	/// The drill is spawned only when base.ActivateAbility reports success, and that result is
	/// returned unchanged.
	/// </summary>
	public override bool ActivateAbility()
	{
		bool success = base.ActivateAbility();
		if (success)
		{
			// The loaded prefab is expected to be a GameObject carrying a DrillObject component,
			// because the cast and the GetComponent result are used directly. The damage is read
			// from PickaxeController at the moment the drill spawns.
			GameObject drill = Object.Instantiate(Resources.Load("Abilities/Drill/Drill")) as GameObject;		
			drill.GetComponent<DrillObject>().DamageForDrill = PickaxeController.GetMaxDamage();
		}
		
		return success;
	}
}
