/*
 * Implements a buffer ability that stores a buff level for later abilities and drives its visuals
 * and sound. ActivateAbility writes the level into AbilityController.NextAbilityBuffedLevel and
 * subscribes SetBuffParticleEffect to OnAbilityActivated. On each activation event, that handler
 * shows or hides the button particle effects depending on whether the level is still above zero.
 * While it is, the handler starts playBufferAudioEffects to hold a looping audio source. Once the
 * level reaches zero, it plays the use effect, returns the source and unsubscribes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffAbility : Ability 
{
	AudioClip BufferIntro;
	AudioClip BufferLoop;
	AudioClip BufferUse;
	
	/// <summary>
	/// Kept between calls so the loop started by playBufferAudioEffects can be handed back when the
	/// buff is spent. Null whenever no loop is held.
	/// </summary>
	private AudioSource InterruptableAudioSource;
	
	public BuffAbility(int baseCoolDownDuration): base(baseCoolDownDuration) 
	{
		CurrentAbility = AbilityType.Buffer;
		AbilityIcon = Resources.Load<Sprite>(AbilityIconPathPrefix + CurrentAbility);
		this.Duration = 0.25f;
		this.BaseDuration = 0.25f;
		Rarity = Rarity.Epic;
		dropTier = 2;
		
		PopulateLocalization();
		
		SetMaxLevel(5);
		AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>()
		{
			{1, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 1},
					},
					AmountToUpgrade = 1
				}
			},
			{2, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 2},
					},
					AmountToUpgrade = 2
				}
			},
			{3, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 3},
					},
					AmountToUpgrade = 4
				}
			},
			{4, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 4}
					},
					AmountToUpgrade = 10
				}
			},
			{5, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 5}
					},
					AmountToUpgrade = 20
				}
			},
			{6, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 6}
					},
					AmountToUpgrade = 40
				}
			},
			{7, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 7}
					},
					AmountToUpgrade = 100
				}
			},
			{8, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 8}
					},
					AmountToUpgrade = 200
				}
			},
			{9, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 9}
					},
					AmountToUpgrade = 400
				}
			},
			{10, new AbilityLevelStruct()
				{
					AbilityStat = new Dictionary<AbilityStatType, float>()
					{
						{AbilityStatType.BufferLevel, 10}
					},
					AmountToUpgrade = 800
				}
			}
		};
	}
	
	public override bool ActivateAbility()
	{
		BufferIntro = Resources.Load<AudioClip>("Audio/Buffer/BufferIntro");
		BufferLoop = Resources.Load<AudioClip>("Audio/Buffer/BufferLoop");
		BufferUse = Resources.Load<AudioClip>("Audio/Buffer/BufferUse");
		
		// Refuses a new activation while this buffer was the last ability used and its buff level
		// is still above zero.
		if (AbilityController.LastAbilityUsed == this && AbilityController.NextAbilityBuffedLevel > 0)
		{
			RaiseFailureEvent("ABILITY/ABILITY_BUFF_ALREADY_ACTIVATED");
			return false;
		}
		
		bool success = base.ActivateAbility();
		
		if (success)
		{
			// Scans the stat table at the clamped level for BufferLevel. Example: at level 3,
			// NextAbilityBuffedLevel becomes 3.
			int currentLevel = GetClampedLevel();
			
			foreach(KeyValuePair<AbilityStatType, float> AbilityPair in AbilityLevelCollection[currentLevel].AbilityStat)
			{
				if (AbilityPair.Key == AbilityStatType.BufferLevel)
				{
					AbilityController.NextAbilityBuffedLevel = (int)AbilityPair.Value;
				}
			}
			
			// Removing the handler before adding it keeps exactly one subscription, however often
			// the ability is activated.
			AbilityController.OnAbilityActivated -= SetBuffParticleEffect;
			AbilityController.OnAbilityActivated += SetBuffParticleEffect;
		}
		
		return success;
	}
	
	private void SetBuffParticleEffect(int abilityIndex)
	{
		bool isActive = AbilityController.NextAbilityBuffedLevel > 0;
		
		UIAbilityButton[] abilityButtons = UIAbilityScreen.Instance.abilitybuttons;
		
		foreach(UIAbilityButton abilityButton in abilityButtons)
		{
			// Only buttons whose slot holds an unlocked ability are touched, and only when the
			// graphics quality setting is above 0.
			if (AbilityController.AbilitiesEquipped[abilityButton.abilityIndex] != null && AbilityController.AbilitiesEquipped[abilityButton.abilityIndex].IsUnlocked())
			{
				if (GameData.gfxQualitySetting > 0)
				{
					abilityButton.BuffParticleEffect.SetActive(isActive);
				}
			}
		}
		
		// A level of 0 means the buff has been spent. abilityIndex picks the button that shows the
		// used effect.
		if (!isActive)
		{	
			AudioManager.Play(BufferUse);
			if (GameData.gfxQualitySetting > 0)
			{
				abilityButtons[abilityIndex].BuffUsedEffect.Play();
			}
			
			AudioManager.ReturnInterruptableAudioSource(InterruptableAudioSource);
			InterruptableAudioSource = null;
			
			AbilityController.OnAbilityActivated -= SetBuffParticleEffect;
		}
		else
		{
			GameLogic.Instance.StartCoroutine(playBufferAudioEffects());
		}
	}
	
	/// <summary>
	/// Plays the intro on every call. If a loop source is already held, the running loop is left
	/// alone. Otherwise it takes a source, sets the looping clip and starts it 0.75 seconds later.
	/// When no source is available, the loop is skipped.
	/// </summary>
	private IEnumerator playBufferAudioEffects()
	{
		AudioManager.Play(BufferIntro); 
		if (InterruptableAudioSource != null)
		{
			yield break;
		}
		InterruptableAudioSource = AudioManager.GetInterruptableAudioSource();
		if (InterruptableAudioSource != null)
		{
			InterruptableAudioSource.clip = BufferLoop;
			InterruptableAudioSource.loop = true;	
		}
		yield return new WaitForSeconds(0.75f);
		if (InterruptableAudioSource != null)
		{
			InterruptableAudioSource.Play();
		}
	}
}
