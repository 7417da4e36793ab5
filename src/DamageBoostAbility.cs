/*
 * Implements a timed damage boost. After a successful base activation, ActivateAbility applies the
 * DamagePercent value for the clamped level as an ActiveDamage modifier keyed by PotionOfStrength.
 * It also spawns the potion and effect prefabs, plays the power-up sound and tints the points HUD
 * red. RemoveBoostedStat is subscribed to OnAbilityStateChange at that moment. On the change from
 * InUse to OnCoolDown, it removes the modifier, resets the tint and unsubscribes itself.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DamageBoostAbility : Ability 
{	
	public DamageBoostAbility(int baseCoolDownDuration): base(baseCoolDownDuration) 
	{
		CurrentAbility = AbilityType.PotionOfStrength;
		Duration = 30;
		BaseDuration = 30;
		AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
		Rarity = Rarity.Rare;
		
		PopulateLocalization();
		
		SetMaxLevel(15);
		// DamagePercent grows by 5 per level, from 5 at level 1 to 75 at level 15. Entries 16 to
		// 20 continue the same step up to 100, and all of them keep an AmountToUpgrade of 24000.
		AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
		{
			{1, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 5},
					},
					AmountToUpgrade = 1
				}
			},
			{2, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 10},
					},
					AmountToUpgrade = 2
				}
			},
			{3, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 15},
					},
					AmountToUpgrade = 4
				}
			},
			{4, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 20}
					},
					AmountToUpgrade = 10
				}
			},
			{5, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 25}
					},
					AmountToUpgrade = 20
				}
			},
			{6, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 30}
					},
					AmountToUpgrade = 40
				}
			},
			{7, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 35}
					},
					AmountToUpgrade = 100
				}
			},
			{8, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 40}
					},
					AmountToUpgrade = 200
				}
			},
			{9, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 45}
					},
					AmountToUpgrade = 400
				}
			},
			{10, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 50}
					},
					AmountToUpgrade = 800
				}
			},
			{11, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 55}
					},
					AmountToUpgrade = 1500
				}
			},
			{12, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 60}
					},
					AmountToUpgrade = 3000
				}
			},
			{13, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 65}
					},
					AmountToUpgrade = 6000
				}
			},
			{14, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 70}
					},
					AmountToUpgrade = 12000
				}
			},
			{15, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.DamagePercent, 75}
					},
					AmountToUpgrade = 24000
				}
			},
			//beyond max level
			{16, new AbilityLevelStruct()
					{
						AbilityStat = new Dictionary<AbilityStatType, float>()
						{
							{AbilityStatType.DamagePercent, 80}
						},
						AmountToUpgrade = 24000
				}
			},
			{17, new AbilityLevelStruct()
					{
						AbilityStat = new Dictionary<AbilityStatType, float>()
						{
							{AbilityStatType.DamagePercent, 85}
						},
						AmountToUpgrade = 24000
				}
			},
			{18, new AbilityLevelStruct()
					{
						AbilityStat = new Dictionary<AbilityStatType, float>()
						{
							{AbilityStatType.DamagePercent, 90}
						},
						AmountToUpgrade = 24000
				}
			},
			{19, new AbilityLevelStruct()
					{
						AbilityStat = new Dictionary<AbilityStatType, float>()
						{
							{AbilityStatType.DamagePercent, 95}
						},
						AmountToUpgrade = 24000
				}
			},
			{20, new AbilityLevelStruct()
					{
						AbilityStat = new Dictionary<AbilityStatType, float>()
						{
							{AbilityStatType.DamagePercent, 100}
						},
						AmountToUpgrade = 24000
				}
			},
		};
	}
	
	//workaround for ScriptableObjects
	#region Effects
	AudioClip m_powerUpEffect = null;
	/// <summary>
	/// Loads the clip on the first read and caches it. If the load yields null, the field stays
	/// null and the load is tried again on the next read.
	/// </summary>
	public AudioClip PowerUpAudioEffect
	{
		get
		{
			if (m_powerUpEffect == null)
			{
				m_powerUpEffect = Resources.Load("Audio/PotionOfStrength/PotionOfStrengthEffect") as AudioClip;
			}
			return m_powerUpEffect;
		}
	}
	#endregion
	
	public override bool ActivateAbility()
	{
		bool success = base.ActivateAbility();
		
		if (success)
		{
			// Example: at clamped level 4 the loop finds DamagePercent 20 and passes 20 to
			// UpdatePlayerStat under the PotionOfStrength key.
			int currentLevel = GetClampedLevel();
			
			foreach(KeyValuePair<AbilityStatType, float> AbilityPair in AbilityLevelCollection[currentLevel].AbilityStat)
			{
				if (AbilityPair.Key == AbilityStatType.DamagePercent)
				{
					StatController.UpdatePlayerStat(Stat.ActiveDamage, AbilityType.PotionOfStrength, AbilityPair.Value);
				}
			}
			
			// Each successful activation adds one subscription. The handler removes it when the
			// boost ends, so the modifier and the red tint both last until the cooldown begins.
			OnAbilityStateChange += RemoveBoostedStat;
			Object.Instantiate(Resources.Load("Abilities/PotionStrength/PotionStrength"));	
			
			if (GameData.gfxQualitySetting > 0)
			{
				// Unity destroys the spawned effect Duration seconds later. That is 30 as set in
				// the constructor, unless Duration has changed by the time of activation.
				Object.Destroy(Object.Instantiate(Resources.Load("Abilities/PotionStrength/StrengthEffect")), Duration);
			}
			// The clip comes from the lazily loaded PowerUpAudioEffect property, so the first
			// activation triggers its load.
			AudioManager.Play(PowerUpAudioEffect, 2f);
			 
			GUI_pointsHUD.SetColor(Color.red);
		}
		
		return success;
	}
	
	/// <summary>
	/// Every other transition is ignored. The boost therefore survives any state change that does
	/// not go from InUse to OnCoolDown, and the removal uses the same PotionOfStrength key that the
	/// activation used.
	/// </summary>
	private void RemoveBoostedStat(AbilityState oldState, AbilityState newState)
	{
		if (oldState == AbilityState.InUse && newState == AbilityState.OnCoolDown)
		{
			StatController.RemoveStatModifier(Stat.ActiveDamage, AbilityType.PotionOfStrength);
			OnAbilityStateChange -= RemoveBoostedStat;
			
			GUI_pointsHUD.ResetColor();
		}
	}	
}
